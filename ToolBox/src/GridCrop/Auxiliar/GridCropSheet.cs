/*
 * Crops grids and levels in views on sheets. All sheets of DocInfo.Doc are collected, and each
 * sheet's placed views are narrowed to the types in GridCropView.validViews. Each remaining view
 * goes to GridCropView's per-view adjustment. The caller must already have a transaction open,
 * since the adjustment changes datum extents.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace ToolBox.GridCrop.Auxiliar
{
    public class GridCropSheet
    {
        public static void AdjustGridAndLevelsInAllSheets()
        {
            List<ViewSheet> sheets = GetAllSheetsInProject();

            if (sheets.Count != 0)
            {
                foreach (ViewSheet sheet in sheets)
                {
                    AdjustGridAndLevelsInSheet(sheet);
                }
            }
        }

        private static List<ViewSheet> GetAllSheetsInProject()
        {
            FilteredElementCollector collector = new FilteredElementCollector(Standard.DocInfo.Doc);

            List<ViewSheet> sheets = collector.OfClass(typeof(ViewSheet)).ToElements().Cast<ViewSheet>().ToList();
            return sheets;
        }

        private static void AdjustGridAndLevelsInSheet(ViewSheet sheet)
        {
            List<View> views = GetAllValidViewsInSheet(sheet);

            if (views.Count != 0)
            {
                AdjustGridAndLevelsInMultipleViews(views);
            }
        }

        private static List<View> GetAllValidViewsInSheet(ViewSheet sheet)
        {
            // Placed view ids are resolved to View elements and kept only when their type is
            // adjustable, so a sheet left with none is skipped.
            List<View> views = sheet.GetAllPlacedViews().Select(x => Standard.DocInfo.Doc.GetElement(x) as View).Where(x => GridCropView.validViews.Contains(x.ViewType)).ToList();
            return views;
        }

        public static void AdjustGridAndLevelsInMultipleViews(List<View> views)
        {
            foreach (View view in views)
            {
                GridCropView.AdjustGridAndLevelsAccordingToViewType(view);
            }
        }
    }
}
