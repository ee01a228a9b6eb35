/*
 * Makes the visibility command available only in the listed view types, and only while the view is
 * not in temporary hide/isolate mode.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ToolBox.VisibilityTool.Auxiliar
{
    public class VisibilityToolAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// Plan, section, elevation, detail and 3D views.
        /// </summary>
        private readonly List<ViewType> PossibleViews = new List<ViewType> { ViewType.CeilingPlan, ViewType.Detail, ViewType.Elevation, ViewType.EngineeringPlan, ViewType.FloorPlan, ViewType.Section, ViewType.ThreeD };

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            try
            {
                UIDocument uiDoc = applicationData.ActiveUIDocument;
                View view = uiDoc.ActiveView;

                if (view != null)
                {
                    bool inTempView = view.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);

                    if (PossibleViews.Contains(view.ViewType) && !inTempView)
                    {
                        return true;
                    }
                }
            }
            catch
            { }

            return false;
        }
    }
}
