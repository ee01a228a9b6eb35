using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ToolBox.Standard
{
    /// <summary>
    /// Documento e vista em que o comando atual trabalha, lidos do Revit no início de cada comando.
    /// </summary>
    public static class DocInfo
    {
        public static UIDocument UIDoc { get; private set; }

        public static Document Doc { get; private set; }

        /// <summary>
        /// Read from the UI each time, so it follows a view activated during the command.
        /// </summary>
        public static View ActiveView => UIDoc.ActiveView;

        public static void Init(ExternalCommandData commandData)
        {
            UIDoc = commandData.Application.ActiveUIDocument;
            Doc = UIDoc.Document;
        }
    }
}
