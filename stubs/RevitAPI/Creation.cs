// Stand-in for Revit's API (RevitAPI.dll): not Revit. Creation of instances, and the MEP, structure and electrical types the add-in names.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document) { this.document = document; }

        /// <summary>Places an instance of an active symbol at a point.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
        {
            if (!symbol.IsActive)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            // structuralType is ignored here. In Revit, it sets the structural use of the new
            // instance.
            return new FamilyInstance(symbol, location);
        }

        /// <summary>
        /// This and NewGroup, NewModelCurve and NewTextNote throw NotSupportedException here,
        /// whereas Revit creates the elements.
        /// </summary>
        public ICollection<ElementId> NewFamilyInstances2(List<FamilyInstanceCreationData> dataList) => throw new NotSupportedException();

        public Group NewGroup(ICollection<ElementId> elementIds) => throw new NotSupportedException();

        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane) => throw new NotSupportedException();

        public TextNote NewTextNote(View view, XYZ origin, XYZ baseVec, XYZ upVec, double lineWidth, TextAlignFlags textAlign, string text) => throw new NotSupportedException();
    }

    public class FamilyInstanceCreationData
    {
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType { UndefinedSystemType, PowerBalanced, PowerUnBalanced, Data, Telephone, Security, FireAlarm, NurseCall, Controls, Communication, PowerCircuit }
}

namespace Autodesk.Revit.DB
{
    public class Connector
    {
        private Connector() { }
        public double Radius => throw new NotSupportedException();
        public XYZ Origin => throw new NotSupportedException();
    }

    public static class ElementTransformUtils
    {
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation) => throw new NotSupportedException();
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : Element
    {
        private Duct(DB.Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : Element
    {
        private Pipe(DB.Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        private Application() { }
    }
}
