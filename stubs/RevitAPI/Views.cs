// Stand-in for Revit's API (RevitAPI.dll): not Revit. Views of the in-memory document.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Views take their type from a ViewFamilyType that TypeOf checks against the allowed families.
    /// Each view gets a name unique among all the document's views, made by adding a number. Each
    /// setter and hide call first passes Document.Record a closure that puts the old value back,
    /// then makes the change.
    /// </summary>
    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report, DraftingView, Legend, EngineeringPlan, AreaPlan, Section, Detail, Walkthrough, Rendering, Internal }

    public enum ViewFamily { Invalid, ThreeDimensional, Walkthrough, ImageView, Schedule, StructuralPlan, Elevation, Section, Detail, FloorPlan, CeilingPlan, AreaPlan, Drafting, Legend, Sheet }

    public enum ViewPlanType { FloorPlan = 1, CeilingPlan = 2 }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public enum DisplayStyle { Undefined, Wireframe, HLR, Shading, ShadingWithEdges, Rendering, Realistic, FlatColors, RealisticWithEdges }

    public class ViewFamilyType : ElementType
    {
        /// <summary>Host side (the stand-in's own, not Revit's): a view type of a view family.</summary>
        public ViewFamilyType(Document document, ViewFamily viewFamily, string name) : base(document)
        {
            ViewFamily = viewFamily;
            Name = name;
        }

        public ViewFamily ViewFamily { get; }
        public override string FamilyName => ViewFamily.ToString();
    }

    /// <summary>A view; its name is unique among the document's views.</summary>
    public class View : Element
    {
        private readonly ElementId typeId;
        private ViewDetailLevel detailLevel = ViewDetailLevel.Coarse;
        private DisplayStyle displayStyle = DisplayStyle.HLR;
        private SketchPlane sketchPlane;
        internal readonly HashSet<ElementId> HiddenIds = new HashSet<ElementId>();

        internal View(Document document, ElementId typeId, ViewType viewType, string baseName) : base(document)
        {
            this.typeId = typeId;
            ViewType = viewType;
            string name = baseName;
            // A clash with any other view adds " 1", " 2" and so on. So a ceiling plan made for a
            // level named Level 1 after its floor plan becomes "Level 1 1". Revit lets a floor
            // plan and a ceiling plan share a name.
            for (int i = 1; NameTaken(name); i++)
                name = baseName + " " + i;
            base.Name = name;
        }

        public ViewType ViewType { get; }
        /// <summary>
        /// Always false in this stub, where Revit reports true for a view template.
        /// </summary>
        public bool IsTemplate => false;
        public virtual Level GenLevel => null;
        public string ViewName { get => Name; set => Name = value; }
        public ElementId AssociatedAssemblyInstanceId => ElementId.InvalidElementId;
        /// <summary>
        /// These four are fixed whatever the view, where in Revit they follow the view's own
        /// orientation.
        /// </summary>
        public XYZ RightDirection => XYZ.BasisX;
        public XYZ UpDirection => XYZ.BasisY;
        public XYZ ViewDirection => XYZ.BasisZ;
        public XYZ Origin => XYZ.Zero;

        public override string Name
        {
            get => base.Name;
            set
            {
                if (value != base.Name && NameTaken(value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("Name must be unique among views: " + value);
                base.Name = value;
            }
        }

        public ViewDetailLevel DetailLevel
        {
            get => detailLevel;
            set { ViewDetailLevel old = detailLevel; Document.Record(() => detailLevel = old); detailLevel = value; }
        }

        public DisplayStyle DisplayStyle
        {
            get => displayStyle;
            set { DisplayStyle old = displayStyle; Document.Record(() => displayStyle = old); displayStyle = value; }
        }

        public SketchPlane SketchPlane
        {
            get => sketchPlane;
            set { SketchPlane old = sketchPlane; Document.Record(() => sketchPlane = old); sketchPlane = value; }
        }

        public override ElementId GetTypeId() => typeId;

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            List<ElementId> added = elementIdSet.Where(id => !HiddenIds.Contains(id)).ToList();
            Document.Record(() => HiddenIds.ExceptWith(added));
            HiddenIds.UnionWith(added);
        }

        public void UnhideElements(ICollection<ElementId> elementIdSet)
        {
            List<ElementId> removed = elementIdSet.Where(HiddenIds.Contains).ToList();
            Document.Record(() => HiddenIds.UnionWith(removed));
            HiddenIds.ExceptWith(removed);
        }

        private bool NameTaken(string name) => Document.Elements.OfType<View>().Any(v => v != this && v.Name == name);

        internal static ViewFamilyType TypeOf(Document document, ElementId viewFamilyTypeId, params ViewFamily[] families)
        {
            if (document.GetElement(viewFamilyTypeId) is ViewFamilyType type && families.Contains(type.ViewFamily))
                return type;
            throw new Autodesk.Revit.Exceptions.ArgumentException("viewFamilyTypeId is not a view type of " + string.Join(" or ", families) + ".");
        }
    }

    public class View3D : View
    {
        private BoundingBoxXYZ sectionBox;
        private ViewOrientation3D orientation = new ViewOrientation3D(new XYZ(-1, 1, 1), new XYZ(1, -1, 2).Normalize(), new XYZ(1, -1, -1).Normalize());

        private View3D(Document document, ElementId typeId) : base(document, typeId, ViewType.ThreeD, "3D View") { }

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            ViewFamilyType type = TypeOf(document, viewFamilyTypeId, ViewFamily.ThreeDimensional);
            return new View3D(document, type.Id);
        }

        public bool IsSectionBoxActive => sectionBox != null;
        public bool IsPerspective => false;

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            BoundingBoxXYZ old = sectionBox;
            Document.Record(() => sectionBox = old);
            sectionBox = new BoundingBoxXYZ { Min = boundingBox.Min, Max = boundingBox.Max, Transform = new Transform(boundingBox.Transform) };
        }

        public BoundingBoxXYZ GetSectionBox() => sectionBox == null ? null : new BoundingBoxXYZ { Min = sectionBox.Min, Max = sectionBox.Max, Transform = new Transform(sectionBox.Transform) };

        public void SetOrientation(ViewOrientation3D newViewOrientation3D)
        {
            ViewOrientation3D old = orientation;
            Document.Record(() => orientation = old);
            orientation = newViewOrientation3D;
        }

        public ViewOrientation3D GetOrientation() => orientation;
    }

    public class ViewPlan : View
    {
        private readonly Level level;

        private ViewPlan(Document document, ViewFamilyType type, Level level)
            : base(document, type.Id, type.ViewFamily == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : ViewType.FloorPlan, level.Name)
        {
            this.level = level;
        }

        public override Level GenLevel => level;

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            ViewFamilyType type = TypeOf(document, viewFamilyTypeId, ViewFamily.FloorPlan, ViewFamily.CeilingPlan, ViewFamily.StructuralPlan);
            if (!(document.GetElement(levelId) is Level level))
                throw new Autodesk.Revit.Exceptions.ArgumentException("levelId is not a level.");
            return new ViewPlan(document, type, level);
        }
    }

    public class ViewDrafting : View
    {
        private ViewDrafting(Document document, ElementId typeId) : base(document, typeId, ViewType.DraftingView, "Drafting View") { }

        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId) => new ViewDrafting(document, TypeOf(document, viewFamilyTypeId, ViewFamily.Drafting).Id);
    }

    public class ViewSection : View
    {
        private ViewSection(Document document, ElementId typeId) : base(document, typeId, ViewType.Section, "Section") { }
    }

    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition;
            UpDirection = upDirection;
            ForwardDirection = forwardDirection;
        }

        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public class SketchPlane : Element
    {
        private SketchPlane(Document document, Plane plane) : base(document) { Plane = plane; }

        public Plane Plane { get; }

        public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document, plane);
    }
}
