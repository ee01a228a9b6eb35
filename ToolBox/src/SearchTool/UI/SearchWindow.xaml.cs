using System;
using System.ComponentModel;
using System.Windows;
using Autodesk.Revit.UI;
using ToolBox.Common;

namespace ToolBox.SearchTool.UI
{
    /// <summary>
    /// Interface gráfica para a ferramenta SearchTool, recebe o nome e o valor do parâmetro
    /// pesquisado.
    /// </summary>
    public partial class SearchWindow : Window, IDisposable
    {
        /// <summary>
        /// Kept only to queue requests and raise the external event; Dispose drops both, so no
        /// request can be made after disposal.
        /// </summary>
        private RequestHandler windowHandler;
        private ExternalEvent windowExternalEvent;

        public SearchWindow(ExternalEvent exEvent, RequestHandler handler)
        {
            InitializeComponent();
            windowExternalEvent = exEvent;
            windowHandler = handler;
        }

        /// <summary>
        /// Evento chamado quando o botão de pesquisa é pressionado, passa o nome e o valor do
        /// parâmetro ao SearchTool e pede para o Revit selecionar os elementos.
        /// </summary>
        private void SearchClick(object sender, RoutedEventArgs e)
        {
            SearchTool.ParameterName = ParameterName.Text;
            SearchTool.ParameterValue = ParameterValue.Text;
            MakeRequest(RequestId.Search);
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.CancelSearch);
        }

        /// <summary>
        /// Evento chamado quando o usuario fecha a janela com X, funciona como se tivesse pressionado o botão de CANCEL.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // A disposed window has already answered its request, so only a close with X asks
            // for the cancel.
            if (windowHandler != null)
            {
                CancelClick(sender, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Realiza requisições para o request handler e chama o evento que o executa em API mode.
        /// </summary>
        private void MakeRequest(RequestId request)
        {
            windowHandler.Request.Make(request);
            windowExternalEvent.Raise();
        }

        /// <summary>
        /// As interfaces não são fechadas apenas escondidas, para que elas sejam fechadas é preciso chamar
        /// este método.
        /// </summary>
        public void Dispose()
        {
            windowExternalEvent.Dispose();
            windowExternalEvent = null;
            windowHandler = null;
            Close();
        }
    }
}
