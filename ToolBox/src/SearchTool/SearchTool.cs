/*
 * Shows a search window and later selects the document's elements whose parameter value, shown as
 * text, matches what the user typed. The search reads the two static fields below, which the
 * window sets, and reads the document that Execute records in DocInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ToolBox.Standard;

namespace ToolBox.SearchTool
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class SearchTool : IExternalCommand
    {
        /// <summary>
        /// Nome e valor do parâmetro pesquisado, definidos pela janela de pesquisa.
        /// </summary>
        public static string ParameterName;
        public static string ParameterValue;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This must run before the window opens, because SearchElementsByParam reads Doc and
            // UIDoc from DocInfo.
            DocInfo.Init(commandData);

            try
            {
                App.thisApp.ShowSearchWindow();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Seleciona os elementos do documento cujo parâmetro de nome ParameterName mostra o valor
        /// ParameterValue.
        /// </summary>
        public static void SearchElementsByParam()
        {
            // The match compares display strings. An element without the parameter yields null, so
            // it is kept only when ParameterValue is also null.
            List<ElementId> ids = new FilteredElementCollector(DocInfo.Doc)
                .WhereElementIsNotElementType()
                .ToElements()
                .Where(elem => elem.LookupParameter(ParameterName)?.AsValueString() == ParameterValue)
                .Select(elem => elem.Id)
                .ToList();

            // The matches replace the current selection, so no match clears it.
            DocInfo.UIDoc.Selection.SetElementIds(ids);
        }
    }
}
