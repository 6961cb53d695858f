using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;

namespace MelvoDex
{
    /// <summary>
    /// An entry of the discipline drop-down.
    /// </summary>
    public class Frequency
    {
        public int ID { get; set; }
        public string Frequ { get; set; }
    }

    /// <summary>
    /// An entry of the type drop-down: Frequ is the type, Frequ2 the name shown.
    /// </summary>
    public class SymCombox
    {
        public int ID { get; set; }
        public ElementType Frequ { get; set; }
        public string Frequ2 { get; set; }
    }

    /// <summary>
    /// An image path and a name.
    /// </summary>
    public class MyData
    {
        public string ImageSource { get; set; }
        public string strName { get; set; }
    }

    /// <summary>
    /// An item of the project family list.
    /// </summary>
    public class MyData2
    {
        public BitmapSource ImageSource { get; set; }
        public string strName { get; set; }
        public int iWidth { get; set; }
        public ElementType familySym { get; set; }
        public string TipName { get; set; }
    }

    /// <summary>
    /// An item of the local library list.
    /// </summary>
    public class MyData3
    {
        public BitmapSource ImageSource { get; set; }
        public string FamilyName { get; set; }
        public int iWidth { get; set; }
        public string FamilyPath { get; set; }
        public string TipName { get; set; }
    }

    /// <summary>
    /// A row of the type parameter table: backColor is the colour of the value text.
    /// </summary>
    public class FymParaColumnSetting
    {
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
        public Parameter ParaElement { get; set; }
        public string backColor { get; set; }
    }
}
