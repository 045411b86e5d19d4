/*
 * Holds the area, perimeter, element id and shape type of one opening outline given as a curve
 * loop. The area comes from the IFC exporter utility. type is set only when the loop lies in a
 * plane; otherwise it stays null.
 */
using Autodesk.Revit.DB.IFC;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Prop_plus
{
    class Opening
    {
        public string elementId { get; set; }
        public double area { get; set; }
        public double perimeter { get; set; }
        public string type { get; set; }

        public Opening(Element el, CurveLoop curveLoop)
        {
            List<CurveLoop> curveLoops = new List<CurveLoop>();
            curveLoops.Add(curveLoop);
            // The utility takes a list of loops, so the single loop is wrapped in a one-item list.
            this.area = ExporterIFCUtils.ComputeAreaOfCurveLoops(curveLoops);
            this.perimeter = curveLoop.GetExactLength();
            this.elementId = el.Id.ToString();

            if (curveLoop.HasPlane())
            {
                Plane plane = curveLoop.GetPlane();
                // Rectangularity is tested against the loop's own plane.
                if (curveLoop.IsRectangular(plane))
                {
                    this.type = "rectangular";
                } else
                {
                    this.type = "not rectangular";
                }

            }


        }

    }
}
