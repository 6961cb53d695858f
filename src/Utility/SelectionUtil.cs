/*
 * Helpers over the Revit API that read the current UI selection and look up document elements by
 * class, category, name or elevation. Most lookups build a FilteredElementCollector, split into
 * element types or instances, and then cast or filter the results in LINQ or loops. Name lookups
 * either return the first match or keep scanning so that the last match wins, and they return null
 * when nothing matches. The two comparers at the end sort the level and floor-plan results in
 * ascending elevation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;

namespace MelvoDex.Utility
{
    public static class SelectionUtil
    {
        /// <summary>
        /// Each picked element is cast to T, so the filter has to admit only T; a picked element of
        /// any other type would throw InvalidCastException.
        /// </summary>
        public static IList<T> BoxSelect<T>(this Selection selection, string prompt) where T : Element
        {
            var filter = new ElementFilter<T>();
            return selection.PickElementsByRectangle(filter, prompt)
                .Select(element => (T)element).ToList();
        }

        public static void Clear(this Selection selection)
        {
            // Passing an empty id list replaces the whole selection, which leaves nothing
            // selected.
            selection.SetElementIds(new List<ElementId>());
        }

        public static IList<Element> Elements(this Selection selection, Document doc)
        {
            // The result keeps the selection's id order, with one entry per id.
            var ids = selection.GetElementIds();
            var elements = new List<Element>();
            foreach (var id in ids)
            {
                elements.Add(doc.GetElement(id));
            }
            return elements;
        }
        public static IList<Element> GetAllElements(Document doc)
        {
            var types = new FilteredElementCollector(doc).WhereElementIsElementType();
            var normals = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            // A collector can't be iterated without a filter, so the type and non-type collectors
            // are joined to cover every element in the document.
            return (from element in types.UnionWith(normals).ToElements() select element).ToList();
        }

        public static DimensionType GetDimTypeByName(Document doc, string name)
        {
            DimensionType type = null;
            // There is no break, so when several dimension types share the name, the last one
            // found is returned; the result is null if none match.
            foreach (DimensionType dt in GetElements<DimensionType>(doc, true))
                if (dt.Name == name)
                    type = dt;
            return type;
        }

        public static T GetElementByName<T>(Document doc, string name) where T : Element
        {
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(T));
            // Elements of both kinds are searched here, and the first exact, case-sensitive name
            // match is returned.
            foreach (T element in collector)
                if (element.Name == name)
                    return element;
            return default(T);
        }
        public static IList<T> GetElements<T>(Document doc, bool isType) where T : Element
        {
            FilteredElementCollector collector = null;
            if (!isType)
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfClass(typeof(T));
            else
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsElementType()
                    .OfClass(typeof(T));
            // OfType<T> drops anything that isn't actually a T, so the list holds only matching
            // instances or only matching types, depending on isType.
            return collector.OfType<T>().ToList();
        }
        public static IEnumerable<T> GetElements<T>(this Document doc) where T : Element
        {
            // Unlike the overload above, this one mixes element types and instances, and its
            // result is lazily enumerated.
            return new FilteredElementCollector(doc).OfClass(typeof(T)).OfType<T>();
        }
        public static IList<Element> getElementsByCategory(Document doc, int categoryId, bool isType)
        {

            FilteredElementCollector collector = null;

            if (!isType)
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfCategoryId(new ElementId(categoryId));
            else
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsElementType()
                    .OfCategoryId(new ElementId(categoryId));

            return collector.ToElements().ToList(); ;
        }
        public static IList<string> GetElementsNames<T>(Document doc, bool isType) where T : Element
        {
            List<string> names = new List<string>();
            foreach (var element in GetElements<T>(doc, isType))
            {
                names.Add(element.Name);
            }
            return names;
        }
        /// <summary>
        /// T has no Element constraint, so typeof(T) must still be a class that OfClass accepts, or
        /// the collector call fails at run time.
        /// </summary>
        public static IList<T> GetElementsWithCategory<T>(Document doc, BuiltInCategory category, bool isType)
        {
            FilteredElementCollector collector = null;
            if (!isType)
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfCategory(category)
                    .OfClass(typeof(T));
            else
                collector = new FilteredElementCollector(doc)
                    .WhereElementIsElementType()
                    .OfCategory(category)
                    .OfClass(typeof(T));
            return collector.OfType<T>().ToList();
        }

        public static T GetElementWithNameStartingWith<T>(Document doc, string name) where T : Element
        {
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(T));
            foreach (T element in collector)
                if (element.Name.StartsWith(name))
                    return element;
            return default(T);
        }
        public static FamilySymbol GetFamilySymbol(Document document, string familySymbolName,BuiltInCategory builtInCategory)
        {
            IList<FamilySymbol> elements = GetElementsWithCategory<FamilySymbol>(document, builtInCategory, true);
            // The symbol must be in the given category and have an exact name; otherwise the
            // result is null.
            return elements.FirstOrDefault(f => f.Name == familySymbolName);
        }



        public static GridType GetGridTypeByName(Document doc, string name)
        {
            GridType type = null;
            // As with dimension types, the last grid type with the name wins.
            foreach (GridType gt in GetElements<GridType>(doc, true))
                if (gt.Name == name)
                    type = gt;
            return type;
        }

        public static Level GetLevelByName(Document doc, string name)
        {
            Level level = null;
            // Only non-type Level elements are scanned, and the last level with a matching name is
            // returned.
            foreach (Level lv in GetElements<Level>(doc, false))
                if (lv.Name == name)
                    level = lv;
            return level;
        }

        public static List<View> GetSortedFloorViewsBetweenElevations(Document doc, double bottomElev, double topElev)
        {
            var views = new List<View>();
            foreach (View v in GetElements<View>(doc, false))
            {
                // Views without an associated level are skipped, and ViewElevationComparer depends
                // on this because it reads GenLevel without checking for null.
                if (v.ViewType == ViewType.FloorPlan && v.GenLevel != null)
                {
                    double elev = v.GenLevel.Elevation;
                    // Both bounds are inclusive and in the document's internal length units; with
                    // 0 and 10, plans on levels at 0 and at 10 are both kept.
                    if (elev >= bottomElev && elev <= topElev)
                        views.Add(v);
                }
            }
            views.Sort(new ViewElevationComparer());
            return views;
        }

        public static List<Level> GetSortedLevelsBetweenElevations(Document doc, double bottomElev, double topElev)
        {
            var levels = new List<Level>();
            foreach (Level lv in GetElements<Level>(doc, false))
            {
                var elev = lv.Elevation;
                // The range is inclusive at both ends, as for views, and a bottom above the top
                // gives an empty list.
                if (elev >= bottomElev && elev <= topElev)
                    levels.Add(lv);
            }
            levels.Sort(new LevelComparer());
            return levels;
        }
        public static ElementId GetView3dFamilyTypeId(Document doc)
        {
            var collector = new FilteredElementCollector(doc);
            // The LINQ query is deferred, so it runs again for each FirstOrDefault and First call,
            // filtering the same materialized element list each time.
            var viewFamilyTypes = from elem in collector.OfClass(typeof(ViewFamilyType)).ToElements()
                                  let type = elem as ViewFamilyType
                                  where type.ViewFamily == ViewFamily.ThreeDimensional
                                  select type;
            // InvalidElementId signals to the caller that the document holds no 3D view family
            // type.
            if (viewFamilyTypes.FirstOrDefault() == null)
                return ElementId.InvalidElementId;
            else
                return viewFamilyTypes.First().Id;

        }
    }
    public class ViewElevationComparer : IComparer<View>
    {
        public int Compare(View x, View y)
        {
            // This orders views by ascending level elevation and throws NullReferenceException if
            // either view has no GenLevel.
            return x.GenLevel.Elevation.CompareTo(y.GenLevel.Elevation);
        }
    }

    public class LevelComparer : IComparer<Level>
    {
        public int Compare(Level x, Level y)
        {
            // This sorts levels lowest first; equal elevations compare as 0, so List.Sort leaves
            // their relative order unspecified.
            return x.Elevation.CompareTo(y.Elevation);
        }
    }
}
