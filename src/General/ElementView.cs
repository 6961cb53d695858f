using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace SectionBoxApp.General
{
    /// <summary>
    /// Works out the section box that encloses the chosen elements, in host coordinates, and
    /// shows the chosen host elements afterwards.
    /// </summary>
    public class ElementView
    {
        private UIDocument m_uiDoc;

        private List<ElementEnumerable> m_elements = new List<ElementEnumerable>();

        private BoundingBoxXYZ m_boundingBox;

        /// <summary>
        /// Keeps the document whose active view shows the elements.
        /// </summary>
        /// <param name="doc"></param>
        public ElementView(UIDocument doc)
        {
            m_uiDoc = doc;
        }

        /// <summary>
        /// The box around the elements, null until setBounding finds an element with a box.
        /// </summary>
        public BoundingBoxXYZ BoundingBoxXYZ_0
        {
            get
            {
                return m_boundingBox;
            }
        }

        /// <summary>
        /// Keeps the chosen elements. The view the command started from is not needed for the
        /// box, which is worked out in model coordinates.
        /// </summary>
        public void setElement(View view, IEnumerable<ElementEnumerable> elements)
        {
            m_elements = elements.ToList<ElementEnumerable>();
        }

        /// <summary>
        /// Sets BoundingBoxXYZ_0 to the box that encloses the model bounding box of every element.
        /// A linked element's box is taken into host coordinates through its link transform, all
        /// eight corners, since a rotated link turns the box. Elements without a box are skipped;
        /// when none has one the result stays null.
        /// </summary>
        public void setBounding()
        {
            XYZ min = null;
            XYZ max = null;
            foreach (ElementEnumerable item in m_elements)
            {
                BoundingBoxXYZ elementBox = item.Element_0.get_BoundingBox(null);
                if (elementBox == null)
                {
                    continue;
                }
                for (int i = 0; i < 8; i++)
                {
                    XYZ corner = new XYZ((i & 1) == 0 ? elementBox.Min.X : elementBox.Max.X,
                        (i & 2) == 0 ? elementBox.Min.Y : elementBox.Max.Y,
                        (i & 4) == 0 ? elementBox.Min.Z : elementBox.Max.Z);
                    if (item.Transform_0 != null)
                    {
                        corner = item.Transform_0.OfPoint(corner);
                    }
                    if (min == null)
                    {
                        min = corner;
                        max = corner;
                    }
                    else
                    {
                        min = new XYZ(System.Math.Min(min.X, corner.X), System.Math.Min(min.Y, corner.Y), System.Math.Min(min.Z, corner.Z));
                        max = new XYZ(System.Math.Max(max.X, corner.X), System.Math.Max(max.Y, corner.Y), System.Math.Max(max.Z, corner.Z));
                    }
                }
            }
            if (min == null)
            {
                return;
            }
            m_boundingBox = new BoundingBoxXYZ();
            m_boundingBox.Min = min;
            m_boundingBox.Max = max;
        }

        /// <summary>
        /// With fixedSize false the box grows by x, y and z on each side; with fixedSize true it
        /// becomes a box x by y by z about the centre of the elements' box.
        /// </summary>
        public void ExtentBounding(bool fixedSize, double x, double y, double z)
        {
            if (!fixedSize)
            {
                XYZ increase = new XYZ(x, y, z);
                m_boundingBox.Min = m_boundingBox.Min - increase;
                m_boundingBox.Max = m_boundingBox.Max + increase;
            }
            else
            {
                XYZ centre = (m_boundingBox.Min + m_boundingBox.Max) / 2.0;
                XYZ half = new XYZ(x / 2.0, y / 2.0, z / 2.0);
                m_boundingBox.Min = centre - half;
                m_boundingBox.Max = centre + half;
            }
        }

        /// <summary>
        /// Shows the chosen elements of the host document in the active view. Linked elements,
        /// those with a transform, are left out.
        /// </summary>
        public void method_3()
        {
            List<ElementId> elementIds = m_elements.Where<ElementEnumerable>((ElementEnumerable item) => item.Transform_0 == null).Select<ElementEnumerable, ElementId>((ElementEnumerable item) => item.Element_0.Id).ToList<ElementId>();
            // ShowElements refuses an empty set, which is what a selection made only inside
            // linked models leaves.
            if (elementIds.Count > 0)
            {
                m_uiDoc.ShowElements(elementIds);
            }
        }
    }
}
