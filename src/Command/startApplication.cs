using System;
using Autodesk.Revit.UI;

namespace MelvoDex.Command
{
    /// <summary>
    /// 插件入口：创建族库面板并注册为可停靠面板
    /// </summary>
    public class startApplication : IExternalApplication
    {
        /// <summary>
        /// 族文件保存到磁盘时为false
        /// </summary>
        public static bool m_iPropSave = true;

        /// <summary>
        /// 族库面板的固定Id
        /// </summary>
        public static readonly DockablePaneId m_familyPaneId = new DockablePaneId(new Guid("6B1C3F62-2D9E-4E43-9C1A-5F0E8D7A4B21"));

        public Result OnStartup(UIControlledApplication application)
        {
            // The pane stays in locals and in the handlers wired here: a field of a WPF type would
            // stop this class loading under Mono.
            RequestHandler handler = new RequestHandler();
            ExternalEvent exEvent = ExternalEvent.Create(handler);
            FamilyManUserCtrl familyPane = new FamilyManUserCtrl(handler, exEvent);
            application.RegisterDockablePane(m_familyPaneId, "示例族库", familyPane);
            handler.AddRecentFamilySym = familyPane.addRecentFamilySym;
            // 切换视图时刷新项目族（打开文档后Revit也会激活它的视图）
            application.ViewActivated += (sender, e) => familyPane.autoLoadTree(e.Document, 0);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
