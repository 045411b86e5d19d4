/*
 * Matches each face of an element's solid with a face of a nearby wall, floor or structural
 * foundation that lies in the same plane, faces the opposite way and touches it, and relabels
 * faces that border openings. getFacesIntersectWithElement narrows candidates with a padded box
 * from solidBoundingBox and a Boolean-difference check, then tests face pairs with
 * AreVectorsAligned, a plane test and AreFacesOverlapping. GetSummary prints the resulting list.
 * The HighlightOpening methods read and rewrite faceLocation strings, so getLocation must run on
 * each face before them, and a later getLocation call, as in GetSummary, resets their labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;


namespace Prop_plus
{
    //Detection des faces colinéaires d'ouvertures par rapport a une donnée
    internal class UtilsFindIntersections
    {
        //variable local
        private Document doc;

        //le constructeur de la classe

        public UtilsFindIntersections(Document document)
        {
            //document Revit ou le programme sexecute
            doc = document;
        }

        //recherche de faces colinéaires à un élément
        public List<ElementFace> getFacesIntersectWithElement(Element e0)
        {
            // Holds one ElementFace per face of the base solid, in the solid's face order; the
            // list stays empty if the element has no solid.
            List<ElementFace> result = new List<ElementFace>();
            Solid baseSolid = Utils.GetSolid(e0);

            if (null != baseSolid)
            {
                //je récupère les faces de l'element
                FaceArray faces0 = baseSolid.Faces;

                UV middlePoint = new UV(0.5, 0.5);

                //list de catégorie possible pour les éléments à detecter
                List<BuiltInCategory> categories = new List<BuiltInCategory>
                {
                    BuiltInCategory.OST_Walls,
                    BuiltInCategory.OST_Floors,
                    BuiltInCategory.OST_StructuralFoundation
                };

                //filtre pour détecter les éléments
                ElementMulticategoryFilter filterMultiCategory = new ElementMulticategoryFilter(categories);
                // The collector is filtered by category and by the padded box. The base element
                // itself also passes these filters and is skipped later by its Id.
                FilteredElementCollector collector = new FilteredElementCollector(doc);

                // solide pour la boite englobante de l'élément de base
                // note: on ajoute +- 1 pieds à la bounding pour s'assurer d'englober toutes les faces de l'élément proche
                Solid boundingBox = solidBoundingBox(baseSolid);

                //filtrage des éléments potentiels qui peuvent contenir une face colinéaire
                List<Element> intersectingElements = collector.WherePasses(filterMultiCategory)
                    .WherePasses(new ElementIntersectsSolidFilter(boundingBox))
                    .ToList();

                //Liste des elements dont le solid donne une Difference Boolean non nulle ou impossible
                List<Element> unJointedElements = new List<Element>();

                // Pour chaque element de la collection. Vérifie les solids 2 à 2 par la méthode Boolean Difference
                foreach (Element intersectingElement in intersectingElements)
                {
                    // Each top-level object that is a Solid gets tested. The element is added once
                    // per qualifying solid, so it can appear several times in the list, and each
                    // repeat runs the same comparison below.
                    GeometryElement geomElement = intersectingElement.get_Geometry(new Options());

                    // Chaque element de la collection contient un geometry element
                    foreach (GeometryObject geomObject in geomElement)
                    {
                        Solid _solid = geomObject as Solid;
                        // Chaque geometry element contient un solid
                        if (null != _solid)
                        {
                            // The operation is candidate minus base solid. A non-null result keeps
                            // the candidate, and so does an exception, so a Boolean failure never
                            // drops a neighbour.
                            try
                            {
                                //Difference Boolean entre les deux solids
                                Solid solidDiff = BooleanOperationsUtils.ExecuteBooleanOperation(
                                    _solid,
                                    baseSolid,
                                    BooleanOperationsType.Difference
                                );

                                //Si le solid Diff est null alors le solid result sera aussi null et donc il y'a pas évent de jonction
                                if (null != solidDiff)
                                {
                                    unJointedElements.Add(intersectingElement);
                                }
                            }
                            catch
                            {
                                unJointedElements.Add(intersectingElement);
                            }
                        }
                    }
                }

                // Each base face gets a fresh ElementFace with no contact, and it is added to the
                // result whether or not a match is found.
                foreach (Face face0 in faces0)
                {
                    ElementFace ef = new ElementFace { element = e0, solid = baseSolid, face = face0, hasCoplanar = false, contactElement = null, contactSolid = null, contactFace = null };
                    // Normal and point are sampled at parameter (0.5, 0.5) on both faces, so each
                    // face is represented by one sample point.
                    XYZ normal0 = face0.ComputeNormal(middlePoint);
                    XYZ point0 = face0.Evaluate(middlePoint);

                    //comparaison
                    foreach (Element el in unJointedElements)
                    {
                        // Skips the base element, which also passed the bounding-box filter.
                        if (!el.Id.Equals(e0.Id))
                        {
                            Solid elSolid = Utils.GetSolid(el);
                            if (null != elSolid)
                            {
                                foreach (Face face1 in elSolid.Faces)
                                {
                                    XYZ normal1 = face1.ComputeNormal(middlePoint);
                                    XYZ point1 = face1.Evaluate(middlePoint);
                                    bool isCoplanar = false;

                                    // Vector from the base face's sample point to the candidate's.
                                    // The first test below handles a zero offset, where an angle
                                    // to the normal has no meaning. Otherwise the offset must be
                                    // perpendicular to normal1, which means point0 lies in the
                                    // candidate face's plane.
                                    XYZ offset = point1 - point0;

                                    //cas ou les faces sont strictement superposées (ex: contact mur plancher)
                                    if (AreVectorsAligned(normal0, normal1) && offset.IsZeroLength() && AreFacesOverlapping(face0, face1))
                                    {
                                        isCoplanar = true;
                                    }
                                    //3 faces d'un volume cube par exemple ont le même pt d'application du vecteur normal. Tester l'Angle est insuffisant.
                                    else if (AreVectorsAligned(normal0, normal1))
                                    {
                                        // Example: normals (1,0,0) and (-1,0,0) pass
                                        // AreVectorsAligned. An offset of (0,2,0) makes an angle
                                        // of π/2 with (-1,0,0), and both sides round to 1.5708 at
                                        // 4 decimals, so the faces share a plane and only the
                                        // overlap check remains.
                                        double angle = System.Math.Round(offset.AngleTo(normal1), 4);

                                        if (angle.Equals(System.Math.Round((System.Math.PI / 2), 4)) && AreFacesOverlapping(face0, face1))
                                        {
                                            isCoplanar = true;
                                        }
                                    }

                                    // A later matching face overwrites the contact, so the last
                                    // match in element and face order is the one kept.
                                    if (isCoplanar)
                                    {
                                        ef.SetCoplanar(isCoplanar, el, elSolid, face1);
                                        ef.contactElementId = el.Id.ToString();
                                        ef.contactElementCategory = el.Category.Name;
                                    }
                                }
                            }
                        }
                    }
                    //sefestfinito ajoute la face au resultat
                    result.Add(ef);
                }
            }
            return result;
        }

        //Creation d'un solide a partir de la boundingbox dun solide existant
        public static Solid solidBoundingBox(Solid inputSolid)
        {
            // Min and Max of a Revit bounding box are given in the box's own coordinate system,
            // which is why the extrusion is moved by boundingBox.Transform at the end.
            BoundingBoxXYZ boundingBox = inputSolid.GetBoundingBox();
            // Padding is in Revit internal length units (feet): one unit on every side.
            double padding = 1.0;

            //Je creee la gemoetrie pour l'extruder
            //Création de la surface qui va être extrudée
            XYZ p1 = new XYZ(boundingBox.Min.X - padding, boundingBox.Min.Y - padding, boundingBox.Min.Z - padding);
            // The four corners form the rectangle on the padded bottom plane. For example, Min
            // (0,0,0) and Max (10,4,3) give corners from (-1,-1,-1) to (11,5,-1), and a height of
            // 3 + 2 = 5 takes the top to Z = 4.
            XYZ p2 = new XYZ(boundingBox.Max.X + padding, boundingBox.Min.Y - padding, boundingBox.Min.Z - padding);
            XYZ p3 = new XYZ(boundingBox.Max.X + padding, boundingBox.Max.Y + padding, boundingBox.Min.Z - padding);
            XYZ p4 = new XYZ(boundingBox.Min.X - padding, boundingBox.Max.Y + padding, boundingBox.Min.Z - padding);

            //Définition des segments de ligne créant les bords
            Line l1 = Line.CreateBound(p1, p2);
            Line l2 = Line.CreateBound(p2, p3);
            Line l3 = Line.CreateBound(p3, p4);
            Line l4 = Line.CreateBound(p4, p1);

            //Création du cycle de courbe (la surface à extruder)
            List<Curve> curves = new List<Curve>
            {
                l1,
                l2,
                l3,
                l4
            };

            //Définition de la hauteur d'extrusion de la forme de base 2D créée
            double height = boundingBox.Max.Z - boundingBox.Min.Z + 2 * padding;

            //Création du cycle de courbes à extruder
            CurveLoop curveLoop = CurveLoop.Create(curves);

            //Création du volume d'extrusion
            //la ligne Transform positionne la forme extrudée à son bon endroit dans le modèle
            return SolidUtils.CreateTransformed(
                GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { curveLoop }, XYZ.BasisZ, height),
                boundingBox.Transform
            );
        }

        /// <summary>
        /// Builds one numbered line per face, starting at #1, with element Id, face Id, location,
        /// face area in internal units and contact. It calls getLocation on each face, which resets
        /// faceLocation and x, y, z, so any opening label set earlier is lost.
        /// </summary>
        public string GetSummary(List<ElementFace> efs)
        {
            //résumé
            string s = "";
            int j = 1;

            foreach (ElementFace ef in efs)
            {

                string hasCoplanar = "";
                ElementFace.faceType location = ef.getLocation();
                string coplanarText = "";

                if (!ef.hasCoplanar)
                {
                    // Inserted before "coplanar" so the line reads "is NOT coplanar".
                    hasCoplanar = "NOT ";
                }

                // The contact text depends on contactElement, not hasCoplanar; SetCoplanar sets
                // both together.
                if (null != ef.contactElement)
                {
                    coplanarText = $"to face {((ef.contactFace).Id).ToString()} of {ef.contactElement.Id.ToString()} of type {ef.contactElement.Category.Name}";
                }

                s += $"#{j.ToString()} : Element id {(ef.element.Id).ToString()} on face {((ef.face).Id).ToString()} ({location}, {ef.face.Area.ToString()}) is {hasCoplanar}coplanar {coplanarText}\r\n";
                j++;
            }
            return s;
        }

        /// <summary>
        /// Returns true as soon as one edge of either face's first curve loop lies wholly on the
        /// other face (Subset); any other Intersect result does not count. For example, a wall
        /// standing on a slab has bottom-face edges lying inside the slab's top face.
        /// </summary>
        private bool AreFacesOverlapping(Face face0, Face face1)
        {
            bool res = false;

            // Only the first loop of each face is used, so holes in either face are not examined.
            CurveLoop cl0 = face0.GetEdgesAsCurveLoops().First();
            IList<CurveLoop> f1curveloops = face1.GetEdgesAsCurveLoops();

            foreach (Curve c in f1curveloops.First())
            {
                SetComparisonResult intersection = face0.Intersect(c);

                if (SetComparisonResult.Subset == intersection)
                {
                    res = true;
                    break;
                }
            }

            // This pass runs in the opposite direction, so a small face lying inside a larger one
            // is found whichever argument it is.
            foreach (Curve c in cl0)
            {
                SetComparisonResult intersection = face1.Intersect(c);

                if (SetComparisonResult.Subset == intersection)
                {
                    res = true;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Detection des faces conteneurs ouvertures pour le type de l'élément
        /// </summary>
        /// <param name="el"></param>
        /// <param name="faces"></param>
        private void HighlightOpeningFaces(Element el, List<ElementFace> faces)
        {
            //Switch case sur l'element
            if (el.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Floors)) == 0)
            {
                // Floors, walls and structural foundations each have their own rule; faces of any
                // other category are left unchanged.
                HighlightOpeningFacesOfFloors(el, faces);
            }
            else if (el.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Walls)) == 0)
            {
                HighlightOpeningFacesOfWalls(el, faces);
            }
            else if (el.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_StructuralFoundation)) == 0)
            {
                HighlightOpeningFacesOfFoundations(el, faces);
            }
        }

        /// <summary>
        /// Detection des faces d'ouvertures pour un mur
        /// en fonction des dependent elements il faut s'assurer si les faces du mur se retrouvent entièrement dans une ouverture
        /// </summary>
        /// <param name="el"></param>
        /// <param name="faces"></param>
        private void HighlightOpeningFacesOfWalls(Element el, List<ElementFace> faces)
        {
            // Each hosted family instance found by GetDependentElements is treated as a possible
            // opening, and every face of the wall is tested against its bounding box.
            Element wall = el;
            ElementFilter filter = new ElementClassFilter(typeof(FamilyInstance));
            foreach (ElementId element in wall.GetDependentElements(filter))
            {
                Element openingElement = wall.Document.GetElement(element);
                // This is the model bounding box, with no view. A face qualifies only if every
                // edge endpoint of every loop lies inside it, so a face that extends partly
                // outside stays unmarked.
                BoundingBoxXYZ openingBoundingBox = openingElement.get_BoundingBox(null);
                XYZ openingBoundingBoxMin = openingBoundingBox.Min;
                XYZ openingBoundingBoxMax = openingBoundingBox.Max;

                foreach (ElementFace ef in faces)
                {
                    Face f = ef.face;
                    IList<CurveLoop> faceBoundaries = f.GetEdgesAsCurveLoops();
                    bool IsInOpening = true;
                    double area = 0;

                    foreach (CurveLoop cl in faceBoundaries)
                    {
                        // The loop area is converted from square feet to square metres. It is
                        // overwritten for each loop, so openingArea ends up holding the last
                        // loop's area.
                        area = UnitUtils.ConvertFromInternalUnits(ExporterIFCUtils.ComputeAreaOfCurveLoops(new List<CurveLoop>() { cl }), UnitTypeId.SquareMeters);
                        foreach (Curve c in cl)
                        {
                            XYZ extrem1 = c.GetEndPoint(0);
                            XYZ extrem2 = c.GetEndPoint(1);

                            if (!(IsInRange(extrem1, openingBoundingBoxMax, openingBoundingBoxMin)
                            && IsInRange(extrem2, openingBoundingBoxMax, openingBoundingBoxMin)))
                            {
                                IsInOpening = false;
                            }
                        }
                    }

                    // A face matched by several openings keeps the labels of the last one.
                    if (IsInOpening)
                    {
                        ef.contactElementId = openingElement.Id.ToString();
                        ef.contactElementCategory = openingElement.Category.Name;

                        // Doors and windows get their own labels; any other hosted family gets the
                        // generic opening label and the area.
                        if (openingElement.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Doors)) == 0)
                        {
                            ef.faceLocation = ElementFace.faceType.doorOpening.ToString();
                        }
                        else if (openingElement.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Windows)) == 0)
                        {
                            ef.faceLocation = ElementFace.faceType.windowOpening.ToString();
                        }
                        else
                        {
                            ef.faceLocation = ElementFace.faceType.opening.ToString();
                            ef.openingArea = area;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Inclusive box test after rounding every coordinate to 3 decimals; the bounds may come in
        /// either order because each axis is sorted first. For example, a point X of 2.0004 and a
        /// bound of 1.9996 both round to 2.0 and count as inside.
        /// </summary>
        private bool IsInRange(XYZ point, XYZ bound1, XYZ bound2)
        {
            bool res = false;

            //rounding to cope with metric/imperial and 3rd decimal measures
            double px = System.Math.Round(point.X, 3);
            double py = System.Math.Round(point.Y, 3);
            double pz = System.Math.Round(point.Z, 3);

            double b1x = System.Math.Round(bound1.X, 3);
            double b1y = System.Math.Round(bound1.Y, 3);
            double b1z = System.Math.Round(bound1.Z, 3);

            double b2x = System.Math.Round(bound2.X, 3);
            double b2y = System.Math.Round(bound2.Y, 3);
            double b2z = System.Math.Round(bound2.Z, 3);

            if (b1x > b2x)
            {
                double temp = b1x;
                b1x = b2x;
                b2x = temp;
            }
            if (b1y > b2y)
            {
                double temp = b1y;
                b1y = b2y;
                b2y = temp;
            }
            if (b1z > b2z)
            {
                double temp = b1z;
                b1z = b2z;
                b2z = temp;
            }

            if (px <= b2x && py <= b2y && pz <= b2z && px >= b1x && py >= b1y && pz >= b1z)
            {
                res = true;
            }

            return res;
        }

        // Highlight Opening face for floors
        /// <summary>
        /// Detection des edgeLoop du plancher
        /// </summary>
        /// <param name="el"></param>
        /// <param name="faces"></param>
        private void HighlightOpeningFacesOfFloors(Element el, List<ElementFace> faces)
        {
            // Needs faceLocation already set by getLocation, because a null faceLocation would
            // throw here. If several faces are bottomFloor, the last one is used.
            ElementFace bottomFace = null;
            foreach (ElementFace ef in faces)
            {
                if (ef.faceLocation.Equals(ElementFace.faceType.bottomFloor.ToString()))
                {
                    bottomFace = ef;
                }
            }

            if (bottomFace != null)
            {
                Face bottomFaceElement = bottomFace.face;
                EdgeArrayArray edgeLoops = bottomFaceElement.EdgeLoops;

                // With a single loop the bottom face has no hole and nothing is relabeled.
                // Otherwise the longest loop is taken as the outer boundary, and a tie keeps the
                // earlier loop because the test is strictly greater.
                if (edgeLoops.Size > 1)
                {
                    double maxLength = 0;
                    int index = 0;

                    for (int i = 0; i < edgeLoops.Size; i++)
                    {
                        CurveLoop cl = new CurveLoop();
                        foreach (Edge e in edgeLoops[i])
                        {
                            cl.Append(e.AsCurveFollowingFace(bottomFaceElement));
                        }

                        if (cl.GetExactLength() > maxLength)
                        {
                            index = i;
                            maxLength = cl.GetExactLength();
                        }
                    }

                    // Every loop other than the outer one is a hole, and its area in square metres
                    // is recorded on each edge face it touches.
                    for (int i = 0; i < edgeLoops.Size; i++)
                    {
                        if (!index.Equals(i))
                        {
                            EdgeArray cl = edgeLoops[i];
                            CurveLoop c = new CurveLoop();
                            List<CurveLoop> loops = new List<CurveLoop>();

                            foreach (Edge e in cl)
                            {
                                c.Append(e.AsCurveFollowingFace(bottomFaceElement));
                            }
                            loops.Add(c);
                            double area = UnitUtils.ConvertFromInternalUnits(ExporterIFCUtils.ComputeAreaOfCurveLoops(loops), UnitTypeId.SquareMeters);

                            foreach (Edge e in cl)
                            {
                                Curve curve = e.AsCurve();

                                foreach (ElementFace ef in faces)
                                {
                                    // Only edge faces of the slab (edgeFloor) can become openings.
                                    // A face is relabeled when Intersect with a hole edge gives
                                    // Overlap or Subset, and after that it no longer matches
                                    // edgeFloor for later edges.
                                    if (ef.faceLocation.Equals(ElementFace.faceType.edgeFloor.ToString()))
                                    {
                                        if (!ef.faceLocation.Equals(ElementFace.faceType.bottomFloor.ToString()))
                                        {
                                            Face f = ef.face;

                                            if (!(f.Intersect(curve).Equals(SetComparisonResult.Overlap) || f.Intersect(curve).Equals(SetComparisonResult.Subset)))
                                            {
                                                continue;
                                            }

                                            ef.faceLocation = ElementFace.faceType.opening.ToString();
                                            ef.openingArea = area;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Highlight opening faces for foundations
        /// <summary>
        /// detection des edgeLoop d'un element de type fondation
        /// </summary>
        /// <param name="el"></param>
        /// <param name="faces"></param>
        private void HighlightOpeningFacesOfFoundations(Element el, List<ElementFace> faces)
        {
            // Foundations carry the generic labels, so the bottom face is looked up as bottom. As
            // for floors, the longest loop is the outer boundary and the other loops are holes.
            ElementFace bottomFace = null;
            foreach (ElementFace ef in faces)
            {
                if (ef.faceLocation.Equals(ElementFace.faceType.bottom.ToString()))
                {
                    bottomFace = ef;
                }
            }

            if (bottomFace != null)
            {
                EdgeArrayArray edgeLoops = bottomFace.face.EdgeLoops;

                if (edgeLoops.Size > 1)
                {
                    double maxLength = 0;
                    int index = 0;

                    for (int i = 0; i < edgeLoops.Size; i++)
                    {
                        CurveLoop cl = new CurveLoop();
                        foreach (Edge e in edgeLoops[i])
                        {
                            cl.Append(e.AsCurveFollowingFace(bottomFace.face));
                        }

                        if (cl.GetExactLength() > maxLength)
                        {
                            index = i;
                            maxLength = cl.GetExactLength();
                        }
                    }

                    for (int i = 0; i < edgeLoops.Size; i++)
                    {
                        if (!index.Equals(i))
                        {
                            EdgeArray cl = edgeLoops[i];

                            foreach (Edge e in cl)
                            {
                                Curve curve = e.AsCurve();

                                foreach (ElementFace ef in faces)
                                {
                                    // Only faces labeled neither side nor bottom, such as top or
                                    // none, can be relabeled, and no openingArea is stored for
                                    // foundations.
                                    if (!ef.faceLocation.Equals(ElementFace.faceType.side.ToString()))
                                    {
                                        if (!ef.faceLocation.Equals(ElementFace.faceType.bottom.ToString()))
                                        {
                                            Face f = ef.face;

                                            if (!(f.Intersect(curve).Equals(SetComparisonResult.Overlap) || f.Intersect(curve).Equals(SetComparisonResult.Subset)))
                                            {
                                                continue;
                                            }

                                            ef.faceLocation = ElementFace.faceType.opening.ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for opposite directions, where the angle rounds to π at 3 decimals.
        /// (0,0,1) against (0,0,-1) gives π and passes, while two equal normals give 0 and fail, so
        /// the coplanar search matches faces that face each other.
        /// </summary>
        private bool AreVectorsAligned(XYZ v1, XYZ v2)
        {
            bool res = false;

            if (System.Math.Round(v1.AngleTo(v2), 3).Equals(System.Math.Round(System.Math.PI, 3)))
            {
                res = true;
            }

            return res;
        }
    }
}
