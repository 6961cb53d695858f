/*
 * Static helpers that add elements to a Revit document: duct and pipe segments made by copying an
 * existing one in place and moving its location curve onto new end points, batches of family
 * instances, groups, and isometric or plan views. Each helper changes the document, so callers run
 * it inside an open transaction.
 */
namespace MelvoDex.Utility
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using System.Collections.Generic;
    using System.Linq;

    public class CreationUtil
    {
        public CreationUtil()
        {
        }

        /// <summary>
        /// Copies the source duct with a zero offset so the new duct keeps its type and size, then
        /// replaces its location line with a bound line from startXYZ to endXYZ. Returns null if
        /// any argument is null or if the copy is not a Duct.
        /// </summary>
        public static Duct NewDuct(Duct sourceDuct, XYZ startXYZ, XYZ endXYZ)
        {
            Duct element = null;
            if (((sourceDuct == null) || (startXYZ == null)) || (endXYZ == null))
            {
                return null;
            }
            Document document = sourceDuct.Document;
            // If the copy yields several ids, the duct is taken from the last one read.
            foreach (ElementId id in ElementTransformUtils.CopyElement(document, sourceDuct.Id, new XYZ(0.0, 0.0, 0.0)))
            {
                element = document.GetElement(id) as Duct;
            }
            document.Regenerate();
            if (element != null)
            {
                Line curve = Line.CreateBound(startXYZ, endXYZ);
                (element.Location as LocationCurve).Curve = curve;
            }
            document.Regenerate();
            return element;
        }

        /// <summary>
        /// Creates all instances in one batch call and wraps the resulting elements in an
        /// ElementSet. Ids that are null or have integer value -1 (the invalid id) are skipped, so
        /// the set can hold fewer elements than dataList has entries.
        /// </summary>
        public static ElementSet NewFamilyInstances(Document doc, List<Autodesk.Revit.Creation.FamilyInstanceCreationData> dataList)
        {
            ElementSet set = new ElementSet();
            foreach (ElementId id in doc.Create.NewFamilyInstances2(dataList).ToList<ElementId>())
            {
                if ((null != id) && (id.IntegerValue != -1))
                {
                    set.Insert(doc.GetElement(id));
                }
            }
            return set;
        }

        /// <summary>
        /// Collects the id of every element in the set and groups them in one call; the IList
        /// overload below does the same for a list.
        /// </summary>
        public static Group NewGroup(Document doc, ElementSet eleSet)
        {
            List<ElementId> ids = new List<ElementId>();
            foreach (Element element in eleSet)
            {
                ids.Add(element.Id);
            }
            return doc.Create.NewGroup(ids);
        }

        public static Group NewGroup(Document doc, IList<Element> elems)
        {
            List<ElementId> ids = new List<ElementId>();
            foreach (Element element in elems)
            {
                ids.Add(element.Id);
            }
            return doc.Create.NewGroup(ids);
        }

        /// <summary>
        /// Chooses how the new pipe is sized. With equal radii, the connector/point overload sets
        /// the diameter from the start radius, so radii 0.25 and 0.25 give 0.5. With different
        /// radii, the pipe runs between the two origins and keeps the source pipe's diameter.
        /// </summary>
        public static Autodesk.Revit.DB.Plumbing.Pipe NewPipe(Autodesk.Revit.DB.Plumbing.Pipe sourcePipe, Autodesk.Revit.DB.Connector startConnetor, Autodesk.Revit.DB.Connector endConnetor)
        {
            if (((sourcePipe == null) || (startConnetor == null)) || (endConnetor == null))
            {
                return null;
            }
            if (startConnetor.Radius == endConnetor.Radius)
            {
                return NewPipe(sourcePipe, startConnetor, endConnetor.Origin);
            }
            return NewPipe(sourcePipe, startConnetor.Origin, endConnetor.Origin);
        }

        public static Autodesk.Revit.DB.Plumbing.Pipe NewPipe(Autodesk.Revit.DB.Plumbing.Pipe sourcePipe, Autodesk.Revit.DB.Connector startConnetor, XYZ endXYZ)
        {
            Autodesk.Revit.DB.Plumbing.Pipe pipe = null;
            if (((sourcePipe == null) || (startConnetor == null)) || (endXYZ == null))
            {
                return null;
            }
            pipe = NewPipe(sourcePipe, startConnetor.Origin, endXYZ);
            // Diameter is twice the connector radius, in Revit internal units (feet).
            pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(startConnetor.Radius * 2.0);
            return pipe;
        }

        /// <summary>
        /// Same copy-then-relocate steps as NewDuct, applied to a pipe.
        /// </summary>
        public static Autodesk.Revit.DB.Plumbing.Pipe NewPipe(Autodesk.Revit.DB.Plumbing.Pipe sourcePipe, XYZ startXYZ, XYZ endXYZ)
        {
            Autodesk.Revit.DB.Plumbing.Pipe element = null;
            if (((sourcePipe == null) || (startXYZ == null)) || (endXYZ == null))
            {
                return null;
            }
            Document document = sourcePipe.Document;
            foreach (ElementId id in ElementTransformUtils.CopyElement(document, sourcePipe.Id, new XYZ(0.0, 0.0, 0.0)))
            {
                element = document.GetElement(id) as Autodesk.Revit.DB.Plumbing.Pipe;
            }
            document.Regenerate();
            if (element != null)
            {
                Line curve = Line.CreateBound(startXYZ, endXYZ);
                (element.Location as LocationCurve).Curve = curve;
            }
            document.Regenerate();
            return element;
        }

        /// <summary>
        /// Returns null when no 3D view family type is found. The eye sits ten units from the
        /// origin along direction, which is also the forward vector; for direction (1, 1, -1) the
        /// eye is at (10, 10, -10).
        /// </summary>
        public static View3D NewView3D(Document doc, XYZ direction)
        {
            View3D item = null;
            ElementId view3dFamilyTypeId = SelectionUtil.GetView3dFamilyTypeId(doc);
            if (ElementId.InvalidElementId == view3dFamilyTypeId)
            {
                return null;
            }
            item = View3D.CreateIsometric(doc, view3dFamilyTypeId);
            if (item != null)
            {
                XYZ eyePosition = direction * 10.0;
                XYZ xyz3 = new XYZ(direction.X, direction.Y, 0.0);
                // The up vector comes from turning the horizontal part of the direction by a
                // quarter turn about Z and then turning the direction a quarter turn about that
                // axis. A purely vertical direction has no horizontal part, so Y is taken, which
                // puts up along Y when looking straight down.
                if (xyz3.IsZeroLength())
                    xyz3 = XYZ.BasisY;
                xyz3 = MathUtil.RotateVectorAlongZAxis(xyz3, -1.5707963267948966);
                XYZ upDirection = MathUtil.RotateVectorAboutOrigin(direction, 1.5707963267948966, xyz3);
                ViewOrientation3D orientation = new ViewOrientation3D(eyePosition, upDirection, direction);
                item.SetOrientation(orientation);
            }
            return item;
        }

        /// <summary>
        /// Picks the first floor-plan view family type when viewType is FloorPlan, and the first
        /// ceiling-plan type for any other value. Returns null if no such type exists; pLevel must
        /// not be null.
        /// </summary>
        public static ViewPlan NewViewPlan(Document doc, string name, Level pLevel, ViewPlanType viewType)
        {
            ViewPlan item = null;
            FilteredElementCollector elements = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType));
            ViewFamilyType type = null;
            foreach (Element element in elements)
            {
                ViewFamilyType type2 = element as ViewFamilyType;
                if (type2 != null)
                {
                    if (viewType == ViewPlanType.FloorPlan)
                    {
                        if (type2.ViewFamily != ViewFamily.FloorPlan)
                        {
                            continue;
                        }
                        type = type2;
                        break;
                    }
                    if (type2.ViewFamily == ViewFamily.CeilingPlan)
                    {
                        type = type2;
                        break;
                    }
                }
            }
            if (type == null)
            {
                return null;
            }
            item = ViewPlan.Create(doc, type.Id, pLevel.Id);
            item.Name = name;
            return item;
        }
    }
}
