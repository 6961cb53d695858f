using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;

// The stand-in keeps the running application in a static, and the dialogs keep their settings in one file.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoDex.Tests
{
    /// <summary>
    /// A small project on the Revit API stand-in: millimetres, levels 1F, 2F, 3F at 0, 3000, 6000 mm with a
    /// floor plan each (1F active), a floor-plan and a 3D view type.
    /// </summary>
    internal class TestModel
    {
        static TestModel()
        {
            // The dialogs' settings go to a folder of the tests' own, not the user's.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "MelvoDex.Tests.config"));
        }

        public readonly Application App = new Application();
        public readonly Document Doc;
        public ViewFamilyType PlanType, View3DType;
        public readonly Level[] Levels = new Level[3];
        public readonly ViewPlan[] Plans = new ViewPlan[3];

        public TestModel()
        {
            Doc = App.NewProjectDocument("测试项目");
            Run(() =>
            {
                Units units = Doc.GetUnits();
                units.SetFormatOptions(UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_MILLIMETERS));
                Doc.SetUnits(units);
                PlanType = new ViewFamilyType(Doc, ViewFamily.FloorPlan, "楼层平面");
                View3DType = new ViewFamilyType(Doc, ViewFamily.ThreeDimensional, "三维视图");
                for (int i = 0; i < 3; i++)
                {
                    Levels[i] = Level.Create(Doc, Mm(3000 * i));
                    Levels[i].Name = (i + 1) + "F";
                    Plans[i] = ViewPlan.Create(Doc, PlanType.Id, Levels[i].Id);
                    Plans[i].DetailLevel = ViewDetailLevel.Medium;
                }
            });
            UiDoc.ActiveView = Plans[0];
        }

        public UIApplication UiApp => new UIApplication(App);
        public UIDocument UiDoc => UiApp.ActiveUIDocument;
        public ExternalCommandData CommandData => new ExternalCommandData(UiApp);

        public static double Mm(double millimetres) => millimetres / 304.8;
        public static XYZ Mm(double x, double y, double z) => new XYZ(Mm(x), Mm(y), Mm(z));

        public void Run(Action change) => Run(Doc, change);

        public static void Run(Document doc, Action change)
        {
            using (var transaction = new Transaction(doc, "test"))
            {
                transaction.Start();
                change();
                transaction.Commit();
            }
        }

        /// <summary>A model element with a box given in millimetres.</summary>
        public static Element AddBox(Document doc, BuiltInCategory category, double x1, double y1, double z1, double x2, double y2, double z2)
        {
            Element element = null;
            Run(doc, () =>
            {
                element = DirectShape.CreateElement(doc, new ElementId(category));
                element.SetBoundingBox(new BoundingBoxXYZ { Min = Mm(x1, y1, z1), Max = Mm(x2, y2, z2) });
            });
            return element;
        }

        /// <summary>Answers the next dialog of type T that opens, as a user would, once it shows.</summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                T form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                System.Windows.Forms.Application.Idle -= handler;
                answer(form);
            };
            System.Windows.Forms.Application.Idle += handler;
        }

        /// <summary>Runs act, answering each message box it shows with OK; gives their texts.</summary>
        public static List<string> Messages(Action act)
        {
            var texts = new List<string>();
            EventHandler idle = (sender, e) =>
            {
                foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>()
                    .Where(f => f.Visible && f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None).ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.OK;
                }
            };
            System.Windows.Forms.Application.Idle += idle;
            try { act(); }
            finally { System.Windows.Forms.Application.Idle -= idle; }
            return texts;
        }

        public static TControl Find<TControl>(Form form, string name) where TControl : Control => (TControl)form.Controls.Find(name, true).Single();

        public static void AssertBox(XYZ min, XYZ max, BoundingBoxXYZ box)
        {
            Xunit.Assert.True(min.IsAlmostEqualTo(box.Min, 1e-6), "min " + box.Min);
            Xunit.Assert.True(max.IsAlmostEqualTo(box.Max, 1e-6), "max " + box.Max);
        }
    }
}
