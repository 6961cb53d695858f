/*
 * Keeps small XML settings files in the user's temp folder and reads or writes single values in
 * them, plus raw byte file I/O and thin wrappers over Revit's save calls. Each XML file has one
 * fixed root element whose direct children are named entries, each holding its values as
 * attributes. GetProjectConfigFile and GetTempDataFile return a path, first writing an empty file
 * with the right root if none exists. The readers and WriteTempData then load, search and save
 * that file on every call, with no state kept between calls.
 */
namespace MelvoDex.Utility
{
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Xml;

    public class IOUtil
    {
        public IOUtil()
        {
        }

        /// <summary>
        /// Writes, overwriting any existing file, a document with only a gb2312 XML declaration and
        /// an empty root element whose name matches what GetDataFromConfigFile selects.
        /// </summary>
        public static void CreateProjXmlFile(string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlNode node = document.CreateXmlDeclaration("1.0", "gb2312", null);
            document.AppendChild(node);
            XmlElement newChild = document.CreateElement("", "配置数据", "");
            document.AppendChild(newChild);
            document.Save(fileName);
        }

        /// <summary>
        /// Same as CreateProjXmlFile but with the root name used by the temp-data reader and
        /// writer.
        /// </summary>
        public static void CreateTempXmlFile(string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlNode node = document.CreateXmlDeclaration("1.0", "gb2312", null);
            document.AppendChild(node);
            XmlElement newChild = document.CreateElement("", "临时数据", "");
            document.AppendChild(newChild);
            document.Save(fileName);
        }

        /// <summary>
        /// Returns the named attribute of the first direct child of the root whose element name
        /// equals noodName. The result is an empty string when no child matches. It is also empty
        /// when the file cannot be loaded, the root is absent or the child lacks the attribute,
        /// since each of these throws inside the try and is caught.
        /// </summary>
        public static string GetDataFromConfigFile(string FileName, string noodName, string attributeName)
        {
            string str2;
            string str = "";
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(FileName);
                foreach (XmlNode node in document.SelectSingleNode("配置数据"))
                {
                    if (node.Name == noodName)
                    {
                        return (str2 = node.Attributes[attributeName].Value);
                    }
                }
                str2 = str;
            }
            catch
            {
                return str;
            }
            return str2;
        }

        /// <summary>
        /// Same lookup as GetDataFromConfigFile, against the temp-data root.
        /// </summary>
        public static string GetDataFromTempFile(string FileName, string noodName, string attributeName)
        {
            string str2;
            string str = "";
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(FileName);
                foreach (XmlNode node in document.SelectSingleNode("临时数据"))
                {
                    if (node.Name == noodName)
                    {
                        return (str2 = node.Attributes[attributeName].Value);
                    }
                }
                str2 = str;
            }
            catch
            {
                return str;
            }
            return str2;
        }

        /// <summary>
        /// The file name is the document title without its extension plus _axis.xml, so a document
        /// titled Tower.rvt maps to Tower_axis.xml in the temp folder.
        /// </summary>
        public static FileInfo GetProjectConfigFile(Autodesk.Revit.DB.Document doc)
        {
            string tempPath = Path.GetTempPath();
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(doc.Title);
            FileInfo info = new FileInfo(tempPath + @"\" + fileNameWithoutExtension + "_axis.xml");
            if (!info.Exists)
            {
                CreateProjXmlFile(info.FullName);
            }
            return info;
        }

        public static FileInfo GetTempDataFile()
        {
            FileInfo info = new FileInfo(Path.GetTempPath() + "Temp.xml");
            if (!info.Exists)
            {
                CreateTempXmlFile(info.FullName);
            }
            return info;
        }

        public static void MakeFilWritable(string file)
        {
            try
            {
                File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens with FileShare.ReadWrite so a file still open for writing elsewhere can be read.
        /// On any error the message is shown in a dialog and an empty array is returned.
        /// </summary>
        public static byte[] ReadFile(string fileName)
        {
            byte[] readByte;
            try
            {
                using (BinaryReader reader = new BinaryReader(new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)))
                {
                    reader.BaseStream.Seek(0L, SeekOrigin.Begin);
                    readByte = reader.ReadBytes((int) reader.BaseStream.Length);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                return new byte[0];
            }
            return readByte;
        }

        public static void Save(Autodesk.Revit.DB.Document doc)
        {
            doc.Save();
        }

        public static void Save(Autodesk.Revit.DB.Document doc, SaveOptions options)
        {
            doc.Save(options);
        }

        public static void SaveAs(Autodesk.Revit.DB.Document doc, string filePath)
        {
            doc.SaveAs(filePath);
        }

        public static void SaveAs(Autodesk.Revit.DB.Document doc, string filePath, SaveAsOptions options)
        {
            doc.SaveAs(filePath, options);
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file. Returns false instead of throwing on any
        /// failure, including a null array.
        /// </summary>
        public static bool WriteFile(byte[] pReadByte, string fileName)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, System.IO.FileMode.Create))
                {
                    stream.Write(pReadByte, 0, pReadByte.Length);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes values into the child named NodeName under the temp-data root. If that child is
        /// missing, it is first created with one empty attribute per name in ConfigStrs, then saved
        /// and reloaded. Values in ConfigDict are set only on attributes that already exist: a key
        /// with no matching attribute throws inside the inner try and is skipped. The file must
        /// already exist, for example through GetTempDataFile; any outer error is shown in a
        /// message box.
        /// </summary>
        public static void WriteTempData(string FileName, string NodeName, List<string> ConfigStrs, Dictionary<string, string> ConfigDict)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(FileName);
                XmlNode node = document.SelectSingleNode("临时数据");
                if (node == null)
                {
                    // A loaded file without the root is replaced by a fresh empty one before
                    // continuing.
                    CreateTempXmlFile(FileName);
                    document.Load(FileName);
                    node = document.SelectSingleNode("临时数据");
                }
                bool flag = false;
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Name == NodeName)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    XmlElement element = document.CreateElement(NodeName);
                    foreach (string str2 in ConfigStrs)
                    {
                        node.AppendChild(document.CreateTextNode(""));
                        element.SetAttribute(str2, "");
                    }
                    node.AppendChild(element);
                    document.AppendChild(node);
                    document.Save(FileName);
                    document.Load(FileName);
                    node = document.SelectSingleNode("临时数据");
                }
                foreach (XmlNode node2 in node)
                {
                    if (node2.Name == NodeName)
                    {
                        foreach (KeyValuePair<string, string> pair in ConfigDict)
                        {
                            try
                            {
                                node2.Attributes[pair.Key].Value = pair.Value;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                document.Save(FileName);
            }
            catch (Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message);
            }
        }
    }
}
