// Stand-in for the Revit API (RevitAPI.dll): enumerations, attributes and exceptions, only the
// members ToolBox and the stand-in's host use. See README.
using System;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Grids = -2000,
        OST_Levels,
        OST_CLines,
        OST_Sections,
        OST_Viewers,
        OST_Viewports,
        OST_Walls,
        OST_Columns
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        STAIRS_BASE_LEVEL_PARAM = -1000,
        ROOF_BASE_LEVEL_PARAM,
        SCHEDULE_BASE_LEVEL_PARAM,
        FAMILY_LEVEL_PARAM,
        FAMILY_BASE_LEVEL_PARAM,
        WALL_BASE_CONSTRAINT,
        WALL_HEIGHT_TYPE,
        COLUMN_BASE_LEVEL_PARAM,
        COLUMN_BASE_LEVEL_PARAM_MT,
        INSTANCE_REFERENCE_LEVEL_PARAM,
        LEVEL_PARAM,
        GRID_HEAD_LEVEL_PARAM,
        RBS_START_LEVEL_PARAM,
        CURVE_ELEM_LENGTH,
        VIEW_TEMPLATE
    }

    public enum CategoryType { Invalid, Model, Annotation }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, DrawingSheet, EngineeringPlan, AreaPlan, Section, Detail }

    public enum ViewFamily { Invalid, ThreeDimensional, FloorPlan, CeilingPlan, Elevation, Section, Detail, Sheet }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public enum DisplayStyle { Undefined, Wireframe, HLR, Shading, Realistic }

    public enum TemporaryViewMode { TemporaryHideIsolate }

    public enum DatumExtentType { Model, ViewSpecific }

    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }

        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }

        public RegenerationOption Option { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// Thrown when the user cancels a pick (Esc).
    /// </summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
    }
}
