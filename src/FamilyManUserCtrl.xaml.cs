/*
 * Implements a dockable Revit page with two family browsers. One tab builds a discipline tree of
 * the active document's families and types. The other builds a folder tree of .rfa libraries whose
 * root paths are stored in an INI file. Selecting a tree node fills parallel lists of preview
 * bitmaps, labels, tooltips and elements, and the Binding overloads page those lists into list
 * boxes through GetPictures. Clicking an item fills a type combo box and a parameter grid. Every
 * model change goes through MakeRequest, which hands data to the RequestHandler and raises the
 * ExternalEvent so the work runs later in Revit's API context. The flag m_bSeleChange silences
 * selection handlers while the code swaps its own item sources.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Drawing;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Windows.Interop;
using MelvoDex.Utility;
using MelvoDex;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.IO;

namespace MelvoDex
{
    /// <summary>
    /// FamilyManUserCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FamilyManUserCtrl : Page, IDockablePaneProvider
    {
        /// <summary>
        /// Page size for every Binding call. At 10000 nearly any list fits on page 1. AddFamilyNode
        /// also adds it to a list index to form family node ids, so index 3 gives id 10003.
        /// </summary>
        private const int Num = 10000; // 每页显示的数目
        /// <summary>
        /// Each paged Binding overload sets this to a closure that redraws the same list at another
        /// page. The Up, Next and Go buttons therefore page whatever list was bound last, in either
        /// list box.
        /// </summary>
        private Action<int> m_ShowPage; // 翻页时显示当前列表的某一页
        /// <summary>
        /// Receives the request id and its data through the Make and get* calls in the MakeRequest
        /// methods. It is paired with m_ExEvent.
        /// </summary>
        private RequestHandler m_Handler;
        /// <summary>
        /// Raise only queues the handler. Revit runs it later in a valid API context, which is
        /// where the document is changed, since this modeless page cannot change it directly.
        /// </summary>
        private ExternalEvent m_ExEvent;
        /// <summary>
        /// Most handlers refresh this through Util.GetActiveDocument before using it, so it follows
        /// whichever document is active when the user acts.
        /// </summary>
        private Document m_doc;
        /// <summary>
        /// Families and element types of the active document. autoLoadTree and searchBT_Click clear
        /// and refill this together with the category name and flag lists.
        /// </summary>
        private List<Element> m_FamilysList = new List<Element>(); // 系统族的容器
        private List<ElementType> m_FamilySymbolsList = new List<ElementType>(); //族类型的容器
        /// <summary>
        /// Category names for the tree. Entry i pairs with entry i of m_FamilyCategoryNameListflag.
        /// </summary>
        private List<string> m_FamilyCategoryNameList = new List<string>(); // 系统族的名字容器
        /// <summary>
        /// Per category, as AddFamilyNode reads it: 0 builds the category from Family elements, and
        /// 1 builds it from ElementType elements grouped by family name.
        /// </summary>
        private List<int> m_FamilyCategoryNameListflag = new List<int>(); // 系统族的名字容器,判断标志
        private IList<ElementFilter> m_listFilter = new List<ElementFilter>(); // 存放族类别名称的相关过滤器
        /// <summary>
        /// The recent entries are kept in five parallel lists: this one, m_listSymName,
        /// m_listFamilySym, m_listTipName and m_listDocName. Index i in each describes the same
        /// type, because AddSymbolListFromFamilySymbol appends to all of them in one step.
        /// </summary>
        private List<Bitmap> m_listImage = new List<Bitmap>(); // 存放族列表项的缩略图源
        private List<string> m_listSymName = new List<string>();// 存放族类型列表的族+类型名称
        private List<ElementType> m_listFamilySym = new List<ElementType>(); // 存放族类型列表族类型
        private List<string> m_listTipName = new List<string>(); // 存放族类型信息的列表
        /// <summary>
        /// Holds the active document's title for each recent entry. recentAddRB_Click compares it
        /// to show only the entries of the current document.
        /// </summary>
        private List<string> m_listDocName = new List<string>(); // 存放族类型信息的列表
        /// <summary>
        /// Created at the end of initial with a 128 by 128 size. It reads preview images from .rfa
        /// files for the library tab.
        /// </summary>
        private ThumbnailCreator ts;
        /// <summary>
        /// Library root folders, read from the INI keys PATH0 onward and replaced by addPath_Click.
        /// </summary>
        private List<string> m_FamilyFilePath = new List<string>(); // 工程外部族存放路径
        /// <summary>
        /// Number of library paths, stored as PATHNUM in the INI file.
        /// </summary>
        private int m_iPathNum; // 文件路径的数目
        /// <summary>
        /// The unfiltered folder tree. searchBT2_Click restores it when the query is empty. Search
        /// results are built in a separate list because bSearchInChild removes nodes in place.
        /// </summary>
        private List<PropertyNodeItem> m_PathTreeList = new List<PropertyNodeItem>(); // 存放本地库树的各文件夹节点的数据结构
        /// <summary>
        /// When false, only the first type of each family is listed. initial sets it to false.
        /// </summary>
        private bool m_bShowAllFamSym;// 是否只显示每个族的一个族类型,默认为否
        /// <summary>
        /// 本地路径树节点属性的数据结构
        /// </summary>
        internal class PropertyNodeItem
        {
            public string Icon { get; set; }
            public string EditIcon { get; set; }
            /// <summary>
            /// 系统显示的名字
            /// </summary>
            public string DisplayName { get; set; }
            /// <summary>
            /// 树节点的名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 显示的颜色
            /// </summary>
            public string color { get; set; }
            /// <summary>
            /// 树的id
            /// </summary>
            public int id { get; set; }
            /// <summary>
            /// 树parent的id
            /// </summary>
            public int parentId { get; set; }
            /// <summary>
            /// 节点是否展开
            /// </summary>
            public bool IsExpanded { get; set; }
            /// <summary>
            /// Created in the constructor so the tree builders can add children without a null
            /// check.
            /// </summary>
            public List<PropertyNodeItem> Children { get; set; }
            /// <summary>
            /// The node kind follows from family and familySym. familySym set means a type leaf.
            /// family set means a family node, holding either a Family or, for flag 1 categories,
            /// the first ElementType seen with that family name. Both null means a category,
            /// discipline or folder node.
            /// </summary>
            public Autodesk.Revit.DB.Element family { get; set; }
            public Autodesk.Revit.DB.ElementType familySym { get; set; }
            // 构造函数
            public PropertyNodeItem()
            {
                // Default text color. bSearchInChild sets it to "Red" on nodes whose name matches
                // the search.
                color = "Black";
                Children = new List<PropertyNodeItem>();
            }
        }

        /// <summary>
        /// While false, the combox, famSymCombox and treeView2 selection handlers do nothing. The
        /// code sets it false around its own ItemsSource or SelectedIndex changes so that those
        /// changes don't start reloads.
        /// </summary>
        bool m_bSeleChange; // 选择族类型变化下拉框,是否参与循环

        /// <summary>
        /// Maps a bool to a brush: true gives white and false gives red.
        /// </summary>
        private class BgColorConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                bool bChecked = (bool)value;
                if (bChecked)
                {
                    return new SolidColorBrush(Colors.White);
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Conversion back is not supported, so any binding that uses this converter must
                // be one-way.
                throw new NotSupportedException();
            }
        };
        /// <summary>
        /// Static cap shared by every ListFiles call. ListFiles adds a path only while the list
        /// holds at most this many, so with 500 a scan can end with 501 paths. searchBT2_Click
        /// raises it to 100000 for its scan and then sets it back to 500.
        /// </summary>
        static int m_MaxListRfaNum; // 工程外部族存放库文件最多数目
        /// <summary>
        /// Stores the handler and event that MakeRequest uses, then builds the page in initial.
        /// </summary>
        public FamilyManUserCtrl(RequestHandler Handler, ExternalEvent ExEvent)
        {
            // Set false before InitializeComponent and initial, so selection events raised while
            // the combo boxes are filled, such as combox.SelectedIndex = 0, don't load a tree
            // before any document is known. initial sets it true at its end.
            m_bSeleChange = false;
            InitializeComponent();
            m_Handler = Handler;
            m_ExEvent = ExEvent;
            initial();
        }
        
        private void initial()
        {
            // Default cap on how many .rfa paths a folder scan collects.
            m_MaxListRfaNum = 500;
            // The same background bitmap is converted three times, giving each brush its own
            // BitmapImage.
            Bitmap ImageBG = Properties.Resources.backGround;
            this.backBrush.ImageSource = BitmapToBitmapImage(ImageBG);
            this.backBrush2.ImageSource = BitmapToBitmapImage(ImageBG);
            this.backBrush3.ImageSource = BitmapToBitmapImage(ImageBG);
            m_bShowAllFamSym = false;
            // loadTree and loadTree3 compare these Frequ strings literally, so the text here must
            // match those comparisons exactly. Every ID is 1, so the ID does not tell the entries
            // apart.
            List<Frequency> lst = new List<Frequency>();
            Frequency frequency = new Frequency { ID = 1, Frequ = "所有类型" };
            lst.Add(frequency);
            frequency = new Frequency { ID = 1, Frequ = "结构专业" };
            lst.Add(frequency);
            frequency = new Frequency { ID = 1, Frequ = "建筑专业" };
            lst.Add(frequency);
            frequency = new Frequency { ID = 1, Frequ = "设备专业" };
            lst.Add(frequency);
            frequency = new Frequency { ID = 1, Frequ = "注释符号" };
            lst.Add(frequency);
            frequency = new Frequency { ID = 1, Frequ = "其他" };
            lst.Add(frequency);
            // Setting SelectedIndex fires combox_SelectionChanged, but m_bSeleChange is still
            // false, so no tree is loaded yet.
            combox.ItemsSource = lst;
            combox.SelectedIndex = 0;
            // 默认勾上
            IsPlaceAfterAdd.IsChecked = true;

            // Pressing Enter in either search box runs the search for its own tab.
            searchBox.PreviewKeyDown += EnterClicked;
            searchBox2.PreviewKeyDown += EnterClicked2;
            // 从INI文件中读取path的个数
            string svcInI = Util.GetIniFilePath();
            // PATHNUM comes back as text. An empty value leaves the count at 0, so no library
            // folders are loaded. Convert.ToInt16 throws on text that is not a number.
            string szAppPath = Util.ReadIniData("FAMILY", "PATHNUM", "", svcInI);
            m_iPathNum = 0;
            if (szAppPath != "")
                m_iPathNum = Convert.ToInt16(szAppPath);


            // 从INI文件中，读取每一个PATH路径
            for (int i = 0; i < m_iPathNum; i++)
            {
                // Keys run from PATH0 to PATH(n-1). For example, PATHNUM 2 reads PATH0 and PATH1.
                string subKey = "PATH";
                subKey += Convert.ToString(i);
                string sPath = Util.ReadIniData("FAMILY", subKey, "", svcInI);
                if (sPath != null)
                    m_FamilyFilePath.Add(sPath);
            }
            // 刷新根树TreeView2
            for (int i = 0; i < m_FamilyFilePath.Count; ++i)
            {
                // 初始化一个PropertyNodeItem类型根树node，及根路径下的所有文件子文件夹进行遍历
                string[] str = m_FamilyFilePath[i].Split(new Char[] { '\\' });
                // The display name is the segment after the last backslash: "D:\Lib\Doors" shows
                // as "Doors". A path that ends in a backslash gives an empty name.
                string sDisName = str[str.Length - 1];

                // Name keeps the full path, which treeView2_SelectedItemChanged uses to list the
                // .rfa files under a selected folder.
                PropertyNodeItem pnode = new PropertyNodeItem() { DisplayName = sDisName, Name = m_FamilyFilePath[i], id = 1, parentId = 10, IsExpanded = true };
                // Adds one child node per subfolder, recursively, so the whole folder hierarchy is
                // built here at start-up.
                ForeachPropertyNode(new DirectoryInfo(m_FamilyFilePath[i]), pnode, 1);
                m_PathTreeList.Add(pnode);
            }
            // The tree binds to the member list, so addPath_Click must rebind after it replaces
            // that list.
            treeView2.ItemsSource = m_PathTreeList;
            PreViewImg.Source = BitmapToBitmapImage(Properties.Resources.DefaultFamily);
            PreViewImg2.Source = BitmapToBitmapImage(Properties.Resources.DefaultFamily);
            // Must exist before any library node is selected, because
            // treeView2_SelectedItemChanged and searchBT2_Click read thumbnails through it.
            ts = new ThumbnailCreator(128, 128);
            // From here on, selection changes reload trees and grids.
            m_bSeleChange = true;
        }
        private void EnterClicked(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marking the key handled stops the text box from processing Return any further.
            if (e.Key == System.Windows.Input.Key.Return)  // 判断回车键
            {
                searchBT_Click(null, null);
                e.Handled = true;
            }
        }
        private void EnterClicked2(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)  // 判断回车键
            {
                // Runs the library search. This handler does not mark the key handled.
                searchBT2_Click(null, null);
            }
        }
        
        
        /// <summary>
        /// 请求，放置族类型
        /// </summary>
        /// <param name="request"></param>
        /// <param name="fSym"></param>
        private void MakeRequest(RequestId request, ElementType fSym)
        {
            // The request id and its data are stored on the handler before Raise. When Revit later
            // runs the handler, the data is already in place.
            m_Handler.Request.Make(request);
            m_Handler.getFamilySym(fSym);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 请求放置族加载
        /// </summary>
        /// <param name="request"></param>
        /// <param name="fSym"></param>
        private void MakeRequest(RequestId request, string fSym, bool bPlace)
        {
            // bPlace tells the handler whether to place an instance after loading.
            // LoadFamily_Click passes the state of the IsPlaceAfterAdd checkbox.
            m_Handler.Request.Make(request);
            m_Handler.getFamilyPath(fSym, bPlace);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 请求加载族并放置
        /// </summary>
        /// <param name="request"></param>
        /// <param name="fSym"></param>
        private void MakeRequest(RequestId request, string fSym)
        {
            m_Handler.Request.Make(request);
            // Unlike the overload above, this one always asks for placement after loading.
            m_Handler.getFamilyPath(fSym, true);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 生成请求文件夹所有的rfa文件全路径
        /// </summary>
        /// <param name="request"></param>
        /// <param name="listAllRfaFile"></param>
        private void MakeRequest(RequestId request, List<string> listAllRfaFile)
        {
            m_Handler.Request.Make(request);
            // Hands the whole list of .rfa paths over as one request.
            m_Handler.getRfaFiles(listAllRfaFile);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 请求加载族
        /// </summary>
        /// <param name="request"></param>
        /// <param name="listFamilyPath"></param>
        private void MakeRequestLoadFamilies(RequestId request, List<string> listFamilyPath)
        {
            m_Handler.Request.Make(request);
            // All selected paths go in one request, so one handler run loads them all.
            m_Handler.getFamliesPath(listFamilyPath);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 请求设置参数值
        /// </summary>
        /// <param name="request"></param>
        /// <param name="pa"></param>
        /// <param name="paraValue"></param>
        private void MakeRequestSetPara(RequestId request, ref Parameter pa, string paraValue)
        {
            m_Handler.Request.Make(request);
            // Passes the parameter and its new text value. Only the handler, running later, writes
            // the value.
            m_Handler.getParaAndValue(ref pa,paraValue);
            m_ExEvent.Raise();
        }
        /// <summary>
        /// 请求获取族类型的扩展数据
        /// </summary>
        /// <param name="request"></param>
        /// <param name="et"></param>
        private void MakeRequestSetXdata(RequestId request, ElementType et)
        {
            m_Handler.Request.Make(request);
            m_Handler.getXdataEt(et);
            m_ExEvent.Raise();
        }
    
        /// <summary>
        /// 初始化构建页面
        /// </summary>
        /// <param name="data"></param>
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            // Revit calls this when the pane is registered. The page itself is the pane content,
            // docked on the right at first.
            data.FrameworkElement = (System.Windows.FrameworkElement)this;

            data.InitialState = new Autodesk.Revit.UI.DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Right;
       
        }
        /// <summary>
        /// 建立系统族的树结构
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="FamilyCategoryNameList"></param>
        /// <param name="FamilyCategoryNameListflag"></param>
        /// <param name="m_FamilysList"></param>

        public void loadTree(Document doc, List<string> FamilyCategoryNameList, List<int> FamilyCategoryNameListflag, List<Element> m_FamilysList)
        {
            // Switches the list back to tree mode, so the list box shows the tree selection and
            // not the recent list.
            DefaultRB.IsChecked = true;
            m_doc = MelvoDex.Utility.Util.GetActiveDocument(doc);
            // With no categories the tree is cleared and nothing else is rebuilt.
            if (FamilyCategoryNameList.Count < 1)
            {
                treeView1.ItemsSource = null;
                return;
            }
            List<PropertyNodeItem> lst = new List<PropertyNodeItem>();
            //
            // 筛选类型选择的下拉框
            //
            Frequency frequency = combox.SelectedValue as Frequency;
            if (frequency == null) return;

            // 国标对应一级节点
            PropertyNodeItem node = new PropertyNodeItem() { DisplayName = "建筑", Name = "建筑", id = -11, parentId = -111, IsExpanded = false };
            PropertyNodeItem node1 = new PropertyNodeItem() { DisplayName = "结构", Name = "结构", id = -12, parentId = -121, IsExpanded = false };
            PropertyNodeItem node2 = new PropertyNodeItem() { DisplayName = "机械", Name = "机械", id = -13, parentId = -131, IsExpanded = false };
            PropertyNodeItem node3 = new PropertyNodeItem() { DisplayName = "电气", Name = "电气", id = -14, parentId = -141, IsExpanded = false };
            PropertyNodeItem node4 = new PropertyNodeItem() { DisplayName = "管线", Name = "管线", id = -15, parentId = -151, IsExpanded = false };
            PropertyNodeItem node6 = new PropertyNodeItem() { DisplayName = "注释符号", Name = "注释符号", id = -16, parentId = -161, IsExpanded = false };
            PropertyNodeItem node5 = new PropertyNodeItem() { DisplayName = "其他", Name = "其他", id = -15, parentId = -151, IsExpanded = false };
            // "所有类型" adds all seven roots collapsed. "设备专业" adds the three roots 机械, 电气 and 管线.
            if (frequency.Frequ.CompareTo("所有类型") == 0)
            {
                lst.Add(node);
                lst.Add(node1);
                lst.Add(node2);
                lst.Add(node3);
                lst.Add(node4);
                lst.Add(node6);
                lst.Add(node5);
            }
            else if (frequency.Frequ.CompareTo("建筑专业") == 0)
            {
                node.IsExpanded = true;
                lst.Add(node);
            }
            else if (frequency.Frequ.CompareTo("结构专业") == 0)
            {
                node1.IsExpanded = true;
                lst.Add(node1);
            }
            else if (frequency.Frequ.CompareTo("设备专业") == 0)
            {
                node2.IsExpanded = true;
                lst.Add(node2);
                node3.IsExpanded = true;
                lst.Add(node3);
                node4.IsExpanded = true;
                lst.Add(node4);
            }
            else if (frequency.Frequ.CompareTo("注释符号") == 0)
            {
                node6.IsExpanded = true;
                lst.Add(node6);
            }
            else if (frequency.Frequ.CompareTo("其他") == 0)
            {
                node5.IsExpanded = true;
                lst.Add(node5);
            }


            // Reset for each category. AddFamilyNode sets it to the integer id of the category of
            // the first matching element, and leaves it 0 when nothing matches.
            int iCate = 0;
            for (int i = 0; i < FamilyCategoryNameList.Count; ++i)
            {
                iCate = 0;
                PropertyNodeItem node_temp = new PropertyNodeItem() { DisplayName = FamilyCategoryNameList[i], Name = FamilyCategoryNameList[i], id = i, parentId = -1, IsExpanded = false };
                // Fills node_temp with family nodes and their type leaves before the category is
                // placed.
                AddFamilyNode(m_FamilysList, FamilyCategoryNameListflag[i], node_temp, i, ref iCate); // 这里无父节点
                // 分类专业
                //
                bool bOther = true;
                if (MelvoDex.Utility.Util.bArchiFamily(iCate))
                {
                    bOther = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("建筑") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                     
                }
                if (MelvoDex.Utility.Util.bStruFamily(iCate))
                {
                    bOther = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("结构") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }
                if (MelvoDex.Utility.Util.bMechaFamily(iCate))
                {
                    bOther = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("机械") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }
                if (MelvoDex.Utility.Util.bElectFamily(iCate))
                {
                    bOther = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("电气") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }
                if(MelvoDex.Utility.Util.bPipeFamily(iCate))
                {
                    bOther=false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("管线") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }

                if (MelvoDex.Utility.Util.bAnnotationFamily(m_FamilysList, m_FamilyCategoryNameListflag[i], m_FamilyCategoryNameList[i]))
                {
                    bOther = false;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("注释符号") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }
                // No predicate matched, so the category goes under "其他". If that root is filtered
                // out, the category is not shown.
                if (bOther)
                {
                    string Cate = "";
                    for (int j = 0; j < m_FamilysList.Count; j++)
                    {
                        Autodesk.Revit.DB.Family fa = m_FamilysList[j] as Autodesk.Revit.DB.Family;
                        Autodesk.Revit.DB.ElementType et = m_FamilysList[j] as Autodesk.Revit.DB.ElementType;
                        if (fa == null)
                        {
                            if ((fa == null) && (et != null))
                            {
                                Cate = et.Category.Name;
                                String fName = Util.getFamilyName(et);
                            }
                            if (m_FamilyCategoryNameList[i] == Cate)
                                break;
                        }
                    }
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst.ElementAt(j).Name.CompareTo("其他") == 0)
                        {
                            lst.ElementAt(j).Children.Add(node_temp);
                            break;
                        }
                    }
                }
            }
            //
            // 删除空的节点
            //
            int cnt2 = lst.Count;
            for (int j = 0; j < cnt2; j++)
            {
                if (lst.ElementAt(j).Children.Count == 0)
                {
                    lst.RemoveAt(j);
                    j--;
                    cnt2--;
                }
            }
    
            // Refreshing through DefaultRB_Click reloads the list box for whatever node is
            // selected in the new tree.
            treeView1.ItemsSource = lst;
            DefaultRB_Click(null, null);
        }
        // 第三页树
        public void loadTree3(Document doc, List<string> FamilyCategoryNameList, List<int> FamilyCategoryNameListflag, List<Element> m_FamilysList )
        {

            // Same discipline tree as loadTree, but shown in treeView2. It has no annotation root,
            // and in "设备专业" the third root is named "管道".
            List<PropertyNodeItem> lst = new List<PropertyNodeItem>();
            //
            // 筛选类型选择的下拉框
            //
            Frequency frequency = combox2.SelectedValue as Frequency;
            if (frequency == null) return;

            // All six roots are added in a fixed order, which the indexes 0 to 5 below depend on.
            if (frequency.Frequ.CompareTo("所有类型") == 0)
            {

                PropertyNodeItem node = new PropertyNodeItem() { DisplayName = "建筑", Name = "建筑", id = -11, parentId = -111, IsExpanded = false };
                PropertyNodeItem node1 = new PropertyNodeItem() { DisplayName = "结构", Name = "结构", id = -12, parentId = -121, IsExpanded = false };
                PropertyNodeItem node2 = new PropertyNodeItem() { DisplayName = "机械", Name = "机械", id = -13, parentId = -131, IsExpanded = false };
                PropertyNodeItem node3 = new PropertyNodeItem() { DisplayName = "电气", Name = "电气", id = -14, parentId = -141, IsExpanded = false };
                PropertyNodeItem node4 = new PropertyNodeItem() { DisplayName = "管线", Name = "管线", id = -15, parentId = -151, IsExpanded = false };
                PropertyNodeItem node5 = new PropertyNodeItem() { DisplayName = "其他", Name = "其他", id = -15, parentId = -151, IsExpanded = false };
                lst.Add(node);
                lst.Add(node1);
                lst.Add(node2);
                lst.Add(node3);
                lst.Add(node4);
                lst.Add(node5);
                // 
                // 将系统族分离开，放置国标相应位置
                //
                // Reset to 0 for each category, so AddFamilyNode records the category id.
                int iCate = 0;
                for (int i = 0; i < FamilyCategoryNameList.Count; ++i)
                {
                    iCate = 0;
                    PropertyNodeItem node_temp = new PropertyNodeItem() { DisplayName = FamilyCategoryNameList[i], Name = FamilyCategoryNameList[i], id = i, parentId = -1, IsExpanded = false };
                    AddFamilyNode(m_FamilysList, FamilyCategoryNameListflag[i], node_temp, i, ref iCate); // 这里无父节点
                    // 根据国际分类修改
                    bool bOther = true;
                    // Fixed indexes are valid only in this branch, because lst was filled in
                    // exactly this order just above.
                    if (MelvoDex.Utility.Util.bArchiFamily(iCate))
                    {
                        bOther = false;
                        (lst.ElementAt(0) as PropertyNodeItem).Children.Add(node_temp);
                    }
                    if (MelvoDex.Utility.Util.bStruFamily(iCate))
                    {
                        bOther = false;
                        (lst.ElementAt(1) as PropertyNodeItem).Children.Add(node_temp);
                    }
                    if (MelvoDex.Utility.Util.bMechaFamily(iCate))
                    {
                        bOther = false;
                        (lst.ElementAt(2) as PropertyNodeItem).Children.Add(node_temp);
                    }
                    if (MelvoDex.Utility.Util.bElectFamily(iCate))
                    {
                        bOther = false;
                        (lst.ElementAt(3) as PropertyNodeItem).Children.Add(node_temp);
                    }
                    if (MelvoDex.Utility.Util.bPipeFamily(iCate))
                    {
                        bOther = false;
                        (lst.ElementAt(4) as PropertyNodeItem).Children.Add(node_temp);
                    }
                    if (bOther)
                    {
                        (lst.ElementAt(5) as PropertyNodeItem).Children.Add(node_temp);
                    }
                }
            }
            else
            {
                // 对应专业
                if (frequency.Frequ.CompareTo("建筑专业") == 0)
                {
                    PropertyNodeItem node = new PropertyNodeItem() { DisplayName = "建筑", Name = "建筑", id = -11, parentId = -111, IsExpanded = true };
                    lst.Add(node);
                }
                else if (frequency.Frequ.CompareTo("结构专业") == 0)
                {
                    PropertyNodeItem node = new PropertyNodeItem() { DisplayName = "结构", Name = "结构", id = -12, parentId = -121, IsExpanded = true };
                    lst.Add(node);
                }
                else if (frequency.Frequ.CompareTo("设备专业") == 0)
                {
                    PropertyNodeItem node1 = new PropertyNodeItem() { DisplayName = "机械", Name = "机械", id = -12, parentId = -121, IsExpanded = true };
                    lst.Add(node1);
                    PropertyNodeItem node2 = new PropertyNodeItem() { DisplayName = "电气", Name = "电气", id = -12, parentId = -121, IsExpanded = true };
                    lst.Add(node2);
                    PropertyNodeItem node3 = new PropertyNodeItem() { DisplayName = "管道", Name = "管道", id = -12, parentId = -121, IsExpanded = true };
                    lst.Add(node3);

                }
                else
                {
                    PropertyNodeItem node = new PropertyNodeItem() { DisplayName = "其他", Name = "其他", id = -12, parentId = -121, IsExpanded = false };
                    lst.Add(node);
                }
                // Reset to 0 for the same reason. AddFamilyNode leaves a nonzero iCate unchanged.
                int iCate = 0;
                for (int i = 0; i < FamilyCategoryNameList.Count; ++i)
                {
                    iCate = 0;
                    PropertyNodeItem node_temp = new PropertyNodeItem() { DisplayName = FamilyCategoryNameList[i], Name = FamilyCategoryNameList[i], id = i, parentId = -1, IsExpanded = false };
                    AddFamilyNode(m_FamilysList, FamilyCategoryNameListflag[i], node_temp, i, ref iCate); // 这里无父节点
                    // 根据国际分类修改
                    bool bOther = true;
                    if (MelvoDex.Utility.Util.bArchiFamily(iCate))
                    {
                        bOther = false;
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("建筑") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }

                    }
                    if (MelvoDex.Utility.Util.bStruFamily(iCate))
                    {
                        bOther = false;
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("结构") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }
                    }
                    if (MelvoDex.Utility.Util.bMechaFamily(iCate))
                    {
                        bOther = false;
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("机械") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }
                    }
                    if (MelvoDex.Utility.Util.bElectFamily(iCate))
                    {
                        bOther = false;
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("电气") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }
                    }
                    if (MelvoDex.Utility.Util.bPipeFamily(iCate))
                    {
                        bOther = false;
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("管道") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }
                    }
                    if( bOther == true )
                    {
                        for (int j = 0; j < lst.Count; j++)
                        {
                            if (lst.ElementAt(j).Name.CompareTo("其他") == 0)
                            {
                                lst.ElementAt(j).Children.Add(node_temp);
                                break;
                            }
                        }
                    }
                }
            }
            //
            // 删除空的节点
            //
            int cnt2 = lst.Count;
            // Same in-place removal of empty roots as in loadTree, with j and cnt2 stepping back
            // after each RemoveAt.
            for (int j = 0; j < cnt2; j++)
            {
                if (lst.ElementAt(j).Children.Count == 0)
                {
                    lst.RemoveAt(j);
                    j--;
                    cnt2--;
                }
            }

            treeView2.ItemsSource = lst;


        }

        /// <summary>
        /// 建立本地库TreeView2的树结构
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="FamilyCategoryNameList"></param>
        /// <param name="FamilyCategoryNameListflag"></param>
        /// <param name="m_FamilysList"></param>
        public void loadTree2(Document doc, List<string> FamilyCategoryNameList, List<int> FamilyCategoryNameListflag, List<Element> m_FamilysList)
        {
            // Builds a flat tree with one node per category and no discipline roots.
            DefaultRB.IsChecked = true;
            m_doc = doc;
            if (FamilyCategoryNameList.Count < 1)
            {
                treeView2.ItemsSource = null;
                return;
            }
            List<PropertyNodeItem> lst = new List<PropertyNodeItem>();
            for (int i = 0; i < FamilyCategoryNameList.Count; ++i)
            {
                PropertyNodeItem node = new PropertyNodeItem() { DisplayName = FamilyCategoryNameList[i], Name = FamilyCategoryNameList[i], id = i, parentId = -1, IsExpanded = false };
                // The overload without iCate, because no discipline grouping is needed here.
                AddFamilyNode(m_FamilysList, FamilyCategoryNameListflag[i], node, i); // 这里无父节点
                lst.Add(node);
            }
            treeView2.ItemsSource = lst;
        }
        /// <summary>
        /// 加载系统族当满足结果的时候自动加载树
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="iFlag"></param>
        public void autoLoadTree(Document doc, int iFlag)
        {
            // Any exception while collecting or building is shown in a message box, so the pane
            // stays open.
            try
            {
                // A closed or deleted document reports IsValidObject false, and then nothing is
                // reloaded.
                if (!doc.IsValidObject) return;
                m_doc = doc;
                if (m_doc == null) return;
                // With iFlag 0 the filter is reset to all types. If the index was not already 0,
                // combox_SelectionChanged fires and runs a nested autoLoadTree(…, 1) before this
                // call continues.
                if (iFlag == 0)
                    combox.SelectedIndex = 0; // 选择Comboxselectitem 选择所有类别

                // 三个静态容器，请空，为后续准备
                m_FamilyCategoryNameList.Clear();
                m_FamilyCategoryNameListflag.Clear();
                m_FamilysList.Clear();
                m_listFilter.Clear();
                MelvoDex.Utility.Util.GetAllSystemElementType(m_doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList);
                loadTree(doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }
        /// <summary>
        /// 系统族的加载按照类别Cate和族family分布
        /// </summary>
        /// <param name="FamilysList"></param>
        /// <param name="iFlag"></param>
        /// <param name="node"></param>
        private void AddFamilyNode(List<Element> FamilysList, int iFlag, PropertyNodeItem node, int pid, ref int iCate)
        {
            // Records family names already turned into nodes in flag 1 mode, so each family name
            // appears once per category.
            List<string> lstFamilyName = new List<string>();
            // Flag 0: one node per Family whose FamilyCategory name equals node.Name. Element
            // types in the list are skipped.
            if (iFlag == 0)
            {
                string familyCate = "";
                string familyName = "";
                // 遍历这个类型下的族和族类型
                for (int iFamilyCnt = 0; iFamilyCnt < FamilysList.Count; ++iFamilyCnt)
                {
                    Autodesk.Revit.DB.Family fa = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.Family;
                    Autodesk.Revit.DB.ElementType et = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.ElementType;
                    if (fa != null)
                    {
                        familyCate = fa.FamilyCategory.Name;
                        familyName = fa.Name;
                    }
                    else if ((fa == null) && (et != null))
                    {
                        continue;
                    }
                    if (node.Name == familyCate)
                    {
                        // 族
                        PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = familyName, Name = familyName, id = Num + iFamilyCnt, parentId = pid, family = FamilysList[iFamilyCnt], familySym = null, IsExpanded = false };
                        AddFamilySymbolNode(FamilysList[iFamilyCnt], node_child, (Num + iFamilyCnt));
                        node.Children.Add(node_child);
                        // 取族第一次出现的类型
                        if (iCate == 0)
                            iCate = fa.FamilyCategory.Id.IntegerValue;
                    }
                }
            }
            else if (iFlag == 1)
            {
                string familyCate = "";
                string temp = "";
                // 遍历这个类型下的族和族类型
                for (int iFamilyCnt = 0; iFamilyCnt < FamilysList.Count; ++iFamilyCnt)
                {
                    Autodesk.Revit.DB.Family fa = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.Family;
                    Autodesk.Revit.DB.ElementType et = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.ElementType;
                    if (fa == null)
                    {
                        if ((fa == null) && (et != null))
                        {
                            familyCate = et.Category.Name;
                            temp = MelvoDex.Utility.Util.getFamilyName(et);
                        }
                        if (node.Name == familyCate)
                        {
                            // 取族第一次出现的"建筑"、"结构"等总类型
                            if (iCate == 0)
                                iCate = et.Category.Id.IntegerValue;

                            // bExistInList skips family names already added, so a family with five
                            // types yields one node here.
                            if (!MelvoDex.Utility.Util.bExistInList(lstFamilyName, temp))
                            {
                                // 族
                                PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = temp, Name = temp, id = Num + iFamilyCnt, parentId = pid, family = FamilysList[iFamilyCnt], familySym = null, IsExpanded = false };
                                // 族类型
                                lstFamilyName.Add(temp);
                                // AddElementTypeNode then adds every type with that family name as
                                // a leaf of this node.
                                AddElementTypeNode(temp, FamilysList, node_child, Num + iFamilyCnt);
                                node.Children.Add(node_child);
                            }
                        }

                    }
                }
            }
        }

        //
        // 另外一种加载的方法
        //
        private void AddFamilyNode(List<Element> FamilysList, int iFlag, PropertyNodeItem node, int pid)
        {
            // Same grouping as the overload above, without reporting a category id.
            List<string> lstFamilyName= new List<string>();
            if (iFlag == 0)
            {
                string familyCate = "";
                string familyName = "";
                // 遍历这个类型下的族和族类型
                for (int iFamilyCnt = 0; iFamilyCnt < FamilysList.Count; ++iFamilyCnt)
                {
                    Autodesk.Revit.DB.Family fa = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.Family;
                    Autodesk.Revit.DB.ElementType et = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.ElementType;
                    if (fa != null)
                    {
                        familyCate = fa.FamilyCategory.Name;
                        familyName = fa.Name;
                    }
                    else if ((fa == null) && (et != null))
                    {
                        continue;
                    }
                    if (node.Name == familyCate)
                    {
                        // 族
                        PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = familyName, Name = familyName, id = Num + iFamilyCnt, parentId = pid, family = FamilysList[iFamilyCnt], familySym = null, IsExpanded = false };
                        AddFamilySymbolNode(FamilysList[iFamilyCnt], node_child, (Num + iFamilyCnt));
                        node.Children.Add(node_child);
                    }
                }
            }
            else if (iFlag == 1)
            {
                string familyCate = "";
                string temp = "";
                // 遍历这个类型下的族和族类型
                for (int iFamilyCnt = 0; iFamilyCnt < FamilysList.Count; ++iFamilyCnt)
                {
                    Autodesk.Revit.DB.Family fa = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.Family;
                    Autodesk.Revit.DB.ElementType et = FamilysList[iFamilyCnt] as Autodesk.Revit.DB.ElementType;
                    if (fa == null)
                    {
                        if ((fa == null) && (et != null))
                        {
                            familyCate = et.Category.Name;
                            temp = MelvoDex.Utility.Util.getFamilyName(et);
                        }
                        // Category match and the duplicate-name check are combined, so a family
                        // name is added only once.
                        if (node.Name == familyCate && !MelvoDex.Utility.Util.bExistInList(lstFamilyName, temp))
                        {

                            // 族
                            PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = temp, Name = temp, id = Num + iFamilyCnt, parentId = pid, family = FamilysList[iFamilyCnt], familySym = null, IsExpanded = false };
                            // 族类型
                            lstFamilyName.Add(temp);
                            AddElementTypeNode(temp, FamilysList, node_child, Num + iFamilyCnt);
                            node.Children.Add(node_child);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// 根据族添加子节点，族下的所有族类型
        /// </summary>
        /// <param name="family"></param>
        /// <param name="node"></param>
        private void AddFamilySymbolNode(Element family, PropertyNodeItem node, int pid)
        {
            // Only Family elements get type leaves. Anything else returns without children.
            Family fa = family as Family;
            if (fa == null) return;
            List<FamilySymbol> FamilySym = new List<FamilySymbol>();

             // Util.getFamilySymList fills FamilySym with this family's types.
             MelvoDex.Utility.Util.getFamilySymList(fa, FamilySym);
            
            foreach (FamilySymbol symbol in FamilySym)
            {
                int iUnUser = 0;
                if (symbol != null)
                {
                    // 类型
                    PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = symbol.Name, Name = symbol.Name, id = (20000 + iUnUser), parentId = pid, familySym = symbol, family = null, IsExpanded = false };
                    node.Children.Add(node_child);
                    ++iUnUser;
                }
            }
        }
        /// <summary>
        /// 根据族类型的名称
        /// </summary>
        /// <param name="family"></param>
        /// <param name="node"></param>
        private void AddElementTypeNode(string sFamilyName, List<Element> FamilysList, PropertyNodeItem node, int pid)
        {
            // Matches element types only by family name, not by category, across the whole list.
            // Each match becomes a leaf with id 20000 plus the number of matches so far, so the
            // third match gets 20002.
            int iSymCount = 0;
            string sFamilyName2;
            for (int i = 0; i < FamilysList.Count; ++i)
            {
                ElementType et = FamilysList[i] as ElementType;
                if (et != null)
                {
                    sFamilyName2 = MelvoDex.Utility.Util.getFamilyName(et);
                        if (et != null && sFamilyName2 == sFamilyName)
                        {
                            // 类型
                            PropertyNodeItem node_child = new PropertyNodeItem() { DisplayName = FamilysList[i].Name, Name = FamilysList[i].Name, id = (20000 + iSymCount), parentId = pid, familySym = FamilysList[i] as ElementType, family = null, IsExpanded = false };
                            node.Children.Add(node_child);
                            ++iSymCount;
                        }
                }
            }
        }
        /// <summary>
        /// TreeView控件节点单击事件处理 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Any tree selection switches the list back from the recent view to tree mode.
                DefaultRB.IsChecked = true;
                if (treeView1.Items.Count < 1)
                {
                    return;
                }
                // SelectedItem is null when nothing is selected, for example right after
                // ItemsSource was replaced. In that case the list is cleared.
                PropertyNodeItem selectItem = treeView1.SelectedItem as PropertyNodeItem;
                if (selectItem == null)
                {
                    listbox1.DataContext = null;
                    return;
                }
                // Four parallel lists are filled in step. Entry i in each describes the same type,
                // and Binding zips them by index.
                List<Bitmap> listImage = new List<Bitmap>(); /// 用于listbox缩略图显示
                List<string> listSymName = new List<string>(); // 用于listbox标题显示
                List<ElementType> listFamilySym = new List<ElementType>();
                List<string> listTipName = new List<string>();
                listbox1.DataContext = null;
                // A type leaf adds just that type.
                if (selectItem.familySym != null)
                {
                    AddSymbolListFromFamilySymbol(selectItem, listFamilySym, listImage, listSymName, listTipName); // 根据选择类型的族类型添加待放置的族类型列表，这里应该不包含类型选择，只有在族下述其所有类型才会进入，已经修改
                }
                else if (selectItem.family != null)// 指定族下，所有类型加到列表
                {
                    AddSymbolListFromFamily(selectItem, listFamilySym, listImage, listSymName, listTipName);
                }
                // A category node adds the family children under it. A discipline root adds
                // nothing, since its children are category nodes that carry no family.
                if (selectItem.family == null && selectItem.familySym == null)// 某类的所有族类型
                {
                    foreach (PropertyNodeItem childItem in selectItem.Children)
                    {
                        if (childItem != null && childItem.family != null)
                        {
                            // 根据选择类型的族类型添加待放置的族类型列表，这里应该不包含类型选择，只有在族下述其所有类型才会进入
                            AddSymbolListFromFamily(childItem, listFamilySym, listImage, listSymName, listTipName);
                        }
                    }
                }
                // When nothing was collected, no Binding runs and the list box stays empty from
                // the reset above.
                if (listImage.Count > 0)
                    Binding(Num, 1, listFamilySym, listImage, listSymName, listTipName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }
        /// <summary>
        /// 根据指定族，添加已经加载的族类型
        /// </summary>
        /// <param name="itemFamily"></param>
        /// <param name="listImage"></param>
        /// <param name="listSymName"></param>
        private void AddSymbolListFromFamily(PropertyNodeItem itemFamily, List<ElementType> familySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName)
        {
            // Walks the type leaves of one family node.
            foreach (PropertyNodeItem itemFamilySym in itemFamily.Children) 
            {
                if (itemFamilySym != null)
                {
                    AddSymbolListFromFamilySymbol(itemFamilySym, familySym, listImage, listSymName, listTipName); // 根据选择类型的族类型添加待放置的族类型列表，这里应该不包含类型选择，只有在族下述其所有类型才会进入
                    // With m_bShowAllFamSym false, the loop stops after the first non-null child,
                    // so only one type per family is listed.
                    if (m_bShowAllFamSym == false)
                        break;
                }
            }

        }
        /// <summary>
        /// 根据族添加最近类型的放置族类型
        /// </summary>
        /// <param name="family"></param>
        private void AddRecentSymbolListFromFamily(Autodesk.Revit.DB.Family family, List<ElementType> familySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName, List<string> listDocName)
        {
            // Same rule as AddSymbolListFromFamily: one type per family unless m_bShowAllFamSym is
            // set. Each call also records the document title for the recent list.
            Family fa = family;
            if (fa == null) return;
            
            List<FamilySymbol> FamilySym= new List<FamilySymbol>(); // 该族下的所有族类型的容器
            MelvoDex.Utility.Util.getFamilySymList(fa, FamilySym);
            if (m_bShowAllFamSym)
            {
                foreach (FamilySymbol symbol in FamilySym)
                {
                    AddSymbolListFromFamilySymbol(symbol, familySym, listImage, listSymName, listTipName, listDocName);
                }
            }
            else
            {
                if (FamilySym.Count > 0)
                    AddSymbolListFromFamilySymbol(FamilySym[0],familySym, listImage, listSymName, listTipName, listDocName);
            }
        }
        /// <summary>
        ///  为树的PropertyNoteItem族类型添加在列表中，为添加列表做预备
        /// </summary>
        /// <param name="itemFamilySym"></param>
        /// <param name="listImage"></param>
        /// <param name="listSymName"></param>
        private void AddSymbolListFromFamilySymbol(PropertyNodeItem itemFamilySymbol, List<ElementType> familySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName)
        {
            if (itemFamilySymbol != null && itemFamilySymbol.familySym != null)
            {
                // Revit renders a 128 by 128 preview. When it returns null, the DefaultFamily
                // resource is used, so every entry has an image.
                Bitmap bmp = itemFamilySymbol.familySym.GetPreviewImage(new System.Drawing.Size(128, 128));
                if (bmp == null)
                {
                    bmp = Properties.Resources.DefaultFamily;
                }
                if (bmp != null)
                {
                    listImage.Add(bmp);
                    string sSymName = "";
                    string sTipName = "";
                    Autodesk.Revit.DB.ElementType et = itemFamilySymbol.familySym as Autodesk.Revit.DB.ElementType;
                    Autodesk.Revit.DB.FamilySymbol fs = itemFamilySymbol.familySym as Autodesk.Revit.DB.FamilySymbol;
                    // The label is "family\rtype" and the tooltip is
                    // "类型：category\r族：family\r名称：type". For example, family "Desk" with type
                    // "1200" gets the label "Desk\r1200".
                    sTipName = "类型：";
                    // A FamilySymbol takes its family and category from its Family. Other element
                    // types use Util.getFamilyName and their own Category.
                    if (fs != null)
                    {
                        sSymName = fs.Family.Name;
                        sTipName += fs.Family.FamilyCategory.Name;
                        sTipName += "\r族：";
                        sTipName += fs.Family.Name;
                    }
                    else if (et != null)
                    {
                        sSymName = Util.getFamilyName(et);
                        sTipName += et.Category.Name;
                        sTipName += "\r族：";
                        sTipName += Util.getFamilyName(et);
                    }
                    sSymName += "\r";
                    sSymName += itemFamilySymbol.familySym.Name;
                    sTipName += "\r名称：";
                    sTipName += itemFamilySymbol.familySym.Name;
                    // The image, label, tooltip and element are appended together, which keeps
                    // index i aligned across the lists that GetPictures zips.
                    listSymName.Add(sSymName);
                    listTipName.Add(sTipName);
                    familySym.Add(itemFamilySymbol.familySym as ElementType);
                }
            }
        }
        /// <summary>
        ///  为族类型添加在列表中，为添加列表做预备
        /// </summary>
        /// <param name="itemFamilySym"></param>
        /// <param name="listImage"></param>
        /// <param name="listSymName"></param>
        private void AddSymbolListFromFamilySymbol(FamilySymbol familySymbol, List<ElementType> familySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName, List<string> listDocName = null)
        {
            // Same label and tooltip rules as the node overload, but taken straight from a
            // FamilySymbol.
            if (familySym != null)
            {
                Bitmap bmp = familySymbol.GetPreviewImage(new System.Drawing.Size(128, 128));
                if (bmp == null)
                {
                    bmp = Properties.Resources.DefaultFamily;
                }
                if (bmp != null)
                {
                    listImage.Add(bmp);
                    string sSymName = "";
                    string sTipName = "";
                    FamilySymbol fs = familySymbol as FamilySymbol;
                    ElementType et = familySymbol as ElementType;
                    sTipName = "类型：";
                    if (fs != null)
                    {
                        sSymName = Util.getFamilyName(fs);
                        sTipName += fs.Family.FamilyCategory.Name;
                        sTipName += "\r族：";
                        sTipName += Util.getFamilyName(fs);
                    }
                    else if (et != null)
                    {
                        sSymName = Util.getFamilyName(et);
                        sTipName += et.Category.Name;
                        sTipName += "\r族：";
                        sTipName += Util.getFamilyName(et);
                    }
                    sSymName += "\r";
                    sSymName += familySymbol.Name;
                    sTipName += "\r名称：";
                    sTipName += familySymbol.Name;
                    listSymName.Add(sSymName);
                    listTipName.Add(sTipName);
                    familySym.Add(familySymbol as ElementType);
                    // Only the recent list passes listDocName. It stores the active document's
                    // title, which recentAddRB_Click later compares.
                    if (listDocName != null)
                        listDocName.Add((MelvoDex.Utility.Util.GetActiveDocument(m_doc)).Title);
                }
            }
        }

        #region Binding
        /// <summary>
        /// 批量漾出图片
        /// </summary>
        /// <param name="listSym"></param>
        /// <param name="number"></param>
        private void Binding(int number, int currentSize, List<ElementType> listFamilySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName)
        {
            // Capturing the same lists in the closure lets the paging buttons redraw this list
            // later at another page.
            m_ShowPage = page => Binding(number, page, listFamilySym, listImage, listSymName, listTipName);
            int count = listImage.Count;
            int size;
            // Page count rounds up: 25 items at 10 per page give 3 pages, and 0 items give 0.
            if (count % number == 0)
            {
                size = count / number;
            }
            else
            {
                size = count / number + 1;
            }
            // Next and Go parse these two text blocks to decide which pages can be reached.
            tbkTotal.Text = size.ToString();
            tbkCurrentsize.Text = currentSize.ToString();
            // Page currentSize spans the half-open range [number*(currentSize-1),
            // number*currentSize). Example: page 2 of size 10 takes the first 20 and skips 10,
            // leaving items 10 to 19. The items are sliced after GetPictures pairs image i with
            // entry i of the other lists.
            listbox1.DataContext = GetPictures(listFamilySym, listImage, listSymName, listTipName).Take(number * currentSize).Skip(number * (currentSize - 1));
            // 选择第一个
            listbox1.SelectedIndex = 0;
            // Selecting index 0 picks the first item of the page. When there is one, clickListItem
            // fills the type combo box and the parameter grid for it.
            MyData2 selectNode = listbox1.SelectedItem as MyData2;
            if (selectNode != null)
            {
                clickListItem(selectNode);
            }
        }
        /// <summary>
        /// 批量漾出图片第三页
        /// </summary>
        /// <param name="listSym"></param>
        /// <param name="number"></param>
        private void Binding(int number, int currentSize, List<Bitmap> listImage, List<string> listFamilyName, List<string> listFamilyPath, List<string> listTipName)
        {
            // Same paging for library files in listbox2. No item is selected automatically.
            m_ShowPage = page => Binding(number, page, listImage, listFamilyName, listFamilyPath, listTipName);
            int count = listImage.Count;
            int size;
            if (count % number == 0)
            {
                size = count / number;
            }
            else
            {
                size = count / number + 1;
            }
            tbkTotal.Text = size.ToString();
            tbkCurrentsize.Text = currentSize.ToString();
            // Same half-open slice as the other overload, built from MyData3 items.
            listbox2.DataContext = GetPictures(listImage, listFamilyName, listFamilyPath, listTipName).Take(number * currentSize).Skip(number * (currentSize - 1));
        }
        /// <summary>
        /// 当前页面显示的族
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private IEnumerable<MyData> GetPictures(List<string> list)
        {
            // Wraps each path as a MyData whose ImageSource is the path itself and whose strName
            // is fixed to "tong".
            for (int i = 0; i < list.Count; i++)
            {
                MyData my = new MyData();
                my.ImageSource = list[i];
                my.strName = "tong";
                yield return my;
            }
        }
        /// <summary>
        /// 得到族类型的图片
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private IEnumerable<MyData2> GetPictures(List<Autodesk.Revit.DB.ElementType> listFamilySym, List<Bitmap> listImage, List<string> listSymName, List<string> listTipName)
        {
            // A lazy iterator. Each time the list box enumerates the query, the bitmaps are
            // converted again. Index i is read from all four lists, so each must be at least as
            // long as listImage.
            for (int i = 0; i < listImage.Count; i++)
            {
                MyData2 my = new MyData2();
                my.ImageSource = BitmapToBitmapSource(listImage[i]);
                my.strName = listSymName[i];
                my.iWidth = 100;
                my.familySym = listFamilySym[i];
                my.TipName = listTipName[i];
                yield return my;
            }
        }
        /// <summary>
        /// 得到族文件的图片
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private IEnumerable<MyData3> GetPictures(List<Bitmap> listImage, List<string> listFamilyName, List<string> listFamilyPath, List<string> listTipName)
        {
            // Zips the library lists by index, the same way as the overload above.
            for (int i = 0; i < listImage.Count; i++)
            {
                MyData3 my = new MyData3();
                my.ImageSource = BitmapToBitmapSource(listImage[i]);
                my.FamilyName = listFamilyName[i];
                my.iWidth = 100;
                my.FamilyPath = listFamilyPath[i];
                my.TipName = listTipName[i];
                yield return my;
            }
        }
        /// <summary>
        /// 转换按钮的图片 
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            // Used for the background brushes and the default preview images.
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                // RawFormat saves the image in its source encoding, so the decoder sees the same
                // format.
                bitmap.Save(memoryStream, bitmap.RawFormat);
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad decodes the whole stream during EndInit, so the stream can be disposed
                // when the using block ends. Freeze then makes the image read-only and usable from
                // other threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }
        /// <summary>
        /// 直接转换为数据源，不能更换图片
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that the caller must release.
            // CreateBitmapSourceFromHBitmap copies the pixels, so DeleteObject can free the handle
            // at once. Without it, each conversion would leave a GDI object behind.
            IntPtr hBitmap = bitmap.GetHbitmap();
            BitmapSource bitmapsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return bitmapsource;
        }
        /// <summary>
        /// 按页显示图片列表
        /// </summary>
        /// <param name="number"></param>
        /// <param name="currentSize"></param>
        private void Binding(int number, int currentSize)
        {
            // Pages the file paths from NoticeList into listbox1. It materializes the slice with
            // ToList and does not set m_ShowPage.
            List<string> list = new List<string>();
            list = NoticeList();
            int count = list.Count;
            int size;
            if (count % number == 0)
            {
                size = count / number;
            }
            else
            {
                size = count / number + 1;
            }
            tbkTotal.Text = size.ToString();
            tbkCurrentsize.Text = currentSize.ToString();
            list = list.Take(number * currentSize).Skip(number * (currentSize - 1)).ToList();
            listbox1.DataContext = GetPictures(list);
        }

        /// <summary>
        /// Returns every file path in that folder as a list.
        /// </summary>
        private List<string> NoticeList()
        {
            List<string> list = new List<string>();
            string[] fileList = Directory.GetFiles(@"E:\devProject\2015\WebLoadFamily\WebLoadFamily\WebLoadFamily\images");
            foreach (string str in fileList)
            {
                list.Add(str);
            }
            return list;
        }
        #endregion
        /// <summary>
        /// 分页显示浏览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 分页显示浏览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // Moves back one page if the current page is above 1, through the closure set by the
            // last Binding.
            int currentSize = int.Parse(tbkCurrentsize.Text);
            if (currentSize > 1)
            {
                m_ShowPage(currentSize - 1);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Moves forward only while the current page is below the total, so the last page does
            // not advance.
            int count = int.Parse(tbkTotal.Text);
            int currentSize = int.Parse(tbkCurrentsize.Text);
            if (currentSize < count)
            {
                m_ShowPage(currentSize + 1);
            }
        }

        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            // Jumps only to a page from 1 to the total. With 3 pages, entering 4 or 0 does
            // nothing.
            int currentSize = int.Parse(tbxPageNum.Text);
            int size = int.Parse(tbkTotal.Text);
            if (currentSize >= 1 && currentSize <= size)
            {
                m_ShowPage(currentSize);
            }
        }

        private void grid_DragLeave(object sender, DragEventArgs e)
        {
            MessageBox.Show("你已经拖拽");
        }

        private void grid_DragEnter(object sender, DragEventArgs e)
        {
            MessageBox.Show("你已经拖拽2");
        }

        private void grid_DragOver(object sender, DragEventArgs e)
        {
            MessageBox.Show("你已经拖拽3");
        }
        /// <summary>
        /// 放置按钮的事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddInstant_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's DataContext is its list item. Selecting it keeps the list selection
                // in step with the button that was clicked.
                Button btn = sender as Button;
                listbox1.SelectedItem = btn.DataContext;
                MyData2 selectNode = listbox1.SelectedItem as MyData2;
                // A type deleted from the model since it was listed reports IsValidObject false,
                // and then no request is made.
                if (!selectNode.familySym.IsValidObject)
                    return;
                Autodesk.Revit.DB.FamilySymbol fs = selectNode.familySym as Autodesk.Revit.DB.FamilySymbol;
                Autodesk.Revit.DB.ElementType et = selectNode.familySym as Autodesk.Revit.DB.ElementType;

                // Types in the "轮廓" category are not placed. A FamilySymbol is checked through its
                // family's category, and other types through their own Category.
                if (fs != null)
                {
                    if (fs.Family.FamilyCategory.Name.CompareTo("轮廓") == 0)
                        return;
                }
                else if (et != null)
                {
                    if (et.Category.Name.CompareTo("轮廓") == 0)
                        return;
                }
                // The placement itself happens later, when Revit runs the handler.
                MakeRequest(RequestId.AddInstanceFromSym, selectNode.familySym);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }
        /// <summary>
        /// 在新文档中打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddInstant2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The document is only needed here to reach the Application.
                m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
                Button btn = sender as Button;
                MyData3 mydata = btn.DataContext as MyData3;
                string familyPath = mydata.FamilyPath;
                if (familyPath != "")
                {
                    // OpenAndActivateDocument opens the .rfa file and makes it the active
                    // document.
                    UIApplication app=new UIApplication(m_doc.Application);
                    app.OpenAndActivateDocument(familyPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }
        /// <summary>
        /// 在当前文档中打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadFamily_Click(object sender, RoutedEventArgs e)
        {
            // The button's item is selected, then its path is sent as a load request, with
            // placement following the IsPlaceAfterAdd checkbox.
            Button btn = sender as Button;
            listbox2.SelectedItem = btn.DataContext;
            MyData3 selectNode = listbox2.SelectedItem as MyData3;
            bool bPlace = IsPlaceAfterAdd.IsChecked.Value;
            MakeRequest(RequestId.LoadFamily, selectNode.FamilyPath, bPlace);
        }
        /// <summary>
        /// 鼠标移动到listbox1时，进入树节点链表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the list refreshes the recent view, but only while the recent radio
            // button is checked.
            recentAddRB_Click(null, null);
        }
        /// <summary>
        /// 族缩略图鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseMove_1(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// 工具栏拖放事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a Grid sender counts. The preview shows the list's selected item, not the
                // item under the pointer.
                System.Windows.Controls.Grid gd = sender as System.Windows.Controls.Grid;
                if (gd == null) return;
                MyData2 selectNode = listbox1.SelectedItem as MyData2;
                if (selectNode == null) return;
                //放大图片需要的功能
                PreViewImg2.Source = selectNode.ImageSource;
                // Reads the live mouse button state through the WinForms static property,
                // independent of the WPF event arguments.
                if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
                {
                    if (!selectNode.familySym.IsValidObject) return;
                    Autodesk.Revit.DB.FamilySymbol fs = selectNode.familySym as Autodesk.Revit.DB.FamilySymbol;
                    Autodesk.Revit.DB.ElementType et = selectNode.familySym as Autodesk.Revit.DB.ElementType;
                    if (fs != null)
                    {
                        if (fs.Family.FamilyCategory.Name.CompareTo("轮廓") == 0)
                            return;
                    }
                    else if (et != null)
                    {
                        if (et.Category.Name.CompareTo("轮廓") == 0)
                            return;
                    }
                    // Holding the left button while moving starts a drag-and-drop placement
                    // request, with the same validity and "轮廓" checks as placement.
                    MakeRequest(RequestId.DragAndDrop, selectNode.familySym);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }

        }
        /// <summary>
        /// 鼠标左击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The active document is needed for EditFamily and for opening files.
                m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
                // A double-click edits the family. A single click only selects the item and falls
                // through to clickListItem below.
                if (e.ClickCount > 1)
                {
                    System.Windows.Controls.Grid gd = sender as System.Windows.Controls.Grid;
                    listbox1.SelectedItem = gd.DataContext;
                    MyData2 selectNode = listbox1.SelectedItem as MyData2;
                    if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
                    {
                        // 双击时进行编辑
                        FamilySymbol fs = selectNode.familySym as FamilySymbol;
                        Family f = null;
                        if (fs != null)
                        {
                            f = fs.Family;
                            string path;
                            // EditFamily opens the family as a separate document in memory.
                            Document fDoc = m_doc.EditFamily(f);
                            path = fDoc.PathName;//得到族的绝对路径
                            // PathName is empty when the family has no file of its own. It is then
                            // saved under CommonApplicationData\ExampleTools\EditFamily\ first, so
                            // there is a file to open.
                            if (path == "")
                            {
                                path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);//得到CommonApplicationData文件夹
                                path += "\\ExampleTools\\EditFamily\\";
                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }
                                try
                                {
                                    path = Util.saveFamilyToDisk(fDoc, f, path);
                                }
                                catch (Exception)
                                {
                                    // A failed save closes the family document too.
                                    fDoc.Close(false);
                                    // The rethrow reaches the outer catch, which shows the error
                                    // in a message box.
                                    throw;
                                }
                                if (path == "") return;
                            }
                            // The in-memory copy is closed without saving, then the file on disk
                            // is opened as the active document for editing.
                            fDoc.Close(false);
                            UIApplication app = new UIApplication(m_doc.Application);
                            app.OpenAndActivateDocument(path);
                        }
                        else
                        {
                            // Types that are not a FamilySymbol have no family document to edit
                            // here.
                            TaskDialog.Show("警告", "该类型不支持编辑!");
                        }
                    }
                    // Returning here stops a double-click from also running the single-click path.
                    return;
                }
                System.Windows.Controls.Grid gd2 = sender as System.Windows.Controls.Grid;
                listbox1.SelectedItem = gd2.DataContext;
                MyData2 selectNode2 = listbox1.SelectedItem as MyData2;
                if (selectNode2 == null) return;
                if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
                {
                    clickListItem(selectNode2);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }


        }

        /// <summary>
        /// 单击列表项中事件处理
        /// </summary>
        /// <param name="selectNode"></param>
        private void clickListItem(MyData2 selectNode)
        {
            // Builds the type combo box for the chosen item, then fills the parameter grid with
            // the first type.
            if (selectNode == null) return;
            if (selectNode.ImageSource != null)
            {
                PreViewImg2.Source = selectNode.ImageSource;
            }
            Autodesk.Revit.DB.ElementType FSym = selectNode.familySym;
            List<SymCombox> symComboxLst = new List<SymCombox>();

            if (FSym.IsValidObject && FSym != null)
            {
                Autodesk.Revit.DB.FamilySymbol fs = FSym as Autodesk.Revit.DB.FamilySymbol; //筛选族类型对象
                // For a loadable family, the choices are all the types of that family.
                if (fs != null)
                {
                    Autodesk.Revit.DB.Family fl = fs.Family;
                    List<FamilySymbol> famSymList = new List<FamilySymbol>();
                    MelvoDex.Utility.Util.getFamilySymList(fl, famSymList); //获取修改族的族类型列表
                    foreach (FamilySymbol fy in famSymList)
                    {
                        SymCombox symCombox = new SymCombox { ID = 1, Frequ = fy, Frequ2 = (fy as Element).Name };
                        symComboxLst.Add(symCombox);
                    }
                }
                else // 筛选当前类型下的族
                {
                    // For other element types, the choices are every ElementType in the document
                    // with the same family name and category name. For example, two wall types
                    // with the same family name and category are listed together.
                    string sFamilyName = MelvoDex.Utility.Util.getFamilyName(FSym);
                    string sFamilyCate = (FSym as Element).Category.Name;
                    FilteredElementCollector collector = new FilteredElementCollector(m_doc);
                    collector.OfClass(typeof(ElementType));
                    FilteredElementIterator eleN = collector.GetElementIterator();
                    while (eleN.MoveNext())
                    {
                        ElementType et = eleN.Current as ElementType;
                        if (et != null)
                        {
                            Category ca = et.Category;
                            if (ca != null)
                            {
                                string sTempName = MelvoDex.Utility.Util.getFamilyName(et);
                                string sCate = et.Category.Name;
                                if (sFamilyName == sTempName && sFamilyCate == sCate)// 类型的族名称和类别必须与所选一致
                                {
                                    SymCombox symCombox = new SymCombox { ID = 1, Frequ = et, Frequ2 = (et as Element).Name };
                                    symComboxLst.Add(symCombox);
                                }
                            }
                        }
                    }
                }
                // The guard stops famSymCombox_SelectionChanged from reacting while the items and
                // index are set. The grid is then filled directly from the selection below.
                m_bSeleChange = false;
                famSymCombox.ItemsSource = symComboxLst;
                famSymCombox.SelectedIndex = 0;
                m_bSeleChange = true;

                // 填充族类型的参数表DG
                SymCombox sy = famSymCombox.SelectedValue as SymCombox;
                FillDGbySymPara(sy.Frequ); // 填充族类型参数到DG表
            }
        }
        /// <summary>
        /// 根据族类型对象填充族类型参数值表
        /// </summary>
        /// <param name="famSym"></param>
        /// <param name="PanCol"></param>
        private void FillDGbySymPara(ElementType fsy)
        {
            // Rebuilds the whole grid for one type. Clearing ItemsSource first drops the rows of
            // the previous type.
            m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
            famSymParaDG.ItemsSource = null; // 清空上一次的值
            List<BuiltInParameterGroup> lstParaGroup = new List<BuiltInParameterGroup>();
            List<FymParaColumnSetting> symParaList = new List<FymParaColumnSetting>();

            //获取族类型所有参数
            foreach (Parameter pa in fsy.GetOrderedParameters())
            {
                // Collects the parameter groups in the order they first appear among the type's
                // parameters.
                if (!(lstParaGroup.Contains(pa.Definition.ParameterGroup)))
                {
                    lstParaGroup.Add(pa.Definition.ParameterGroup);
                }
            }
            // 根据分组赋值给表格
            foreach (Autodesk.Revit.DB.BuiltInParameterGroup bg in lstParaGroup)
            {
                foreach (Parameter pa in fsy.GetOrderedParameters())
                {
                    // A parameter whose name is already in the grid is skipped, so the first one
                    // of each name wins. For example, A in G1, B in G2 and C in G1 give groups G1
                    // then G2, and the rows A, C, B.
                    bool bExist = false;
                    foreach (FymParaColumnSetting fs in symParaList)
                    {
                        if (fs.ParameterName == pa.Definition.Name)
                        {
                            bExist = true;
                        }
                    }
                    if (bExist == false && bg.CompareTo(pa.Definition.ParameterGroup) == 0)
                    {
                        string value = Util.GetParamVal(m_doc, pa);
                        string sColor;
                        // Read-only parameters are shown in gray and editable ones in black.
                        // famSymParaDG_BeginningEdit relies on the same IsReadOnly flag.
                        if (pa.IsReadOnly)
                        {
                            sColor = "#909090";
                        }
                        else
                            sColor = "#000000";
                        // The Parameter is kept on the row, so an edit can be mapped back to it in
                        // SetEleTypePara.
                        FymParaColumnSetting fySet = new FymParaColumnSetting() { ParameterName = pa.Definition.Name, ParameterValue = value, ParaElement = pa, backColor = sColor };
                        symParaList.Add(fySet);
                    }
                }
            }
            famSymParaDG.ItemsSource = symParaList;
           
        }
      /// <summary>
      /// 获取族类型中的扩展数据
      /// </summary>
      /// <param name="et"></param>
        private void GetElementXdata(Autodesk.Revit.DB.ElementType et)
        {
            string schemaoutput = string.Empty;
            // Goes through every ExtensibleStorage schema. For each schema whose name lacks
            // "Family" and has an entity on the type, it shows the field names and then the
            // SocketNumber string value.
            IList<Autodesk.Revit.DB.ExtensibleStorage.Schema> schemas = Autodesk.Revit.DB.ExtensibleStorage.Schema.ListSchemas();

            foreach (Autodesk.Revit.DB.ExtensibleStorage.Schema schema in schemas)
            {
                if (schema.SchemaName.Contains("Family") == false)
                {
                    Autodesk.Revit.DB.ExtensibleStorage.Entity entity = et.GetEntity(schema);
                    if (entity != null)
                    {
                        IList<Autodesk.Revit.DB.ExtensibleStorage.Field> fields = schema.ListFields();
                        foreach (Autodesk.Revit.DB.ExtensibleStorage.Field f in fields)
                        {
                            schemaoutput = schemaoutput + "\r\nField Name: " + f.FieldName;
                        }
                        TaskDialog.Show("Field details", schemaoutput);
                        string socketnumber = entity.Get<string>(schema.GetField(("SocketNumber")));
                        schemaoutput = schemaoutput + "\r\nSocketNumber: " + socketnumber;
                        TaskDialog.Show("Field values", schemaoutput);

                    }
                }
            }
        }
        /// <summary>
        /// 本地库鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_MouseMove_1(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Grid gd = sender as System.Windows.Controls.Grid;
            if (gd == null) return;
        }
        /// <summary>
        /// 本地库鼠标左击事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // On any click, the item's path goes to the label and its image to the preview. A
                // double-click also opens the file.
                m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
                System.Windows.Controls.Grid gd = sender as System.Windows.Controls.Grid;
                listbox2.SelectedItem = gd.DataContext;
                MyData3 selectNode = listbox2.SelectedItem as MyData3;
                if (selectNode == null) return;
                // HypeLink1_Click later reads this label to open the folder that contains the
                // file.
                la.Content = selectNode.FamilyPath;
                PreViewImg.Source = selectNode.ImageSource;
                if (e.ClickCount > 1)
                {
                    // 双击打开族文件
                    if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
                    {
                        string familyPath = selectNode.FamilyPath;
                        if (familyPath != "")
                        {
                            UIApplication app = new UIApplication(m_doc.Application);
                            app.OpenAndActivateDocument(familyPath);
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }

        }

        private void grid_MouseDown_1(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// 适用Combox下拉框相应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A filter change reloads the tree with iFlag 1, so the chosen filter stays selected.
            // The guard ignores changes made during set-up.
            m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
            if (m_bSeleChange)
            {
                    autoLoadTree(m_doc, 1);
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchBT_Click(object sender, RoutedEventArgs e)
        {
            // Searches element types by the trimmed text. An empty query reloads the tree through
            // combox_SelectionChanged first.
            string findStr = searchBox.Text.Trim();
            if(findStr=="")
            {
                combox_SelectionChanged(null, null);
            }
            // 三个静态容器，请空，为后续准备
            m_FamilyCategoryNameList.Clear();
            m_FamilyCategoryNameListflag.Clear();
            m_FamilysList.Clear();
            m_listFilter.Clear();
            // The four lists were cleared just above, so SearchInAllSystemType fills them with
            // search results only.
            m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
            if (m_doc != null)
            {
                MelvoDex.Utility.Util.SearchInAllSystemType(m_doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList, findStr);
                // With no results, a message is shown and the tree is left as it was.
                if (m_FamilyCategoryNameList.Count < 1)
                {
                    MessageBox.Show("没有搜索到相关族文件");
                    return;
                }
                loadTree(m_doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList);
            }
            List<PropertyNodeItem> temp = new List<PropertyNodeItem>();

            // Reads back the roots that loadTree just bound and adds the types of any child that
            // carries a family.
            temp = treeView1.ItemsSource as List<PropertyNodeItem>;
            if (temp == null)
                return;

            PropertyNodeItem selectItem;
            List<Bitmap> listImage = new List<Bitmap>(); /// 用于listbox缩略图显示
            List<string> listSymName = new List<string>(); // 用于listbox标题显示
            List<ElementType> listFamilySym = new List<ElementType>();
            List<string> listTipName = new List<string>();
            for (int i = 0; i < temp.Count; i++)
            {
                selectItem = temp.ElementAt(i);
                if (selectItem.family == null && selectItem.familySym == null)// 某类的
                {
                    foreach (PropertyNodeItem childItem in selectItem.Children)
                    {
                        if (childItem != null && childItem.family != null)
                        {
                            // 根据选择类型的族类型添加待放置的族类型列表，这里应该不包含类型选择，只有在族下述其所有类型才会进入
                            AddSymbolListFromFamily(childItem, listFamilySym, listImage, listSymName, listTipName);
                        }
                    }
                }
            }
            if (listImage.Count > 0)
                Binding(Num, 1, listFamilySym, listImage, listSymName, listTipName); // 这里显示和Combox有关
            // Expands every node so the search hits are visible.
            MelvoDex.Utility.ExtensionMethods.ExpandAll(this.treeView1);

        }
        /// <summary>
        /// 搜索按钮触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchBT2_Click(object sender, RoutedEventArgs e)
        {
            // 清空到初始结果
            string findStr = searchBox2.Text.Trim();
            // An empty query restores the full, unfiltered folder tree and skips the search.
            if (findStr == "")
            {
                treeView2.ItemsSource = m_PathTreeList;
                return;
            }

            //
            // 用关键字搜索类型，遍历所有子文件，得到大于指定关键字的结果
            //
            List<string> listAllRfaFile = new List<string>();
            List<Bitmap> listImage = new List<Bitmap>();
            List<string> listSymName = new List<string>();
            List<string> listFamilyPath = new List<string>();
            List<string> listTipName = new List<string>();
            // The cap is raised so a search scans far more files than a folder click does, then
            // restored to 500 for later scans.
            m_MaxListRfaNum = 100000;
            for (int i = 0; i < m_FamilyFilePath.Count; ++i)
            {
                ListFiles(new DirectoryInfo(m_FamilyFilePath[i]), ref listAllRfaFile);
            }
            m_MaxListRfaNum = 500;
            listbox2.DataContext = null;
            //
            // 添加链表
            //
            for (int i = 0; i < listAllRfaFile.Count; ++i)
            {
                string[] str = listAllRfaFile[i].Split(new Char[] { '\\' });
                string FamilyName = str[str.Length - 1];
                // String.Contains is a case-sensitive match on the file name, so "Door" does not
                // match "door.rfa".
                if (FamilyName.Contains(findStr))
                {
                    // A file whose thumbnail cannot be read is skipped, as in the folder tree.
                    Bitmap bmp;
                    try
                    {
                        bmp = ts.GetThumbNail(listAllRfaFile[i]);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    listImage.Add(bmp);
                    listSymName.Add(FamilyName);
                    listFamilyPath.Add(listAllRfaFile[i]);
                    listTipName.Add(FamilyName);
                }
            }
            if (listImage.Count > 0)
                Binding(Num, 1, listImage, listSymName, listFamilyPath, listTipName);

            //
            // 搜索只返回含有搜索关键字的树状结构，这里区别默认TreeView的刷新结构
            //
            List<PropertyNodeItem> m_PathTreeList2 = new List<PropertyNodeItem>();
            // Rebuilds new root nodes from the INI paths. The pruning below removes nodes in
            // place, so the saved m_PathTreeList has to stay untouched.
            string szIni = Util.GetIniFilePath();
            string szAppPath = Util.ReadIniData("FAMILY", "PATHNUM", "", szIni);
            List<string> tempPath = new List<string>();
            m_iPathNum = 0;
            if (szAppPath != "")
                m_iPathNum = Convert.ToInt16(szAppPath);
            for (int i = 0; i < m_iPathNum; i++)
            {
                string subKey = "PATH";
                subKey += Convert.ToString(i);
                string sPath = Util.ReadIniData("FAMILY", subKey, "", szIni);
                if (sPath != null)
                    tempPath.Add(sPath);
            }
            // 刷新根树TreeView2,根节点为最初树结构存放的地址,这里没有区分只存放了String类
            //
            for (int i = 0; i < tempPath.Count; ++i)
            {
                // 初始化一个PropertyNodeItem类型根树node，及根路径下的所有文件子文件夹进行遍历
                //
                string[] str = tempPath[i].Split(new Char[] { '\\' });
                string sDisName = str[str.Length - 1];

                PropertyNodeItem pnode = new PropertyNodeItem() { DisplayName = sDisName, Name = tempPath[i], id = 1, parentId = 10, IsExpanded = true };
                // 遍历子节点，看子节点下有没有符合搜索条件的
                ForeachPropertyNode(new DirectoryInfo(tempPath[i]), pnode, 1);
                m_PathTreeList2.Add(pnode);
            }

            // 遍历所以树节点，去掉不符合要求的节点
            bSearchInChild(m_PathTreeList2, findStr);
            // The guard stops treeView2_SelectedItemChanged from loading files while the tree
            // source is swapped.
            m_bSeleChange = false;
            treeView2.ItemsSource = m_PathTreeList2;
            m_bSeleChange = true;

        }
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <param name="RealObject"></param>
        /// <returns></returns>
        public static T Clone<T>(T RealObject)
        {
            // Copies an object by serializing it to XML in memory and reading it back. Only what
            // XmlSerializer handles, public read/write members of a type with a parameterless
            // constructor, is carried over.
            using (Stream objstream = new MemoryStream())//使用内存流，Stream是一个抽象类，MemoryStream是Stream的非抽象类。
            {
                XmlSerializer formatter = new XmlSerializer(typeof(T));  //序列化
                formatter.Serialize(objstream, RealObject);//从指定的对象将其序列化为指定的流。
                objstream.Seek(0, SeekOrigin.Begin);//定位到开始的地方。
                return (T)formatter.Deserialize(objstream);//将对象从指定的流反序列化撤消到指定类型的对象中。
            }
        }
        /// <summary>
        /// Two ints in sequence, matching the Win32 POINT that GetCursorPos fills.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
            public POINT(int x, int y) { this.X = x; this.Y = y; }
        }
        /// <summary>
        /// Releases a GDI handle. BitmapToBitmapSource calls it after copying an HBITMAP.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// Gives the cursor position in screen pixels. addPath_Click uses it to place its dialog.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);

        /// <summary>
        /// 针对第二个树的搜索函数
        /// </summary>
        /// <param name="pathList"></param>
        /// <param name="searchStr"></param>
        private bool bSearchInChild(List<PropertyNodeItem> pathList, string searchStr)
        {
            // Prunes the tree in place and returns whether any node in pathList, or any node below
            // it, matches.
            bool Flag = false;
            if (pathList.Count == 0) return Flag;
            for (int iCnt = pathList.Count, i = 0; i < iCnt; ++i)
            {
                // A node whose name contains the text is kept, colored red and expanded. Its
                // children are kept as they are, without being searched.
                if (pathList.ElementAt(i).DisplayName.Contains(searchStr))
                {
                    Flag = true;
                    pathList[i].color = "Red";
                    pathList[i].IsExpanded = true;
                }
                else
                {
                    // A node that does not match is kept only if something below it matches. For
                    // example, searching "Wood" in Lib > Doors > Wood keeps and expands Lib and
                    // Doors, and marks Wood red.
                    if (!bSearchInChild(pathList.ElementAt(i).Children, searchStr))
                    {
                        // After removing node i, i and iCnt both step back so the node that
                        // shifted into slot i is checked next.
                        pathList.RemoveAt(i);
                        --i;
                        --iCnt;
                    }
                    else
                    {
                        pathList[i].IsExpanded = true;
                        Flag = true;
                    }
                }
            }
            return Flag;
        }

        private void treeView1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking reruns the selection handler, so clicking the node that is already selected
            // refreshes the list too.
            treeView1_SelectedItemChanged(null, null);
        }
        private void recentAddRB_Click(object sender, RoutedEventArgs e)
        {
            // Acts only while the recent radio button is checked.
            if ((bool)recentAddRB.IsChecked)
            {
                m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc);
                List<Bitmap> listImage = new List<Bitmap>(); /// 用于listbox缩略图显示
                List<string> listSymName = new List<string>(); // 用于listbox标题显示
                List<ElementType> listFamilySym = new List<ElementType>();
                List<string> listTipName = new List<string>();
                List<string> listDocName = new List<string>();
                // 判断放置族类型是否是当前族类型的最新族类型
                for (int i = 0; i < m_listImage.Count; ++i)
                {
                    // Keeps the entries whose type still exists and whose stored title equals the
                    // current document's title. The parallel lists stay aligned by being copied in
                    // the same step.
                    if (m_listFamilySym[i].IsValidObject && m_listDocName[i].CompareTo(m_doc.Title) == 0)
                    {
                        listImage.Add(m_listImage[i]);
                        listSymName.Add(m_listSymName[i]);
                        listFamilySym.Add(m_listFamilySym[i]);
                        listTipName.Add(m_listTipName[i]);
                        listDocName.Add(m_listDocName[i]);
                    }
                }
                // Bound even when empty. In that case the list is cleared and the total shows 0.
                Binding(Num, 1, listFamilySym, listImage, listSymName, listTipName);
            }
        }

        public void addRecentFamilySym(ElementId FamilyId)
        {
            // Reloads the tree with the filter reset to all types before recording the new family.
            autoLoadTree(MelvoDex.Utility.Util.GetActiveDocument(m_doc), 0); // 是一次性的
            m_doc = MelvoDex.Utility.Util.GetActiveDocument(m_doc); // 加载完系统族文档将如为当前活动文档
            recentAddRB.IsChecked = true;
            DefaultRB.IsChecked = false;

            // If the id does not resolve to a Family, nothing is added, and the recent view is
            // just refreshed.
            Autodesk.Revit.DB.Family f = m_doc.GetElement(FamilyId) as Autodesk.Revit.DB.Family;
            if (f != null)
                AddRecentSymbolListFromFamily(f, m_listFamilySym, m_listImage, m_listSymName, m_listTipName, m_listDocName);
            recentAddRB_Click(null, null);
        }

        private void DefaultRB_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)DefaultRB.IsChecked)
            {
                // Refreshes the list from the tree selection only while the default radio button
                // is checked.
                treeView1_SelectedItemChanged(null, null);
            }
        }
        public static void ListFiles(FileSystemInfo info, ref List<string> listAllRfaFile)
        {
            // A missing path, or a file instead of a directory, adds nothing.
            if (!info.Exists) return;
            DirectoryInfo dir = info as DirectoryInfo;
            //不是目录  
            if (dir == null) return;
            FileSystemInfo[] files;
            // A folder that cannot be listed is skipped, so a search still restores the cap.
            try
            {
                files = dir.GetFileSystemInfos();
            }
            catch (Exception)
            {
                return;
            }
            for (int i = 0; i < files.Length; i++)
            {
                // Entries are handled in the order given. A subfolder is scanned fully, by
                // recursion, before the next entry.
                FileInfo file = files[i] as FileInfo;
                //是文件  
                DirectoryInfo directory = files[i] as DirectoryInfo;
                if (directory != null)
                {
                    ListFiles(files[i], ref listAllRfaFile);
                }
                else if (file.Name.Contains(".rfa"))
                {
                    // Any file whose name contains ".rfa" counts. Once the list passes the cap,
                    // this folder stops adding. Each other folder still being scanned stops at its
                    // next .rfa file.
                    if (listAllRfaFile.Count > m_MaxListRfaNum)
                        return;
                    listAllRfaFile.Add(file.FullName);
                }


            }
        }
        /// <summary>
        /// 本地路径树加载节点
        /// </summary>
        /// <param name="info"></param>
        /// <param name="node"></param>
        /// <param name="pid"></param>
        private void ForeachPropertyNode(DirectoryInfo info, PropertyNodeItem node, int pid)
        {
            try
            {
                // A folder with no subfolders becomes a leaf. Each subfolder node stores its full
                // path in Name for later file listing.
                if (info.GetDirectories().Length == 0)
                    return;
                foreach (DirectoryInfo files in info.GetDirectories())
                {
                    PropertyNodeItem pnode = new PropertyNodeItem() { DisplayName = files.Name, Name = files.FullName, id = 1, parentId = 10, IsExpanded = false };
                    ForeachPropertyNode(files, pnode, 1);
                    node.Children.Add(pnode);
                }
            }
            catch
            {
                // A missing or unreadable folder gets no children; the saved library roots stay.
            }

        }
        /// <summary>
        /// 添加路径，添加external路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addPath_Click(object sender, RoutedEventArgs e)
        {
            // The cursor position is used to open the dialog near the button that was clicked.
            POINT pt;
            pt = new POINT();
            GetCursorPos(out pt);
            FamilyFolderPathDlg fldp = new FamilyFolderPathDlg(m_FamilyFilePath);
            // The dialog's left edge is set 300 pixels left of the cursor.
            fldp.Left = pt.X - 300; // 在此处让窗口出现在光标指定的位置，而不是弹出框弹出去后去靠鼠标
            // 获取外部族要存储的地址
            if (fldp.ShowDialog() == true)
            {
                // Copies the dialog's list, so later changes to the dialog's own list don't affect
                // it.
                m_FamilyFilePath = new List<string>(fldp.m_listFamilyFilePath.ToArray());
                string svcInI = Util.GetIniFilePath();
                m_iPathNum = m_FamilyFilePath.Count;
                string szAppPath = Convert.ToString(m_iPathNum);
                // Only PATH0 to PATHNUM-1 are written. Keys left over from a longer earlier list
                // stay in the file, but initial never reads past PATHNUM.
                Util.WriteIniData("FAMILY", "PATHNUM", szAppPath, svcInI);
                for (int i = 0; i < m_iPathNum; i++)
                {
                    string subKey = "PATH";
                    subKey += Convert.ToString(i);
                    Util.WriteIniData("FAMILY", subKey, m_FamilyFilePath[i], svcInI);
                }
                // 生成新的TREE
                m_PathTreeList.Clear();
                // A new tree is built from the updated paths and bound, replacing the old one.
                m_PathTreeList = new List<PropertyNodeItem>();
                for (int i = 0; i < m_FamilyFilePath.Count; ++i)
                {
                    // 初始化一个PropertyNodeItem类型根树node，及根路径下的所有文件子文件夹进行遍历
                    //
                    string[] str = m_FamilyFilePath[i].Split(new Char[] { '\\' });
                    string sDisName = str[str.Length - 1];

                    PropertyNodeItem pnode = new PropertyNodeItem() { DisplayName = sDisName, Name = m_FamilyFilePath[i], id = 1, parentId = 10, IsExpanded = true };
                    ForeachPropertyNode(new DirectoryInfo(m_FamilyFilePath[i]), pnode, 1);
                    m_PathTreeList.Add(pnode);
                }
                treeView2.ItemsSource = m_PathTreeList;

            }
        }

        private void treeView2_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A new folder selection clears the select-all box to match the new, unchecked items.
            chBSelAll.IsChecked = false; // 刷新后，取消全选
            try
            {
                // Ignores the selection changes the code causes while it swaps the tree source in
                // searchBT2_Click.
                if (!m_bSeleChange)
                    return;
                if (treeView2.Items.Count < 1)
                {
                    return;
                }
                PropertyNodeItem selectItem = treeView2.SelectedItem as PropertyNodeItem;
                if (selectItem == null)
                {
                    return;
                }
                List<Bitmap> listImage = new List<Bitmap>();
                List<string> listSymName = new List<string>();
                List<string> listDocName = new List<string>();
                List<string> listNameWithName = new List<string>();
                List<string> listAllRfaFile = new List<string>();

                listbox2.DataContext = null;
                // 得到当前树节点子树下所有的*rfa
                ListFiles(new DirectoryInfo(selectItem.Name), ref listAllRfaFile); // 这里遍历出来的是当前select族文件夹根目录下的所有*.rfa文件
                // Lists the .rfa files under the selected folder and all its subfolders, up to the
                // current cap. A file whose thumbnail throws is skipped, and no list gets an entry
                // for it.
                for (int i = 0; i < listAllRfaFile.Count; ++i)
                {
                    try
                    {
                        Bitmap bmp = ts.GetThumbNail(listAllRfaFile[i]);
                        listImage.Add(bmp);
                        string[] str = listAllRfaFile[i].Split(new Char[] { '\\' });
                        string FamilyName = str[str.Length - 1];
                        // The file name is both the label and the tooltip, and the full path is
                        // kept for loading and opening.
                        listSymName.Add(FamilyName);
                        listNameWithName.Add(listAllRfaFile[i]);
                        listDocName.Add(FamilyName);

                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                if (listImage.Count > 0)
                    Binding(Num, 1, listImage, listSymName, listNameWithName, listDocName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }

        private void FilterAllRfaFiles(List<string> listAllRfaFile)
        {
            // Sends the path list in one FormTreeFromRfa request.
            MakeRequest(RequestId.FormTreeFromRfa, listAllRfaFile);
        }

        private void FamilyTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// 里面的某个族类型改变后，按钮下面的参数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void famSymCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while clickListItem fills the box. Afterwards, choosing another type refills
            // the grid if that type still exists.
            if (!m_bSeleChange)
                return;
            SymCombox sy = famSymCombox.SelectedValue as SymCombox;
            if (sy.Frequ.IsValidObject)
            {
                FillDGbySymPara(sy.Frequ); // 填充族类型参数到DG表
            }
        }
        /// <summary>
        /// 放置族类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddInsButton_Click(object sender, RoutedEventArgs e)
        {
            /// combox 与listbox1.selectitem有联动关系
            try
            {
                // Places the type chosen in the combo box, with the same validity and "轮廓" checks
                // as the list buttons.
                if (!famSymCombox.HasItems)
                    return;
                SymCombox sy = famSymCombox.SelectedValue as SymCombox;
                if (!sy.Frequ.IsValidObject)
                    return;

                Autodesk.Revit.DB.FamilySymbol fs = sy.Frequ as Autodesk.Revit.DB.FamilySymbol;
                Autodesk.Revit.DB.ElementType et = sy.Frequ as Autodesk.Revit.DB.ElementType;

                if (fs != null)
                {
                    if (fs.Family.FamilyCategory.Name.CompareTo("轮廓") == 0)
                        return;
                }
                else if (et != null)
                {
                    if (et.Category.Name.CompareTo("轮廓") == 0)
                        return;
                }
                MakeRequest(RequestId.AddInstanceFromSym, sy.Frequ);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }

        private void HypeLink1_Click(object sender, RoutedEventArgs e)
        {
            // Opens Explorer with the file from the label selected. Quotes are stripped from the
            // path so they cannot end the quoted argument early.
            string szPath = la.Content.ToString();
            Process.Start(new ProcessStartInfo("Explorer.exe") { Arguments = "/e,/select,\"" + szPath.Replace("\"", "") + "\"" });
        }

        private void searchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the search box and leaving it reloads the unfiltered tree.
            if(searchBox.Text.ToString().CompareTo("")==0)
            {
                combox_SelectionChanged(null, null);
            }
        }

        private void searchBox2_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void HypeLink2_Click(object sender, RoutedEventArgs e)
        {
            // The link does the same as the place button.
            AddInsButton_Click(null, null);
        }

        private void HypeLink3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help document is looked up in the folder of this assembly and opened only if
                // it exists.
                string szPath = this.GetType().Assembly.Location;
                int iRemove = szPath.LastIndexOf('\\');
                szPath = szPath.Substring(0, iRemove);
                szPath += "\\示例族库信息平台介绍.docx";

                // 判断文档是否存在，存在以后再打开
                if (System.IO.File.Exists(szPath))
                {
                    // On .NET Framework, starting a document path opens it with the program
                    // associated with its file type.
                    System.Diagnostics.Process.Start(szPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "示例族库");
            }
        }

        private void LoadSelFamilies_Click(object sender, RoutedEventArgs e)
        {
            // Collects the paths of all checked items and loads them with one request.
            List<string> listFamilyPath = new List<string>();
            // 将datagrid的路径选出来
            foreach (var item in listbox2.Items)
            {
                // ContainerFromItem returns null for items with no generated container, such as
                // virtualized items off screen, so those are skipped.
                FrameworkElement itemContainer = listbox2.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (itemContainer != null && itemContainer is ListBoxItem)
                {
                    ListBoxItem lbitem = itemContainer as ListBoxItem;
                    FrameworkElement FindChild = null;
                    // Searches the item's visual tree for its CheckBox.
                    FindChildByType(lbitem, typeof(CheckBox), ref FindChild);
                    if (FindChild is CheckBox)
                    {
                        CheckBox cb = FindChild as CheckBox;
                        if (cb.IsChecked == true)
                        {
                            MyData3 mb = lbitem.DataContext as MyData3;
                            listFamilyPath.Add(mb.FamilyPath);
                        }
                    }
                }
            }
            if (listFamilyPath.Count > 0)
                MakeRequestLoadFamilies(RequestId.LoadFamilies, listFamilyPath);
        }
        private void FindChildByType(DependencyObject relate, System.Type type, ref FrameworkElement resElement)
        {
            // Searches depth first through the visual children, comparing exact types with
            // GetType, so subclasses don't match.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(relate); i++)
            {
                FrameworkElement child = VisualTreeHelper.GetChild(relate, i) as FrameworkElement;
                if (child.GetType() == type)
                {
                    resElement = child;
                    return;
                }
                else
                {
                    FindChildByType(child, type, ref resElement);
                }
            }
        }

        private void famSymParaDG_CurrentCellChanged(object sender, EventArgs e)
        {

        }
 
        private void famSymParaDG_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only text box editors are handled. Committing the same text as before does nothing.
            System.Windows.Controls.TextBox edit = e.EditingElement as System.Windows.Controls.TextBox;
            if (edit != null)
            {
                FymParaColumnSetting selectnode = e.Row.Item as FymParaColumnSetting;
                if (selectnode != null && selectnode.ParaElement != null)
                {
                    // 值不变和失去焦点时无反应
                    if (selectnode.ParameterValue.ToString().CompareTo(edit.Text.ToString()) == 0)
                    {
                        return;
                    }
                    SymCombox sy = famSymCombox.SelectedValue as SymCombox;
                    Autodesk.Revit.DB.ElementType et = sy.Frequ;
                    if (sy != null && sy.Frequ.IsValidObject)
                    {
                        // The new value is not written here. SetEleTypePara sends it to the
                        // handler as a request.
                        SetEleTypePara(ref et, selectnode.ParaElement, edit.Text.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// 设置族类型参数
        /// </summary>
        /// <param name="et"></param>
        /// <param name="pa"></param>
        /// <param name="paraValue"></param>
        private void SetEleTypePara(ref ElementType et, Parameter pa, string paraValue)
        {
            // Sends the request only if the parameter belongs to this type, matched by both Id and
            // definition name, and sends it once.
            foreach (Parameter p in et.Parameters)
            {
                if (p.Id == pa.Id && p.Definition.Name == pa.Definition.Name)
                {
                    MakeRequestSetPara(RequestId.SetParameter, ref pa, paraValue);
                    break;
                }
            }
        }
        private void famSymParaDG_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Rows without a Parameter, and read-only parameters, are kept from entering edit
            // mode.
            FymParaColumnSetting selectnode = e.Row.Item as FymParaColumnSetting;
            if (selectnode != null && selectnode.ParaElement != null)
            {
                if (selectnode.ParaElement.IsReadOnly == true) // 只读参数不能编辑
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                e.Cancel = true;
            }

        }

        private void chBSelAll_Click(object sender, RoutedEventArgs e)
        {
            // 将datagrid的路径选出来
            bool Checked= chBSelAll.IsChecked.Value;
            // Sets every item's checkbox to the state of the select-all box. Only items that have
            // a generated container are reached.
            foreach (var item in listbox2.Items)
            {
                FrameworkElement itemContainer = listbox2.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (itemContainer != null && itemContainer is ListBoxItem)
                {
                    ListBoxItem lbitem = itemContainer as ListBoxItem;
                    FrameworkElement FindChild = null;
                    FindChildByType(lbitem, typeof(CheckBox), ref FindChild);
                    if (FindChild is CheckBox)
                    {
                        CheckBox cb = FindChild as CheckBox;
                        cb.IsChecked = Checked;
                    }
                }
            }
        }

        private void listbox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
       
    }
}
