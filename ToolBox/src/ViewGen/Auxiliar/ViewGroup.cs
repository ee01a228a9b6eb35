using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ToolBox.ViewGen.Auxiliar
{
    /// <summary>
    /// Classe que representa o tipo de geração escolhido pelo usuário, existem quatro no total.
    /// </summary>
    public class ViewGroup
    {
        /// <summary>
        /// Nomes possíveis para as vistas.
        /// </summary>
        private static readonly List<string> ViewNames = new List<string>()
        {
            "Superior",
            "Norte",
            "Sul",
            "Leste",
            "Oeste",
            "Vista3D"
        };

        /// <summary>
        /// Nome do ViewGroup em questão.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Dicionario com as vistas deste ViewGroup.
        /// </summary>
        public Dictionary<string, View> ViewsMap { get; set; }

        /// <summary>
        /// The views are keyed by position, so the list must follow the ViewNames order; more than
        /// six views throws out of range.
        /// </summary>
        public ViewGroup(string name, List<View> views)
        {
            Name = name;
            ViewsMap = new Dictionary<string, View>();
            for (int i = 0; i < views.Count; i++)
            {
                ViewsMap.Add(ViewNames[i], views[i]);
            }
        }
    }
}
