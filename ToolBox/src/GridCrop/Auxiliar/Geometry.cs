using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace ToolBox.GridCrop.Auxiliar
{
    public class Geometry
    {
        /// <summary>
        /// Builds the box as the base rectangle at Min.Z extruded upward by the box height, then
        /// moves it by the box transform. A zero height or a zero width or depth cannot form a
        /// valid loop or extrusion.
        /// </summary>
        public static Solid BoundingBoxSolid(BoundingBoxXYZ boundingBox)
        {
            XYZ a = new XYZ(boundingBox.Min.X, boundingBox.Min.Y, boundingBox.Min.Z);
            XYZ b = new XYZ(boundingBox.Max.X, boundingBox.Min.Y, boundingBox.Min.Z);
            XYZ c = new XYZ(boundingBox.Max.X, boundingBox.Max.Y, boundingBox.Min.Z);
            XYZ d = new XYZ(boundingBox.Min.X, boundingBox.Max.Y, boundingBox.Min.Z);

            Line edge1 = Line.CreateBound(a, b);
            Line edge2 = Line.CreateBound(b, c);
            Line edge3 = Line.CreateBound(c, d);
            Line edge4 = Line.CreateBound(d, a);

            List<Curve> curveList = new List<Curve>();
            curveList.Add(edge1);
            curveList.Add(edge2);
            curveList.Add(edge3);
            curveList.Add(edge4);

            double height = boundingBox.Max.Z - boundingBox.Min.Z;

            CurveLoop baseCurveLoop = CurveLoop.Create(curveList);
            List<CurveLoop> loopList = new List<CurveLoop>();
            loopList.Add(baseCurveLoop);
            Solid boundingSolid = GeometryCreationUtilities.CreateExtrusionGeometry(loopList, XYZ.BasisZ, height);

            //The bounding box solid is now aligned with the X,Y,Z axes and has no origin offset. 
            //We need to apply the transformation of the bounding box to the solid
            var transformedBoundingSolid = SolidUtils.CreateTransformed(boundingSolid, boundingBox.Transform);
            
            return transformedBoundingSolid;
        }

        /// <summary>
        /// Moves each endpoint outward along the line by scale units, e.g. a line from (0,0,0) to
        /// (1,0,0) with scale 10 becomes (-10,0,0) to (11,0,0). The input is treated as straight:
        /// only its endpoints are used, so an arc becomes a chord.
        /// </summary>
        public static Curve ExtendLine(Curve line, double scale)
        {
            // Calculate the new endpoints for the line by extending it in both directions
            XYZ endpoint1 = line.GetEndPoint(0);
            XYZ endpoint2 = line.GetEndPoint(1);

            XYZ lineDirection = Line.CreateBound(endpoint1, endpoint2).Direction;

            XYZ vector = lineDirection * scale;

            Transform translationToFrontIntersect = Transform.CreateTranslation(vector); // Create a translation for front intersection
            Transform translationToBackIntersect = Transform.CreateTranslation(vector.Negate()); // Create a translation for back intersection

            XYZ newEndpointIntersectFront = translationToBackIntersect.OfPoint(endpoint1); // Apply the translation to the point
            XYZ newEndpointIntersectBack = translationToFrontIntersect.OfPoint(endpoint2); // Apply the translation to the point

            // Create a new Line object with the updated endpoints
            Curve extendedLine = Line.CreateBound(newEndpointIntersectFront, newEndpointIntersectBack);

            return extendedLine;
        }
    }
}
