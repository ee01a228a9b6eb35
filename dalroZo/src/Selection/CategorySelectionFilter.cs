/*
 * Selection filter that lets a pick prompt accept only elements of one built-in category and no
 * sub-element references.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace dalroZo.Selection
{
    public class CategorySelectionFilter: ISelectionFilter
    {
        public BuiltInCategory Category { get; private set; }

        public CategorySelectionFilter(BuiltInCategory builtInCat)
        {
            Category = builtInCat;
        }
        public bool AllowElement(Element elem)
        {
            if (elem.Category != null)
            {
                // The enum value is wrapped in an ElementId so it can be compared with the
                // category's id.
                if (elem.Category.Id == new ElementId(Category))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Rejecting every reference means faces, edges and other sub-element picks are never
            // allowed.
            return false;
        }
    }
}
