/*
 * Adds a partial 3D view inside one transaction: CreateViewSectinBox builds the view with its
 * section box and hands it back by ref. A null view rolls everything back and returns Cancelled.
 * Otherwise the transaction commits and the new view is made active.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.General;

namespace MelvoDex.Command
{
    /// <summary>
    /// 局部三维：在楼层平面中框选区域，生成带剪裁框的三维视图并激活
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdPartial3DView : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            View3D view3d = null;
            // CreateViewSectinBox changes the model inside the caller's open transaction.
            using (Transaction trans = new Transaction(uidoc.Document, "局部三维"))
            {
                trans.Start();
                new CreateViewSectinBox(commandData).Create(ref view3d);
                // A null view means nothing was created, so the rollback also discards anything
                // CreateViewSectinBox changed before it gave up.
                if (view3d == null)
                {
                    trans.RollBack();
                    return Result.Cancelled;
                }
                trans.Commit();
            }
            // The view is activated only after the commit, outside the transaction.
            uidoc.ActiveView = view3d;
            return Result.Succeeded;
        }
    }
}
