using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ToolBox.Common;
using ToolBox.Standard;
using ToolBox.ViewGen.Auxiliar;

namespace ToolBox.ViewGen.UI
{
    /// <summary>
    /// Interface gráfica para a ferramenta ViewGen, permite que o usuário escolha
    /// as vistas que serão criadas.
    /// </summary>
    public partial class ViewGenWindow : Window, IDisposable
    {
        /// <summary>
        /// Lista de opções de geração que o usuário pode escolher, cada item possui uma
        /// lista com os nomes das vistas que podem ser geradas e um dicionario com as vistas
        /// criadas anteriormente.
        /// </summary>
        static List<ViewGroup> ViewGroups = new List<ViewGroup>();
        /// <summary>
        /// Dicionario com as vistas referentes ao ViewGroup selecionado.
        /// </summary>
        static Dictionary<string, View> ViewsDict = new Dictionary<string, View>();
        /// <summary>
        /// Lista com os nomes dos botões que foram pressionado na ordem que foram pressionados.
        /// </summary>
        static List<string> ViewsQueue = new List<string>();
        /// <summary>
        /// Kept only to queue requests and raise the external event; Dispose drops both, so no
        /// request can be made after disposal.
        /// </summary>
        private RequestHandler windowHandler;
        private ExternalEvent windowExternalEvent;
        /// <summary>
        /// Nome do grupo do ViewGroup atualmente selecionado.
        /// </summary>
        private string viewGroupName;
        /// <summary>
        /// Setting this also swaps ViewsDict to the matching group's map, so preview and creation
        /// always look up views in the current group.
        /// </summary>
        public string ViewGroupName
        {
            get => viewGroupName;
            private set
            {
                viewGroupName = value;
                // First throws if no group has this name, so the Revit side must supply every name
                // the check boxes can select.
                ViewsDict = ViewGroups.Where(group => group.Name == value).First().ViewsMap;
            }
        }

        /// <summary>
        /// The Revit side must create the views beforehand; this window only previews them and
        /// later picks which to keep or delete.
        /// </summary>
        public ViewGenWindow(ExternalEvent exEvent, RequestHandler handler, Dictionary<string, List<View>> viewsMap)
        {
            InitializeComponent();
            windowExternalEvent = exEvent;
            windowHandler = handler;
            // The static lists live across window instances, so they are rebuilt here before
            // anything reads them.
            BuildViewGroupsList(viewsMap);
            // With exactly two groups only the Normal and Isolated variants exist, so rotation
            // cannot be offered.
            if (ViewGroups.Count == 2)
            {
                DisableRotateCheckBox();
            }
            // Checking 3D fires ToggleCheck, so the window opens showing a 3D preview and
            // "Vista3D" already queued.
            Vista3D.IsChecked = true;
        }

        /// <summary>
        /// Gera a lista de ViewGroup para o usuário a partir das views já criadas.
        /// E seleciona o primeiro ViewGroup como default.
        /// </summary>
        /// <param name="viewsMap">Dicionario com ViewGroups e suas vistas</param>
        private void BuildViewGroupsList(Dictionary<string, List<View>> viewsMap)
        {
            // Clearing ViewsDict here empties the map of the old window's current group, which is
            // no longer needed.
            ViewsQueue.Clear();
            ViewsDict.Clear();
            ViewGroups.Clear();
            foreach (string key in viewsMap.Keys)
            {
                ViewGroups.Add(new ViewGroup(key, viewsMap[key]));
            }
            // "Normal" must be a key of viewsMap, or the setter throws.
            ViewGroupName = "Normal";
        }

        private void DisableRotateCheckBox()
        {
            RotateCheckBox.Foreground = Brushes.DimGray;
            RotateCheckBox.FontWeight = FontWeights.Normal;
            RotateCheckBox.IsEnabled = false;
        }

        /// <summary>
        /// Evento chamado quando um dos botões de vista é marcado, o mesmo cria uma preview com a vista marcada
        /// e o seu nome é salvo na lista pedindo para que a vista seja criada.
        /// </summary>
        private void ToggleCheck(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            ClearPreviews();
            // The button's x:Name doubles as the dictionary key, so the XAML names must match
            // ViewGroup.ViewNames exactly.
            ElementId viewId = ViewsDict[toggleButton.Name].Id;
            // Only one preview is shown at a time; ClearPreviews above disposes the previous one
            // before this is added.
            ModelPreview.Children.Add(new PreviewControl(DocInfo.Doc, viewId));
            // Names can repeat here when a button is checked more than once; Remove drops only the
            // first copy.
            ViewsQueue.Add(toggleButton.Name);
        }

        /// <summary>
        /// Evento chamado quando um dos botões de vista é desmarcado, a preview é apagada, o botão em questão
        /// e removido da lista e uma preview atualizada é criada.
        /// </summary>
        private void ToggleUncheck(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            ClearPreviews();
            ViewsQueue.Remove(toggleButton.Name);
            // Falls back to the most recently checked button still queued, or shows nothing when
            // none are left.
            UpdatePreview();
        }

        //Remove o controle dentro do painel e da dispose no mesmo.
        private void ClearPreviews()
        {
            // Each preview is disposed before removal so that its native view resources are
            // released, not just detached.
            foreach (var child in ModelPreview.Children)
            {
                if (child is PreviewControl previewControl)
                {
                    previewControl.Dispose();
                }
            }
            ModelPreview.Children.Clear();
        }

        /// <summary>
        /// Atualiza a preview de visualização com o ultimo botão de vista selecionado pelo usuário,
        /// caso a lista esteja vazia não faz mais nada.
        /// </summary>
        private void UpdatePreview()
        {
            if (ViewsQueue.Count > 0)
            {
                string viewName = ViewsQueue.ElementAt(ViewsQueue.Count - 1);
                ElementId viewId = ViewsDict[viewName].Id;
                ModelPreview.Children.Add(new PreviewControl(DocInfo.Doc, viewId));
            }
        }

        /// <summary>
        /// Evento chamado quando o usuario deseja mover o botão de vista do painel de vistas disponiveis
        /// para o painel de vistas selecionadas.
        /// </summary>
        private void AddViewsButton(object sender, RoutedEventArgs e)
        {
            List<ToggleButton> selectedViews = GetSelectedViews(AvailableViews);
            if (selectedViews.Count > 0)
            {
                foreach (var item in selectedViews)
                {
                    // Called directly because the Unchecked handler is detached while the button
                    // moves between panels; this keeps the queue and preview in step.
                    ToggleUncheck(item, e);
                    AvailableViews.Children.Remove(item);
                    SelectedViews.Children.Add(item);
                    // The selection is reset after the move so the button is not carried over as
                    // selected in its new panel.
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Evento chamado quando o usuario deseja mover o botão de vista do painel de vistas selecionadas
        /// para o painel de vistas disponiveis.
        /// </summary>
        private void RemoveViewsButton(object sender, RoutedEventArgs e)
        {
            List<ToggleButton> selectedViews = GetSelectedViews(SelectedViews);
            if (selectedViews.Count > 0)
            {
                foreach (var item in selectedViews)
                {
                    SelectedViews.Children.Remove(item);
                    AvailableViews.Children.Add(item);
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Evento chamado quando o usuario deseja mover todos os botões de vista do painel de vistas disponiveis
        /// para o painel de vistas selecionadas.
        /// </summary>
        private void AddAllViewsButton(object sender, RoutedEventArgs e)
        {
            TransferToggleButtons(AvailableViews, SelectedViews, e);
        }

        /// <summary>
        /// Evento chamado quando o usuario deseja mover todos os botões de vista do painel de vistas selecionadas
        /// para o painel de vistas disponiveis.
        /// </summary>
        private void RemoveAllViewsButton(object sender, RoutedEventArgs e)
        {
            TransferToggleButtons(SelectedViews, AvailableViews, e);
        }

        /// <summary>
        /// Método auxiliar para AddAllViewsButton e RemoveAllViewsButton, move TODOS os botões de um
        /// lado para o outro.
        /// </summary>
        /// <param name="senderPanel">Painel o qual quer que os controles sejam transferidos de</param>
        /// <param name="otherPanel">Painel o qual quer que os controles sejam transferidos para</param>
        private void TransferToggleButtons(StackPanel senderPanel, StackPanel otherPanel, RoutedEventArgs e)
        {
            // Iterates backwards because items are removed from the collection being walked.
            for (int i = senderPanel.Children.Count - 1; i >= 0; i--)
            {
                ToggleButton item = senderPanel.Children[i] as ToggleButton;
                // Removing a button that is not in the queue does nothing, so uncheck is safe for
                // buttons that were never checked.
                ToggleUncheck(item, e);
                senderPanel.Children.Remove(item);
                otherPanel.Children.Add(item);
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Retorna uma lista com os botões que foram selecionados no painel passado como parâmetro
        /// para que operações de multipla seleção possam ser feitas.
        /// </summary>
        private List<ToggleButton> GetSelectedViews(StackPanel stackPanel)
        {
            List<ToggleButton> views = new List<ToggleButton>();
            foreach (UIElement i in stackPanel.Children)
            {
                if (i is ToggleButton item && item.IsChecked == true)
                {
                    views.Add(item);
                }
            }
            return views;
        }

        /// <summary>
        /// The four handlers map the two boxes onto groups: neither gives Normal, rotate gives
        /// Rotated, isolate gives IsolatedNormal, both give IsolatedRotated.
        /// </summary>
        private void RotateCheck(object sender, RoutedEventArgs e)
        {
            // The preview is cleared first because it belongs to the old group's view;
            // UpdatePreview then shows the same button's view from the new group.
            ClearPreviews();
            if (IsolateCheckBox.IsChecked == true)
            {
                ViewGroupName = "IsolatedRotated";
            }
            else
            {
                ViewGroupName = "Rotated";
            }
            UpdatePreview();
        }

        private void RotateUncheck(object sender, RoutedEventArgs e)
        {
            ClearPreviews();
            if (IsolateCheckBox.IsChecked == true)
            {
                ViewGroupName = "IsolatedNormal";
            }
            else
            {
                ViewGroupName = "Normal";
            }
            UpdatePreview();
        }

        private void IsolateCheck(object sender, RoutedEventArgs e)
        {
            ClearPreviews();
            if (RotateCheckBox.IsChecked == true)
            {
                ViewGroupName = "IsolatedRotated";
            }
            else
            {
                ViewGroupName = "IsolatedNormal";
            }
            UpdatePreview();
        }

        private void IsolateUncheck(object sender, RoutedEventArgs e)
        {
            ClearPreviews();
            if (RotateCheckBox.IsChecked == true)
            {
                ViewGroupName = "Rotated";
            }
            else
            {
                ViewGroupName = "Normal";
            }
            UpdatePreview();
        }

        /// <summary>
        /// Evento chamado quando o botão de completado e pressionado, muda a váriavel estática pertencente ao ViewGen
        /// passando as vistas que serão criadas e pedindo para o Revit criar as mesmas.
        /// </summary>
        private void CreateClick(object sender, RoutedEventArgs e)
        {
            ClearPreviews();
            if (SelectedViews.Children.Count > 0)
            {
                // Views left in the available panel are deleted along with every view of the other
                // groups, so only the chosen views of the current group remain.
                ViewGen.ViewsToDelete = GetViewsOnPanel(AvailableViews).Select(elem => elem.Id).ToList();
                ViewGen.ViewsToDelete.AddRange(GetViewsFromViewGroupsExceptCurrent(ViewGroupName));
                ViewGen.CreatedViews = GetViewsOnPanel(SelectedViews);
                MakeRequest(RequestId.Create);
            }
            else
            {
                // An empty selection acts like cancel and deletes every pre-generated view.
                ViewGen.ViewsToDelete = GetAllViewsFromViewGroups();
                MakeRequest(RequestId.CancelCreate);
            }
        }

        /// <summary>
        /// Método auxiliar do CreateClick, retorna a lista de vistas que existem em um dado painel.
        /// </summary>
        private List<View> GetViewsOnPanel(StackPanel panel)
        {
            List<View> views = new List<View>();
            foreach (UIElement i in panel.Children)
            {
                ToggleButton item = i as ToggleButton;
                // The lookup uses the current group, so the result follows the rotate and isolate
                // boxes at the moment of the click.
                views.Add(ViewsDict[item.Name]);
            }
            return views;
        }

        /// <summary>
        /// Evento chamado quando o usuario deseja fechar a interface de criação de vistas.
        /// Faz a interface removar as vistas que foram gerados anteriormente no clique de OK fazendo com que
        /// ao apertar CANCEL muitas vistas não sejam criadas desnecessariamente.
        /// </summary>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            ClearPreviews();
            ViewGen.ViewsToDelete = GetAllViewsFromViewGroups();
            MakeRequest(RequestId.CancelCreate);
        }

        /// <summary>
        /// Evento chamado quando o usuario fecha a janela com X, funciona como se tivesse pressionado o botão de CANCEL.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Both fields still null means neither button has sent a request, so closing with X
            // must clean up too; otherwise the pre-generated views would stay in the model.
            if (ViewGen.ViewsToDelete == null && ViewGen.CreatedViews == null)
            {
                CancelClick(sender, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Método auxiliar do CancelClick e do CreateClick, retorna todas as vistas pertencentes aos ViewGroups
        /// criados pela interface.
        /// </summary>
        private List<ElementId> GetAllViewsFromViewGroups()
        {
            List<ElementId> viewIdList = new List<ElementId>();
            foreach (ViewGroup group in ViewGroups)
            {
                viewIdList.AddRange(group.ViewsMap.Values.Select(view => view.Id));
            }
            return viewIdList;
        }

        /// <summary>
        /// Método auxiliar do CreateClick, retorna todas as vistas pertencentes a todos os ViewGroups com exceção
        /// daquele que o usuario selecionou na interface.
        /// </summary>
        private List<ElementId> GetViewsFromViewGroupsExceptCurrent(string groupToExclude)
        {
            List<ElementId> viewIdList = new List<ElementId>();
            foreach (ViewGroup group in ViewGroups)
            {
                if (group.Name != groupToExclude)
                {
                    viewIdList.AddRange(group.ViewsMap.Values.Select(view => view.Id));
                }
            }
            return viewIdList;
        }

        /// <summary>
        /// Realiza requisições para o request handler, passando o ID da requisição e chama o evento
        /// que funciona em API mode chamando o método Handle no request handler. 
        /// </summary>
        private void MakeRequest(RequestId request)
        {
            // The request is stored first and Raise comes after, because Revit runs the handler
            // later in API context and it reads the stored request there.
            windowHandler.Request.Make(request);
            windowExternalEvent.Raise();
        }

        /// <summary>
        /// As interfaces não são fechadas apenas escondidas, para que elas sejam fechadas é preciso chamar
        /// este método.
        /// </summary>
        public void Dispose()
        {
            // Close triggers OnWindowClosing; by then ViewsToDelete is normally set, so no second
            // cancel request is made.
            windowExternalEvent.Dispose();
            windowExternalEvent = null;
            windowHandler = null;
            Close();
        }
    }
}
