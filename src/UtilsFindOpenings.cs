using Microsoft.VisualBasic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Prop_plus
{
    internal class UtilsFindOpenings
    {
        public Document doc
        {
            get;
            set;
        }
        public UtilsFindOpenings(Document d)
        {
            doc = d;
        }
    }
}
