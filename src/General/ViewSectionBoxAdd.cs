/*
 * Builds a 3D section box around the user's selected elements, or around elements picked inside
 * linked models, and applies it to a chosen or newly created 3D view. Run gathers the selection,
 * asks for picks when nothing is selected, switches to linked-element picking when every selected
 * item is a link instance, and wraps each element in an ElementEnumerable with the link transform
 * or null. CreateSectionBox then picks a 3D view family type and has ElementView compute bounds.
 * It lets the SectionBoxSize dialog choose padding and a view name, creates that view if the name
 * is free, and activates it. It can tile two view windows through ViewWindowClass, then sets the
 * section box in its own transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using SectionBoxApp.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoDex.General
{
    public class ViewSectionBoxAdd
    {
        /// <summary>
        /// Returns true only when the section box was applied; every early exit either shows an
        /// error dialog or follows a cancelled size dialog. When allowArrangeWindows is false, the
        /// dialog is built with that flag and the window tiling step is skipped. When silent is
        /// true, ShowDialog is never called and the dialog's values are used as constructed.
        /// </summary>
        private static bool CreateSectionBox(UIDocument doc, IEnumerable<ElementEnumerable> elemSet, bool allowArrangeWindows, bool silent)
        {
            View3D targetView;
            IntPtr drawingAreaHandle;
            int areaWidth;
            int areaHeight;
            List<IntPtr> windowHandles;
            List<string> windowNames;
            // Keyed by view name so the name returned by the dialog can be looked up directly, and
            // the keys reach the dialog already sorted; if two views share a name, the later one
            // in collector order overwrites the earlier.
            SortedDictionary<string, View3D> viewsByName = new SortedDictionary<string, View3D>();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc.Document).OfClass(typeof(View3D));
            // Templates and assembly views are filtered out, so only ordinary project 3D views can
            // be offered by name and reused as the target.
            IEnumerable<View3D> view3Ds = filteredElementCollector.Cast<View3D>().Where<View3D>((View3D view3D) =>
            {
                if (view3D.IsTemplate)
                {
                    return false;
                }
                return view3D.AssociatedAssemblyInstanceId == ElementId.InvalidElementId;
            }
            );
            foreach (View3D existingView in view3Ds)
            {
                viewsByName[existingView.Name] = existingView;
            }
            ViewFamilyType viewFamilyType = null;
            // The new view's type follows the active view when that view is 3D; otherwise the
            // first ViewFamilyType of the three-dimensional family is used, and a null result from
            // either path ends the command below.
            View3D activeView = doc.ActiveView as View3D;
            if (activeView == null)
            {
                FilteredElementCollector typeCollector = new FilteredElementCollector(doc.Document).OfClass(typeof(ViewFamilyType));
                viewFamilyType = typeCollector.OfType<ViewFamilyType>().FirstOrDefault<ViewFamilyType>((ViewFamilyType familyType) => familyType.ViewFamily == ViewFamily.ThreeDimensional);
            }
            else
            {
                viewFamilyType = doc.Document.GetElement(activeView.GetTypeId()) as ViewFamilyType;
            }
            if (viewFamilyType == null)
            {
                TaskDialog.Show("Add Section Box", "Cannot find any 3d view templates in the project.");
                return false;
            }
            // Captured before the active view is switched, so ElementView works from the view the
            // selection was made in and its name can be compared after the switch.
            View originalView = doc.ActiveView;
            ElementView elementView = new ElementView(doc);
            elementView.setElement(originalView, elemSet);
            elementView.setBounding();
            // A null bounding box means no bounds came out of the selected elements, so no view or
            // box is created.
            if (elementView.BoundingBoxXYZ_0 == null)
            {
                TaskDialog.Show("Add Section Box", "Could not create section box from selected elements.");
                return false;
            }
            SectionBoxSize sectionBoxSize = new SectionBoxSize(doc, viewsByName.Keys, allowArrangeWindows);
            // In silent mode no dialog is shown; otherwise any result other than OK disposes the
            // dialog and returns false before anything is changed in the model.
            if (!silent)
            {
                if (sectionBoxSize.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    sectionBoxSize.Dispose();
                    return false;
                }
            }
            // The two branches differ only in which size getter supplies the three ExtentBounding
            // amounts: WidthIncrease when no explicit size is set, Width when one is, and the
            // SectionSizeSet result is passed along as the first argument in both.
            if (!sectionBoxSize.SectionSizeSet())
            {
                elementView.ExtentBounding(sectionBoxSize.SectionSizeSet(), sectionBoxSize.SectionSizeWidthIncrease(doc), sectionBoxSize.SectionSizeWidthIncrease(doc), sectionBoxSize.SectionSizeWidthIncrease(doc));
            }
            else
            {
                elementView.ExtentBounding(sectionBoxSize.SectionSizeSet(), sectionBoxSize.SectionBoxSize_Width(doc), sectionBoxSize.SectionBoxSize_Width(doc), sectionBoxSize.SectionBoxSize_Width(doc));
            }
            // A name not found among the existing views creates a new isometric view; a name
            // already present reuses that view, whose existing section box is replaced further
            // down.
            if (!viewsByName.ContainsKey(sectionBoxSize.Get_SectionBoxSize_ViewName()))
            {
                using (Transaction transaction = new Transaction(doc.Document))
                {
                    transaction.Start("COINS New 3D View");
                    targetView = View3D.CreateIsometric(doc.Document, viewFamilyType.Id);
                    if (targetView == null)
                    {
                        // A null view rolls back the open transaction so nothing is left
                        // half-created, and the dialog is disposed before returning.
                        transaction.RollBack();
                        sectionBoxSize.Dispose();
                        return false;
                    }
                    // Setting Name can throw, for example on a duplicate or invalid name; the
                    // exception is swallowed so the view keeps its default name and the
                    // transaction still commits.
                    try
                    {
                        targetView.Name = sectionBoxSize.Get_SectionBoxSize_ViewName();
                    }
                    catch (Exception)
                    {
                    }
                    transaction.Commit();
                }
            }
            else
            {
                targetView = viewsByName[sectionBoxSize.Get_SectionBoxSize_ViewName()];
            }
            doc.ActiveView = targetView;
            // Tiling runs only when the caller allows it, the user chose it, the active view
            // actually changed (compared by name), and the MDI client area was found; because of
            // the && order, getWindowRect is called only after the other checks pass.
            if (allowArrangeWindows && sectionBoxSize.Get_SectionBoxSize_ArrangeWindows() && !doc.ActiveView.ViewName.Equals(originalView.ViewName) && ViewWindowClass.getWindowRect(out drawingAreaHandle, out areaWidth, out areaHeight))
            {
                ViewWindowClass.getViewWindowList(drawingAreaHandle, out windowHandles, out windowNames);
                // The first two child windows found are tiled: with areaWidth 1601, integer
                // division gives each window 800 pixels, with the second at x 0 and the first at x
                // 800, both at full height, leaving one pixel unused.
                if (windowHandles.Count >= 2)
                {
                    ViewWindowClass.ShowViewWindow(windowHandles[0]);
                    ViewWindowClass.ShowViewWindow(windowHandles[1]);
                    ViewWindowClass.SetViewWindowPos(windowHandles[1], 0, 0, areaWidth / 2, areaHeight);
                    ViewWindowClass.SetViewWindowPos(windowHandles[0], areaWidth / 2, 0, areaWidth / 2, areaHeight);
                }
            }
            // The box is set in a separate transaction after activation, so a reused view's
            // earlier section box is overwritten with the newly extended bounds.
            using (Transaction transaction = new Transaction(doc.Document))
            {
                transaction.Start("COINS View Section Box");
                targetView.SetSectionBox(elementView.BoundingBoxXYZ_0);
                transaction.Commit();
            }
            // method_3 runs only on success, after the box is set; the dialog is disposed on each
            // return that follows its creation.
            elementView.method_3();
            sectionBoxSize.Dispose();
            return true;
        }

        /// <summary>
        /// Returns Cancelled when the user cancels a pick, nothing ends up selected, or
        /// CreateSectionBox returns false, and Succeeded otherwise; silent is passed straight
        /// through.
        /// </summary>
        public static Result Run(ExternalCommandData revit, bool silent)
        {
            Result result;
            IEnumerable<ElementEnumerable> elementEnumerables = null;
            UIDocument activeUIDocument = revit.Application.ActiveUIDocument;
            Autodesk.Revit.UI.Selection.Selection selection = activeUIDocument.Selection;
            // With no current selection the user is asked to pick elements, and the picks are
            // written back into the selection so the check below and the later read of ids both
            // see them.
            if (selection == null || selection.GetElementIds().Count<ElementId>() <= 0)
            {
                try
                {
                    IList<Reference> references = activeUIDocument.Selection.PickObjects(ObjectType.Element, "Select elements to center the section box around");
                    ICollection<ElementId> list = references.Select<Reference, ElementId>((Reference pickedReference) => pickedReference.ElementId).ToList<ElementId>();
                    ICollection<ElementId> elementIds = list ?? new List<ElementId>();
                    activeUIDocument.Selection.SetElementIds(elementIds);
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    result = Result.Cancelled;
                    return result;
                }
            }
            if (selection == null || selection.GetElementIds().Count<ElementId>() <= 0)
            {
                TaskDialog.Show("Add Section Box", "Nothing selected. Please select elements using a selection box.");
                result = Result.Cancelled;
            }
            else
            {
                IEnumerable<ElementId> selectedIds = selection.GetElementIds();
                // This query is lazy: ids that no longer resolve to an element are dropped, and
                // each host element gets a null transform. Any, All and CreateSectionBox each
                // re-enumerate it.
                elementEnumerables = selectedIds.Select<ElementId, Autodesk.Revit.DB.Element>((ElementId selectedId) => activeUIDocument.Document.GetElement(selectedId)).Where<Autodesk.Revit.DB.Element>((Autodesk.Revit.DB.Element selectedElement) => selectedElement != null).Select<Autodesk.Revit.DB.Element, ElementEnumerable>((Autodesk.Revit.DB.Element selectedElement) => new ElementEnumerable(selectedElement, null));
                // The selection is replaced by picks inside links only when every selected item is
                // a link instance; Any guards against All being true on an empty set, and a mix of
                // links and host elements goes through unchanged.
                if (elementEnumerables.Any<ElementEnumerable>() && elementEnumerables.All<ElementEnumerable>((ElementEnumerable item) => item.Element_0 is RevitLinkInstance))
                {
                    TaskDialog.Show("Add Section Box", "Linked models selected.\nYou will now be prompted to select elements inside the linked models.");
                    try
                    {
                        List<ElementEnumerable> linkedElements = new List<ElementEnumerable>();
                        foreach (Reference reference in activeUIDocument.Selection.PickObjects(ObjectType.LinkedElement, "Select element(s) inside linked models"))
                        {
                            ElementId elementId = reference.ElementId;
                            RevitLinkInstance document = activeUIDocument.Document.GetElement(elementId) as RevitLinkInstance;
                            // Picks without a linked element id, or whose host element is not a
                            // link instance, are skipped rather than failing the command.
                            if (!(reference.LinkedElementId != ElementId.InvalidElementId) || document == null)
                            {
                                continue;
                            }
                            ElementId linkedElementId = reference.LinkedElementId;
                            Autodesk.Revit.DB.Element element = document.GetLinkDocument().GetElement(linkedElementId);
                            // The link instance's transform is kept with each element, pairing
                            // geometry from the link document with its placement in the host
                            // model.
                            Transform transform = document.GetTransform();
                            linkedElements.Add(new ElementEnumerable(element, transform));
                        }
                        // If every pick was skipped this list is empty, and CreateSectionBox is
                        // still called with it.
                        elementEnumerables = linkedElements;
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        result = Result.Cancelled;
                        return result;
                    }
                }
                if (!ViewSectionBoxAdd.CreateSectionBox(activeUIDocument, elementEnumerables, true, silent))
                {
                    result = Result.Cancelled;
                }
                else
                {
                    result = Result.Succeeded;
                }
            }
            return result;
        }
    }
}
