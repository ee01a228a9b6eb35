using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ToolBox.Common;
using ToolBox.SearchTool.UI;
using ToolBox.ViewGen.UI;

namespace ToolBox
{
    /// <summary>
    /// Aplicação carregada pelo Revit: cria a aba do ToolBox e abre as janelas das ferramentas.
    /// </summary>
    public class App : IExternalApplication
    {
        /// <summary>
        /// The instance Revit started, used by the commands and the request handler.
        /// </summary>
        public static App thisApp;

        private ViewGenWindow viewWindow;
        private SearchWindow searchWindow;

        public Result OnStartup(UIControlledApplication application)
        {
            thisApp = this;

            application.CreateRibbonTab("ToolBox");
            RibbonPanel panel = application.CreateRibbonPanel("ToolBox", "Ferramentas");

            PulldownButton gridCrop = (PulldownButton)panel.AddItem(Pulldown("GridCrop", "GridCrop", Properties.Resources.GridCropIcon));
            gridCrop.AddPushButton(Button("GridCropView", "Ajustar na vista", "ToolBox.GridCrop.AdjustGridsInView", Properties.Resources.GridCropViewIcon, null));
            gridCrop.AddPushButton(Button("GridCropProject", "Ajustar no projeto", "ToolBox.GridCrop.AdjustGridsInAllSheets", Properties.Resources.GridCropProjectIcon, null));

            panel.AddItem(Button("ViewGen", "ViewGen", "ToolBox.ViewGen.ViewGen", Properties.Resources.ViewGenIcon, "ToolBox.ViewGen.Auxiliar.ViewGenAvailability"));

            string visibilityAvailability = "ToolBox.VisibilityTool.Auxiliar.VisibilityToolAvailability";
            PulldownButton visibility = (PulldownButton)panel.AddItem(Pulldown("VisibilityTool", "Visibilidade", Properties.Resources.VisibilityToolIcon));
            visibility.AddPushButton(Button("GridVisibility", "Eixos", "ToolBox.VisibilityTool.GridVisibility", Properties.Resources.GridVisibilityIcon, visibilityAvailability));
            visibility.AddPushButton(Button("LevelVisibility", "Níveis", "ToolBox.VisibilityTool.LevelVisibility", Properties.Resources.LevelVisibilityIcon, visibilityAvailability));
            visibility.AddPushButton(Button("PlaneVisibility", "Planos de referência", "ToolBox.VisibilityTool.PlaneVisibility", Properties.Resources.PlaneVisibilityIcon, visibilityAvailability));
            visibility.AddPushButton(Button("SectionVisibility", "Cortes", "ToolBox.VisibilityTool.SectionVisibility", Properties.Resources.SectionVisibilityIcon, visibilityAvailability));

            panel.AddItem(Button("SearchTool", "SearchTool", "ToolBox.SearchTool.SearchTool", Properties.Resources.SearchToolIcon, null));

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Abre a janela do ViewGen com as vistas já criadas; ela não bloqueia o Revit e faz suas
        /// requisições pelo evento externo.
        /// </summary>
        public void ShowViewWindow(Dictionary<string, List<View>> viewsMap)
        {
            RequestHandler handler = new RequestHandler();
            viewWindow = new ViewGenWindow(ExternalEvent.Create(handler), handler, viewsMap);
            viewWindow.Show();
        }

        public void CloseViewWindow()
        {
            viewWindow?.Dispose();
            viewWindow = null;
        }

        public void ShowSearchWindow()
        {
            RequestHandler handler = new RequestHandler();
            searchWindow = new SearchWindow(ExternalEvent.Create(handler), handler);
            searchWindow.Show();
        }

        public void CloseSearchWindow()
        {
            searchWindow?.Dispose();
            searchWindow = null;
        }

        private static PulldownButtonData Pulldown(string name, string text, System.Drawing.Bitmap icon)
        {
            ImageSource image = ToImageSource(icon);
            return new PulldownButtonData(name, text) { LargeImage = image, Image = image };
        }

        private static PushButtonData Button(string name, string text, string className, System.Drawing.Bitmap icon, string availabilityClassName)
        {
            ImageSource image = ToImageSource(icon);
            PushButtonData data = new PushButtonData(name, text, Assembly.GetExecutingAssembly().Location, className) { LargeImage = image, Image = image };
            if (availabilityClassName != null)
            {
                data.AvailabilityClassName = availabilityClassName;
            }
            return data;
        }

        private static ImageSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = stream;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                return image;
            }
        }
    }
}
