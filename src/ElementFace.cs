/*
 * Wraps one face of an element's solid with the labels and contact data that the intersection and
 * opening searches attach to it. getLocation reads the face normal at parameter (0.5, 0.5), stores
 * its components in x, y and z, and picks a faceType according to the element's category. It also
 * writes that type's name into faceLocation, which the opening-detection methods read and
 * overwrite. The contact fields stay empty until SetCoplanar records a touching face.
 */
using Autodesk.Revit.DB;


namespace Prop_plus
{
    internal class ElementFace
    {
        public Face face { get; set; }

        public Solid solid { get; set; }

        public Element element { get; set; }

        public string faceId { get; set; }

        public bool hasCoplanar { get; set; }
        public Element contactElement { get; set; }
        public string contactElementId { get; set; }
        public string contactElementCategory { get; set; }
        public Solid contactSolid { get; set; }
        public Face contactFace { get; set; }

        public double faceArea { get; set; }
        /// <summary>
        /// Opening area in square metres, set only when a face is relabeled as an opening.
        /// </summary>
        public double openingArea { get; set; }
        public bool isPlane { get; set; }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public string faceLocation { get; set; }

        /// <summary>
        /// Sets only the flag and the three object references; callers fill contactElementId and
        /// contactElementCategory separately.
        /// </summary>
        public void SetCoplanar(bool c, Element ce, Solid cs, Face cf)
        {
            hasCoplanar = c;
            contactElement = ce;
            contactSolid = cs;
            contactFace = cf;
        }

        /// <summary>
        /// Values are grouped by tens: 1–3 generic faces, 11–12 walls, 21–25 floors, 31–33
        /// openings.
        /// </summary>
        public enum faceType
        {
            none = 0,
            side = 1,
            bottom = 2,
            top = 3,
            sideWall = 11,
            endWall = 12,
            edgeFloor = 21,
            topFloor = 22,
            bottomFloor = 23,
            floorOpening = 24,
            floorShaft = 25,
            opening = 31,
            doorOpening = 32,
            windowOpening = 33,
        }

        public faceType getLocation()
        {
            faceType res = faceType.none;
            XYZ normal = face.ComputeNormal(new UV(0.5, 0.5));

            x = normal.X;
            y = normal.Y;
            z = normal.Z;

            // For walls, a horizontal normal perpendicular to the location line marks a side face
            // and any other horizontal normal marks an end face. For example, a wall along X with
            // normal (0, 1, 0) gives an angle of π/2, so the face is sideWall.
            if (element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Walls)) == 0)
            {
                // The comparison with zero is exact, so a normal tilted by any tiny amount falls
                // through to top or bottom.
                if (normal.Z.Equals(0))
                {
                    Line s = ((element as Wall).Location as LocationCurve).Curve as Line;

                    // A location curve that is not a Line, such as an arc, casts to null and the
                    // face stays none.
                    if (null != s)
                    {
                        XYZ wallDirection = s.Direction;

                        if (System.Math.Round((normal).AngleTo(wallDirection), 3).Equals(System.Math.Round((System.Math.PI / 2), 3)))
                        {
                            res = faceType.sideWall;
                        }
                        else
                        {
                            res = faceType.endWall;
                        }
                    }
                    else
                    {
                        res = faceType.none;
                    }
                }
                else if (normal.Z < 0)
                {
                    res = faceType.bottom;
                }
                else if (normal.Z > 0)
                {
                    res = faceType.top;
                }
            }
            else if (element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Floors)) == 0)
            {
                if (normal.Z.Equals(0))
                {
                    res = faceType.edgeFloor;
                }
                else if (normal.Z < 0)
                {
                    res = faceType.bottomFloor;
                }
                else if (normal.Z > 0)
                {
                    res = faceType.topFloor;
                }
            }
            else
            {
                if (normal.Z.Equals(0))
                {
                    res = faceType.side;
                }
                else if (normal.Z < 0)
                {
                    res = faceType.bottom;
                }
                else if (normal.Z > 0)
                {
                    res = faceType.top;
                }
            }

            // Every call overwrites faceLocation and discards any opening label set earlier.
            faceLocation = res.ToString();

            return res;
        }
    }
}
