/*
 * Command that crops the grids and levels in the placed views of every sheet to each view's crop
 * box, all inside one manual transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using ToolBox.GridCrop.Auxiliar;
using ToolBox.Standard;

namespace ToolBox.GridCrop
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AdjustGridsInAllSheets : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This must run first, because the helpers read the document from DocInfo.
            DocInfo.Init(commandData);

            try
            {
                using (Transaction t = new Transaction(DocInfo.Doc, "ToolBox: Ajustar eixos e níveis"))
                {
                    t.Start();

                    GridCropSheet.AdjustGridAndLevelsInAllSheets();

                    t.Commit();
                }
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // Any exception leaves the transaction uncommitted and hands its text back as the
                // command's failure message.
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
