/*
 * Passes true to ViewSectionBoxAdd.Run, where CmdSectionBoxAdd passes false, and returns Run's
 * result unchanged.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.General;

namespace MelvoDex.Command
{
    /// <summary>
    /// 按选择的构件添加剪裁框，不弹出对话框，使用默认设置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdSectionBoxAddSilent : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return ViewSectionBoxAdd.Run(commandData, true);
        }
    }
}
