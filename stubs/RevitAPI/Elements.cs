// Stand-in for Revit's API (RevitAPI.dll): not Revit. Elements, categories, families and parameters of the in-memory document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory id) : this((int)id) { }
        public ElementId(BuiltInParameter id) : this((int)id) { }

        public int IntegerValue { get; }
        public static ElementId InvalidElementId => new ElementId(-1);

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (!(a is null) && !(b is null) && a.IntegerValue == b.IntegerValue);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public override string ToString() => IntegerValue.ToString();
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }

    /// <summary>One shared object per category; its name is the BuiltInCategory name without "OST_".</summary>
    public class Category
    {
        private static readonly Dictionary<int, Category> categories = new Dictionary<int, Category>();

        private Category(int id)
        {
            Id = new ElementId(id);
            string name = ((BuiltInCategory)id).ToString();
            // Names here come from the enum, such as GenericModel for OST_GenericModel, while
            // Revit gives the user-visible, localized category name.
            Name = name.StartsWith("OST_") ? name.Substring(4) : name;
            // Only the generic annotation category counts as Annotation here, while Revit has many
            // annotation categories, such as tags and dimensions.
            CategoryType = id == (int)BuiltInCategory.OST_GenericAnnotation ? CategoryType.Annotation : CategoryType.Model;
        }

        public ElementId Id { get; }
        public string Name { get; }
        public CategoryType CategoryType { get; }

        /// <summary>
        /// The document argument is ignored and the one shared object for the category is returned,
        /// while Revit looks the category up in the given document.
        /// </summary>
        public static Category GetCategory(Document document, BuiltInCategory categoryId) => Get(categoryId);

        internal static Category Get(BuiltInCategory categoryId)
        {
            lock (categories)
            {
                if (!categories.TryGetValue((int)categoryId, out Category category))
                    categories[(int)categoryId] = category = new Category((int)categoryId);
                return category;
            }
        }
    }

    public class Element
    {
        private string name = "";
        private BoundingBoxXYZ boundingBox;
        private readonly List<Parameter> parameters = new List<Parameter>();

        /// <summary>Adds the new element to the document; needs an open transaction.</summary>
        protected Element(Document document)
        {
            Document = document;
            document.Add(this);
        }

        public Document Document { get; }
        public ElementId Id { get; internal set; }
        public bool IsValidObject { get; internal set; } = true;
        public Category Category { get; protected set; }
        public virtual Location Location => null;

        public virtual string Name
        {
            get => name;
            set
            {
                string old = name;
                Document.Record(() => name = old);
                name = value;
            }
        }

        public virtual ElementId GetTypeId() => ElementId.InvalidElementId;

        /// <summary>The model box, whatever view is given.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => boundingBox == null ? null : new BoundingBoxXYZ { Min = boundingBox.Min, Max = boundingBox.Max };

        public bool CanBeHidden(View view) => Category != null && !(this is ElementType) && !(this is View);

        public bool IsHidden(View view) => view.HiddenIds.Contains(Id);

        public ParameterSet Parameters
        {
            get
            {
                var set = new ParameterSet();
                foreach (Parameter parameter in parameters)
                    set.Insert(parameter);
                return set;
            }
        }

        public IList<Parameter> GetOrderedParameters() => parameters.ToList();

        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        /// <summary>
        /// No definition here reports a built-in parameter, so a real id finds nothing, and INVALID
        /// matches the first parameter. Revit returns the element's built-in parameter.
        /// </summary>
        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Definition.BuiltInParameter == parameterId);

        /// <summary>
        /// Always null here, while Revit returns an Entity that is not valid when the element holds
        /// none for the schema.
        /// </summary>
        public Entity GetEntity(Schema schema) => null;

        /// <summary>Host side (the stand-in's own, not Revit's): gives the element its model bounding box.</summary>
        public void SetBoundingBox(BoundingBoxXYZ box)
        {
            BoundingBoxXYZ old = boundingBox;
            Document.Record(() => boundingBox = old);
            boundingBox = new BoundingBoxXYZ { Min = box.Min, Max = box.Max };
        }

        /// <summary>Host side (the stand-in's own, not Revit's): adds a parameter to the element.</summary>
        public Parameter AddParameter(string name, StorageType storageType, ParameterType parameterType, BuiltInParameterGroup group, bool isReadOnly = false)
        {
            var parameter = new Parameter(this, new Definition(name, group, parameterType), storageType, isReadOnly);
            Document.Record(() => parameters.Remove(parameter));
            parameters.Add(parameter);
            return parameter;
        }
    }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> elements = new List<Element>();

        public int Size => elements.Count;
        public bool IsEmpty => elements.Count == 0;

        public bool Insert(Element element)
        {
            if (elements.Contains(element))
                return false;
            elements.Add(element);
            return true;
        }

        public bool Contains(Element element) => elements.Contains(element);
        public void Clear() => elements.Clear();
        public IEnumerator GetEnumerator() => elements.GetEnumerator();
    }

    public class ElementType : Element
    {
        private readonly string familyName;

        /// <summary>Host side (the stand-in's own, not Revit's): a system type of a category, such as a wall type.</summary>
        public ElementType(Document document, BuiltInCategory category, string familyName, string name) : base(document)
        {
            Category = Category.Get(category);
            this.familyName = familyName;
            Name = name;
        }

        protected ElementType(Document document) : base(document) { }

        public virtual string FamilyName => familyName;

        /// <summary>Host side (the stand-in's own, not Revit's): the preview the type carries, if any.</summary>
        public Bitmap PreviewImage { get; set; }

        public Bitmap GetPreviewImage(Size size) => PreviewImage == null ? null : new Bitmap(PreviewImage, size);
    }

    public class Family : Element
    {
        internal readonly List<FamilySymbol> Symbols = new List<FamilySymbol>();

        /// <summary>Host side (the stand-in's own, not Revit's): a loadable family; LoadFamily makes these too.</summary>
        public Family(Document document, string name, BuiltInCategory category) : base(document)
        {
            FamilyCategory = Category.Get(category);
            Name = name;
        }

        public Category FamilyCategory { get; }
        internal string SourcePath { get; set; }

        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Symbols.Where(s => s.IsValidObject).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        private bool isActive;

        /// <summary>Host side (the stand-in's own, not Revit's): a type of a family; inactive until activated.</summary>
        public FamilySymbol(Family family, string name) : base(family.Document)
        {
            Family = family;
            Category = family.FamilyCategory;
            Name = name;
            family.Symbols.Add(this);
            Document.Record(() => family.Symbols.Remove(this));
        }

        public Family Family { get; }
        public override string FamilyName => Family.Name;
        public bool IsActive => isActive;

        public void Activate()
        {
            if (isActive)
                return;
            Document.Record(() => isActive = false);
            isActive = true;
        }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(FamilySymbol symbol, XYZ location) : base(symbol.Document)
        {
            Symbol = symbol;
            Category = symbol.Category;
            Name = symbol.Name;
            Location = new LocationPoint(location);
        }

        public FamilySymbol Symbol { get; }
        public override Location Location { get; }
        public override ElementId GetTypeId() => Symbol.Id;
    }

    public class Level : Element
    {
        private double elevation;

        private Level(Document document, double elevation) : base(document) { this.elevation = elevation; }

        public static Level Create(Document document, double elevation) => new Level(document, elevation);

        public double Elevation
        {
            get => elevation;
            set
            {
                double old = elevation;
                Document.Record(() => elevation = old);
                elevation = value;
            }
        }
    }

    public class DirectShape : Element
    {
        private DirectShape(Document document, ElementId categoryId) : base(document)
        {
            Category = Category.Get((BuiltInCategory)categoryId.IntegerValue);
        }

        /// <summary>
        /// Any category is accepted, while Revit's CreateElement throws for a category that
        /// DirectShape does not allow.
        /// </summary>
        public static DirectShape CreateElement(Document document, ElementId categoryId) => new DirectShape(document, categoryId);
    }

    public class RevitLinkInstance : Element
    {
        private readonly Document linkDocument;
        private readonly Transform transform;

        /// <summary>Host side (the stand-in's own, not Revit's): a link to another document, placed by a transform.</summary>
        public RevitLinkInstance(Document document, Document linkDocument, Transform transform) : base(document)
        {
            this.linkDocument = linkDocument;
            this.transform = new Transform(transform);
            linkDocument.IsLinked = true;
            Name = linkDocument.Title;
        }

        public Document GetLinkDocument() => linkDocument;
        public Transform GetTransform() => new Transform(transform);
        public Transform GetTotalTransform() => GetTransform();
    }

    public class Group : Element
    {
        private Group(Document document) : base(document) { }
    }

    public class GridType : ElementType
    {
        private GridType(Document document) : base(document) { }
    }

    public class DimensionType : ElementType
    {
        private DimensionType(Document document) : base(document) { }
    }

    public class ReferencePlane : Element
    {
        private ReferencePlane(Document document) : base(document) { }
        public XYZ BubbleEnd => throw new NotSupportedException();
        public XYZ Direction => throw new NotSupportedException();
    }

    public class Location
    {
    }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; }
    }

    public class LocationCurve : Location
    {
        public Curve Curve { get; set; }
    }

    public class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
            LinkedElementId = ElementId.InvalidElementId;
        }

        private Reference(ElementId elementId, ElementId linkedElementId)
        {
            ElementId = elementId;
            LinkedElementId = linkedElementId;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; }

        /// <summary>The same element seen through a link: ElementId becomes the link's, LinkedElementId the element's own.</summary>
        public Reference CreateLinkReference(RevitLinkInstance revitLinkInstance) => new Reference(revitLinkInstance.Id, ElementId);
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum ParameterType { Invalid, Text, Integer, Number, Length, Area, Volume, Angle, URL, Material, YesNo }

    public enum BuiltInParameterGroup { INVALID = -1, PG_CONSTRAINTS, PG_CONSTRUCTION, PG_DATA, PG_DIMENSIONS, PG_GEOMETRY, PG_GRAPHICS, PG_IDENTITY_DATA, PG_MATERIALS, PG_TEXT, PG_OTHER }

    public enum BuiltInParameter { INVALID = -1, SYMBOL_FAMILY_NAME_PARAM = -1002002, RBS_PIPE_DIAMETER_PARAM = -1140221 }

    public class Definition
    {
        internal Definition(string name, BuiltInParameterGroup group, ParameterType parameterType)
        {
            Name = name;
            ParameterGroup = group;
            ParameterType = parameterType;
        }

        public string Name { get; }
        public BuiltInParameterGroup ParameterGroup { get; }
        public ParameterType ParameterType { get; }
        public BuiltInParameter BuiltInParameter => BuiltInParameter.INVALID;
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> parameters = new List<Parameter>();
        public int Size => parameters.Count;
        public bool IsEmpty => parameters.Count == 0;
        public bool Insert(Parameter item) { parameters.Add(item); return true; }
        public IEnumerator GetEnumerator() => parameters.GetEnumerator();
    }

    /// <summary>A value read and written by its storage type; lengths are shown and typed in the document's length unit.</summary>
    public class Parameter
    {
        private static int nextId = -1000;
        private object value;

        internal Parameter(Element element, Definition definition, StorageType storageType, bool isReadOnly)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
            Id = new ElementId(nextId--);
            value = storageType == StorageType.Integer ? 0 : storageType == StorageType.Double ? 0.0 : storageType == StorageType.ElementId ? (object)ElementId.InvalidElementId : null;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }
        public ElementId Id { get; }
        public bool HasValue => value != null;

        public string AsString() => value as string;
        public int AsInteger() => value is int i ? i : 0;
        public double AsDouble() => value is double d ? d : 0;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    // Rounds to at most three decimals in invariant culture, whatever the format
                    // options say, while Revit formats by the document's format options.
                    return ToDisplay(AsDouble()).ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer:
                    return AsInteger().ToString();
                case StorageType.ElementId:
                    return Element.Document.GetElement(AsElementId())?.Name ?? AsElementId().ToString();
                default:
                    return AsString();
            }
        }

        public bool Set(string text) => StorageType == StorageType.String && Write(text);
        public bool Set(int number) => StorageType == StorageType.Integer && Write(number);
        public bool Set(double number) => StorageType == StorageType.Double && Write(number);
        public bool Set(ElementId id) => StorageType == StorageType.ElementId && Write(id);

        /// <summary>Parses a number typed in display units; refuses id parameters, as Revit's applies to value types only.</summary>
        public bool SetValueString(string valueString)
        {
            bool isNumber = double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
            switch (StorageType)
            {
                case StorageType.Double:
                    return isNumber && Write(FromDisplay(number));
                case StorageType.Integer:
                    return int.TryParse(valueString, out int integer) && Write(integer);
                case StorageType.ElementId:
                    return false;
                default:
                    return Set(valueString);
            }
        }

        private bool Write(object newValue)
        {
            if (IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            object old = value;
            Element.Document.Record(() => value = old);
            value = newValue;
            return true;
        }

        private DisplayUnitType LengthUnit => Element.Document.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
        private double ToDisplay(double internalValue) => Definition.ParameterType == ParameterType.Length ? UnitUtils.ConvertFromInternalUnits(internalValue, LengthUnit) : internalValue;
        private double FromDisplay(double displayValue) => Definition.ParameterType == ParameterType.Length ? UnitUtils.ConvertToInternalUnits(displayValue, LengthUnit) : displayValue;
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>No schemas exist in the stand-in.</summary>
    public class Schema
    {
        private Schema() { }
        public string SchemaName => throw new NotSupportedException();
        public static IList<Schema> ListSchemas() => new List<Schema>();
        public IList<Field> ListFields() => throw new NotSupportedException();
        public Field GetField(string fieldName) => throw new NotSupportedException();
    }

    public class Field
    {
        private Field() { }
        public string FieldName => throw new NotSupportedException();
    }

    public class Entity
    {
        private Entity() { }
        public FieldType Get<FieldType>(Field field) => throw new NotSupportedException();
    }
}
