/*
 * Lists the request kinds, each with a fixed integer value, and None is zero, so a default
 * RequestId means no request.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using System.Windows.Forms;


namespace MelvoDex
{
    public enum RequestId
    {
        None = 0,
        SetParameter = 1,
        LoadFamilies = 2,
        LoadFamilyAddIns = 3,
        AddInstanceFromSym = 4,
        MakeLeft = 5,
        AddInstanceFromFam = 6,
        LoadFamily = 7,
        FormTreeFromRfa = 8,
        DragAndDrop = 9,
        AddEleTypeXData =10
    };
}
