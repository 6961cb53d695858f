using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace MelvoDex.Utility
{
    /// <summary>
    /// Selection filter that lets only elements of type T through. The generic arity keeps it
    /// apart from the non-generic Autodesk.Revit.DB.ElementFilter.
    /// </summary>
    public class ElementFilter<T> : ISelectionFilter where T : Element
    {
        public bool AllowElement(Element elem)
        {
            return elem is T;
        }

        /// <summary>
        /// References such as faces or edges are never picked, only whole elements.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
