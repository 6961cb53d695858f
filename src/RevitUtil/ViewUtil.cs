/*
 * Static helpers for Revit views: creating a drafting view with a unique name, hiding or unhiding
 * a set of elements by collecting their ids, and giving the active plan or section view a sketch
 * plane when it has none.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace MelvoDex.RevitUtil
{
    /// <summary>
    /// 与视图相关的工具类
    /// </summary>
    public static class ViewUtil
    {
        /// <summary>
        ///  创建绘图视图
        /// </summary>
        /// <param name="doc">文档</param>
        /// <returns>绘图视图</returns>
        public static ViewDrafting CreateViewDrafting(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(ViewFamilyType));
            // First throws when the document has no drafting view family type. ViewDrafting.Create
            // changes the document, so the caller must already have a transaction open.
            ViewFamilyType draftingType = collector.Cast<ViewFamilyType>().First<ViewFamilyType>(vft => vft.ViewFamily == ViewFamily.Drafting);
            // create your new view
            ViewDrafting vd = ViewDrafting.Create(doc, draftingType.Id);
            // View names must be unique, so a name already taken gets the next free number, e.g.
            // MyViewDrafting1 on the second call.
            string name = "MyViewDrafting";
            // The new view itself is excluded from the check, because it already carries a default
            // name that could match.
            for (int i = 1; new FilteredElementCollector(doc).OfClass(typeof(View)).Any(v => v != vd && v.Name == name); i++)
                name = "MyViewDrafting" + i;
            vd.ViewName = name;
            return vd;
        }

        /// <summary>
        /// 将ElementSet中的构件在指定的3D视图中隐藏
        /// </summary>
        /// <param name="elementSet"></param>
        /// <param name="view3d"></param>
        public static void HideElementSetInthe3dView(ElementSet elementSet, View3D view3d)
        {
            // A null view is ignored. Otherwise each element's id is collected and the whole list
            // is hidden in one call.
            if (view3d == null) return;
            List<ElementId> list = new List<ElementId>();
            foreach (Element element in elementSet)
            {
                list.Add(element.Id);
            }
            view3d.HideElements(list);
        }

        /// <summary>
        /// 撤销视图隐藏的元素,扩展方法
        /// </summary>
        /// <param name="view"></param>
        /// <param name="elemSet"></param>
        public static void UnhideElements(this View view, ElementSet elemSet)
        {
            var ids = new List<ElementId>() as ICollection<ElementId>;
            foreach (Element elem in elemSet)
                ids.Add(elem.Id);
            // The call resolves to View's own UnhideElements, which takes an id collection,
            // because an applicable instance method wins over this extension.
            view.UnhideElements(ids);
        }

        /// <summary>
        /// 验证视图的草图平面 
        /// </summary>
        public static void ViewValidating(Document doc)
        {
            View curView = doc.ActiveView;
            // Only plan and section views are handled; other view types are left unchanged. The
            // new plane passes through the view origin and is spanned by the view's right and up
            // directions.
            if (curView is ViewPlan)
            {
                ViewPlan viewPlan = curView as ViewPlan;
                if (viewPlan.SketchPlane == null)//创建草图平面
                {
                    Plane geomPlane = new Plane(viewPlan.RightDirection, viewPlan.UpDirection, viewPlan.Origin);
                    // This opens its own transaction, so it must not be called while another
                    // transaction is active on the document.
                    Transaction transaction = new Transaction(doc, "CreateSketchPlane");
                    transaction.Start();
                    curView.SketchPlane = SketchPlane.Create(doc, geomPlane);
                    transaction.Commit();
                }
            }
            else if (curView is ViewSection)
            {
                ViewSection viewSection = curView as ViewSection;
                if (viewSection.SketchPlane == null)//创建草图平面
                {
                    Plane geomPlane = new Plane(viewSection.RightDirection, viewSection.UpDirection, viewSection.Origin);
                    Transaction transaction = new Transaction(doc, "CreateSketchPlane");
                    transaction.Start();
                    curView.SketchPlane = SketchPlane.Create(doc, geomPlane);
                    transaction.Commit();
                }
            }
        }
    }
}
