using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

// Commands share static state (DocInfo) and the console, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolBox.Tests
{
    internal static class Host
    {
        /// <summary>
        /// Runs the command on the view as the host does, with the given picks and answers, and
        /// returns what it printed.
        /// </summary>
        public static string Run(IExternalCommand command, View view, string input, out Result result)
        {
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            result = Program.Run(command, new UIDocument(view.Document, view), out string message);
            return output + message;
        }

        public static Result Run(IExternalCommand command, View view, string input = "")
        {
            Run(command, view, input, out Result result);
            return result;
        }

        public static string Curve(DatumPlane datum, View view) => datum.GetCurvesInView(DatumExtentType.ViewSpecific, view)[0].ToString();
    }
}
