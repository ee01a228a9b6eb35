/*
 * Lets the user pick viewports on the active sheet and turns them into their views, but only after
 * checking that the sheet holds at least one view of an adjustable type. The ViewSheet cast relies
 * on the active view being a drawing sheet, which the command checks first.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using dalroZo.Selection;
using System.Collections.Generic;
using System.Linq;
using ToolBox.Standard;

namespace ToolBox.GridCrop.Auxiliar
{
    public class SelectViewsInSheet
    {
        public static List<View> CollectViews()
        {
            // A sheet without views of an adjustable type gives an empty list, without the pick.
            if (!AreThereSelectableViews()) return new List<View>();

            List<View> views = SelectViews();

            return views;
        }

        private static bool AreThereSelectableViews()
        {
            ViewSheet sheet = DocInfo.ActiveView as ViewSheet;

            List<View> validViewsInSheet = sheet.GetAllPlacedViews().Select(x => DocInfo.Doc.GetElement(x) as View).Where(x => GridCropView.validViews.Contains(x.ViewType)).ToList();

            if (validViewsInSheet.Count == 0) return false;

            return true;
        }

        private static List<View> SelectViews()
        {
            // The pick is limited to viewports. When the user cancels, it throws
            // OperationCanceledException, which the command turns into Cancelled.
            IList<Reference> selection = DocInfo.UIDoc.Selection.PickObjects(ObjectType.Element, new CategorySelectionFilter(BuiltInCategory.OST_Viewports), "Selecione as vistas em que se deseja ajustar os grids e levels.");

            // Picked views are not filtered by type here; views of other types are skipped later
            // by the per-view adjustment.
            var result = selection.Select(x => DocInfo.Doc.GetElement(x.ElementId)).Cast<Viewport>().Select(x => DocInfo.Doc.GetElement(x.ViewId)).Cast<View>().ToList();
            return result;
        }
    }
}
