// Stand-in for the Revit API (RevitAPI.dll): views, sheets, viewports and datums, only what ToolBox
// calls. Constructors are the stand-in's own, for the host and the tests to build a model. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        private readonly BoundingBoxXYZ cropBox;
        private readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        private readonly HashSet<ElementId> isolated = new HashSet<ElementId>();
        private readonly Dictionary<ElementId, bool> filters = new Dictionary<ElementId, bool>();
        private DisplayStyle displayStyle;
        private ViewDetailLevel detailLevel;
        private int scale = 100;
        private bool cropBoxVisible, areAnnotationCategoriesHidden;

        public View(Document document, string name, ViewType viewType, BoundingBoxXYZ cropBox, bool isTemplate = false) : base(document, name, null)
        {
            ViewType = viewType;
            this.cropBox = cropBox;
            IsTemplate = isTemplate;
            AddParameter(BuiltInParameter.VIEW_TEMPLATE, "Modelo de vista", ElementId.InvalidElementId);
        }

        internal HashSet<ElementId> HiddenElements { get; } = new HashSet<ElementId>();

        public ViewType ViewType { get; }
        public bool IsTemplate { get; }
        public BoundingBoxXYZ CropBox => cropBox?.Copy();
        public XYZ ViewDirection => cropBox.Transform.BasisZ;

        /// <summary>
        /// Unique among the views of one ViewType.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                Document.Edit();
                if (new FilteredElementCollector(Document).OfClass(typeof(View)).Cast<View>().Any(view => view != this && view.ViewType == ViewType && view.Name == value))
                {
                    throw new ArgumentException("The name is already in use.", nameof(value));
                }
                base.Name = value;
            }
        }

        public ElementId ViewTemplateId
        {
            get => get_Parameter(BuiltInParameter.VIEW_TEMPLATE).AsElementId();
            set => get_Parameter(BuiltInParameter.VIEW_TEMPLATE).Set(value);
        }

        public DisplayStyle DisplayStyle { get => displayStyle; set => displayStyle = Edited(value); }
        public ViewDetailLevel DetailLevel { get => detailLevel; set => detailLevel = Edited(value); }
        public int Scale { get => scale; set => scale = Edited(value); }
        public bool CropBoxVisible { get => cropBoxVisible; set => cropBoxVisible = Edited(value); }
        public bool AreAnnotationCategoriesHidden { get => areAnnotationCategoriesHidden; set => areAnnotationCategoriesHidden = Edited(value); }

        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            Document.Edit();
            if (hide) hiddenCategories.Add(categoryId); else hiddenCategories.Remove(categoryId);
        }

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            Document.Edit();
            HiddenElements.UnionWith(elementIdSet);
        }

        public void UnhideElements(ICollection<ElementId> elementIdSet)
        {
            Document.Edit();
            HiddenElements.ExceptWith(elementIdSet);
        }

        public void IsolateElementTemporary(ElementId elementId)
        {
            isolated.Clear();
            isolated.Add(elementId);
        }

        /// <summary>
        /// The mode argument is ignored, so any isolation makes this true for every mode asked;
        /// Revit answers only for the temporary mode named.
        /// </summary>
        public bool IsInTemporaryViewMode(TemporaryViewMode mode) => isolated.Count > 0;

        /// <summary>
        /// What the isolation left out becomes hidden in the view.
        /// </summary>
        public void ConvertTemporaryHideIsolateToPermanent()
        {
            Document.Edit();
            List<ElementId> kept = isolated.ToList();
            isolated.Clear();
            HiddenElements.UnionWith(new FilteredElementCollector(Document, Id).ToElementIds().Where(id => !kept.Contains(id)));
        }

        public ICollection<ElementId> GetFilters() => filters.Keys.ToList();
        public bool GetIsFilterEnabled(ElementId filterElementId) => filters[filterElementId];

        public void AddFilter(ElementId filterElementId) => SetIsFilterEnabled(filterElementId, true);

        public void SetIsFilterEnabled(ElementId filterElementId, bool enable)
        {
            Document.Edit();
            filters[filterElementId] = enable;
        }

        /// <summary>
        /// What a collector on this view returns: elements with a category, not hidden here
        /// one by one or by category (viewers, here all section marks, also by the Sections
        /// category), not left out by an isolation, view-owned ones only in their owner view, and
        /// datums only where their curve here crosses the crop box.
        /// </summary>
        internal bool Shows(Element element)
        {
            if (element.Category == null || element is ElementType || HiddenElements.Contains(element.Id) || hiddenCategories.Contains(element.Category.Id)) return false;
            if (element.Category.Id == new ElementId(BuiltInCategory.OST_Viewers) && GetCategoryHidden(new ElementId(BuiltInCategory.OST_Sections))) return false;
            if (isolated.Count > 0 && !isolated.Contains(element.Id)) return false;
            if (element.OwnerViewId != ElementId.InvalidElementId) return element.OwnerViewId == Id;
            if (!(element is DatumPlane datum)) return ViewType != ViewType.DrawingSheet;
            Curve curve = datum.GetCurvesInView(DatumExtentType.ViewSpecific, this).FirstOrDefault();
            return curve != null && new Solid(cropBox.Min, cropBox.Max, cropBox.Transform).IntersectWithCurve(curve, null).SegmentCount > 0;
        }

        internal static void CheckFamily(Document document, ElementId viewFamilyTypeId, ViewFamily family)
        {
            document.Edit();
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != family)
            {
                throw new ArgumentException("The view family type is not a " + family + " view family type.", nameof(viewFamilyTypeId));
            }
        }

        private T Edited<T>(T value)
        {
            Document.Edit();
            return value;
        }
    }

    public class ViewPlan : View
    {
        /// <summary>
        /// Every plan built here is a FloorPlan, whereas in Revit a ViewPlan can also be a ceiling,
        /// structural or area plan.
        /// </summary>
        public ViewPlan(Document document, string name, BoundingBoxXYZ cropBox) : base(document, name, ViewType.FloorPlan, cropBox) { }
    }

    public class ViewSection : View
    {
        public ViewSection(Document document, string name, ViewType viewType, BoundingBoxXYZ cropBox, bool isTemplate = false)
            : base(document, name, viewType, cropBox, isTemplate) { }

        /// <summary>
        /// Needs a Detail view family type; the box becomes the crop box.
        /// </summary>
        public static ViewSection CreateDetail(Document document, ElementId viewFamilyTypeId, BoundingBoxXYZ sectionBox)
        {
            CheckFamily(document, viewFamilyTypeId, ViewFamily.Detail);
            ViewSection view = new ViewSection(document, null, ViewType.Detail, sectionBox.Copy());
            view.Name = "Detalhe " + view.Id;
            return view;
        }
    }

    public class View3D : View
    {
        private BoundingBoxXYZ sectionBox;
        private bool isSectionBoxActive;

        public View3D(Document document, string name) : base(document, name, ViewType.ThreeD, null) { }

        public bool IsSectionBoxActive { get => isSectionBoxActive; set { Document.Edit(); isSectionBoxActive = value; } }

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            CheckFamily(document, viewFamilyTypeId, ViewFamily.ThreeDimensional);
            View3D view = new View3D(document, null);
            view.Name = "3D " + view.Id;
            return view;
        }

        public BoundingBoxXYZ GetSectionBox() => sectionBox?.Copy();

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            Document.Edit();
            sectionBox = boundingBox.Copy();
        }
    }

    public class ViewSheet : View
    {
        public ViewSheet(Document document, string name) : base(document, name, ViewType.DrawingSheet, null) { }

        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(new FilteredElementCollector(Document).OfClass(typeof(Viewport)).Cast<Viewport>().Where(viewport => viewport.SheetId == Id).Select(viewport => viewport.ViewId));
    }

    public class Viewport : Element
    {
        public Viewport(Document document, ViewSheet sheet, View view) : base(document, view.Name, new Category(BuiltInCategory.OST_Viewports, CategoryType.Annotation))
        {
            SheetId = sheet.Id;
            ViewId = view.Id;
            OwnerViewId = sheet.Id;
        }

        public ElementId SheetId { get; }
        public ElementId ViewId { get; }
    }

    public class ViewFamilyType : ElementType
    {
        public ViewFamilyType(Document document, string name, ViewFamily viewFamily) : base(document, name, null)
        {
            ViewFamily = viewFamily;
        }

        public ViewFamily ViewFamily { get; }
    }

    /// <summary>
    /// Stand-in: a datum is a planar rectangle, a base line swept by an extent vector (vertical for
    /// grids, horizontal for levels). In a view it shows where the rectangle meets the view plane,
    /// the plane of the crop box's front face, unless a curve was set for that view.
    /// </summary>
    public class DatumPlane : Element
    {
        private readonly XYZ[] corners;
        private readonly Dictionary<ElementId, Curve> curvesInView = new Dictionary<ElementId, Curve>();

        public DatumPlane(Document document, string name, Category category, Line baseLine, XYZ extent) : base(document, name, category)
        {
            XYZ start = baseLine.GetEndPoint(0), end = baseLine.GetEndPoint(1);
            corners = new[] { start, start + extent, end + extent, end };
        }

        /// <summary>
        /// The extent mode is not looked at: a curve set for the view is returned for either mode,
        /// whereas Revit keeps model and view-specific extents apart.
        /// </summary>
        public IList<Curve> GetCurvesInView(DatumExtentType extentMode, View view)
        {
            if (curvesInView.TryGetValue(view.Id, out Curve curve)) return new List<Curve> { curve };
            BoundingBoxXYZ crop = view.CropBox;
            List<XYZ> points = new List<XYZ>();
            if (crop != null)
            {
                XYZ normal = crop.Transform.BasisZ, origin = crop.Transform.OfPoint(new XYZ(0, 0, crop.Max.Z));
                for (int i = 0; i < 4; i++)
                {
                    XYZ from = corners[i], to = corners[(i + 1) % 4];
                    double a = normal.DotProduct(from - origin), b = normal.DotProduct(to - origin);
                    double t = a == b ? -1 : a / (a - b);
                    if (t >= 0 && t < 1) points.Add(from + (to - from) * t);
                }
            }
            return points.Count == 2 ? new List<Curve> { Line.CreateBound(points[0], points[1]) } : new List<Curve>();
        }

        /// <summary>
        /// The extent mode is ignored here too, so the curve is kept for this view alone even for
        /// Model, which in Revit changes the model extents shared by other views.
        /// </summary>
        public void SetCurveInView(DatumExtentType extentMode, View view, Curve curve)
        {
            Document.Edit();
            curvesInView[view.Id] = curve;
        }
    }

    public class Grid : DatumPlane
    {
        public Grid(Document document, string name, Line line, double bottom, double height)
            : base(document, name, new Category(BuiltInCategory.OST_Grids, CategoryType.Annotation), Line.CreateBound(line.GetEndPoint(0) + XYZ.BasisZ * bottom, line.GetEndPoint(1) + XYZ.BasisZ * bottom), XYZ.BasisZ * height)
        {
            Location = new Location();
        }
    }

    public class Level : DatumPlane
    {
        public Level(Document document, string name, double elevation, Line baseLine, XYZ extent)
            : base(document, name, new Category(BuiltInCategory.OST_Levels, CategoryType.Annotation), Line.CreateBound(baseLine.GetEndPoint(0) + XYZ.BasisZ * elevation, baseLine.GetEndPoint(1) + XYZ.BasisZ * elevation), extent)
        {
            Elevation = elevation;
        }

        public double Elevation { get; }
    }
}
