// Stand-in for Revit, the program that loads ToolBox (see README): opens the demo model, runs the
// command classes named on the command line in turn, the way Revit does, and prints each result and
// then the state of every view. Picks and dialog answers are read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Uso: RevitHost COMANDO [COMANDO...] [--view NOME]");
                return 2;
            }
            DemoModel model = new DemoModel();
            int option = Array.IndexOf(args, "--view");
            string viewName = option < 0 ? model.Plan.Name : args[option + 1];
            View activeView = model.Views.FirstOrDefault(view => view.Name == viewName);
            if (activeView == null)
            {
                Console.Error.WriteLine("Vista não encontrada: " + viewName);
                return 2;
            }

            Console.WriteLine("Elementos:");
            foreach (Element element in new FilteredElementCollector(model.Doc))
            {
                Console.WriteLine($"  {element.Id,3} {element.Category?.Name ?? "-",-14} {element.GetType().Name,-22} {element.Name}");
            }
            int lastId = new FilteredElementCollector(model.Doc).ToElementIds().Last().IntegerValue;
            Console.WriteLine("Vista ativa: " + activeView.Name);

            UIDocument uiDocument = new UIDocument(model.Doc, activeView);
            foreach (string commandName in args.Where((arg, index) => option < 0 || index < option || index > option + 1))
            {
                IExternalCommand command = (IExternalCommand)Activator.CreateInstance(Assembly.Load("ToolBox").GetType(commandName, true));
                Result result;
                string message;
                try
                {
                    result = Run(command, uiDocument, out message);
                }
                catch (Exception e)
                {
                    // Revit reports an exception that leaves a command as a failure.
                    result = Result.Failed;
                    message = e.GetType().Name + ": " + e.Message;
                }

                Console.WriteLine("Resultado: " + result);
                Console.WriteLine("Mensagem: " + message);
            }
            PrintState(uiDocument, lastId);
            return 0;
        }

        /// <summary>
        /// Runs a command as Revit does, on the document and view open in the UI.
        /// </summary>
        public static Result Run(IExternalCommand command, UIDocument uiDocument, out string message)
        {
            message = "";
            // The element set is never read back after the command, whereas Revit highlights the
            // elements a failing command puts in it.
            return command.Execute(new ExternalCommandData(new UIApplication(uiDocument)), ref message, new ElementSet());
        }

        private static void PrintState(UIDocument uiDocument, int lastId)
        {
            Document doc = uiDocument.Document;
            List<Element> elements = new FilteredElementCollector(doc).ToList();
            foreach (View view in elements.OfType<View>().Where(view => !view.IsTemplate))
            {
                Console.WriteLine($"Vista {view.Id} {view.Name} ({view.ViewType}){(view.Id.IntegerValue > lastId ? " [criada]" : "")}");
                BoundingBoxXYZ crop = view.CropBox;
                if (crop != null)
                {
                    Console.WriteLine("  recorte: " + crop.Transform.OfPoint(crop.Min) + " a " + crop.Transform.OfPoint(crop.Max));
                }
                foreach (DatumPlane datum in new FilteredElementCollector(doc, view.Id).OfClass(typeof(DatumPlane)))
                {
                    Console.WriteLine($"  {datum.Name}: {datum.GetCurvesInView(DatumExtentType.ViewSpecific, view)[0]}");
                }
                Print("  ocultos: ", elements.Where(element => element.IsHidden(view)).Select(element => element.Name));
                Print("  categorias ocultas: ", Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(category => view.GetCategoryHidden(new ElementId(category))).Select(category => category.ToString()));
                Print("  filtros: ", view.GetFilters().Select(id => doc.GetElement(id).Name + (view.GetIsFilterEnabled(id) ? " (ativo)" : " (desativado)")));
                Print("  modelo de vista: ", new[] { doc.GetElement(view.ViewTemplateId)?.Name }.Where(name => name != null));
            }
            Console.WriteLine("Vista ativa: " + uiDocument.ActiveView.Name);
            Console.WriteLine("Seleção: " + string.Join(" ", uiDocument.Selection.GetElementIds()));
        }

        private static void Print(string label, IEnumerable<string> values)
        {
            if (values.Any()) Console.WriteLine(label + string.Join(", ", values));
        }
    }
}
