/*
 * Runs queued toolbox requests in an API context: a caller stores a RequestId in Request and
 * raises the external event, and Execute then takes that id and acts on it. Take swaps the stored
 * value back to Invalid in one atomic step, so each stored request is acted on once. A second
 * raise with nothing new stored falls into the Invalid case and does nothing. Search and Create
 * each run their work first and then close the matching window.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Linq;
using ToolBox.Standard;
using ToolBox.ViewGen;
using ToolBox.SearchTool;

namespace ToolBox.Common
{
    public class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// A public property to access from Idling.
        /// </summary>
        public Request Request { get; } = new Request();

        /// <summary>
        /// Runs the pending request when "ExternalEvent.Raise()" is called.
        /// </summary>
        public void Execute(UIApplication app)
        {
            // The slot is reset before the work runs, so a request stored during the work waits
            // for the next raise.
            switch (Request.Take())
            {
                case RequestId.Invalid:
                    {
                        break;
                    }
                case RequestId.Search:
                    {
                        SelectElements();
                        break;
                    }
                case RequestId.Create:
                    {
                        PurgeUnusedViews();
                        break;
                    }
                case RequestId.CancelSearch:
                    {
                        App.thisApp.CloseSearchWindow();
                        break;
                    }
                case RequestId.CancelCreate:
                    {
                        PurgeUnusedViews();
                        break;
                    }
                default:
                    {
                        TaskDialog.Show("Warning", "No valid request has been taken.");
                        break;
                    }
            }
        }

        public string GetName()
        {
            return "ToolBox Event";
        }

        private void SelectElements()
        {
            SearchTool.SearchTool.SearchElementsByParam();
            App.thisApp.CloseSearchWindow();
        }

        private void PurgeUnusedViews()
        {
            ViewGen.ViewGen.DeleteUnusedViews();
            App.thisApp.CloseViewWindow();
        }
    }
}
