/*
 * Toggles, in the active view, the visibility of the elements of one model category: if any are
 * hidden, all are shown; otherwise all visible ones are hidden. Before that, it may remove the
 * view template after the user confirms, shows annotation categories, disables parameter filters
 * aimed at the category, and unhides the category itself. Every call changes the document, so the
 * caller must have a transaction open.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using dalroZo.Collector;
using ToolBox.Standard;

namespace ToolBox.VisibilityTool.Auxiliar
{
    public class VisibilityToggle
    {
        public static void ToggleVisibilityOfCategory(CategoryObject categoryObj)
        {
            View activeView = DocInfo.ActiveView;

            if (HasViewTemplate(activeView))
            {
                TaskDialogResult tResult;
                tResult = TaskDialog.Show("Aviso", "Desabilitar o template da vista para continuar a operação ?", TaskDialogCommonButtons.Cancel | TaskDialogCommonButtons.Ok);
                // Cancelling leaves the view completely untouched.
                if (tResult == TaskDialogResult.Cancel) return;

                DisableViewTemplate(activeView);
            }

            // Annotation categories are switched back on, because a hidden group would hide the
            // category no matter what is done below.
            activeView.AreAnnotationCategoriesHidden = false;

            // Matching filters are disabled rather than removed, so they cannot keep the
            // category's elements hidden.
            DisableFiltersOfCategoryInView(activeView, categoryObj.VisibilityCategory);

            // Visible elements are collected before the category is unhidden, so a category that
            // was hidden gives no elements here.
            List<ElementId> elemsInView = GetElementsOfCategoryInView(activeView, categoryObj.ModelCategory);

            bool categoryIsHidden = IsCategoryHidden(activeView, categoryObj.VisibilityCategory);

            if (categoryIsHidden)
            {
                activeView.SetCategoryHidden(new ElementId(categoryObj.VisibilityCategory), false);
                // Regenerating before the hidden-element query lets the IsHidden checks see the
                // category change.
                DocInfo.Doc.Regenerate();
            }

            List<ElementId> hiddenElems = GetHiddenElementsInView(activeView, categoryObj.ModelCategory);

            // When nothing is hidden, the visible elements are hidden. The warning about missing
            // elements appears only if unhiding the category was not itself the change just made.
            if (hiddenElems.Count == 0)
            {
                if (elemsInView.Count > 0)
                {
                    HideElementsInView(elemsInView, activeView);
                }
                else
                {
                    if (!categoryIsHidden) TaskDialog.Show("Aviso", $"Não existem {categoryObj} na vista.");
                }
            }
            else
            {
                activeView.UnhideElements(hiddenElems);
            }
        }

        private static List<ElementId> GetElementsOfCategoryInView(View view, BuiltInCategory builtInCategory)
        {
            List<ElementId> ids = Collector.GetElementsOfCategory(DocInfo.Doc, view.Id, builtInCategory);

            // Any element whose name equals the view's name is left out, both here and in
            // GetHiddenElementsInView.
            List<ElementId> elems = ids.Select(id => DocInfo.Doc.GetElement(id))
                .Where(elem => elem.Name != view.Name)
                .Select(elem => elem.Id)
                .ToList();

            return elems;
        }

        private static List<ElementId> GetHiddenElementsInView(View view, BuiltInCategory builtInCategory)
        {
            // The collector covers the whole document, so elements hidden in the view are still
            // found; IsHidden then keeps only those hidden in this view.
            FilteredElementCollector collector = new FilteredElementCollector(DocInfo.Doc);

            List<ElementId> elems = collector.OfCategory(builtInCategory)
                .WhereElementIsNotElementType()
                .ToElements()
                .Where(elem => elem.IsHidden(view))
                .Where(elem => elem.Name != view.Name)
                .Select(elem => elem.Id)
                .ToList();

            return elems;
        }

        private static bool IsCategoryHidden(View view, BuiltInCategory builtInCategory)
        {
            return view.GetCategoryHidden(new ElementId(builtInCategory));
        }

        private static bool HasViewTemplate(View view)
        {
            if (view.ViewTemplateId != ElementId.InvalidElementId)
            {
                return true;
            }

            return false;
        }

        private static void DisableViewTemplate(View view)
        {
            Parameter param = view.get_Parameter(BuiltInParameter.VIEW_TEMPLATE);
            param.Set(ElementId.InvalidElementId);
        }

        private static void DisableFiltersOfCategoryInView(View view, BuiltInCategory builtInCategory)
        {
            List<ParameterFilterElement> filters = GetFiltersInView(view);

            foreach (ParameterFilterElement filter in filters)
            {
                if (filter.GetCategories().Contains(new ElementId(builtInCategory)))
                {
                    view.SetIsFilterEnabled(filter.Id, false);
                }
            }
        }

        private static List<ParameterFilterElement> GetFiltersInView(View view)
        {
            List<Element> elems = view.GetFilters().Select(id => DocInfo.Doc.GetElement(id)).ToList();
            // Selection filters have no categories, so only parameter filters are kept.
            List<ParameterFilterElement> paramFiltersInView = elems.OfType<ParameterFilterElement>().ToList();

            return paramFiltersInView;
        }

        private static void HideElementsInView(List<ElementId> visibleElements, View view)
        {
            // Elements the view cannot hide are dropped before HideElements gets the list.
            List<ElementId> elems = visibleElements.Select(elemId => DocInfo.Doc.GetElement(elemId))
                .Where(elem => elem.CanBeHidden(view))
                .Select(elem => elem.Id)
                .ToList();

            view.HideElements(elems);
        }
    }
}
