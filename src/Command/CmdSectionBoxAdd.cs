/*
 * Passes false to ViewSectionBoxAdd.Run, where CmdSectionBoxAddSilent passes true, and returns
 * Run's result unchanged.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.General;

namespace MelvoDex.Command
{
    /// <summary>
    /// 按选择的构件添加剪裁框，先弹出设置对话框
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdSectionBoxAdd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return ViewSectionBoxAdd.Run(commandData, false);
        }
    }
}
