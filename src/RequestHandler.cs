/*
 * Runs, inside a valid Revit API context, the requests that the modeless family pane queues. The
 * caller first stores its inputs through the get* setters, then queues a request id with
 * Request.Make. When Revit calls Execute, the request is taken (and reset to None) and dispatched
 * to set a parameter, place a type, or load one or several families. Loaded families are passed
 * back through AddRecentFamilySym. An exception from any step ends in a dialog, not in Revit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelvoDex
{
    /// <summary>
    /// 外部事件处理：族库面板是无模式的，不能直接修改模型，由Revit在有效的API环境中执行请求
    /// </summary>
    public class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// The single request slot that Execute reads. Callers reach it through the Request
        /// property and queue work with Make.
        /// </summary>
        private Request m_request = new Request();
        private ElementType m_familySym;           // 待放置的族类型
        private string m_familyPath;               // 待载入的族文件
        private bool m_bPlace;                     // 载入后是否放置
        private List<string> m_listFamilyPath;     // 待载入的多个族文件
        private List<string> m_listRfaFile;        // 文件夹下所有的rfa文件
        private Parameter m_parameter;             // 待设置的参数
        private string m_paraValue;                // 参数的新值
        private ElementType m_xdataEt;             // 读取扩展数据的族类型

        /// <summary>
        /// 载入族后通知面板加入最近添加，由startApplication设置；不是WPF类型，插件类在Mono下才能加载
        /// </summary>
        public Action<ElementId> AddRecentFamilySym { get; set; }

        public Request Request
        {
            get { return m_request; }
        }

        public string GetName()
        {
            return "示例族库";
        }

        /// <summary>
        /// The setters only store input. Nothing runs until a request is made and Execute is
        /// called, and a stored value stays until it is overwritten, so a later request can reuse
        /// it.
        /// </summary>
        public void getFamilySym(ElementType fSym)
        {
            m_familySym = fSym;
        }

        public void getFamilyPath(string path, bool bPlace)
        {
            m_familyPath = path;
            m_bPlace = bPlace;
        }

        public void getFamliesPath(List<string> listFamilyPath)
        {
            m_listFamilyPath = listFamilyPath;
        }

        /// <summary>
        /// The parameter is passed by ref but only read. The handler keeps the Parameter object
        /// itself, which stays tied to its element.
        /// </summary>
        public void getParaAndValue(ref Parameter pa, string paraValue)
        {
            m_parameter = pa;
            m_paraValue = paraValue;
        }

        public void getRfaFiles(List<string> listAllRfaFile)
        {
            m_listRfaFile = listAllRfaFile;
        }

        public void getXdataEt(ElementType et)
        {
            m_xdataEt = et;
        }

        public void Execute(UIApplication uiapp)
        {
            UIDocument uidoc = uiapp.ActiveUIDocument;
            try
            {
                // Take resets the slot to None, so each request runs once even if Execute is
                // called again. A second Make before Execute replaces the first request.
                switch (Request.Take())
                {
                    case RequestId.SetParameter:
                        SetParameter(uidoc.Document);
                        break;
                    case RequestId.AddInstanceFromSym:
                    // Both requests place m_familySym, so getFamilySym must have been called
                    // first. A null type throws and ends in the dialog below.
                    case RequestId.DragAndDrop:
                        PlaceElementType(uidoc, m_familySym);
                        break;
                    case RequestId.LoadFamily:
                        LoadFamily(uidoc);
                        break;
                    case RequestId.LoadFamilies:
                        LoadFamilies(uidoc.Document);
                        break;
                    // 其他请求面板不会发出
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Transactions that committed before the failure stay committed. For example, a
                // family loaded by LoadFamily stays in the project even if the placement step
                // after it fails.
                TaskDialog.Show("示例族库", ex.Message);
            }
        }

        /// <summary>
        /// 按Util.GetParamVal显示的形式写入参数值，不接受的值回滚并提示
        /// </summary>
        private void SetParameter(Document doc)
        {
            // The value is set in its own transaction so that a rejected value can be rolled back
            // and leave the model unchanged.
            using (Transaction trans = new Transaction(doc, "设置参数"))
            {
                trans.Start();
                bool bSet = false;
                try
                {
                    switch (m_parameter.StorageType)
                    {
                        case StorageType.String:
                            bSet = m_parameter.Set(m_paraValue);
                            break;
                        case StorageType.Double:
                            // Double parameters take text in displayed units, parsed by Revit. Set
                            // would take internal units instead.
                            bSet = m_parameter.SetValueString(m_paraValue);
                            break;
                        case StorageType.ElementId:
                            // SetValueString只用于数值参数：按显示的名称，在当前值的同类元素中取
                            Element current = doc.GetElement(m_parameter.AsElementId());
                            // Searches all elements of the exact class of the current value for
                            // one whose name equals the text. For example, a material parameter
                            // given "Steel" looks among Material elements. A parameter that holds
                            // no element gives current null and cannot be set.
                            Element named = current == null ? null : new FilteredElementCollector(doc).OfClass(current.GetType()).FirstOrDefault(e => e.Name == m_paraValue);
                            bSet = named != null && m_parameter.Set(named.Id);
                            break;
                        case StorageType.Integer:
                            // Yes/No is stored as 1 or 0. bool.TryParse accepts only "true" or
                            // "false" in any case, so "1" or "Yes" is rejected.
                            if (ParameterType.YesNo == m_parameter.Definition.ParameterType)
                            {
                                bool bValue;
                                bSet = bool.TryParse(m_paraValue, out bValue) && m_parameter.Set(bValue ? 1 : 0);
                            }
                            else
                            {
                                int iValue;
                                bSet = int.TryParse(m_paraValue, out iValue) && m_parameter.Set(iValue);
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    // An exception from Set is treated as a rejection, so it goes to the rollback
                    // and the specific dialog instead of Execute's handler.
                    bSet = false;
                }
                if (bSet)
                {
                    trans.Commit();
                }
                else
                {
                    trans.RollBack();
                    TaskDialog.Show("示例族库", "参数“" + m_parameter.Definition.Name + "”不能设置为“" + m_paraValue + "”");
                }
            }
        }

        /// <summary>
        /// 放置族类型：族类型先激活再放置，系统族类型交给Revit放置
        /// </summary>
        private void PlaceElementType(UIDocument uidoc, ElementType et)
        {
            FamilySymbol fs = et as FamilySymbol;
            if (fs == null)
            {
                // Types that are not family symbols, such as system family types, are handed to
                // Revit. Revit runs that placement after Execute returns.
                uidoc.PostRequestForElementTypePlacement(et);
                return;
            }
            // Activating changes the model, so it needs its own transaction, which commits before
            // the placement prompt starts.
            if (!fs.IsActive)
            {
                using (Transaction trans = new Transaction(uidoc.Document, "激活族类型"))
                {
                    trans.Start();
                    fs.Activate();
                    trans.Commit();
                }
            }
            try
            {
                uidoc.PromptForFamilyInstancePlacement(fs);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Esc结束放置，不是错误
            }
        }

        /// <summary>
        /// 载入一个族，加入最近添加，需要时放置它的第一个族类型
        /// </summary>
        private void LoadFamily(UIDocument uidoc)
        {
            Document doc = uidoc.Document;
            Family family;
            using (Transaction trans = new Transaction(doc, "载入族"))
            {
                trans.Start();
                // The transaction commits before the pane is notified and before placement, so
                // both see the loaded family.
                family = LoadOrFindFamily(doc, m_familyPath);
                trans.Commit();
            }
            if (AddRecentFamilySym != null)
                AddRecentFamilySym(family.Id);
            if (m_bPlace)
            {
                // Takes the family's first type. A family with no types gives null here, and
                // nothing is placed.
                ElementId symId = family.GetFamilySymbolIds().FirstOrDefault();
                if (symId != null)
                    PlaceElementType(uidoc, doc.GetElement(symId) as FamilySymbol);
            }
        }

        /// <summary>
        /// 在一个事务中载入选中的所有族
        /// </summary>
        private void LoadFamilies(Document doc)
        {
            // All paths load in one transaction. If one path throws, the transaction is disposed
            // without a commit and is rolled back, so no family from the list is kept and none is
            // reported to the pane.
            List<Family> families = new List<Family>();
            using (Transaction trans = new Transaction(doc, "载入族"))
            {
                trans.Start();
                foreach (string path in m_listFamilyPath)
                {
                    families.Add(LoadOrFindFamily(doc, path));
                }
                trans.Commit();
            }
            // Notifies only after the commit, so the pane receives only ids of families that are
            // in the project.
            foreach (Family family in families)
            {
                if (AddRecentFamilySym != null)
                    AddRecentFamilySym(family.Id);
            }
        }

        /// <summary>
        /// 项目中已有同名的族时，按名称取该族
        /// </summary>
        private static Family LoadOrFindFamily(Document doc, string path)
        {
            Family family;
            // LoadFamily returns false when the family is not loaded, for example when one is
            // already present. The family is then looked up by file name: "...\Door.rfa" looks for
            // "Door". If no family has that name, First throws, and Execute shows the message.
            if (!doc.LoadFamily(path, out family))
            {
                string name = Path.GetFileNameWithoutExtension(path);
                family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().First(f => f.Name == name);
            }
            return family;
        }
    }
}
