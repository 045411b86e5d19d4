/*
 * Builds one Opening per hole in an element's main face, which is the first face of its solid that
 * getLocation classifies as sideWall or topFloor. The longest curve loop of that face is treated
 * as the outer boundary, and every other loop becomes an Opening. Only that one face is examined.
 */
using System.Collections.Generic;
using System.Linq;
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

        //une ouverture pour chaque boucle de la face principale (côté du mur, dessus du plancher), sauf la boucle extérieure
        public List<Opening> GetOpenings(Element el)
        {
            List<Opening> openings = new List<Opening>();
            Solid solid = Utils.GetSolid(el);
            if (null != solid)
            {
                foreach (Face face in solid.Faces)
                {
                    // A temporary ElementFace is enough because getLocation needs only element and
                    // face.
                    ElementFace.faceType location = new ElementFace { element = el, face = face }.getLocation();
                    if (location == ElementFace.faceType.sideWall || location == ElementFace.faceType.topFloor)
                    {
                        IList<CurveLoop> loops = face.GetEdgesAsCurveLoops();
                        //la boucle extérieure est la plus longue
                        CurveLoop outerLoop = loops.OrderByDescending(loop => loop.GetExactLength()).First();
                        foreach (CurveLoop loop in loops)
                        {
                            // This is a reference comparison, so it excludes exactly the loop
                            // picked above even if another loop has equal length.
                            if (loop != outerLoop)
                            {
                                openings.Add(new Opening(el, loop));
                            }
                        }
                        break;
                    }
                }
            }
            return openings;
        }
    }
}
