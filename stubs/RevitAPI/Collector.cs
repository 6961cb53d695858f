// Stand-in for Revit's API (RevitAPI.dll): not Revit. Queries over the in-memory document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly int categoryId;
        private readonly bool inverted;

        public ElementCategoryFilter(BuiltInCategory category) : this(category, false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) { categoryId = (int)category; this.inverted = inverted; }
        public ElementCategoryFilter(ElementId categoryId) : this((BuiltInCategory)categoryId.IntegerValue, false) { }

        public override bool PassesFilter(Element element) => (element.Category?.Id.IntegerValue == categoryId) != inverted;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
        public override bool PassesFilter(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> filters;
        public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
        public override bool PassesFilter(Element element) => filters.All(f => f.PassesFilter(element));
    }

    /// <summary>Each call narrows this collector and returns it; the elements are read when it is enumerated.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();
        private readonly List<FilteredElementCollector> unions = new List<FilteredElementCollector>();

        public FilteredElementCollector(Document document) { this.document = document; }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementClassFilter(typeof(ElementType)));
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new NotFilter(new ElementClassFilter(typeof(ElementType))));

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            filters.Add(filter);
            return this;
        }

        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            unions.Add(other);
            return this;
        }

        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
        public Element FirstElement() => this.FirstOrDefault();
        public int GetElementCount() => this.Count();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(this.ToList());

        /// <summary>
        /// A collector with no filter yields every element in the document here. Revit throws when
        /// a collector with no filter applied is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() =>
            document.Elements.Where(e => filters.All(f => f.PassesFilter(e)))
                .Union(unions.SelectMany(u => u)).OrderBy(e => e.Id.IntegerValue).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private class NotFilter : ElementFilter
        {
            private readonly ElementFilter filter;
            public NotFilter(ElementFilter filter) { this.filter = filter; }
            public override bool PassesFilter(Element element) => !filter.PassesFilter(element);
        }
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly IList<Element> elements;
        private int index = -1;

        internal FilteredElementIterator(IList<Element> elements) { this.elements = elements; }

        public Element Current => index >= 0 && index < elements.Count ? elements[index] : null;
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++index < elements.Count;
        public void Reset() => index = -1;
        public void Dispose() { }
    }
}
