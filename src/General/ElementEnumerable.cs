using Autodesk.Revit.DB;

namespace SectionBoxApp.General
{
    /// <summary>
    /// One chosen element together with the transform of the linked model it sits in. An element
    /// of the host document carries a null transform.
    /// </summary>
    public class ElementEnumerable
    {
        private Element m_element;

        private Transform m_transform;

        /// <summary>
        /// Keeps the element and its link transform.
        /// </summary>
        /// <param name="element">the chosen element</param>
        /// <param name="transform">the link's transform, or null for a host element</param>
        public ElementEnumerable(Element element, Transform transform)
        {
            m_element = element;
            m_transform = transform;
        }

        /// <summary>
        /// The chosen element.
        /// </summary>
        public Element Element_0
        {
            get
            {
                return m_element;
            }
        }

        /// <summary>
        /// The transform that maps the element's coordinates into the host document; null for a
        /// host element.
        /// </summary>
        public Transform Transform_0
        {
            get
            {
                return m_transform;
            }
        }
    }
}
