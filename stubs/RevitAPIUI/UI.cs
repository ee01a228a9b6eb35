// Stand-in for the Revit API (RevitAPIUI.dll): the application and document as the add-in sees
// them, picks, dialogs, external events and the ribbon, only what ToolBox calls. Picks and dialog
// answers are read from standard input; dialogs and prompts are printed. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public enum TaskDialogResult { None, Ok, Cancel, Close }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Cancel = 8 }

    public enum ExternalEventRequest { Accepted }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
            Current = this;
        }

        internal static UIApplication Current { get; private set; }

        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document, View activeView)
        {
            Document = document;
            ActiveView = activeView;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public View ActiveView { get; set; }
        public Selection.Selection Selection { get; }
    }

    public class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine(title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }

        /// <summary>
        /// The answer, "ok" or "cancel", is read from standard input.
        /// </summary>
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            Show(title, mainInstruction + " [" + buttons + "]");
            return Console.ReadLine()?.Trim().ToLowerInvariant() == "ok" ? TaskDialogResult.Ok : TaskDialogResult.Cancel;
        }
    }

    /// <summary>
    /// Revit runs the handler later, in API context; the stand-in runs it when raised.
    /// </summary>
    public class ExternalEvent : IDisposable
    {
        private IExternalEventHandler handler;

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent { handler = handler };

        public ExternalEventRequest Raise()
        {
            handler.Execute(UIApplication.Current);
            return ExternalEventRequest.Accepted;
        }

        public void Dispose() => handler = null;
    }

    /// <summary>
    /// Revit draws the view here; the stand-in shows its name.
    /// </summary>
    public class PreviewControl : ContentControl, IDisposable
    {
        public PreviewControl(Document document, ElementId viewId) { Content = document.GetElement(viewId).Name; }

        public void Dispose() { }
    }

    /// <summary>
    /// The ribbon is not drawn here: each call only hands back the item asked for.
    /// </summary>
    public class UIControlledApplication
    {
        public void CreateRibbonTab(string tabName) { }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => new RibbonPanel();
    }

    public class RibbonPanel
    {
        internal RibbonPanel() { }

        public RibbonItem AddItem(RibbonItemData itemData) => itemData is PulldownButtonData ? new PulldownButton() : (RibbonItem)new PushButton();
    }

    public abstract class RibbonItemData { }

    public abstract class ButtonData : RibbonItemData
    {
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) { }

        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) { }
    }

    public abstract class RibbonItem { }

    public class PushButton : RibbonItem
    {
        internal PushButton() { }
    }

    public class PulldownButton : RibbonItem
    {
        internal PulldownButton() { }

        public PushButton AddPushButton(PushButtonData buttonData) => new PushButton();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private readonly Document document;
        private List<ElementId> selected = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        /// <summary>
        /// Reads picks until one passes the filter.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter)
        {
            IList<Reference> picked;
            do
            {
                picked = PickObjects(objectType, selectionFilter, "Selecione um elemento.");
            }
            while (picked.Count == 0);
            return picked[0];
        }

        /// <summary>
        /// Prints the prompt and reads one line of element ids; those the filter refuses are
        /// dropped. An empty line or the end of the input is Esc.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            Console.WriteLine(statusPrompt);
            string line = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(line)) throw new Autodesk.Revit.Exceptions.OperationCanceledException();
            return line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => document.GetElement(new ElementId(int.Parse(id))))
                .Where(element => element != null && selectionFilter.AllowElement(element))
                .Select(element => new Reference(element))
                .ToList();
        }

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => selected = elementIds.ToList();
    }
}
