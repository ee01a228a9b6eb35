using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ToolBox.ViewGen.Auxiliar
{
    /// <summary>
    /// Classe que controla se a ferramenta pode ser executada baseado na vista ativa ou seleção.
    /// </summary>
    public class ViewGenAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// The tool is enabled only while the active view has one of these types.
        /// </summary>
        private readonly List<ViewType> PossibleViews = new List<ViewType>()
        {
            ViewType.CeilingPlan,
            ViewType.Detail,
            ViewType.Elevation,
            ViewType.EngineeringPlan,
            ViewType.FloorPlan,
            ViewType.Section,
            ViewType.ThreeD
        };
        /// <summary>
        /// Checa se alguns pré-requisitos estão de acordo antes de permitir a execução da ferramenta
        /// nesse caso a vista atual precisa ser de um dos tipos permitidos.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Any failure, such as having no open document, just reports the command as
            // unavailable.
            try
            {
                UIDocument uIDocument = applicationData.ActiveUIDocument;
                View activeView = uIDocument.ActiveView;
                if (activeView != null)
                {
                    if (PossibleViews.Contains(activeView.ViewType))
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
    }
}
