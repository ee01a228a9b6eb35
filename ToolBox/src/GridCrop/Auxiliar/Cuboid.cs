/*
 * Holds a crop box as a solid in model coordinates, together with its transformed corners and
 * their midpoint.
 */
using Autodesk.Revit.DB;

namespace ToolBox.GridCrop.Auxiliar
{
    public class Cuboid
    {
        public Solid Solid { get; set; }
        public XYZ Center { get; set; }

        public XYZ Min { get; set; }
        public XYZ Max { get; set; }

        public BoundingBoxXYZ BoundingBox { get; set; }

        public Cuboid(BoundingBoxXYZ boundingBox)
        {
            Solid = Geometry.BoundingBoxSolid(boundingBox);

            Max = boundingBox.Transform.OfPoint(boundingBox.Max);
            Min = boundingBox.Transform.OfPoint(boundingBox.Min);
            // Midpoint of the transformed corners: Min (0,0,0) and Max (4,2,6) give (2,1,3). It
            // later serves as the start of the depth probe.
            Center = CalculateCentroid(Max, Min);

            BoundingBox = boundingBox;
        }

        private static XYZ CalculateCentroid(XYZ maxPoint, XYZ minPoint)
        {
            XYZ centroid = minPoint + (maxPoint - minPoint) / 2;
            return centroid;
        }
    }
}
