/*
 * Lets a user in a floor plan pick a bottom and top elevation in a dialog and drag a rectangle,
 * then builds a 3D view whose section box spans that rectangle between those heights. Create runs
 * the steps in a fixed order: it checks the view, shows the form, picks the box, creates the view,
 * sets its section box and display, names it and may hide section box elements. Get3dViewName
 * either frees the base name by deleting a view or appends the next free number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using MelvoDex.RevitUtil;
using Autodesk.Revit.UI.Selection;

namespace MelvoDex.General
{
    /// <summary>
    /// 视图的创建
    /// </summary>
    public class CreateViewSectinBox
    {
        /// <summary>
        /// Command data given at construction; every method reads the active view, UI document and
        /// document through it.
        /// </summary>
        protected ExternalCommandData m_revitCmdData;

        public CreateViewSectinBox(ExternalCommandData cmdData)
        {
            m_revitCmdData = cmdData;
        }

        /// <summary>
        /// 生成新3d视图并激活
        /// </summary>
        /// <param name="view3d"></param>
        public void Create(ref View3D view3d)
        {
            ViewPlan viewPlan = m_revitCmdData.View as ViewPlan;
            // Only floor plans pass this check; ceiling plans and other plan types stop here with
            // a message.
            if (null == viewPlan || viewPlan.ViewType != ViewType.FloorPlan)
            {
                MessageBox.Show("请在楼层平面视图下运行该命令");
                return;
            }
            MelvoDex.General.Partial3DView.Partial3DViewCreationForm WinForm = new MelvoDex.General.Partial3DView.Partial3DViewCreationForm(m_revitCmdData);
            if (WinForm.ShowDialog() == DialogResult.OK)
            {
                double bottonLevel = WinForm.BottomElevation();
                double topLevel = WinForm.TopElevation();

                Autodesk.Revit.UI.Selection.PickedBox pickedBox = null;
                // PickBox throws when the user cancels the pick, so any exception ends the command
                // before a view is created.
                try
                {
                    pickedBox = m_revitCmdData.Application.ActiveUIDocument.Selection.PickBox(PickBoxStyle.Crossing, "拖拽选择一个矩形区域");
                }
                catch (Exception)
                {
                    return;
                }
                if (null == pickedBox)
                    return;

                // The corners follow the drag direction, so Min can be greater than Max. Swapping
                // gives true bounds; for example, a drag from (10,5) to (2,8) yields x 2..10 and y
                // 5..8.
                double xMin = pickedBox.Min.X;
                double xMax = pickedBox.Max.X;
                if (xMin > xMax)
                {
                    xMin = pickedBox.Max.X;
                    xMax = pickedBox.Min.X;
                }
                double yMin = pickedBox.Min.Y;
                double yMax = pickedBox.Max.Y;
                if (yMin > yMax)
                {
                    yMin = pickedBox.Max.Y;
                    yMax = pickedBox.Min.Y;
                }
                // 建立裁剪符
                BoundingBoxXYZ box = new BoundingBoxXYZ();
                // The form's bottom and top elevations become the box's Z range.
                box.Min = new XYZ(xMin, yMin, bottonLevel);
                box.Max = new XYZ(xMax, yMax, topLevel);
                BoundingBoxXYZ bb=box;
                XYZ t = new XYZ(-1,1,-1);
                view3d=MelvoDex.Utility.CreationUtil.NewView3D(m_revitCmdData.Application.ActiveUIDocument.Document,t);

                // On this return view3d stays null for the caller. On the earlier returns it keeps
                // the value the caller passed in.
                if (null == view3d)
                {
                    MessageBox.Show("缺少三维视图模板");
                    return;
                }

                view3d.SetSectionBox(bb);
                view3d.DetailLevel = viewPlan.DetailLevel; //详细程度：中等, 大纲，精细
                view3d.DisplayStyle = Autodesk.Revit.DB.DisplayStyle.Realistic; //视觉样式：真实

                Get3dViewName(m_revitCmdData.Application.ActiveUIDocument.Document, view3d, WinForm.Temp3dViewNameSetting);

                // When the form asks for it, every section box element that CanBeHidden allows is
                // hidden in the new view, which hides the box outline there.
                if (false == WinForm.ShowSectionBox)
                {
                    IList<Element> elems = MelvoDex.Utility.SelectionUtil.getElementsByCategory(m_revitCmdData.Application.ActiveUIDocument.Document, (int)BuiltInCategory.OST_SectionBox, false);
                    ElementSet elementSet = new ElementSet();
                    foreach (Element elem in elems)
                    {
                        if (elem.CanBeHidden(view3d))
                            elementSet.Insert(elem);
                    }
                    MelvoDex.RevitUtil.ViewUtil.HideElementSetInthe3dView(elementSet, view3d);
                }
            }
        }
        
        /// <summary>
        /// A true useDefault3dViewName reuses the bare base name. Otherwise the name gets a number
        /// one above the largest numeric suffix found on non-template 3D views.
        /// </summary>
        private void Get3dViewName(Document doc,View3D view3d,bool useDefault3dViewName)
        {
            if (useDefault3dViewName)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                FilteredElementIterator elementIter = collector.OfClass(typeof(Autodesk.Revit.DB.View)).GetElementIterator();
                elementIter.Reset();
                while (elementIter.MoveNext())
                {
                    Autodesk.Revit.DB.View elem = elementIter.Current as Autodesk.Revit.DB.View;
                    if ((null != elem) && (elem.IsTemplate == false) && elem.ViewType==ViewType.ThreeD
                        && (elem.Name.CompareTo("局部三维视图")==0))
                    {
                        // Revit needs unique view names, so a view already holding the name is
                        // deleted before the rename below. Only the first match is removed, then
                        // the loop stops.
                        m_revitCmdData.Application.ActiveUIDocument.Document.Delete(elem.Id);
                        break;
                    }
                }
                view3d.Name = "局部三维视图";
                return;
            }
            
            // 初始化
            List<int> li = new List<int>();
            FilteredElementCollector collector2 = new FilteredElementCollector(doc);
            FilteredElementIterator elementIter2 = collector2.OfClass(typeof(Autodesk.Revit.DB.View)).GetElementIterator();
            elementIter2.Reset();
            while (elementIter2.MoveNext())
            {
                Autodesk.Revit.DB.View elem = elementIter2.Current as Autodesk.Revit.DB.View;
                if ((null != elem) && (elem.IsTemplate == false) && elem.ViewType==ViewType.ThreeD)
                {
                    string tempstr = elem.Name;

                    string mysubstr = "局部三维视图";
                    int wz = tempstr.LastIndexOf(mysubstr);
                    if (wz > -1)
                    {
                        string shenyu = tempstr.Substring(wz + mysubstr.Length);
                        int myInt = 0;
                        try
                        {
                            // A suffix that is not an integer throws and is skipped. This includes
                            // the empty suffix left by the bare base name.
                            myInt = System.Convert.ToInt32(shenyu);
                            li.Add(myInt);
                        }
                        catch (Exception) {} 
                    }
                }
            }
            // For example, views suffixed 2 and 5 plus the bare name give li {2,5}, so the new
            // view gets 6. With no numbered views, the result is 1.
            li.Sort();
            int num = 0;
            if (li.Count > 0)
            {
                num = li[li.Count - 1];
            }
            num++;

            view3d.Name = "局部三维视图" + num.ToString();
        }

        /// <summary>
        /// 获取当前视图标高之上最近的标高
        /// </summary>
        /// <param name="topLevel"></param>
        private void GetTopLevel(ref Level topLevel)
        {
            // Keeps the level with the smallest elevation difference above the active view's
            // level. Differences under 0.0001 (the same level or lower) are skipped. With levels
            // at 0, 3 and 6 and the view on 0, the result is 3. If no level lies above, topLevel
            // keeps its passed value.
            double minElevation = m_revitCmdData.Application.ActiveUIDocument.ActiveView.GenLevel.Elevation;
            double elevation;
            double maxElevation = double.MaxValue;
            FilteredElementCollector levelCollector = new FilteredElementCollector(m_revitCmdData.Application.ActiveUIDocument.Document);
            IList<Element> levels = levelCollector.OfClass(typeof(Level)).ToElements();
            foreach (Element elem in levels)
            {
                Level level = elem as Level;
                elevation = level.Elevation - minElevation;
                if (elevation < 0.0001) continue;
                if (elevation >= maxElevation) continue;
                maxElevation = elevation;
                topLevel = level;
            }
        }
    }
}
