/*
 * Tests the program's opening search, face classification, vertical-surface sum, solid lookup and
 * padded search box on walls, floors and other elements added to a Document. Each test draws
 * profiles in metres, scales them to feet with M, extrudes them and attaches the solid to an
 * element. It then reads areas and lengths back in metres through Utils.ToM and Utils.ToM2.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Prop_plus;
using Xunit;

namespace Prop_plus.Tests
{
    // Elements built as a host builds them: a profile in metres, extruded, in Revit's feet
    public class OpeningsTests
    {
        /// <summary>
        /// Feet per metre: multiplying a metre coordinate by M gives feet, e.g. 6 m × M ≈ 19.685
        /// ft.
        /// </summary>
        private const double M = 1 / 0.3048;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so no test sees another test's
        /// elements.
        /// </summary>
        private readonly Document doc = new Document();

        /// <summary>
        /// Joins each point to the next and the last back to the first, so n points give a closed
        /// loop of n lines; CreateBound throws if two consecutive points coincide.
        /// </summary>
        private static CurveLoop Loop(params XYZ[] points) =>
            CurveLoop.Create(points.Select((p, i) => (Curve)Line.CreateBound(p * M, points[(i + 1) % points.Length] * M)).ToList());

        // A rectangle in the wall's plane (y = 0), from x0 to x1 along the wall, z0 to z1 in height
        private static CurveLoop Elevation(double x0, double z0, double x1, double z1) =>
            Loop(new XYZ(x0, 0, z0), new XYZ(x1, 0, z0), new XYZ(x1, 0, z1), new XYZ(x0, 0, z1));

        /// <summary>
        /// The wall runs 6 m along x from the origin; its 6 m × 3 m profile lies in the plane y = 0
        /// and is extruded 0.2 m along +y, so the wall's thickness lies along y.
        /// </summary>
        private Wall MakeWall(params CurveLoop[] holes)
        {
            Wall wall = doc.Add(new Wall
            {
                Category = new Category(BuiltInCategory.OST_Walls, "Walls"),
                Location = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(6 * M, 0, 0))),
            });
            List<CurveLoop> profile = new List<CurveLoop> { Elevation(0, 0, 6, 3) };
            profile.AddRange(holes);
            wall.SetGeometry(GeometryCreationUtilities.CreateExtrusionGeometry(profile, new XYZ(0, 1, 0), 0.2 * M));
            return wall;
        }

        // A 5 m × 4 m slab, 0.3 m thick, with its holes
        private T MakeSlab<T>(T element, BuiltInCategory category, params CurveLoop[] holes) where T : Element
        {
            element.Category = new Category(category, category.ToString());
            // The outer loop's perimeter is 18 m; the extrusion takes the longest loop as the
            // outer one, so every hole passed here must have a shorter perimeter.
            List<CurveLoop> profile = new List<CurveLoop> { Loop(new XYZ(0, 0, 0), new XYZ(5, 0, 0), new XYZ(5, 4, 0), new XYZ(0, 4, 0)) };
            profile.AddRange(holes);
            element.SetGeometry(GeometryCreationUtilities.CreateExtrusionGeometry(profile, XYZ.BasisZ, 0.3 * M));
            return doc.Add(element);
        }

        /// <summary>
        /// Wraps every face of the element's solid in an ElementFace and collects the location each
        /// reports, in face order.
        /// </summary>
        private static List<ElementFace.faceType> Locations(Element element) =>
            Utils.GetSolid(element).Faces.Select(f => new ElementFace { element = element, face = f }.getLocation()).ToList();

        [Fact]
        public void WallOpeningsAreItsHolesWithTheirAreasAndPerimeters()
        {
            // Holes of 1 m × 1 m (area 1, perimeter 4) and 1.5 m × 2 m (area 3, perimeter 7);
            // sorting by area puts them in that order for the asserts.
            Wall wall = MakeWall(Elevation(1, 1, 2, 2), Elevation(3, 0.5, 4.5, 2.5));

            List<Opening> openings = new UtilsFindOpenings(doc).GetOpenings(wall).OrderBy(o => o.area).ToList();

            Assert.Equal(2, openings.Count);
            Assert.Equal(1, Utils.ToM2(openings[0].area), 6);
            Assert.Equal(4, Utils.ToM(openings[0].perimeter), 6);
            Assert.Equal(3, Utils.ToM2(openings[1].area), 6);
            Assert.Equal(7, Utils.ToM(openings[1].perimeter), 6);
            Assert.All(openings, o => Assert.Equal("rectangular", o.type));
            Assert.All(openings, o => Assert.Equal(wall.Id.ToString(), o.elementId));
        }

        [Fact]
        public void FloorShaftThatIsNotRectangularIsOneOpening()
        {
            // A right triangle with legs of 2 m and 1 m has area 2 × 1 / 2 = 1 m² and three edges,
            // so it cannot be rectangular.
            Floor floor = MakeSlab(new Floor(), BuiltInCategory.OST_Floors, Loop(new XYZ(1, 1, 0), new XYZ(3, 1, 0), new XYZ(1, 2, 0)));

            Opening shaft = Assert.Single(new UtilsFindOpenings(doc).GetOpenings(floor));

            Assert.Equal("not rectangular", shaft.type);
            Assert.Equal(1, Utils.ToM2(shaft.area), 6);
        }

        [Fact]
        public void NoSolidOrNoMainFaceGivesNoOpening()
        {
            // This wall gets no geometry at all, while the generic-model slab below has a 1 m × 1
            // m hole, yet its category still yields no opening.
            Wall noSolid = doc.Add(new Wall { Category = new Category(BuiltInCategory.OST_Walls, "Walls") });
            Element genericModel = MakeSlab(new Element(), BuiltInCategory.OST_GenericModel, Loop(new XYZ(1, 1, 0), new XYZ(2, 1, 0), new XYZ(2, 2, 0), new XYZ(1, 2, 0)));

            Assert.Empty(new UtilsFindOpenings(doc).GetOpenings(noSolid));
            Assert.Empty(new UtilsFindOpenings(doc).GetOpenings(genericModel));
        }

        [Fact]
        public void FaceLocationDependsOnTheCategoryAndTheNormal()
        {
            // The wall is extruded along y, so its two caps face ±y (sideWall), the sides from its
            // horizontal edges face ±z (top, bottom) and those from its vertical edges face ±x
            // (endWall).
            List<ElementFace.faceType> wall = Locations(MakeWall());
            List<ElementFace.faceType> floor = Locations(MakeSlab(new Floor(), BuiltInCategory.OST_Floors));
            // The same slab, filed as a structural column on a FamilyInstance, gets the plain top,
            // bottom and side values instead of the floor ones.
            List<ElementFace.faceType> other = Locations(MakeSlab(new FamilyInstance(), BuiltInCategory.OST_StructuralColumns));

            Assert.Equal(2, wall.Count(l => l == ElementFace.faceType.sideWall));
            Assert.Equal(2, wall.Count(l => l == ElementFace.faceType.endWall));
            Assert.Single(wall, ElementFace.faceType.top);
            Assert.Single(wall, ElementFace.faceType.bottom);
            Assert.Equal(4, floor.Count(l => l == ElementFace.faceType.edgeFloor));
            Assert.Single(floor, ElementFace.faceType.topFloor);
            Assert.Single(floor, ElementFace.faceType.bottomFloor);
            Assert.Equal(4, other.Count(l => l == ElementFace.faceType.side));
            Assert.Single(other, ElementFace.faceType.top);
            Assert.Single(other, ElementFace.faceType.bottom);
        }

        [Fact]
        public void VerticalSurfaceOfAFloorCountsItsEdgesAndItsShaft()
        {
            Floor floor = MakeSlab(new Floor(), BuiltInCategory.OST_Floors, Loop(new XYZ(1, 1, 0), new XYZ(2, 1, 0), new XYZ(2, 2, 0), new XYZ(1, 2, 0)));

            // The vertical faces are the 18 m outer edge and the 4 m shaft edge, each 0.3 m high:
            // (18 + 4) × 0.3 = 6.6 m².
            Assert.Equal((18 + 4) * 0.3, Utils.ToM2(Utils.GetVerticalSurface(floor)), 6);
        }

        [Fact]
        public void SolidIsReachedThroughAGeometryInstance()
        {
            // The extrusion distance 1 is one foot here, as it is not scaled by M.
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { Elevation(0, 0, 1, 1) }, new XYZ(0, 1, 0), 1);
            Element column = doc.Add(new FamilyInstance { Category = new Category(BuiltInCategory.OST_StructuralColumns, "Columns") });
            column.SetGeometry(new GeometryInstance(solid));

            Assert.Same(solid, Utils.GetSolid(column));

            // an empty solid after it is not the element's
            Solid empty = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { Elevation(0, 0, 1, 1) }, new XYZ(0, 1, 0), 0);
            // Extruding by 0 gives faces that enclose zero volume; listing that solid second
            // checks that GetSolid does not simply take the last solid it meets.
            column.SetGeometry(new GeometryInstance(solid, empty));
            Assert.Same(solid, Utils.GetSolid(column));
        }

        [Fact]
        public void SearchBoxIsPaddedByOneFootOnEverySide()
        {
            Solid slab = Utils.GetSolid(MakeSlab(new Floor(), BuiltInCategory.OST_Floors));

            // The slab spans 0 to 5 m in x, 0 to 4 m in y and 0 to 0.3 m in z, so a one-foot pad
            // gives z from -1 to 0.3 M + 1 and x up to 5 M + 1, all in feet.
            BoundingBoxXYZ box = UtilsFindIntersections.solidBoundingBox(slab).GetBoundingBox();

            Assert.Equal(-1, box.Min.Z, 6);
            Assert.Equal(0.3 * M + 1, box.Max.Z, 6);
            Assert.Equal(5 * M + 1, box.Max.X, 6);
        }
    }
}
