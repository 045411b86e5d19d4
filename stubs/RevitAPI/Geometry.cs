// Stand-in for the Revit 2026 API (RevitAPI.dll, RevitAPIIFC.dll): geometry in Revit's internal units (feet).
// Lines, planar curve loops and prisms made by extrusion really compute; what needs Revit's
// solid-modelling kernel (boolean operations, face-curve intersection) throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        internal const double Tolerance = 1e-9;
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);

        internal double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        internal XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        internal double GetLength() => Math.Sqrt(DotProduct(this));
        internal XYZ Normalize() => this * (1 / GetLength());

        public bool IsZeroLength() => GetLength() < Tolerance;
        public double AngleTo(XYZ o) => Math.Acos(Math.Clamp(DotProduct(o) / (GetLength() * o.GetLength()), -1, 1));
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        /// <summary>
        /// Revit exposes U and V publicly, while this stub makes them internal, so only code in
        /// this assembly can read them.
        /// </summary>
        internal double U { get; }
        internal double V { get; }
    }

    public abstract class GeometryObject { }

    public class Curve : GeometryObject
    {
        private readonly XYZ start, end;
        internal Curve(XYZ start, XYZ end) { this.start = start; this.end = end; }
        public XYZ GetEndPoint(int index) => index == 0 ? start : end;
        internal double Length => (end - start).GetLength();
        internal Curve Moved(XYZ offset) => new Line(start + offset, end + offset);
        internal Curve Reversed() => new Line(end, start);
    }

    public class Line : Curve
    {
        internal Line(XYZ start, XYZ end) : base(start, end) { }
        public XYZ Direction => (GetEndPoint(1) - GetEndPoint(0)).Normalize();

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if ((endpoint2 - endpoint1).IsZeroLength())
                throw new Exceptions.ArgumentException("The two points are too close to make a line.");
            return new Line(endpoint1, endpoint2);
        }
    }

    public class Plane
    {
        internal Plane(XYZ normal, XYZ origin) { Normal = normal; Origin = origin; }
        internal XYZ Normal { get; }
        internal XYZ Origin { get; }
        internal bool Holds(XYZ p) => Math.Abs((p - Origin).DotProduct(Normal)) < 1e-6;
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        /// <summary>
        /// Unlike Revit, whose CurveLoop.Create and Append reject curves that do not join end to
        /// start, this stub accepts any curves in any order, so a loop that is not closed builds
        /// here without error.
        /// </summary>
        public static CurveLoop Create(IList<Curve> curves)
        {
            CurveLoop loop = new CurveLoop();
            foreach (Curve c in curves)
                loop.Append(c);
            return loop;
        }

        public void Append(Curve curve) => curves.Add(curve);
        public double GetExactLength() => curves.Sum(c => c.Length);

        // Twice the area, along the normal that sees the loop counter-clockwise (Newell's method)
        internal XYZ AreaVector() => curves.Aggregate(new XYZ(0, 0, 0), (s, c) => s + c.GetEndPoint(0).CrossProduct(c.GetEndPoint(1)));
        internal double Area => AreaVector().GetLength() / 2;

        public bool HasPlane()
        {
            XYZ n = AreaVector();
            if (n.IsZeroLength())
                return false;
            Plane plane = new Plane(n.Normalize(), curves[0].GetEndPoint(0));
            return curves.All(c => plane.Holds(c.GetEndPoint(0)) && plane.Holds(c.GetEndPoint(1)));
        }

        public Plane GetPlane()
        {
            if (!HasPlane())
                throw new Exceptions.ArgumentException("The curve loop is not planar.");
            return new Plane(AreaVector().Normalize(), curves[0].GetEndPoint(0));
        }

        public bool IsRectangular(Plane plane)
        {
            if (curves.Count != 4 || !curves.All(c => c is Line && plane.Holds(c.GetEndPoint(0)) && plane.Holds(c.GetEndPoint(1))))
                return false;
            for (int i = 0; i < 4; i++)
            {
                if (Math.Abs(((Line)curves[i]).Direction.DotProduct(((Line)curves[(i + 1) % 4]).Direction)) > 1e-6)
                    return false;
            }
            return true;
        }

        internal CurveLoop Moved(XYZ offset) => Create(curves.Select(c => c.Moved(offset)).ToList());
        internal CurveLoop Reversed() => Create(curves.Select(c => c.Reversed()).Reverse().ToList());

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Transform
    {
        internal static Transform Identity { get; } = new Transform(new XYZ(0, 0, 0));
        internal Transform(XYZ origin) { Origin = origin; }
        // The stand-in's transforms are translations
        internal XYZ Origin { get; }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; internal set; }
        public XYZ Max { get; internal set; }
        public Transform Transform { get; } = Transform.Identity;

        internal static BoundingBoxXYZ Around(IEnumerable<XYZ> points)
        {
            List<XYZ> p = points.ToList();
            if (p.Count == 0)
                return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)),
                Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)),
            };
        }
    }

    public enum SetComparisonResult { Overlap, Subset }

    public class Edge
    {
        private readonly Curve curve;
        internal Edge(Curve curve) { this.curve = curve; }
        public Curve AsCurve() => curve;
        // Each face keeps its own edges, already in the direction that follows it
        public Curve AsCurveFollowingFace(Face face) => curve;
    }

    public class EdgeArray : ReadOnlyCollection<Edge>
    {
        internal EdgeArray(IList<Edge> edges) : base(edges) { }
    }

    public class EdgeArrayArray : ReadOnlyCollection<EdgeArray>
    {
        internal EdgeArrayArray(IList<EdgeArray> loops) : base(loops) { }
        public int Size => Count;
    }

    // A planar face: its outer loop counter-clockwise seen from its normal, then its holes
    public class Face : GeometryObject
    {
        private readonly XYZ normal;
        private readonly List<CurveLoop> loops;

        internal Face(int id, XYZ normal, IEnumerable<CurveLoop> loops)
        {
            Id = id;
            this.normal = normal;
            this.loops = loops.ToList();
        }

        public int Id { get; }
        public double Area => AreaOfLoops(loops);
        public XYZ ComputeNormal(UV point) => normal;
        public IList<CurveLoop> GetEdgesAsCurveLoops() => loops.ToList();
        public EdgeArrayArray EdgeLoops =>
            new EdgeArrayArray(loops.Select(l => new EdgeArray(l.Select(c => new Edge(c)).ToList())).ToList());

        // The point at (u, v) feet from the outer loop's first point, along its first edge and across it
        public XYZ Evaluate(UV point)
        {
            Line first = (Line)loops[0].First();
            return first.GetEndPoint(0) + first.Direction * point.U + normal.CrossProduct(first.Direction) * point.V;
        }

        public SetComparisonResult Intersect(Curve curve) =>
            throw new NotSupportedException("Face-curve intersection needs Revit's solid-modelling kernel.");

        internal IEnumerable<XYZ> Points => loops.SelectMany(l => l.Select(c => c.GetEndPoint(0)));
        internal Face Moved(XYZ offset) => new Face(Id, normal, loops.Select(l => l.Moved(offset)));

        internal static double AreaOfLoops(IList<CurveLoop> loops) => loops[0].Area - loops.Skip(1).Sum(l => l.Area);
    }

    public class FaceArray : ReadOnlyCollection<Face>
    {
        internal FaceArray(IList<Face> faces) : base(faces) { }
    }

    public class Solid : GeometryObject
    {
        internal Solid(IList<Face> faces) { Faces = new FaceArray(faces); }
        public FaceArray Faces { get; }

        // Divergence theorem: each planar face adds (its normal · a point of it) × its area / 3
        public double Volume =>
            Faces.Sum(f => f.ComputeNormal(null).DotProduct(f.GetEdgesAsCurveLoops()[0].First().GetEndPoint(0)) * f.Area) / 3;

        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Around(Faces.SelectMany(f => f.Points));
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;
        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }

        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Around(Solids().SelectMany(s => s.Faces.SelectMany(f => f.Points)));

        private IEnumerable<Solid> Solids() => objects.OfType<Solid>()
            .Concat(objects.OfType<GeometryInstance>().SelectMany(i => i.SymbolGeometry.Solids()));

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        /// <summary>
        /// Revit gives GeometryInstance no public constructor, so instances come only from an
        /// element's geometry; this stub lets callers wrap any objects, and has no Transform, so
        /// the symbol geometry is used where it stands.
        /// </summary>
        public GeometryInstance(params GeometryObject[] symbolGeometry) { SymbolGeometry = new GeometryElement(symbolGeometry); }
        public GeometryElement SymbolGeometry { get; }
    }

    public static class GeometryCreationUtilities
    {
        // A prism: the profile's loops at both ends (the outer one is the longest), one side face per profile line
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            XYZ dir = extrusionDir.Normalize();
            XYZ offset = dir * extrusionDist;
            CurveLoop outer = profileLoops.OrderByDescending(l => l.GetExactLength()).First();
            // Seen from the extrusion direction: the outer loop counter-clockwise, the holes clockwise
            List<CurveLoop> loops = profileLoops.OrderBy(l => l == outer ? 0 : 1)
                .Select(l => (l.AreaVector().DotProduct(dir) > 0) == (l == outer) ? l : l.Reversed()).ToList();

            List<Face> faces = new List<Face>
            {
                new Face(1, dir * -1, loops.Select(l => l.Reversed())),
                new Face(2, dir, loops.Select(l => l.Moved(offset))),
            };
            foreach (Curve c in loops.SelectMany(l => l))
            {
                XYZ p0 = c.GetEndPoint(0), p1 = c.GetEndPoint(1);
                CurveLoop side = CurveLoop.Create(new List<Curve>
                {
                    new Line(p0, p1), new Line(p1, p1 + offset), new Line(p1 + offset, p0 + offset), new Line(p0 + offset, p0),
                });
                faces.Add(new Face(faces.Count + 1, ((Line)c).Direction.CrossProduct(dir).Normalize(), new[] { side }));
            }
            return new Solid(faces);
        }
    }

    public static class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform) =>
            new Solid(solid.Faces.Select(f => f.Moved(transform.Origin)).ToList());
    }

    public enum BooleanOperationsType { Difference, Union }

    public static class BooleanOperationsUtils
    {
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType) =>
            throw new NotSupportedException("Boolean operations need Revit's solid-modelling kernel.");
    }
}

namespace Autodesk.Revit.DB.IFC
{
    public static class ExporterIFCUtils
    {
        // The first loop's area less the others'
        public static double ComputeAreaOfCurveLoops(IList<CurveLoop> curveLoops) => Face.AreaOfLoops(curveLoops);
    }
}
