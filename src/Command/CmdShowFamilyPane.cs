/*
 * Shows the dockable pane that startApplication.OnStartup registers under m_familyPaneId. It
 * reports success without checking anything.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelvoDex.Command
{
    /// <summary>
    /// 显示族库面板
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdShowFamilyPane : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            commandData.Application.GetDockablePane(startApplication.m_familyPaneId).Show();
            return Result.Succeeded;
        }
    }
}
