// Stand-in for Revit's API (RevitAPI.dll): not Revit. An in-memory document, its transactions and units.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Keeps the document's elements in a list and sends every change through Record, which needs
    /// an open Transaction. A rollback pops the undo steps in reverse order, so the model returns
    /// to its state before Start. Saving writes a plain text listing of the elements rather than a
    /// Revit project or family file. Units hold a display unit for length only.
    /// </summary>
    public class Document
    {
        private readonly List<Element> elements = new List<Element>();
        private int nextId = 100;
        private Units units = new Units(UnitSystem.Metric);
        internal Transaction OpenTransaction;
        internal Family EditedFamily;
        // The state of this document's UI (selection, queued picks), kept here so that every UIDocument sees it.
        internal Selection Selection;
        internal readonly Queue<XYZ> PlacementPoints = new Queue<XYZ>();
        internal readonly List<ElementType> PostedPlacements = new List<ElementType>();
        internal readonly List<ElementId> ShownElementIds = new List<ElementId>();

        internal Document(Application application, string title, string pathName, bool isFamilyDocument)
        {
            Application = application;
            Title = title;
            PathName = pathName;
            IsFamilyDocument = isFamilyDocument;
            Create = new Autodesk.Revit.Creation.Document(this);
        }

        public Application Application { get; }
        public string Title { get; private set; }
        public string PathName { get; private set; }
        public bool IsFamilyDocument { get; }
        public bool IsValidObject { get; private set; } = true;
        public bool IsModifiable => OpenTransaction != null;
        public bool IsLinked { get; internal set; }
        public View ActiveView { get; internal set; }
        public Autodesk.Revit.Creation.Document Create { get; }

        internal IEnumerable<Element> Elements => elements.ToList();

        public Element GetElement(ElementId id) => id == null ? null : elements.FirstOrDefault(e => e.Id == id);

        public Element GetElement(Reference reference) => GetElement(reference.ElementId);

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            Element element = GetElement(elementId);
            if (element == null)
                throw new ArgumentException("The element does not exist in the document.");
            Record(() => { elements.Add(element); element.IsValidObject = true; });
            elements.Remove(element);
            element.IsValidObject = false;
            if (ActiveView == element)
                ActiveView = null;
            // Only the given id comes back, while Revit also deletes the dependent elements and
            // reports their ids.
            return new List<ElementId> { elementId };
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) => elementIds.SelectMany(id => Delete(id)).ToList();

        /// <summary>
        /// Empty body: nothing is recomputed, whereas Revit's Regenerate updates the model's
        /// geometry and parameters after changes.
        /// </summary>
        public void Regenerate() { }

        public Units GetUnits() => units.Clone();

        public void SetUnits(Units value)
        {
            Units old = units;
            Record(() => units = old);
            units = value.Clone();
        }

        public bool LoadFamily(string filename) => LoadFamily(filename, out _);

        /// <summary>Loads a family named after the file, with one type of the same name; false and null when a family of that name is already here.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            CheckModifiable();
            if (!File.Exists(filename))
                throw new ArgumentException("The family file does not exist: " + filename);
            string name = Path.GetFileNameWithoutExtension(filename);
            family = null;
            if (elements.OfType<Family>().Any(f => f.Name == name))
                return false;
            family = new Family(this, name, BuiltInCategory.OST_GenericModel) { SourcePath = filename };
            new FamilySymbol(family, name);
            return true;
        }

        /// <summary>Opens a family for editing as a family document of its own; not while a transaction is open.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (IsModifiable)
                throw new InvalidOperationException("EditFamily cannot be called while a transaction is open.");
            var familyDocument = new Document(Application, loadedFamily.Name, loadedFamily.SourcePath ?? "", true) { EditedFamily = loadedFamily };
            Application.Documents.Add(familyDocument);
            return familyDocument;
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(PathName))
                throw new InvalidOperationException("The document has never been saved.");
            Write(PathName);
        }

        /// <summary>
        /// The options are ignored.
        /// </summary>
        public void Save(SaveOptions options) => Save();

        public void SaveAs(string filepath) => SaveAs(filepath, new SaveAsOptions());

        /// <summary>Writes the file; an existing file is overwritten only when the options say so.</summary>
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            if (File.Exists(filepath) && !options.OverwriteExistingFile)
                throw new InvalidOperationException("The file already exists: " + filepath);
            Write(filepath);
            PathName = filepath;
            Title = Path.GetFileNameWithoutExtension(filepath);
        }

        public bool Close(bool saveModified)
        {
            if (saveModified && !string.IsNullOrEmpty(PathName))
                Save();
            IsValidObject = false;
            Application.Documents.Remove(this);
            // Revit throws rather than close the document that is active in its user interface.
            // Here the last open document becomes active instead.
            if (Application.ActiveDocument == this)
                Application.ActiveDocument = Application.Documents.LastOrDefault();
            return true;
        }

        /// <summary>
        /// The file holds a title line, then one tab-separated line per element with its id, type
        /// name and name. Revit could not open it as a document.
        /// </summary>
        private void Write(string path)
        {
            File.WriteAllLines(path, new[] { "Revit API stand-in document: " + Title }
                .Concat(elements.Select(e => e.Id + "\t" + e.GetType().Name + "\t" + e.Name)));
        }

        internal void CheckModifiable()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        /// <summary>Every change goes through here: it needs an open transaction, which keeps the undo step for a rollback.</summary>
        internal void Record(Action undo)
        {
            CheckModifiable();
            OpenTransaction.UndoSteps.Push(undo);
        }

        internal void Add(Element element)
        {
            Record(() => { elements.Remove(element); element.IsValidObject = false; });
            element.Id = new ElementId(nextId++);
            elements.Add(element);
        }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        internal readonly Stack<Action> UndoSteps = new Stack<Action>();

        public Transaction(Document document) : this(document, null) { }

        public Transaction(Document document, string name)
        {
            this.document = document;
            this.name = name;
        }

        public string GetName() => name;
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;

        public TransactionStatus Start(string transactionName)
        {
            name = transactionName;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name))
                throw new InvalidOperationException("A transaction needs a name to start.");
            if (document.OpenTransaction != null)
                throw new InvalidOperationException("Another transaction is already open in this document.");
            document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            End();
            UndoSteps.Clear();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            End();
            while (UndoSteps.Count > 0)
                UndoSteps.Pop()();
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (HasStarted())
                RollBack();
        }

        private void End()
        {
            if (!HasStarted())
                throw new InvalidOperationException("The transaction has not been started.");
            document.OpenTransaction = null;
        }
    }

    public class SaveOptions
    {
    }

    public class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
    }

    public enum UnitSystem { Imperial, Metric }

    public enum UnitType { UT_Undefined = -2, UT_Custom = -1, UT_Length = 0, UT_Area, UT_Volume, UT_Angle }

    public class Units
    {
        private readonly Dictionary<UnitType, FormatOptions> options = new Dictionary<UnitType, FormatOptions>();

        public Units(UnitSystem unitSystem)
        {
            // Only the length unit is set, so every other unit type reads back as DUT_GENERAL
            // through GetFormatOptions. Revit's Units carry a default for each unit type of the
            // chosen system.
            options[UnitType.UT_Length] = new FormatOptions(unitSystem == UnitSystem.Metric ? DisplayUnitType.DUT_MILLIMETERS : DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES);
        }

        public FormatOptions GetFormatOptions(UnitType unitType) => options.TryGetValue(unitType, out FormatOptions o) ? new FormatOptions(o.DisplayUnits) : new FormatOptions(DisplayUnitType.DUT_GENERAL);

        public void SetFormatOptions(UnitType unitType, FormatOptions formatOptions) => options[unitType] = new FormatOptions(formatOptions.DisplayUnits);

        internal Units Clone()
        {
            var copy = new Units(UnitSystem.Metric);
            foreach (var pair in options)
                copy.SetFormatOptions(pair.Key, pair.Value);
            return copy;
        }
    }

    public class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits) { DisplayUnits = displayUnits; }
        public DisplayUnitType DisplayUnits { get; set; }
    }

    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2, DUT_CUSTOM = -1, DUT_METERS = 0, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_DECIMAL_FEET,
        DUT_FEET_FRACTIONAL_INCHES, DUT_FRACTIONAL_INCHES, DUT_DECIMAL_INCHES, DUT_ACRES, DUT_HECTARES,
        DUT_METERS_CENTIMETERS, DUT_CUBIC_YARDS, DUT_SQUARE_FEET, DUT_SQUARE_METERS, DUT_CUBIC_FEET, DUT_CUBIC_METERS,
        DUT_DECIMAL_DEGREES, DUT_GENERAL, DUT_MEGAPASCALS = 96
    }

    public static class UnitUtils
    {
        /// <summary>Display units in one internal foot, for the length units.</summary>
        private static double Ratio(DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_METERS:
                case DisplayUnitType.DUT_METERS_CENTIMETERS: return 0.3048;
                case DisplayUnitType.DUT_CENTIMETERS: return 30.48;
                case DisplayUnitType.DUT_MILLIMETERS: return 304.8;
                case DisplayUnitType.DUT_DECIMAL_INCHES:
                case DisplayUnitType.DUT_FRACTIONAL_INCHES: return 12;
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return 180 / Math.PI;
                // Any unit not listed, such as square or cubic meters, converts by a factor of 1
                // here, while Revit converts area and volume from square and cubic feet.
                default: return 1;
            }
        }

        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => value * Ratio(displayUnit);
        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value / Ratio(displayUnit);
    }

    public static class LabelUtils
    {
        public static string GetLabelFor(DisplayUnitType displayUnitType)
        {
            switch (displayUnitType)
            {
                case DisplayUnitType.DUT_METERS: return "Meters";
                case DisplayUnitType.DUT_CENTIMETERS: return "Centimeters";
                case DisplayUnitType.DUT_MILLIMETERS: return "Millimeters";
                case DisplayUnitType.DUT_DECIMAL_FEET: return "Decimal feet";
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES: return "Feet and fractional inches";
                case DisplayUnitType.DUT_DECIMAL_INCHES: return "Decimal inches";
                case DisplayUnitType.DUT_FRACTIONAL_INCHES: return "Fractional inches";
                case DisplayUnitType.DUT_METERS_CENTIMETERS: return "Meters and centimeters";
                // Unlisted units give the enum name, such as DUT_SQUARE_METERS, where Revit
                // returns a readable label.
                default: return displayUnitType.ToString();
            }
        }
    }
}
