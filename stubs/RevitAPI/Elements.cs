// Stand-in for the Revit API (RevitAPI.dll): the document, its elements, parameters, transactions
// and collectors, only what ToolBox calls. Constructors of elements are the stand-in's own, for the
// host and the tests to build a model. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) : this((int)category) { }

        public static ElementId InvalidElementId { get; } = new ElementId(-1);

        public int IntegerValue { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(ElementId a, ElementId b) => Equals(a, b);
        public static bool operator !=(ElementId a, ElementId b) => !Equals(a, b);
        public override string ToString() => IntegerValue.ToString();
    }

    public class Category
    {
        public Category(BuiltInCategory category, CategoryType categoryType)
        {
            Id = new ElementId(category);
            Name = category.ToString();
            CategoryType = categoryType;
        }

        public ElementId Id { get; }
        public string Name { get; }
        public CategoryType CategoryType { get; }
    }

    public class CategorySet { }

    public class ElementSet { }

    public class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }

        public Curve Curve { get; }
    }

    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }

        public ElementId ElementId { get; }
    }

    public class Parameter
    {
        private readonly Element element;
        private object value;

        internal Parameter(Element element, BuiltInParameter builtInParameter, string name, object value)
        {
            this.element = element;
            BuiltInParameter = builtInParameter;
            Name = name;
            this.value = value;
        }

        internal BuiltInParameter BuiltInParameter { get; }
        internal string Name { get; }

        public StorageType StorageType => value is ElementId ? StorageType.ElementId : value is double ? StorageType.Double : value is int ? StorageType.Integer : StorageType.String;

        /// <summary>
        /// InvalidElementId when the parameter holds no id.
        /// </summary>
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
        public string AsString() => value as string;

        /// <summary>
        /// The value as the user sees it: an id shows the name of its element.
        /// </summary>
        public string AsValueString() => value is ElementId id ? element.Document.GetElement(id)?.Name : string.Format(CultureInfo.InvariantCulture, "{0:0.##}", value);

        public bool Set(ElementId id)
        {
            element.Document.Edit();
            value = id;
            return true;
        }
    }

    public class Element
    {
        private readonly BoundingBoxXYZ boundingBox;
        private readonly List<Parameter> parameters = new List<Parameter>();
        private string name;

        public Element(Document document, string name, Category category, BoundingBoxXYZ boundingBox = null)
        {
            Document = document;
            this.name = name;
            Category = category;
            this.boundingBox = boundingBox;
            Id = document.Add(this);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public Category Category { get; }
        public Location Location { get; protected set; }
        public ElementId OwnerViewId { get; protected set; } = ElementId.InvalidElementId;

        public virtual string Name
        {
            get => name;
            set => name = value;
        }

        public BoundingBoxXYZ get_BoundingBox(View view) => boundingBox?.Copy();

        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.BuiltInParameter == parameterId);
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Name == name);

        public bool IsHidden(View view) => view.HiddenElements.Contains(Id);
        public bool CanBeHidden(View view) => true;

        protected void AddParameter(BuiltInParameter parameterId, string name, object value) => parameters.Add(new Parameter(this, parameterId, name, value));
    }

    public class ElementType : Element
    {
        public ElementType(Document document, string name, Category category) : base(document, name, category) { }
    }

    public class FamilyInstance : Element
    {
        public FamilyInstance(Document document, string name, Category category, BoundingBoxXYZ boundingBox, Level level)
            : base(document, name, category, boundingBox)
        {
            Location = new LocationPoint(boundingBox.Min);
            AddParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, "Nível base", level.Id);
        }
    }

    /// <summary>
    /// Stand-in: a straight wall one foot thick, from its level up by the given height.
    /// </summary>
    public class Wall : Element
    {
        public Wall(Document document, string name, Line line, Level level, double height)
            : base(document, name, new Category(BuiltInCategory.OST_Walls, CategoryType.Model), Footprint(line, level.Elevation, height))
        {
            Location = new LocationCurve(line);
            AddParameter(BuiltInParameter.WALL_BASE_CONSTRAINT, "Restrição da base", level.Id);
            AddParameter(BuiltInParameter.CURVE_ELEM_LENGTH, "Comprimento", line.Length);
        }

        private static BoundingBoxXYZ Footprint(Line line, double elevation, double height)
        {
            XYZ side = line.Direction.CrossProduct(XYZ.BasisZ) * 0.5;
            XYZ[] corners = { line.GetEndPoint(0) + side, line.GetEndPoint(0) - side, line.GetEndPoint(1) + side, line.GetEndPoint(1) - side };
            return new BoundingBoxXYZ
            {
                Min = new XYZ(corners.Min(p => p.X), corners.Min(p => p.Y), elevation),
                Max = new XYZ(corners.Max(p => p.X), corners.Max(p => p.Y), elevation + height)
            };
        }
    }

    public class ParameterFilterElement : Element
    {
        private readonly List<ElementId> categories;

        public ParameterFilterElement(Document document, string name, ICollection<ElementId> categories) : base(document, name, null)
        {
            this.categories = categories.ToList();
        }

        public ICollection<ElementId> GetCategories() => categories.ToList();
    }

    /// <summary>
    /// Stand-in: elements by id in creation order. Changes need a started transaction, as in Revit.
    /// </summary>
    public class Document
    {
        private readonly List<Element> elements = new List<Element>();
        private int lastId;

        public bool IsModifiable { get; internal set; }

        internal IEnumerable<Element> Elements => elements;

        internal ElementId Add(Element element)
        {
            elements.Add(element);
            return new ElementId(++lastId);
        }

        internal void Edit()
        {
            if (!IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
        }

        public Element GetElement(ElementId id) => elements.FirstOrDefault(element => element.Id == id);

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            Edit();
            elements.RemoveAll(element => elementIds.Contains(element.Id));
            return elementIds;
        }

        public void Regenerate() => Edit();
    }

    /// <summary>
    /// Stand-in: no undo. A transaction that is not committed keeps its changes; it only closes.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document document;

        public Transaction(Document document, string name) { this.document = document; }

        public TransactionStatus Start()
        {
            document.IsModifiable = true;
            return TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            document.IsModifiable = false;
            return TransactionStatus.Committed;
        }

        public void Dispose() => document.IsModifiable = false;
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document) { elements = document.Elements; }

        /// <summary>
        /// Only the elements visible in the view.
        /// </summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            View view = (View)document.GetElement(viewId);
            elements = document.Elements.Where(view.Shows);
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(element => element.Category?.Id == new ElementId(category));
        public FilteredElementCollector WhereElementIsNotElementType() => Where(element => !(element is ElementType));

        public IList<Element> ToElements() => elements.ToList();
        public ICollection<ElementId> ToElementIds() => elements.Select(element => element.Id).ToList();

        public IEnumerator<Element> GetEnumerator() => elements.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private FilteredElementCollector Where(Func<Element, bool> filter)
        {
            elements = elements.Where(filter);
            return this;
        }
    }
}
