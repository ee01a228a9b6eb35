/*
 * Command that crops grids and levels to the crop box, either in views the user picks on the
 * active sheet or in the active view itself. On a sheet, the user picks viewports and each picked
 * view is adjusted. In any other view, that view is adjusted directly, and a view type outside the
 * adjustable set commits an empty transaction. Cancelling the pick ends the command as Cancelled
 * rather than Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using dalroZo.Selection;
using ToolBox.GridCrop.Auxiliar;
using ToolBox.Standard;

namespace ToolBox.GridCrop
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AdjustGridsInView : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            DocInfo.Init(commandData);

            try
            {
                if (DocInfo.ActiveView.ViewType == ViewType.DrawingSheet)
                {
                    using (Transaction t = new Transaction(DocInfo.Doc, "ToolBox: Ajustar eixos e níveis"))
                    {
                        t.Start();

                        List<View> views = SelectViewsInSheet.CollectViews();

                        // An empty list means the sheet holds no adjustable views, so only the
                        // empty transaction commits.
                        if (views.Count != 0)
                        {
                            GridCropSheet.AdjustGridAndLevelsInMultipleViews(views);
                        }

                        t.Commit();
                    }
                }
                else
                {
                    using (Transaction t = new Transaction(DocInfo.Doc, "ToolBox: Ajustar eixos e níveis"))
                    {
                        t.Start();

                        GridCropView.AdjustGridAndLevelsAccordingToViewType(DocInfo.ActiveView);

                        t.Commit();
                    }
                }
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
