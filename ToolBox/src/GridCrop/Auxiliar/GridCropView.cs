/*
 * Crops each grid, and in section-type views that don't look straight up or down also each level,
 * to the 3D extent of a view's crop box by rewriting its view-specific curve. For each datum, the
 * curve shown in the view is stretched far in both directions and shifted along the view depth
 * into the crop-box solid. It is then clipped by intersecting it with that solid, shifted back by
 * the inverse translation, and written to the view. validViews decides which views are touched,
 * and sectionViews decides where levels are also cropped.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace ToolBox.GridCrop.Auxiliar
{
    public class GridCropView
    {
        public static HashSet<ViewType> validViews = new HashSet<ViewType>
        {
            ViewType.AreaPlan,
            ViewType.CeilingPlan,
            ViewType.Detail,
            ViewType.Elevation,
            ViewType.EngineeringPlan,
            ViewType.FloorPlan,
            ViewType.Section
        };

        public static HashSet<ViewType> sectionViews = new HashSet<ViewType>
        {
            ViewType.Elevation,
            ViewType.Section,
            ViewType.Detail
        };

        public static void AdjustGridAndLevelsAccordingToViewType(View view)
        {
            if (!validViews.Contains(view.ViewType)) return;

            Cuboid cuboid = new Cuboid(view.CropBox);

            SetAllGridsAccordingToCropBox(cuboid, view);

            // A rounded |Z| of 1 means the view looks straight up or down. A ViewDirection Z of
            // -0.9999999 rounds to -1 and gives 1, so levels are skipped in such a view even when
            // its type is in sectionViews.
            double result = System.Math.Abs(System.Math.Round(view.ViewDirection.Z, 5));

            if (sectionViews.Contains(view.ViewType) && result != 1)
            {
                SetAllLevelsAccordingToCropBox(cuboid, view);
            }
        }

        private static void SetAllGridsAccordingToCropBox(Cuboid cuboidCropBox, View view)
        {
            List<Grid> grids = GetAllGridsInView(view);

            foreach (Grid grid in grids)
            {
                SetGridAccordingToCropBox(grid, cuboidCropBox, view);
            }
        }

        private static List<Grid> GetAllGridsInView(View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(Standard.DocInfo.Doc, view.Id);

            // The collector is scoped by view.Id, so only grids visible in this view are
            // collected, and grids with a null Location are left out.
            List<Grid> grids = collector.OfCategory(BuiltInCategory.OST_Grids).WhereElementIsNotElementType().ToElements().Where(x => x.Location != null).Cast<Grid>().ToList();
            return grids;
        }

        private static void SetGridAccordingToCropBox(Grid gridInView, Cuboid cuboidCropBox, View view)
        {
            Curve gridLine = GetGridLineInView(gridInView, view);
            Curve result = GetCurveAndCuboidIntersection(gridLine, cuboidCropBox, view);
            gridInView.SetCurveInView(DatumExtentType.ViewSpecific, view, result);
        }

        private static Curve GetGridLineInView(Grid grid, View view)
        {
            // Only the first view-specific curve is taken, and it is the one later replaced.
            Curve datumPlaneProjection = grid.GetCurvesInView(DatumExtentType.ViewSpecific, view).First();
            return datumPlaneProjection;
        }

        private static void SetAllLevelsAccordingToCropBox(Cuboid cuboidCropBox, View view)
        {
            List<Level> levels = GetAllLevelsInView(view);

            foreach (Level level in levels)
            {
                SetLevelAccordingToCropBox(level, cuboidCropBox, view);
            }
        }

        private static List<Level> GetAllLevelsInView(View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(Standard.DocInfo.Doc, view.Id);

            List<Level> levels = collector.OfCategory(BuiltInCategory.OST_Levels).WhereElementIsNotElementType().ToElements().Cast<Level>().ToList();
            return levels;
        }

        private static void SetLevelAccordingToCropBox(Level levelInView, Cuboid cuboidCropBox, View view)
        {   
            Curve levelLine = GetLevelLineInView(levelInView, view);
            Curve result = GetCurveAndCuboidIntersection(levelLine, cuboidCropBox, view);
            levelInView.SetCurveInView(DatumExtentType.ViewSpecific, view, result);
        }

        private static Curve GetLevelLineInView(Level level, View view)
        {
            Curve datumPlaneProjection = level.GetCurvesInView(DatumExtentType.ViewSpecific, view).First();
            return datumPlaneProjection;
        }

        private static Curve GetCurveAndCuboidIntersection(Curve lineInView, Cuboid cuboidCropBox, View view)
        {
            // Each end is pushed 10000 units out along the curve, so a 30-unit grid line becomes
            // 20030 units long and reaches past any crop box smaller than that.
            double scale = 10000;
            Curve extendedLine = Geometry.ExtendLine(lineInView, scale);

            Transform translationLineToCroppedBoxCenter = TranslationBetweenLineAndCuboidCenters(view, cuboidCropBox, scale);

            // The shift along the view depth places the long curve inside the crop-box solid, so
            // that it can cross the solid.
            Curve transformedCurve = extendedLine.CreateTransformed(translationLineToCroppedBoxCenter);

            SolidCurveIntersection intersection = cuboidCropBox.Solid.IntersectWithCurve(transformedCurve, new SolidCurveIntersectionOptions());

            // Only the first intersection segment is kept, and the code relies on the shifted
            // curve crossing the solid at least once.
            Curve intersectedGridLine = intersection.GetCurveSegment(0);

            // The inverse translation returns the clipped segment to the datum curve's original
            // depth before it is written to the view.
            Curve result = intersectedGridLine.CreateTransformed(translationLineToCroppedBoxCenter.Inverse);

            return result;
        }

        private static Transform TranslationBetweenLineAndCuboidCenters(View view, Cuboid cuboidCropBox ,double scale)
        {
            //Create the Back and Front curves that will be used to align the Grid Line with the BoundingBoxXYZ center.
            XYZ viewDirection = view.ViewDirection.Negate();

            XYZ cubeCenter = cuboidCropBox.Center;

            XYZ translation = viewDirection * scale;

            Transform translationToFrontLine = Transform.CreateTranslation(translation);
            
            XYZ endcube = translationToFrontLine.OfPoint(cubeCenter);

            // A 10000-unit segment runs from the box center along the negated view direction.
            // Because it starts inside the solid, its first intersection segment runs from the
            // center to the face where it leaves.
            Curve straightLine = Line.CreateBound(cubeCenter, endcube);

            SolidCurveIntersection solidCurveIntersection = cuboidCropBox.Solid.IntersectWithCurve(straightLine, new SolidCurveIntersectionOptions());

            Curve frontCurve = solidCurveIntersection.GetCurveSegment(0);

            XYZ front = frontCurve.GetEndPoint(0);
            XYZ back = frontCurve.GetEndPoint(1);

            // The offset runs from the center to that face along the depth: a crop box 20 units
            // deep around its center gives an offset of length 10.
            XYZ offset = back - front;

            Transform translationBackFrontLine = Transform.CreateTranslation(offset);

            return translationBackFrontLine;
        }
    }
}
