// Stand-in for Revit's API (RevitAPI.dll): not Revit. The running application with its open documents.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal static Application Running;
        internal readonly List<Document> Documents = new List<Document>();
        internal Document ActiveDocument;
        internal readonly Dictionary<Autodesk.Revit.UI.DockablePaneId, Autodesk.Revit.UI.DockablePane> Panes = new Dictionary<Autodesk.Revit.UI.DockablePaneId, Autodesk.Revit.UI.DockablePane>();

        /// <summary>Host side (the stand-in's own, not Revit's): starts the application; ExternalEvent.Raise runs handlers with the last one started.</summary>
        public Application()
        {
            Running = this;
        }

        public string VersionNumber => "2020";

        /// <summary>Host side (the stand-in's own, not Revit's): a new empty project, made the active document.</summary>
        public Document NewProjectDocument(string title)
        {
            var document = new Document(this, title, "", false);
            Documents.Add(document);
            ActiveDocument = document;
            return document;
        }

        /// <summary>Host side (the stand-in's own, not Revit's): a document that is not active, such as one to link.</summary>
        public Document NewLinkedDocument(string title)
        {
            var document = new Document(this, title, "", false);
            Documents.Add(document);
            return document;
        }

        internal Document Open(string path)
        {
            if (!System.IO.File.Exists(path))
                throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file does not exist: " + path);
            var document = new Document(this, System.IO.Path.GetFileNameWithoutExtension(path), path, path.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase));
            Documents.Add(document);
            ActiveDocument = document;
            return document;
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    /// <summary>Nothing raises it here; kept as the namespace's one type, so that ViewSectionBoxAdd's using of it resolves.</summary>
    public class DocumentOpenedEventArgs : EventArgs
    {
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }

    public class FileNotFoundException : ApplicationException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}
