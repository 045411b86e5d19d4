// Stand-in for the Revit 2026 API (RevitAPI.dll): the model side. Revit is a CAD host that no registry
// serves, so this plain replacement lets Prop+ build and run outside Revit. What Revit would compute and
// hold (ids, categories, parameters, materials, geometry) the host sets: Document.Add, the setters and
// the Set…/Add… methods.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        OST_Walls = -1, OST_Floors = -2, OST_Stairs = -3, OST_Columns = -4, OST_StructuralColumns = -5,
        OST_StructuralFoundation = -6, OST_GenericModel = -7, OST_Doors = -8, OST_Windows = -9,
    }

    public enum BuiltInParameter
    {
        ALL_MODEL_INSTANCE_COMMENTS, ALL_MODEL_MARK, UNIFORMAT_CODE, HOST_AREA_COMPUTED, HOST_VOLUME_COMPUTED,
        HOST_PERIMETER_COMPUTED, CURVE_ELEM_LENGTH, INSTANCE_LENGTH_PARAM, WALL_ATTR_WIDTH_PARAM, WALL_USER_HEIGHT_PARAM,
        FLOOR_ATTR_THICKNESS_PARAM, STRUCTURAL_FLOOR_CORE_THICKNESS, STRUCTURAL_FOUNDATION_WIDTH,
        STRUCTURAL_FOUNDATION_LENGTH, STRUCTURAL_FOUNDATION_HEIGHT,
    }

    public class ElementId : IComparable<ElementId>
    {
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        /// <summary>
        /// This is internal in the stub, whereas Revit exposes ElementId.Value publicly, so code
        /// outside the stub cannot read the number.
        /// </summary>
        internal long Value { get; }
        public int CompareTo(ElementId other) => Value.CompareTo(other.Value);
        public override bool Equals(object obj) => obj is ElementId other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }

    public class Category
    {
        public Category(BuiltInCategory category, string name) { Id = new ElementId(category); Name = name; }
        public ElementId Id { get; }
        public string Name { get; }
    }

    public class Parameter
    {
        private readonly object value;
        internal Parameter(object value) { this.value = value; }
        public double AsDouble() => value is double d ? d : 0;
        /// <summary>
        /// This gives the raw stored value as plain text, for a length the number in feet, whereas
        /// Revit formats the value in the project's display units.
        /// </summary>
        public string AsValueString() => value?.ToString();
    }

    public class Document
    {
        private readonly Dictionary<ElementId, Element> elements = new Dictionary<ElementId, Element>();
        public View ActiveView { get; set; }
        internal IEnumerable<Element> Elements => elements.Values;

        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(elements.Count + 1);
            element.Document = this;
            elements[element.Id] = element;
            return element;
        }

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id, out Element e) ? e : null;
    }

    public class Element
    {
        private readonly Dictionary<BuiltInParameter, Parameter> parameters = new Dictionary<BuiltInParameter, Parameter>();
        private readonly Dictionary<ElementId, (double area, double volume)> materials = new Dictionary<ElementId, (double, double)>();
        private readonly Dictionary<ElementId, double> paints = new Dictionary<ElementId, double>();
        private GeometryElement geometry = new GeometryElement(new GeometryObject[0]);

        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
        public Category Category { get; set; }
        public string Name { get; set; }
        public Location Location { get; set; }
        public ElementId TypeId { get; set; }

        public void SetParameter(BuiltInParameter id, double value) => parameters[id] = new Parameter(value);
        public void SetParameter(BuiltInParameter id, string value) => parameters[id] = new Parameter(value);
        public Parameter get_Parameter(BuiltInParameter id) => parameters.TryGetValue(id, out Parameter p) ? p : null;

        public void AddMaterial(ElementId material, double area, double volume) => materials[material] = (area, volume);
        public void AddPaint(ElementId material, double area) => paints[material] = area;
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) =>
            returnPaintMaterials ? paints.Keys.ToList() : materials.Keys.ToList();
        public double GetMaterialArea(ElementId materialId, bool usePaintMaterial) =>
            usePaintMaterial ? paints.GetValueOrDefault(materialId) : materials.GetValueOrDefault(materialId).area;
        public double GetMaterialVolume(ElementId materialId) => materials.GetValueOrDefault(materialId).volume;

        public void SetGeometry(params GeometryObject[] objects) => geometry = new GeometryElement(objects);
        /// <summary>
        /// The options are ignored and the geometry set by SetGeometry comes back unchanged, unlike
        /// Revit, which honours the view and reference settings.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => geometry;
        /// <summary>
        /// The view argument is ignored here.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => geometry.GetBoundingBox();

        public ElementId GetTypeId() => TypeId;

        /// <summary>
        /// This lists only family instances whose Host is this element, whereas Revit also returns
        /// other kinds of dependent elements.
        /// </summary>
        public IList<ElementId> GetDependentElements(ElementFilter filter) =>
            Document.Elements.Where(e => e is FamilyInstance f && f.Host == this && (filter == null || filter.Passes(e)))
                .Select(e => e.Id).ToList();
    }

    public class View : Element { }
    public class WallType : Element { }
    public class Floor : Element { }
    public class WallFoundation : Element { }
    public class ElementSet { }

    public class Wall : Element
    {
        public WallType WallType { get; set; }
    }

    public class FamilyInstance : Element
    {
        public Element Host { get; set; }
    }

    public class Location { }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; }
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly ICollection<BuiltInCategory> categories;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { this.categories = categories; }
        internal override bool Passes(Element element) =>
            element.Category != null && categories.Any(c => new ElementId(c).Equals(element.Category.Id));
    }

    public class ElementIntersectsSolidFilter : ElementFilter
    {
        public ElementIntersectsSolidFilter(Solid solid) { }
        /// <summary>
        /// This throws for every element, unlike Revit, which evaluates the intersection.
        /// </summary>
        internal override bool Passes(Element element) =>
            throw new NotSupportedException("Solid intersection needs Revit's solid-modelling kernel.");
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();
        public FilteredElementCollector(Document document) { this.document = document; }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            filters.Add(filter);
            return this;
        }

        /// <summary>
        /// With no filter added, this enumerates every element, whereas Revit throws when a
        /// collector without a filter is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() =>
            document.Elements.Where(e => filters.All(f => f.Passes(e))).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ForgeTypeId
    {
        internal readonly double factor;
        internal ForgeTypeId(double factor) { this.factor = factor; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Meters { get; } = new ForgeTypeId(0.3048);
        public static ForgeTypeId SquareMeters { get; } = new ForgeTypeId(0.3048 * 0.3048);
        public static ForgeTypeId CubicMeters { get; } = new ForgeTypeId(0.3048 * 0.3048 * 0.3048);
    }

    public static class UnitUtils
    {
        // Internal units are feet, square feet and cubic feet
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value * unitTypeId.factor;
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Stairs : Element
    {
        public double Height { get; set; }
        public List<ElementId> Runs { get; } = new List<ElementId>();
        public List<ElementId> Landings { get; } = new List<ElementId>();
        public ICollection<ElementId> GetStairsRuns() => Runs;
        public ICollection<ElementId> GetStairsLandings() => Landings;
    }

    public class StairsRun : Element
    {
        public CurveLoop Footprint { get; set; }
        public CurveLoop GetFootprintBoundary() => Footprint;
    }

    public class StairsLanding : Element
    {
        public CurveLoop Footprint { get; set; }
        public CurveLoop GetFootprintBoundary() => Footprint;
    }
}

namespace Autodesk.Revit.DB.Structure
{
    // Prop+ imports this namespace without using a type of it
    public enum StructuralType { NonStructural }
}

namespace Autodesk.Revit.ApplicationServices
{
    // Prop+ imports this namespace without using a type of it
    public class Application { }
}

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentException : System.ArgumentException
    {
        public ArgumentException(string message) : base(message) { }
    }
}
