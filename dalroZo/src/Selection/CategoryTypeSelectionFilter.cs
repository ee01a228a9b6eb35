/*
 * Selection filter that accepts elements whose category belongs to one CategoryType, such as model
 * or annotation, and rejects every reference.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace dalroZo.Selection
{
    public class CategoryTypeSelectionFilter: ISelectionFilter
    {
        public CategoryType CatType { get; private set; }

        public CategoryTypeSelectionFilter(CategoryType categoryType)
        {
            CatType = categoryType;
        }
        public bool AllowElement(Element elem)
        {
            if (elem.Category != null)
            {
                // Only the category's type is compared, so elements from any category of that type
                // pass. Elements with no category are rejected.
                if (elem.Category.CategoryType == CatType)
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
            return false;
        }
    }
}
