/*
 * Shared helpers for the panels: resolving resource paths under the install directory,
 * capitalising labels, and converting Revit internal lengths, areas and volumes to metric.
 * GetSolid merges an element's solids into one, and GetVerticalSurface uses that result to total
 * the side-face area of a floor.
 */
using Autodesk.Revit.DB;
using System.IO;

namespace Prop_plus
{
    public static class Utils
    {
        public static string GetPath(string relativeFilePath )
        {
            // Because Settings.APP_DIRECTORY is rooted, the current directory is dropped, and
            // Resources\settings.txt resolves under the install folder.
            return Path.Combine(System.Environment.CurrentDirectory, Settings.APP_DIRECTORY, relativeFilePath);
        }
        
        public static string Up(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Only the first character is upper-cased, so "wall count" becomes "Wall count".
            char[] chars = text.ToCharArray();
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
        }

        // Métres
        public static double ToM(double value)
        {
            // Revit stores lengths internally in feet, so 1.0 becomes 0.3048.
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        }

        // Métres carrés
        public static double ToM2(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        }

        // Métres cubes
        public static double ToM3(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
        }

        // Solid
        public static Solid GetSolid(Element el)
        {
            Solid solid = null;
            Options o = new Options();
            o.ComputeReferences = true;
            o.IncludeNonVisibleObjects = true;
            o.View = el.Document.ActiveView;
            GeometryElement ge = el.get_Geometry(o);
            foreach (GeometryObject gObj in ge)
            {
                Solid sol = gObj as Solid;
                // The first solid is taken even with zero volume, and later ones join only when
                // they have volume. A zero-volume result is replaced rather than united, so solids
                // of volume 0 then 5 give the volume-5 solid alone.
                if (sol != null && (solid == null || sol.Volume > 0))
                {
                    solid = solid == null || solid.Volume == 0 ? sol : BooleanOperationsUtils.ExecuteBooleanOperation(solid, sol, BooleanOperationsType.Union);
                }
                else
                {
                    GeometryInstance geomInst = gObj as GeometryInstance;
                    if (geomInst != null)
                    {
                        // Family instances expose their solids through the symbol geometry, which
                        // is searched one level deep under the same rule.
                        GeometryElement instGE = geomInst.SymbolGeometry;
                        if (null != instGE)
                        {
                            foreach (GeometryObject instGO in instGE)
                            {
                                Solid instSolid = instGO as Solid;
                                if (instSolid != null && (solid == null || instSolid.Volume > 0))
                                {
                                    solid = solid == null || solid.Volume == 0 ? instSolid : BooleanOperationsUtils.ExecuteBooleanOperation(solid, instSolid, BooleanOperationsType.Union);
                                }
                            }
                        }
                    }
                }
            }
            // Null when the element yields no solid.
            return solid;
        }

        // surfaces Verticales
        public static double GetVerticalSurface(Floor floor)
        {
            double value = 0;
            Solid solid = Utils.GetSolid(floor);
            if (null != solid)
            {
                foreach (Face face in solid.Faces)
                {
                    XYZ normal = face.ComputeNormal(new UV(0.5, 0.5));
                    // Only faces whose normal at parameter (0.5, 0.5) has a Z of exactly 0 are
                    // counted, and the sum stays in internal square feet.
                    if (normal.Z == 0)
                    {
                        value += face.Area;
                    }
                }
            }
            return value;
        }
    }
}
