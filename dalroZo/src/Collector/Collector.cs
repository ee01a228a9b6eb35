/*
 * Static helpers that run Revit FilteredElementCollector queries on a document and return element
 * ids. Category and class lookups keep only instances, not element types, and each has an overload
 * scoped to one view. Views and view family types are matched in memory, and an element's level is
 * read by probing built-in parameters. Each call builds its own collector, so no state is shared.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using dalroZo.Selection;

namespace dalroZo.Collector
{
    public class Collector
    {

        /// <summary>
        /// Searches the whole document and returns every instance of the category, or an empty list
        /// when there are none.
        /// </summary>
        public static List<ElementId> GetElementsOfCategory(Document doc, BuiltInCategory builtInCategory)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            List<ElementId> elementIds = collector.OfCategory(builtInCategory).WhereElementIsNotElementType().ToElementIds().ToList();

            return elementIds;

        }

        public static List<ElementId> GetElementsOfCategory(Document doc, ElementId viewId, BuiltInCategory builtInCategory)
        {
            // Passing the view id to the collector limits the result to elements visible in that
            // view.
            FilteredElementCollector collector = new FilteredElementCollector(doc, viewId);
            List<ElementId> elementIds = collector.OfCategory(builtInCategory).WhereElementIsNotElementType().ToElementIds().ToList();

            return elementIds;

        }


        public static List<ElementId> GetElementsOfClass(Document doc, Type type)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            List<ElementId> elementIds = collector.WhereElementIsNotElementType().OfClass(type).ToElementIds().ToList();

            return elementIds;

        }

        /// <summary>
        /// This is the same class query limited to one view; here the view id comes after the type,
        /// unlike the category overload.
        /// </summary>
        public static List<ElementId> GetElementsOfClass(Document doc, Type type, ElementId viewId)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, viewId);
            List<ElementId> elementIds = collector.WhereElementIsNotElementType().OfClass(type).ToElementIds().ToList();

            return elementIds;

        }

        public static ElementId GetViewTypeIdFromDocument(Document doc, ViewFamily viewFamily)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Takes the first matching ViewFamilyType in collector order; if the document has none
            // of that family, First() throws InvalidOperationException.
            ElementId viewTypeId = collector.OfClass(typeof(ViewFamilyType)).ToElements().Cast<ViewFamilyType>().Where(elem => elem.ViewFamily == viewFamily).First().Id;
            return viewTypeId;
        }

        public static List<ElementId> GetViewsOfType(Document doc, ViewType viewType)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // All views are loaded as elements and the ViewType match is done in memory with LINQ.
            List<ElementId> elementIds = collector.WhereElementIsNotElementType().OfClass(typeof(View)).ToElements().Cast<View>().Where(elem => elem.ViewType == viewType).Select(elem => elem.Id).ToList();
            return elementIds;

        }

        /// <summary>
        /// Returns the id held by the last listed parameter that has one, or InvalidElementId when
        /// none does.
        /// </summary>
        public static ElementId GetElementHostLevel(Element element)
        {
            var parameters = new List<BuiltInParameter>()
            {
                BuiltInParameter.STAIRS_BASE_LEVEL_PARAM,
                BuiltInParameter.ROOF_BASE_LEVEL_PARAM,
                BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM,
                BuiltInParameter.FAMILY_LEVEL_PARAM,
                BuiltInParameter.FAMILY_BASE_LEVEL_PARAM,
                BuiltInParameter.WALL_BASE_CONSTRAINT,
                BuiltInParameter.WALL_HEIGHT_TYPE,
                BuiltInParameter.COLUMN_BASE_LEVEL_PARAM,
                BuiltInParameter.COLUMN_BASE_LEVEL_PARAM_MT,
                BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM,
                BuiltInParameter.LEVEL_PARAM,
                BuiltInParameter.GRID_HEAD_LEVEL_PARAM,
                BuiltInParameter.RBS_START_LEVEL_PARAM,
                BuiltInParameter.CURVE_ELEM_LENGTH,
                BuiltInParameter.INVALID
            };


            ElementId hostId = ElementId.InvalidElementId;
            // Every parameter is checked and later matches overwrite earlier ones, so list order
            // sets priority. For example, a wall whose WALL_BASE_CONSTRAINT and WALL_HEIGHT_TYPE
            // both hold ids returns the WALL_HEIGHT_TYPE id.
            foreach (BuiltInParameter parameter in parameters)
            {
                Parameter testParam = element.get_Parameter(parameter);
                // A null result means the element lacks that parameter, so the entry is skipped.
                if (testParam != null)
                {
                    // Parameters that are not id-valued return InvalidElementId here, so a later
                    // entry such as a length cannot overwrite an earlier level.
                    if (testParam.AsElementId() != ElementId.InvalidElementId)
                    {
                        hostId = testParam.AsElementId();
                    }
                }
            }

            return hostId;
        }

    }
}
