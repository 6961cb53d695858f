/*
 * Static helpers for a Revit add-in that group built-in category ids by discipline, both as yes/no
 * membership tests and as lists of category filters, and scan a document for families and element
 * types. The collecting and searching methods fill three caller-owned lists in step: the elements
 * found, the distinct category names in order of first appearance, and a parallel flag per name (0
 * when the name first came from a Family, 1 when it came from an ElementType). Other helpers read
 * family names and parameter values as text, save a family document to disk, read and write an INI
 * file through the kernel32 profile functions, and convert a GDI+ bitmap into a WPF BitmapImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.IO;

using System.Xml.Serialization;
using System.Drawing;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using System.Windows.Input;
using MelvoDex.Command;

namespace MelvoDex.Utility
{
    /// <summary>
    /// Holds only static members, so it keeps no per-instance state; the one static field is
    /// rewritten on every call to GetIniFilePath.
    /// </summary>
    class Util
    {
        
        /// <summary>
        /// Cache of the last path built by GetIniFilePath; nothing here reads it back, and each
        /// call overwrites it.
        /// </summary>
        private static string sIniFilePath;
        /// <summary>
        /// Builds the INI path from the current user's local application data folder on every call,
        /// so the result follows the running user rather than a stored setting.
        /// </summary>
        public static string GetIniFilePath()
        {
            sIniFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Plain string concatenation: the appended part starts with a backslash because
            // GetFolderPath returns the folder without a trailing separator.
            sIniFilePath += @"\JYTools\eldavex.ini";
            return sIniFilePath;
        }
        /// <summary>
        /// Win32 profile writer used by WriteIniData; a zero return means the write failed, which
        /// WriteIniData turns into false.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Win32 profile reader used by ReadIniData; it copies the value, or the default, into
        /// retVal and truncates to the given size.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
      
        /// <summary>
        /// True when the id is in the fixed architectural set, which is the same set
        /// getArchiFilterList adds and the first branch of GetFamilyCateIndex tests. The raw
        /// negative ids are cast and compared as they stand.
        /// </summary>
        public static bool bArchiFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_Casework
                || iIndex == (int)BuiltInCategory.OST_Ceilings
                || iIndex == (int)BuiltInCategory.OST_Columns
                || iIndex == (int)BuiltInCategory.OST_Doors
                || iIndex == (int)BuiltInCategory.OST_ElectricalEquipment
                || iIndex == (int)BuiltInCategory.OST_ElectricalFixtures
                || iIndex == (int)BuiltInCategory.OST_Entourage
                || iIndex == (int)BuiltInCategory.OST_Floors
                || iIndex == (int)BuiltInCategory.OST_Furniture
                || iIndex == (int)BuiltInCategory.OST_FurnitureSystems
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_LightingFixtures
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                || iIndex == (int)BuiltInCategory.OST_Parking
                || iIndex == (int)BuiltInCategory.OST_Planting
                || iIndex == (int)BuiltInCategory.OST_PlumbingFixtures
                || iIndex == -2000175
                || iIndex == -2000948
                || iIndex == -2000949
                || iIndex == (int)BuiltInCategory.OST_Roofs
                || iIndex == (int)BuiltInCategory.OST_Site
                || iIndex == (int)BuiltInCategory.OST_SpecialityEquipment
                || iIndex == (int)BuiltInCategory.OST_StructuralColumns
                || iIndex == (int)BuiltInCategory.OST_StructuralFoundation
                || iIndex == (int)BuiltInCategory.OST_StructuralFraming
                || iIndex == (int)BuiltInCategory.OST_Topography
                || iIndex == (int)BuiltInCategory.OST_Walls
                || iIndex == (int)BuiltInCategory.OST_Windows)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when the id is in the structure set, the same as getStruFilterList and the
        /// second branch of GetFamilyCateIndex.
        /// </summary>
        public static bool bStruFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_Columns
                || iIndex == (int)BuiltInCategory.OST_Floors
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_Roofs
                || iIndex == (int)BuiltInCategory.OST_StructuralColumns
                || iIndex == -2009030
                || iIndex == (int)BuiltInCategory.OST_StructuralFoundation
                || iIndex == (int)BuiltInCategory.OST_StructuralFraming
                || iIndex == (int)BuiltInCategory.OST_Walls
                || iIndex == -2001354)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True for the mechanical set, matching getMechanicalFilterList and the third branch of
        /// GetFamilyCateIndex; GenericModel and Mass belong to several of these sets at once.
        /// </summary>
        public static bool bMechaFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_DuctTerminal
                || iIndex == (int)BuiltInCategory.OST_DuctAccessory
                || iIndex == (int)BuiltInCategory.OST_DuctFitting
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True for the electrical set, the same ids getElectricFilterList adds and the fourth
        /// branch of GetFamilyCateIndex tests.
        /// </summary>
        public static bool bElectFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_CableTray
                || iIndex == (int)BuiltInCategory.OST_CommunicationDevices
                || iIndex == (int)BuiltInCategory.OST_ConduitFitting
                || iIndex == (int)BuiltInCategory.OST_DataDevices
                || iIndex == (int)BuiltInCategory.OST_ElectricalEquipment
                || iIndex == (int)BuiltInCategory.OST_ElectricalFixtures
                || iIndex == (int)BuiltInCategory.OST_FireAlarmDevices
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_LightingDevices
                || iIndex == (int)BuiltInCategory.OST_LightingFixtures
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_NurseCallDevices
                || iIndex == (int)BuiltInCategory.OST_SecurityDevices
                || iIndex == (int)BuiltInCategory.OST_TelephoneDevices
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// True for a pipe and duct set that is wider than the fifth branch of GetFamilyCateIndex
        /// and getPipeFilterList: it also accepts the curve, flex, conduit and system categories
        /// and one raw id.
        /// </summary>
        public static bool bPipeFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                || iIndex == (int)BuiltInCategory.OST_PipeAccessory
                || iIndex == (int)BuiltInCategory.OST_PipeFitting
                || iIndex == (int)BuiltInCategory.OST_PlumbingFixtures
                || iIndex == (int)BuiltInCategory.OST_Sprinklers
                || iIndex == (int)BuiltInCategory.OST_DuctSystem
                || iIndex == (int)BuiltInCategory.OST_PipeCurves
                || iIndex == -2008163
                || iIndex == (int)BuiltInCategory.OST_FlexDuctCurves
                || iIndex == (int)BuiltInCategory.OST_FlexPipeCurves
                || iIndex == (int)BuiltInCategory.OST_Conduit
                || iIndex == (int)BuiltInCategory.OST_DuctCurves)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Decides whether the category named sFamCataName is an annotation category by finding a
        /// matching element in FamilysList. iFlag 0 matches against Family elements, iFlag 1
        /// against element types that are not families, and any other flag returns false. The two
        /// local lists are built but never filled.
        /// </summary>
        public static bool bAnnotationFamily(List<Element> FamilysList,int iFlag, string sFamCataName)
        {
            System.Collections.Generic.List<string> m_FamilyCategoryNameList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> m_FamilyCategoryNameListflag = new System.Collections.Generic.List<string>();
            ElementType elementType = null;
            // Flag 0: a Family supplies its FamilyCategory name, while an ElementType that is not
            // a Family is skipped with continue.
            if (iFlag == 0)
            {
                string sFamilyCateName = "";

                for (int i = 0; i < FamilysList.Count; i++)
                {
                    Autodesk.Revit.DB.Family elementFamily = FamilysList[i] as Autodesk.Revit.DB.Family;
                    ElementType elementType1 = FamilysList[i] as ElementType;
                    if (elementFamily != null)
                    {
                        sFamilyCateName = elementFamily.FamilyCategory.Name;
                        string elementName = elementFamily.Name;
                    }
                    else if (elementFamily == null && elementType1 != null)
                    {
                        continue;
                    }

                    // Returns on the first Family whose category name equals the argument and
                    // whose category type is Annotation. A same-named non-annotation family does
                    // not stop the loop, so a later match can still return true.
                    if (sFamCataName == sFamilyCateName && elementFamily.FamilyCategory.CategoryType == CategoryType.Annotation)
                    {
                        return true;
                    }
                }
            }
            else if (iFlag == 1)
            {
                string sFamilyCateName = "";
                // Flag 1: only the first element type whose category name matches is kept (break),
                // and the annotation check runs once on that type after the loop.
                for (int i = 0; i < FamilysList.Count; ++i)
                {
                    Autodesk.Revit.DB.Family elementFamily = FamilysList[i] as Autodesk.Revit.DB.Family;
                    ElementType elementType1 = FamilysList[i] as ElementType;
                    if (elementFamily == null)
                    {
                        if (elementFamily == null && elementType1 != null)
                        {
                            sFamilyCateName = elementType1.Category.Name;
                            string elementName = Util.getFamilyName(elementType1);
                        }
                        if (sFamCataName == sFamilyCateName)
                        {
                            elementType = elementType1;
                            break;
                        }
                    }

                }
                // With no match elementType stays null and the method falls through to false; a
                // matching type in a model category also gives false.
                if (elementType != null && elementType.Category.CategoryType == CategoryType.Annotation)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Despite the name, this tests the same seven ids as the fifth branch of
        /// GetFamilyCateIndex and getPipeFilterList, not any annotation category.
        /// </summary>
        public static bool bAnnotationFamily(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                || iIndex == (int)BuiltInCategory.OST_PipeAccessory
                || iIndex == (int)BuiltInCategory.OST_PipeFitting
                || iIndex == (int)BuiltInCategory.OST_PlumbingFixtures
                || iIndex == (int)BuiltInCategory.OST_Sprinklers)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps a category id to a group number from 1 to 6 by testing the sets in order and
        /// returning at the first hit. Because the sets overlap, the earliest branch wins:
        /// OST_Walls and OST_GenericModel give 1, OST_DuctTerminal gives 3, OST_CableTray gives 4,
        /// OST_Sprinklers gives 5, and an id in no set gives 6.
        /// </summary>
        public static int GetFamilyCateIndex(int iIndex)
        {
            if (iIndex == (int)BuiltInCategory.OST_Casework
                || iIndex == (int)BuiltInCategory.OST_Ceilings
                || iIndex == (int)BuiltInCategory.OST_Columns
                || iIndex == (int)BuiltInCategory.OST_Doors
                || iIndex == (int)BuiltInCategory.OST_ElectricalEquipment
                || iIndex == (int)BuiltInCategory.OST_ElectricalFixtures
                || iIndex == (int)BuiltInCategory.OST_Entourage
                || iIndex == (int)BuiltInCategory.OST_Floors
                || iIndex == (int)BuiltInCategory.OST_Furniture
                || iIndex == (int)BuiltInCategory.OST_FurnitureSystems
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_LightingFixtures
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                || iIndex == (int)BuiltInCategory.OST_Parking
                || iIndex == (int)BuiltInCategory.OST_Planting
                || iIndex == (int)BuiltInCategory.OST_PlumbingFixtures
                || iIndex == -2000175
                || iIndex == -2000948
                || iIndex == -2000949
                || iIndex == (int)BuiltInCategory.OST_Roofs
                || iIndex == (int)BuiltInCategory.OST_Site
                || iIndex == (int)BuiltInCategory.OST_SpecialityEquipment
                || iIndex == (int)BuiltInCategory.OST_StructuralColumns
                || iIndex == (int)BuiltInCategory.OST_StructuralFoundation
                || iIndex == (int)BuiltInCategory.OST_StructuralFraming
                || iIndex == (int)BuiltInCategory.OST_Topography
                || iIndex == (int)BuiltInCategory.OST_Walls
                || iIndex == (int)BuiltInCategory.OST_Windows)
            {
                // 1: architectural set, identical to bArchiFamily.
                return 1;
            }
            else if (iIndex == (int)BuiltInCategory.OST_Columns
                || iIndex == (int)BuiltInCategory.OST_Floors
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_Roofs
                || iIndex == (int)BuiltInCategory.OST_StructuralColumns
                || iIndex == -2009030
                || iIndex == (int)BuiltInCategory.OST_StructuralFoundation
                || iIndex == (int)BuiltInCategory.OST_StructuralFraming
                || iIndex == (int)BuiltInCategory.OST_Walls
                || iIndex == -2001354)
            {
                // 2: structural set as in bStruFamily; only ids not already in the architectural
                // set, such as the two raw negative ids, can reach this return.
                return 2;
            }
            else if (iIndex == (int)BuiltInCategory.OST_DuctTerminal
                || iIndex == (int)BuiltInCategory.OST_DuctAccessory
                || iIndex == (int)BuiltInCategory.OST_DuctFitting
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment)
            {
                // 3: mechanical set; of its ids only the duct terminal, accessory and fitting
                // categories get past the first branch.
                return 3;
            }
            else if (iIndex == (int)BuiltInCategory.OST_CableTray
                || iIndex == (int)BuiltInCategory.OST_CommunicationDevices
                || iIndex == (int)BuiltInCategory.OST_ConduitFitting
                || iIndex == (int)BuiltInCategory.OST_DataDevices
                || iIndex == (int)BuiltInCategory.OST_ElectricalEquipment
                || iIndex == (int)BuiltInCategory.OST_ElectricalFixtures
                || iIndex == (int)BuiltInCategory.OST_FireAlarmDevices
                || iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_LightingDevices
                || iIndex == (int)BuiltInCategory.OST_LightingFixtures
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_NurseCallDevices
                || iIndex == (int)BuiltInCategory.OST_SecurityDevices
                || iIndex == (int)BuiltInCategory.OST_TelephoneDevices)
            {
                // 4: electrical set; categories such as cable tray and the device categories
                // arrive here, while electrical equipment and fixtures were already taken by
                // branch 1.
                return 4;
            }
            else if (iIndex == (int)BuiltInCategory.OST_GenericModel
                || iIndex == (int)BuiltInCategory.OST_Mass
                || iIndex == (int)BuiltInCategory.OST_MechanicalEquipment
                || iIndex == (int)BuiltInCategory.OST_PipeAccessory
                || iIndex == (int)BuiltInCategory.OST_PipeFitting
                || iIndex == (int)BuiltInCategory.OST_PlumbingFixtures
                || iIndex == (int)BuiltInCategory.OST_Sprinklers)
            {
                // 5: same seven ids as bAnnotationFamily(int) and getPipeFilterList; only pipe
                // accessory, pipe fitting and sprinklers are new at this point.
                return 5;
            }
            // 6: fallback for any id in none of the sets, including zero and unknown values.
            return 6;
        }
       /// <summary>
       /// Clears all three output lists and then refills them according to iFlag: 0 calls
       /// FindSystemFamilyType, 1 calls it and then collects element types from a fixed list of
       /// categories. Any other flag leaves the lists empty.
       /// </summary>
       public static void FindFamilyTypes(Document Doc, 
            System.Collections.Generic.List<string> m_FamilyCategoryNameList,
            System.Collections.Generic.List<int> m_FamilyCategoryNameListflag,
            System.Collections.Generic.List<Element> m_FamilysList, int iFlag)
      {

          m_FamilyCategoryNameList.Clear();
          m_FamilyCategoryNameListflag.Clear();
          m_FamilysList.Clear();
          if (iFlag == 0)
          {     // 查找专用族
              FindSystemFamilyType(Doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList);
          }
          else if (iFlag == 1)
          {     //查找系统族 和 专用族
              FindSystemFamilyType(Doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList);
              // Category filters for the flag-1 scan; the raw negative ids are cast to
              // BuiltInCategory as they stand. The list is combined with OR in
              // FindSystemElementTypeByFilter, so an element type in any one of these categories
              // is collected.
              IList<ElementFilter> listFilter = new List<ElementFilter>();
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Walls));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2001327)));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000081)));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Ceilings));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Roofs));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Doors));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000322)));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000175)));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000947)));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Floors));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Stairs));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_CableTray));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Windows));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PipingSystem));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000350)));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_FlexPipeCurves));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_FlexDuctCurves));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctSystem));
              listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000090)));
              listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Ramps));
              // Appends after what FindSystemFamilyType added, so each category name from this
              // pass gets flag 1 unless the name is already in the list.
              FindSystemElementTypeByFilter(Doc, m_FamilyCategoryNameList, m_FamilyCategoryNameListflag, m_FamilysList, listFilter);
          }
          
      }
       public static void FindSystemFamilyType(Document Doc,
            System.Collections.Generic.List<string> m_FamilyCategoryNameList,     //类别名称的链表
            System.Collections.Generic.List<int> m_FamilyCategoryNameListflag,   //类别名称的标志
            System.Collections.Generic.List<Element> m_FamilysList)
      {
      }
      /// <summary>
      /// Collects every ElementType that passes the OR of the given filters and has a category,
      /// appending to the lists without clearing them. Category names are added once each, with
      /// flag 1, so the names list and the flags list grow together and stay the same length.
      /// </summary>
      public static void FindSystemElementTypeByFilter(Document Doc,
            System.Collections.Generic.List<string> m_FamilyCategoryNameList,     //类别名称的链表
            System.Collections.Generic.List<int> m_FamilyCategoryNameListflag,   //类别名称的标志
            System.Collections.Generic.List<Element> m_FamilysList,
            IList<ElementFilter> listFilter)
      {
          // LogicalOrFilter accepts an element that passes any one of the category filters in
          // listFilter.
          LogicalOrFilter filter = new LogicalOrFilter(
              listFilter);
          FilteredElementCollector elementCollector = new FilteredElementCollector(Doc);
          // WherePasses and OfClass narrow the same collector in place, so the iterator only sees
          // element types in the chosen categories.
          elementCollector.WherePasses(filter).OfClass(typeof(ElementType));
          FilteredElementIterator elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              ElementType e = elementIterator.Current as ElementType;
              if (null != e)
              {
                  // Ignore those element whose category isn't defined.
                  Category c = e.Category;
                  if (null != c)
                  {
                      // Every qualifying type is added, so one category can contribute many
                      // elements while its name appears only once.
                      m_FamilysList.Add(e);
                     
                      // Linear dedupe through bExistInList; the flag is appended only with a new
                      // name, which keeps index i of both lists describing the same category.
                      if (!bExistInList(m_FamilyCategoryNameList, c.Name))
                      {
                          m_FamilyCategoryNameList.Add(c.Name);
                          m_FamilyCategoryNameListflag.Add(1);
                      }
                  }
              }
          }

      }

      /// <summary>
      /// Same as FindSystemElementTypeByFilter with no category filter: every ElementType with a
      /// category in the document is appended. The lists are not cleared, so calling it after
      /// another collector adds to the earlier results.
      /// </summary>
      public static void GetAllSystemElementType(Document Doc,
            System.Collections.Generic.List<string> m_FamilyCategoryNameList,     //类别名称的链表
            System.Collections.Generic.List<int> m_FamilyCategoryNameListflag,   //类别名称的标志
            System.Collections.Generic.List<Element> m_FamilysList)
      {
          FilteredElementCollector elementCollector
            = new FilteredElementCollector(Doc);
          elementCollector.OfClass(typeof(ElementType));
          FilteredElementIterator elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              ElementType e = elementIterator.Current as ElementType;
              if (null != e)
              {
                  // Ignore those element whose category isn't defined.
                  Category c = e.Category;
                  if (null != c)
                  {
                      
                      m_FamilysList.Add(e);

                      if (!bExistInList(m_FamilyCategoryNameList, c.Name))
                      {
                          m_FamilyCategoryNameList.Add(c.Name);
                          m_FamilyCategoryNameListflag.Add(1);
                      }
                  }
              }
          }

      }
      /// <summary>
      /// Rebuilds the three lists from a text search. Pass one adds each Family whose type names,
      /// own name or category name contain searchStr; pass two adds each ElementType whose own
      /// name, family name or category name contain it. String.Contains is case-sensitive, an empty
      /// searchStr matches every element, and a null one makes Contains throw.
      /// </summary>
      public static void SearchInAllSystemType(Document Doc,
            System.Collections.Generic.List<string> m_FamilyCategoryNameList,     //类别名称的链表
            System.Collections.Generic.List<int> m_FamilyCategoryNameListflag,   //类别名称的标志
            System.Collections.Generic.List<Element> m_FamilysList, string searchStr)
      {
          // Cleared first, so the lists hold only this search's results.
          m_FamilyCategoryNameList.Clear();
          m_FamilyCategoryNameListflag.Clear();
          m_FamilysList.Clear();
          // Pass one walks Family elements; their categories are recorded with flag 0.
          FilteredElementCollector elementCollector
            = new FilteredElementCollector(Doc).OfClass(typeof(Autodesk.Revit.DB.Family));
          FilteredElementIterator elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              Autodesk.Revit.DB.Family e = elementIterator.Current as Autodesk.Revit.DB.Family;
              if (null != e)
              {
                  bool iFindInSym = bFindInFamilySymbol(e, searchStr);
                  bool iFindInFamily = bFindInFamily(e, searchStr);
                  bool iFindInFamilyCategory = bFindInCateGory(e, searchStr);
                  // All three tests are evaluated before the OR, so the family's symbols are
                  // loaded even when its name alone would already match.
                  if (iFindInSym || iFindInFamily || iFindInFamilyCategory)
                  {
                      if (e != null)
                      {
                          m_FamilysList.Add(e);
                          bool bHave = true;
                          // A category first seen in this pass gets flag 0; bHave is always true,
                          // so only the dedupe test decides.
                          if (!bExistInList(m_FamilyCategoryNameList, e.FamilyCategory.Name))
                              if (bHave)
                          {
                              m_FamilyCategoryNameList.Add(e.FamilyCategory.Name);
                              m_FamilyCategoryNameListflag.Add(0);
                          }
                      }
                  }
              }
          }
          // Pass two reuses the variables for ElementType elements; a name already added in pass
          // one keeps its flag 0 even when element types of that category match later.
          elementCollector
            = new FilteredElementCollector(Doc).OfClass(typeof(ElementType));
          elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              ElementType e = elementIterator.Current as ElementType;
              if (null != e)
              {
                  // Ignore those element whose category isn't defined.
                  Category c = e.Category;
                  if (null != c)
                  {
                      bool iFindInET = bFindInET(e, searchStr);
                      bool iFindInETFamily = bFindInETFamily(e, searchStr);
                      bool iFindInETFamilyCategory = bFindInETFamilyCategory(e, searchStr);
                      // A FamilySymbol is also an ElementType, so a family and one of its types
                      // can both end up in m_FamilysList.
                      if (iFindInET || iFindInETFamily || iFindInETFamilyCategory)
                      {
                          m_FamilysList.Add(e);
                          if (!bExistInList(m_FamilyCategoryNameList, c.Name))
                          {
                              m_FamilyCategoryNameList.Add(c.Name);
                              m_FamilyCategoryNameListflag.Add(1);
                          }
                      }
                  }
              }
          }

      }

      /// <summary>
      /// True when any type of the family has a name containing searchStr; it gathers the types
      /// through getFamilySymList and ignores that method's return value.
      /// </summary>
      private static bool bFindInFamilySymbol(Autodesk.Revit.DB.Family f, string searchStr)
      {
         if (f == null)
          {
              return false;
          }
          List<FamilySymbol> famSymList = new List<FamilySymbol>();
          Util.getFamilySymList(f, famSymList);
          foreach (FamilySymbol e in famSymList)
          {
              if (e.Name.Contains(searchStr))
                  return true;
          }

          return false;
      }
      /// <summary>
      /// True when the family's own name contains searchStr; a null family gives false.
      /// </summary>
      private static bool bFindInFamily(Autodesk.Revit.DB.Family f, string searchStr)
      {
          if (f == null)
          {
              return false;
          }
          if (f.Name.Contains(searchStr))
              return true;
          return false;
      }
      /// <summary>
      /// True when the family's category name contains searchStr; this reads FamilyCategory without
      /// a null check.
      /// </summary>
      private static bool bFindInCateGory(Autodesk.Revit.DB.Family f, string searchStr)
      {
          if (f == null)
          {
              return false;
          }
          if (f.FamilyCategory.Name.Contains(searchStr))
              return true;
          return false;
      }
      /// <summary>
      /// True when the element type's own name contains searchStr.
      /// </summary>
      private static bool bFindInET(ElementType e, string searchStr)
      {
          if (e == null)
          {
              return false;
          }
          if (e.Name.Contains(searchStr))
              return true;
          return false;
      }
      /// <summary>
      /// Matches on the family name from getFamilyName, which for a FamilySymbol is its Family's
      /// name and for other types is ElementType.FamilyName.
      /// </summary>
      private static bool bFindInETFamily(ElementType e, string searchStr)
      {
          if (e == null)
          {
              return false;
          }
          string famName = Util.getFamilyName(e);
          if (famName.Contains(searchStr))
              return true;
          return false;
      }

      /// <summary>
      /// Matches on the type's category name; the caller in SearchInAllSystemType has already
      /// skipped types without a category.
      /// </summary>
      private static bool bFindInETFamilyCategory(ElementType e, string searchStr)
      {
          if (e == null)
          {
              return false;
          }
          if (e.Category.Name.Contains(searchStr))
              return true;
          return false;
      }
      /// <summary>
      /// Linear membership test used to dedupe category names; == on strings compares by value and
      /// is case-sensitive, so names differing only in case both get added.
      /// </summary>
      public static bool bExistInList(System.Collections.Generic.List<string> List, string s)
      {
          // Count and ElementAt are evaluated each pass; on a List they resolve to Count and the
          // indexer, so the scan stays O(n).
          for (int u = 0; u < System.Linq.Enumerable.Count(List); u++)
          {
              if (System.Linq.Enumerable.ElementAt(List, u) == s)
              {
                  return true;
              }
          }
          return false;
      }
      /// <summary>
      /// Integer overload of the same linear scan; true on the first equal value, false for an
      /// empty list.
      /// </summary>
      public static bool bExistInList(System.Collections.Generic.List<int> List, int s)
      {
          for (int u = 0; u < System.Linq.Enumerable.Count(List); u++)
          {
              if (System.Linq.Enumerable.ElementAt(List, u) == s)
              {
                  return true;
              }
          }
          return false;
      }

      /// <summary>
      /// Returns the first element type, in collector order, whose family name equals sFamilyName,
      /// and sets elementTY to it; elementTY is null and the result false when there is no match.
      /// Types without a category are skipped.
      /// </summary>
      public static bool FindElementTypeByFamilyName(Document Doc, string sFamilyName, out ElementType elementTY)
      {
          elementTY = null;
          FilteredElementCollector elementCollector
            = new FilteredElementCollector(Doc).OfClass(typeof(ElementType));
          FilteredElementIterator elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              ElementType e = elementIterator.Current as ElementType;
              if (null != e)
              {
                  Category c = e.Category;
                  if (null != c)
                  {
                      string strFamilyName = Util.getFamilyName(e);
                     
                      // CompareTo is culture-sensitive and 0 means equal under the current
                      // culture; a null sFamilyName never compares equal to a non-null name.
                      if (strFamilyName.CompareTo(sFamilyName) == 0)
                      {
                          elementTY = e;
                         return true;
                      }
                  }
              }
          }
          return false;
      }
      /// <summary>
      /// Appends the structural category filters, the same set bStruFamily tests, to listFilter
      /// without clearing it, so calling two of these builders gives the union when combined with
      /// OR.
      /// </summary>
      public static void getStruFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Columns));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Floors));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericModel));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Roofs));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2009030)));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Walls));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2001354)));
          
      }
      /// <summary>
      /// Appends one filter for each id that bArchiFamily accepts, in the same order.
      /// </summary>
      public static void getArchiFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Casework));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Ceilings));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Columns));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Doors));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_ElectricalEquipment));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_ElectricalFixtures));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Entourage));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Floors));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Furniture));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_FurnitureSystems));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericModel));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_LightingFixtures));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Parking));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Planting));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PlumbingFixtures));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000175)));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000948)));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2000949)));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Roofs));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Site));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_SpecialityEquipment));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Topography));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Walls));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Windows));

      }

      /// <summary>
      /// Appends the six mechanical filters, the set bMechaFamily tests.
      /// </summary>
      public static void getMechanicalFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctTerminal));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctAccessory));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DuctFitting));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericModel));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment));

      }

      /// <summary>
      /// Appends the fourteen electrical filters, matching bElectFamily.
      /// </summary>
      public static void getElectricFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_CableTray));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_CommunicationDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_ConduitFitting));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_DataDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_ElectricalEquipment));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_ElectricalFixtures));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_FireAlarmDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericModel));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_LightingDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_LightingFixtures));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_NurseCallDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_SecurityDevices));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_TelephoneDevices));
          
      }

      /// <summary>
      /// Appends the seven ids that bAnnotationFamily(int) and branch 5 of GetFamilyCateIndex use,
      /// not the wider set in bPipeFamily.
      /// </summary>
      public static void getPipeFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericModel));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PipeAccessory));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PipeFitting));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_PlumbingFixtures));
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_Sprinklers));
      }

      /// <summary>
      /// Appends generic annotations plus one raw category id, cast as it stands.
      /// </summary>
      public static void getOtherFilterList(ref IList<ElementFilter> listFilter)
      {
          listFilter.Add(new ElementCategoryFilter(BuiltInCategory.OST_GenericAnnotation));
          listFilter.Add(new ElementCategoryFilter((BuiltInCategory)(-2006090)));
          
      }
      /// <summary>
      /// Returns "" for null. A FamilySymbol gives the name of its owning Family; other element
      /// types give ElementType.FamilyName.
      /// </summary>
      public static string getFamilyName(ElementType e)
      {
          if (e == null)
          {
              return "";
          }
          // The cast picks the branch: loadable family types are FamilySymbols, while other types
          // fall to the else branch.
          FamilySymbol fs = e as FamilySymbol;

          if (fs != null)
          {
              return fs.Family.Name;
          }
          else
          {
              return e.FamilyName;
          }
    }
      /// <summary>
      /// Overload for FamilySymbol: any non-null argument takes the first branch and returns
      /// Family.Name; null returns "".
      /// </summary>
      public static string getFamilyName(FamilySymbol e)
      {
          if (e == null)
          {
              return "";
          }
          FamilySymbol fs = e as FamilySymbol;

          if (fs != null)
          {
              return fs.Family.Name;
          }
          else
          {
              return e.FamilyName;
          }

      }
      /// <summary>
      /// Reads the family name from the type's SYMBOL_FAMILY_NAME_PARAM parameter, returning ""
      /// when the parameter is missing or not stored as a string.
      /// </summary>
      private static string getFamilyNameRevit(ElementType elementType)
      {
          Parameter familyNameParameter = elementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM);
          string tmpStr = "";
          // The storage check comes before AsString so that a parameter of another storage type
          // yields "" instead of its value.
          if (null != familyNameParameter
            && StorageType.String == familyNameParameter.StorageType)
          {
              tmpStr = familyNameParameter.AsString();
          }
          return tmpStr;
      }
      /// <summary>
      /// Appends each type of the family to listFamilySym, skipping ids that do not resolve to a
      /// FamilySymbol. The list is not cleared, and callers read the filled list rather than the
      /// bool.
      /// </summary>
      public static bool getFamilySymList(Autodesk.Revit.DB.Family f, List<FamilySymbol> listFamilySym)
      {
          if (f == null)
          {
              return false;
          }
          // A family with no types returns before the loop and adds nothing.
          ISet<ElementId> famTypeIds = f.GetFamilySymbolIds();
          if (famTypeIds.Count == 0)
          {

              return false;
          }

          // Ids come from a set, so the order in which types are appended is not guaranteed.
          foreach (ElementId id in famTypeIds)
          {
              FamilySymbol fs = f.Document.GetElement(id) as FamilySymbol;
              if (fs != null)
              {
                    listFamilySym.Add(fs);
              }
          }
          return false;
      }
      /// <summary>
      /// Builds a property collection from the parameters of one type of the family. For each
      /// parameter it enqueues five strings in a fixed order (name, value text, "Font", parameter
      /// group, a fixed description) and adds one HwdxPropGridEx built from the same values.
      /// familySym receives that type's name.
      /// </summary>
      public static HwdxProps GetFamilyParam(Autodesk.Revit.DB.Family fs, ref List<Object> familySym, ref Queue<string> propList)
      {
          Autodesk.Revit.DB.Document doc = fs.Document;
          HwdxProps props = new HwdxProps();

          List<Autodesk.Revit.DB.FamilySymbol> famSymList = new List<Autodesk.Revit.DB.FamilySymbol>();
          Util.getFamilySymList(fs, famSymList);
          // Only the first type is used because of the break at the end of the loop body; a family
          // with no types gives an empty props and leaves both ref lists unchanged.
          foreach (Autodesk.Revit.DB.FamilySymbol elemType in famSymList)
          {
              Autodesk.Revit.DB.ParameterSet FsPs = elemType.Parameters;
              foreach (Autodesk.Revit.DB.Parameter param in FsPs)
              {
                  // Readers of propList must dequeue in groups of five per parameter to stay
                  // aligned, e.g. ten entries mean two parameters.
                  propList.Enqueue(param.Definition.Name);
                  propList.Enqueue(Util.GetParamVal(doc, param));
                  propList.Enqueue("Font");
                  propList.Enqueue(param.Definition.ParameterGroup.ToString());
                  propList.Enqueue("字体。");
                  HwdxPropGridEx pg = new HwdxPropGridEx(param.Definition.Name, Util.GetParamVal(doc, param), "Font", param.Definition.ParameterGroup.ToString(), "字体。");
                  props.Add(pg);

              }

              string FsName = elemType.Name;
              familySym.Add(FsName);
              // Stops after the first type.
              break;
          }

          return props;
      }

      /// <summary>
      /// Same search as FindElementTypeByFamilyName: first element type with a category whose
      /// family name compares equal, or false with elementTY null.
      /// </summary>
      public static bool FindFamilyByName(Document Doc, string sFamilyName, out ElementType elementTY)
      {
          elementTY = null;
          FilteredElementCollector elementCollector
            = new FilteredElementCollector(Doc).OfClass(typeof(ElementType));
          FilteredElementIterator elementIterator = elementCollector.GetElementIterator();
          while (elementIterator.MoveNext())
          {
              ElementType e = elementIterator.Current as ElementType;
              if (null != e)
              {
                  // Ignore those element whose category isn't defined.
                  Category c = e.Category;
                  if (null != c)
                  {
                      string strFamilyName = Util.getFamilyName(e);

                      if (strFamilyName.CompareTo(sFamilyName) == 0)
                      {
                          elementTY = e;
                          return true;
                      }
                  }
              }
          }
          return false;
      }
      /// <summary>
      /// Turns a parameter value into display text according to its storage type. Doubles use
      /// AsValueString (formatted with units); element ids give the referenced element's name;
      /// Yes/No integers give "True" or "False"; other integers give the number; strings give "" in
      /// place of null; any other storage type gives "Unexposed parameter".
      /// </summary>
      public static string GetParamVal(Document doc, Autodesk.Revit.DB.Parameter p)
      {
          string val = "";
          switch (p.StorageType)
          {
              case Autodesk.Revit.DB.StorageType.Double:
                  {
                      val = p.AsValueString();
                      break;
                  }
              case Autodesk.Revit.DB.StorageType.ElementId:
                  {
                      Autodesk.Revit.DB.ElementId eid = p.AsElementId();
                      // Non-negative ids are looked up by name; a negative id is printed as its
                      // number, e.g. an id of -1 gives "-1".
                      if (eid.IntegerValue >= 0)
                      {
                          val = doc.GetElement(eid).Name;
                      }
                      else
                      {
                          val = eid.IntegerValue.ToString();
                      }
                      break;
                  }
              case Autodesk.Revit.DB.StorageType.Integer:
                  {
                      // Yes/No values are stored as integers: 0 gives "False", and any other
                      // value, e.g. 1, gives "True".
                      if (ParameterType.YesNo == p.Definition.ParameterType)
                      {
                          if (p.AsInteger() == 0)
                          {
                              val = "False";
                          }
                          else
                          {
                              val = "True";
                          }
                      }
                      else
                      {
                          val = p.AsInteger().ToString();
                      }
                      break;
                  }
              case Autodesk.Revit.DB.StorageType.String:
                  {
                      // A string parameter with no value returns null from AsString; it is turned
                      // into "" so callers always get a string.
                      val = p.AsString();
                      if (val == null)
                          val = "";
                      break;
                  }
              default:
                  val = "Unexposed parameter";
                  break;
          }
          return val;
      }
      /// <summary>
      /// Returns the document of the application's active UI view, which can differ from the one
      /// passed in; the argument is only used for its Application and for the null check.
      /// </summary>
      public static Document GetActiveDocument(Document doc)
      {
          if (doc == null)
          {
              return null;
          }
          UIApplication app = new UIApplication(doc.Application);

          UIDocument activeDoc = app.ActiveUIDocument;
          // The assignment only changes the local parameter; the caller gets the active document
          // through the return value.
          return doc = activeDoc.Document;

      }

     
      /// <summary>
      /// 读INI文件
      /// </summary>
      /// <param name="Section"></param>
      /// <param name="Key"></param>
      /// <param name="NoText"></param>
      /// <param name="iniFilePath"></param>
      /// <returns></returns>
      public static string ReadIniData(string Section, string Key, string NoText, string iniFilePath)
      {
          // A missing file returns String.Empty, not NoText; NoText only applies when the file
          // exists but lacks the section or key.
          if (File.Exists(iniFilePath))
          {
              // Values longer than the 1024-character buffer come back truncated.
              StringBuilder temp = new StringBuilder(1024);
              GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
              return temp.ToString();
          }
          else
          {
              return String.Empty;
          }
      }

      /// <summary>
      /// 写INI文件
      /// </summary>
      /// <param name="Section"></param>
      /// <param name="Key"></param>
      /// <param name="Value"></param>
      /// <param name="iniFilePath"></param>
      /// <returns></returns>
      public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
      {
          // Creates the parent folder before the first write; Directory.CreateDirectory is a no-op
          // when the folder already exists.
          if (!File.Exists(iniFilePath))
          {
                 
                  // Everything before the last backslash is taken as the folder, so the path must
                  // contain a backslash; otherwise LastIndexOf returns -1 and Substring throws.
                  string dir = iniFilePath.Substring(0, iniFilePath.LastIndexOf('\\'));  //path 包含文件名的路径
                  
                  Directory.CreateDirectory(dir);
          }
          // Zero from the Win32 call means failure and maps to false; any other value maps to
          // true.
          long OpStation = WritePrivateProfileString(Section, Key, Value, iniFilePath);

          if (OpStation == 0)
          {
              return false;
          }
          else
          {
              return true;
          }
      }
      /// <summary>
      /// Saves famDoc under the family's name in the given folder and returns the full path, or ""
      /// when fam is null. fam only supplies the name; famDoc is what gets written.
      /// </summary>
      public static string saveFamilyToDisk(Document famDoc, Autodesk.Revit.DB.Family fam, string path)
      {
          if (fam == null)
          {
              return "";
          }

          // path is concatenated without a separator, so it must end with one: path "out\" and a
          // family named "Door" give "out\Door.rfa".
          string fullName = path + fam.Name + ".rfa";
          try
          {
              
              SaveAsOptions opt = new SaveAsOptions();
              // An existing file with the same name is replaced instead of making SaveAs fail.
              opt.OverwriteExistingFile = true;
              // The flag is cleared only around SaveAs; a failed save sets it back in the catch.
              startApplication.m_iPropSave = false;
              famDoc.SaveAs(fullName, opt);
              startApplication.m_iPropSave = true;
              return fullName;

          }
          catch (Exception)
          {
              startApplication.m_iPropSave = true;
              // throw; rethrows the original exception with its stack trace after the flag is
              // restored.
              throw;

          }
      }

      /// <summary>
      /// Converts a GDI+ bitmap into a WPF BitmapImage by redrawing it pixel by pixel into a new
      /// bitmap, saving that as BMP into memory and loading the bytes into the image. The input
      /// bitmap is not modified or disposed.
      /// </summary>
      public static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
      {
          // The copy has the same size as the source; GetPixel and SetPixel run once per pixel, so
          // large images take time in proportion to width × height.
          System.Drawing.Bitmap bm = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height);

          for (int i = 0; i < bitmap.Width; i++)
          {
              for (int j = 0; j < bitmap.Height; j++)
              {
                  System.Drawing.Color c = bitmap.GetPixel(i, j);
                  // FromArgb with three values makes every pixel fully opaque, e.g. a transparent
                  // pixel (A 0, R 0, G 0, B 0) becomes opaque black.
                  System.Drawing.Color _c = System.Drawing.Color.FromArgb(c.R, c.G, c.B);
                  bm.SetPixel(i, j, _c);
              }
          }
          MemoryStream ms = new MemoryStream();

          // BMP keeps the RGB values exactly, so the copied colours reach the BitmapImage
          // unchanged.
          bm.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
          BitmapImage image = new BitmapImage();
          image.BeginInit();
          // The image reads from its own copy of the bytes, so disposing ms and bm afterwards
          // leaves the returned image usable.
          image.StreamSource = new MemoryStream(ms.ToArray());
          image.EndInit();
          // The temporary bitmap and stream are released before returning; the caller owns only
          // the returned image.
          bm.Dispose();
          ms.Dispose();
          return image;
      }
   }
}
