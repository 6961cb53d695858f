// Stand-in for Revit's API (RevitAPIUI.dll): not Revit. The user interface side: documents in the UI, the user's picks, commands and events.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8 }

    public class TaskDialog
    {
        /// <summary>Writes "title: text" to standard output.</summary>
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine(title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    public class ExternalEvent : IDisposable
    {
        private IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        /// <summary>Runs the handler at once with the running application, where Revit would run it at its next idle moment.</summary>
        public ExternalEventRequest Raise()
        {
            if (handler == null)
                return ExternalEventRequest.Denied;
            handler.Execute(new UIApplication(Application.Running));
            return ExternalEventRequest.Accepted;
        }

        public void Dispose() => handler = null;
    }

    public class ExternalCommandData
    {
        /// <summary>Host side (the stand-in's own, not Revit's): the data a command gets, for the active view of the active document.</summary>
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
            View = application.ActiveUIDocument?.ActiveView;
        }

        public UIApplication Application { get; }
        public View View { get; }
        public IDictionary<string, string> JournalData { get; } = new Dictionary<string, string>();
    }

    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; }

        public UIDocument ActiveUIDocument => Application.ActiveDocument == null ? null : new UIDocument(Application.ActiveDocument);

        public UIDocument OpenAndActivateDocument(string fileName) => new UIDocument(Application.Open(fileName));

        public DockablePane GetDockablePane(DockablePaneId id)
        {
            if (!Application.Panes.TryGetValue(id, out DockablePane pane))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("No dockable pane is registered with this id.");
            return pane;
        }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => UIDocument.ViewActivated += value;
            remove => UIDocument.ViewActivated -= value;
        }
    }

    public class UIControlledApplication
    {
        private readonly UIApplication application;

        /// <summary>Host side (the stand-in's own, not Revit's): what OnStartup gets.</summary>
        public UIControlledApplication(UIApplication application)
        {
            this.application = application;
        }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => application.ViewActivated += value;
            remove => application.ViewActivated -= value;
        }

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (application.Application.Panes.ContainsKey(id))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A dockable pane with this id is already registered.");
            application.Application.Panes[id] = new DockablePane(title, provider);
        }
    }

    /// <summary>A document in the UI; its selection and the picks queued for the user live with the document.</summary>
    public class UIDocument
    {
        internal static event EventHandler<ViewActivatedEventArgs> ViewActivated;

        public UIDocument(Document document) { Document = document; }

        public Document Document { get; }

        public Selection.Selection Selection => Document.Selection ?? (Document.Selection = new Selection.Selection());

        /// <summary>Setting it activates the view.</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (value == null || value.Document != Document || !value.IsValidObject)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not a valid view of this document.");
                if (Document.IsModifiable)
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The active view cannot be changed while a transaction is open.");
                View previous = Document.ActiveView;
                Document.ActiveView = value;
                Document.Application.ActiveDocument = Document;
                ViewActivated?.Invoke(this, new ViewActivatedEventArgs(Document, previous, value));
            }
        }

        public void ShowElements(ICollection<ElementId> elementIds)
        {
            Document.ShownElementIds.Clear();
            Document.ShownElementIds.AddRange(elementIds);
        }

        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });

        /// <summary>Places an instance at each point queued for the user, each in its own transaction, then ends as Esc does.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Placement cannot start while a transaction is open.");
            if (familySymbol == null || familySymbol.Document != Document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family symbol is not in this document.");
            while (Document.PlacementPoints.Count > 0)
            {
                using (var transaction = new Transaction(Document, "Place instance"))
                {
                    transaction.Start();
                    Document.Create.NewFamilyInstance(Document.PlacementPoints.Dequeue(), familySymbol, DB.Structure.StructuralType.NonStructural);
                    transaction.Commit();
                }
            }
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user ended the placement.");
        }

        public void PostRequestForElementTypePlacement(ElementType elementType) => Document.PostedPlacements.Add(elementType);

        /// <summary>Host side (the stand-in's own, not Revit's): the points where the user clicks during a placement.</summary>
        public Queue<XYZ> PlacementPoints => Document.PlacementPoints;

        /// <summary>Host side (the stand-in's own, not Revit's): the types posted for placement, in order.</summary>
        public IList<ElementType> PostedPlacements => Document.PostedPlacements;

        /// <summary>Host side (the stand-in's own, not Revit's): what ShowElements last showed.</summary>
        public IList<ElementId> ShownElementIds => Document.ShownElementIds;
    }

    public struct DockablePaneId
    {
        public DockablePaneId(Guid value) { Guid = value; }
        public Guid Guid { get; }
    }

    public enum DockPosition { Floating = 0, Left = 1, Right = 2, Top = 3, Bottom = 4, Tabbed = 5 }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }
    }

    public class DockablePaneProviderData
    {
        // Kept as object: a field of a WPF type would stop Mono loading this class.
        private object frameworkElement;

        public System.Windows.FrameworkElement FrameworkElement
        {
            get => (System.Windows.FrameworkElement)frameworkElement;
            set => frameworkElement = value;
        }

        public DockablePaneState InitialState { get; set; }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        private readonly IDockablePaneProvider provider;
        private bool shown;

        internal DockablePane(string title, IDockablePaneProvider provider)
        {
            this.provider = provider;
            Title = title;
        }

        internal string Title { get; }

        public string GetTitle() => Title;
        public bool IsShown() => shown;
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(Document document, View previousActiveView, View currentActiveView)
        {
            Document = document;
            PreviousActiveView = previousActiveView;
            CurrentActiveView = currentActiveView;
        }

        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    public enum PickBoxStyle { Crossing, Enclosing, Directional }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class PickedBox
    {
        /// <summary>Host side (the stand-in's own, not Revit's): the two corners the user drags, in drag order.</summary>
        public PickedBox(XYZ min, XYZ max)
        {
            Min = min;
            Max = max;
        }

        public XYZ Min { get; }
        public XYZ Max { get; }
    }

    /// <summary>The selection; a pick answers with what the host queued for the user, and with nothing queued it ends as Esc does.</summary>
    public class Selection
    {
        private List<ElementId> ids = new List<ElementId>();

        /// <summary>Host side (the stand-in's own, not Revit's): the element references the user will pick, one list per PickObjects.</summary>
        public Queue<IList<Reference>> QueuedObjectPicks { get; } = new Queue<IList<Reference>>();

        /// <summary>Host side (the stand-in's own, not Revit's): the rectangles the user will drag, one per PickBox.</summary>
        public Queue<PickedBox> QueuedBoxPicks { get; } = new Queue<PickedBox>();

        /// <summary>Host side (the stand-in's own, not Revit's): the elements inside the rectangles the user will drag.</summary>
        public Queue<IList<Element>> QueuedRectanglePicks { get; } = new Queue<IList<Element>>();

        public ICollection<ElementId> GetElementIds() => ids.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds) => ids = elementIds.ToList();

        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => Next(QueuedObjectPicks);

        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) => Next(QueuedBoxPicks);

        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt) =>
            Next(QueuedRectanglePicks).Where(selectionFilter.AllowElement).ToList();

        private static T Next<T>(Queue<T> queue)
        {
            if (queue.Count == 0)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");
            return queue.Dequeue();
        }
    }
}
