// The example: it plays Revit's part (with the Revit API stand-in, not Revit) and runs one of the add-in's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;
using System.Xml.Linq;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RevitHost
{
    /// <summary>
    /// Acts as the Revit host: builds a small model with a linked structural model, prints it, and
    /// applies the options as the active view, selection and queued picks. It then runs one command
    /// named in the add-in manifest and prints the 3D views' state afterwards.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Printed when the argument count does not fit.
        /// </summary>
        private const string Usage =
            "usage: RevitHost.exe COMMAND [--view NAME] [--select ID,ID] [--pick X1,Y1,X2,Y2] [--pick-elements ID,ID] [--pick-linked ID,ID] [--accept]\n" +
            "  COMMAND            the class name of a command in MelvoDex.addin\n" +
            "  --view NAME        activates that view first\n" +
            "  --select ID,ID     selects these elements first\n" +
            "  --pick X1,Y1,X2,Y2 the rectangle the user drags, in millimetres\n" +
            "  --pick-elements    the elements the user picks\n" +
            "  --pick-linked      the elements the user picks inside the linked model (ids in the linked document)\n" +
            "  --accept           presses OK in each dialog once it shows, for a run without a user";

        [STAThread]
        private static int Main(string[] args)
        {
            // args[0] is the command and every option except --accept takes one value, so a run
            // without --accept has an odd count. For example, "CmdPartial3DView --pick
            // 0,0,6000,4000" has 3 arguments. With --accept present, the parity check is skipped.
            if (args.Length == 0 || args.Length % 2 == 0 && !args.Contains("--accept"))
            {
                Console.WriteLine(Usage);
                // Exit codes: 2 for usage, 1 when the command throws, 0 otherwise.
                return 2;
            }
            var options = new Dictionary<string, string>();
            // --accept maps to an empty value and consumes nothing; any other argument takes the
            // next one as its value. A repeated option keeps its last value.
            for (int i = 1; i < args.Length; i++)
                options[args[i]] = args[i] == "--accept" ? "" : args[++i];

            var application = new Application();
            var uiApplication = new UIApplication(application);
            // Revit starts the manifest's application class first; under Mono its WPF pane can't load.
            var addInApplication = (IExternalApplication)CreateAddIn("Application", null);
            // A failed OnStartup is reported and the run carries on, so commands that don't need
            // the family pane still run.
            try
            {
                addInApplication.OnStartup(new UIControlledApplication(uiApplication));
            }
            catch (Exception e)
            {
                Console.WriteLine($"The application {addInApplication.GetType().FullName} did not start: {e.GetType().Name}: {e.Message}");
            }
            Document doc = application.NewProjectDocument("示例项目");
            // The link instance is kept for --pick-linked and for printing the linked model with
            // its offset.
            RevitLinkInstance link = BuildModel(application, doc);
            // BuildModel leaves the 1F floor plan active, so that is the view unless --view names
            // another.
            UIDocument uidoc = uiApplication.ActiveUIDocument;
            PrintModel(doc, link);

            if (options.TryGetValue("--view", out string viewName))
                uidoc.ActiveView = new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().First(v => v.Name == viewName);
            if (options.TryGetValue("--select", out string select))
                uidoc.Selection.SetElementIds(Ids(select).ToList());
            if (options.TryGetValue("--pick", out string pick))
            {
                // Coordinates are parsed culture-invariantly in millimetres and converted to
                // internal feet. For example, 6000 becomes about 19.685.
                double[] c = pick.Split(',').Select(s => Mm(double.Parse(s, CultureInfo.InvariantCulture))).ToArray();
                // The rectangle lies at the active view's level elevation, or at 0 when the view
                // has no level, such as a 3D view.
                double z = uidoc.ActiveView.GenLevel?.Elevation ?? 0;
                // Queued before the command runs, as the rectangle the user would drag.
                uidoc.Selection.QueuedBoxPicks.Enqueue(new PickedBox(new XYZ(c[0], c[1], z), new XYZ(c[2], c[3], z)));
            }
            if (options.TryGetValue("--pick-elements", out string picked))
                uidoc.Selection.QueuedObjectPicks.Enqueue(Ids(picked).Select(id => new Reference(doc.GetElement(id))).ToList());
            if (options.TryGetValue("--pick-linked", out string linked))
                uidoc.Selection.QueuedObjectPicks.Enqueue(Ids(linked).Select(id => new Reference(link.GetLinkDocument().GetElement(id)).CreateLinkReference(link)).ToList());
            if (options.ContainsKey("--accept"))
                System.Windows.Forms.Application.Idle += AcceptDialog;

            var command = (IExternalCommand)CreateAddIn("Command", args[0]);
            Console.WriteLine($"Running {command.GetType().FullName} in view {uidoc.ActiveView.Name}");
            string message = "";
            Result result;
            try
            {
                // The command gets an empty element set, and message is passed by ref so the
                // command can fill it.
                result = command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
            }
            catch (Exception e)
            {
                Console.WriteLine($"The command failed: {e.GetType().Name}: {e.Message}");
                return 1;
            }

            Console.WriteLine($"Result: {result}");
            Console.WriteLine($"Message: {message}");
            Console.WriteLine($"Active view: {uiApplication.ActiveUIDocument.ActiveView.Name}");
            // Prints each 3D view's section box, detail level, display style and hidden elements,
            // so the command's effect can be read from the output.
            foreach (View3D view in new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>())
            {
                BoundingBoxXYZ box = view.GetSectionBox();
                // The query is lazy and only runs inside string.Join below.
                var hidden = new FilteredElementCollector(doc).Where(e => e.IsHidden(view)).Select(e => e.Id);
                Console.WriteLine($"3D view {view.Name}: section box {(box == null ? "none" : Text(box))}, detail level {view.DetailLevel}, " +
                                  $"display style {view.DisplayStyle}, hidden [{string.Join(",", hidden)}]");
            }
            return 0;
        }

        /// <summary>Creates an add-in class the way Revit does: from the assembly and class that the manifest's entry of that type names (any name when null).</summary>
        private static object CreateAddIn(string type, string name)
        {
            // The manifest is read from the folder this executable runs from.
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // First throws when no entry matches. A name matches the full class name or its last
            // dotted part, so "CmdPartial3DView" matches "MelvoDex.Command.CmdPartial3DView". A
            // null name takes the first entry of that type.
            XElement addIn = XDocument.Load(Path.Combine(folder, "MelvoDex.addin")).Root.Elements("AddIn")
                .First(a => (string)a.Attribute("Type") == type && (name == null || (string)a.Element("FullClassName") == name || ((string)a.Element("FullClassName")).EndsWith("." + name)));
            // The manifest's assembly path is taken relative to the same folder.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
            // Assembly.CreateInstance returns null when the assembly has no class of that name.
            return assembly.CreateInstance((string)addIn.Element("FullClassName"));
        }

        /// <summary>Levels 1F, 2F and 3F with a floor plan each, a 3D view, a few elements, a section box and a linked model moved by a transform.</summary>
        private static RevitLinkInstance BuildModel(Application application, Document doc)
        {
            // The linked model is built and committed in its own document first, so it is complete
            // before the link instance refers to it.
            Document linkDoc = application.NewLinkedDocument("结构模型");
            using (var transaction = new Transaction(linkDoc, "建模"))
            {
                transaction.Start();
                // Corner coordinates are in millimetres; AddElement converts them.
                AddElement(linkDoc, BuiltInCategory.OST_StructuralFraming, "梁 1", 0, 0, 2700, 6000, 300, 3000);
                AddElement(linkDoc, BuiltInCategory.OST_StructuralColumns, "柱 2", 0, 0, 0, 400, 400, 3000);
                transaction.Commit();
            }
            RevitLinkInstance link;
            View plan1F = null;
            using (var transaction = new Transaction(doc, "建模"))
            {
                transaction.Start();
                Units units = doc.GetUnits();
                // Lengths are displayed in millimetres. SectionBoxSize reads this setting, so its
                // unit labels and typed amounts are millimetres in this run.
                units.SetFormatOptions(UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_MILLIMETERS));
                doc.SetUnits(units);
                var planType = new ViewFamilyType(doc, ViewFamily.FloorPlan, "楼层平面");
                var view3dType = new ViewFamilyType(doc, ViewFamily.ThreeDimensional, "三维视图");
                View3D.CreateIsometric(doc, view3dType.Id).Name = "{三维}";
                foreach (var (name, elevation) in new[] { ("1F", 0.0), ("2F", 3000.0), ("3F", 6000.0) })
                {
                    Level level = Level.Create(doc, Mm(elevation));
                    level.Name = name;
                    ViewPlan plan = ViewPlan.Create(doc, planType.Id, level.Id);
                    plan.DetailLevel = ViewDetailLevel.Medium;
                    // Keeps the first plan, the one on 1F, which becomes the active view below.
                    plan1F = plan1F ?? plan;
                }
                AddElement(doc, BuiltInCategory.OST_Walls, "墙 1", 0, 0, 0, 6000, 200, 3000);
                AddElement(doc, BuiltInCategory.OST_Doors, "门 1", 2000, 0, 0, 3000, 200, 2100);
                AddElement(doc, BuiltInCategory.OST_Floors, "楼板 1", 0, 0, 2850, 6000, 4000, 3000);
                AddElement(doc, BuiltInCategory.OST_Columns, "柱 1", 0, 0, 3000, 400, 400, 6000);
                AddElement(doc, BuiltInCategory.OST_SectionBox, "剖面框", -1000, -1000, -1000, 7000, 5000, 7000);
                // Shifted by 10000, 5000 mm. The linked beam, which spans 0–6000 in x in its own
                // document, therefore lies at 10000–16000 in host coordinates.
                link = new RevitLinkInstance(doc, linkDoc, Transform.CreateTranslation(new XYZ(Mm(10000), Mm(5000), 0)));
                transaction.Commit();
            }
            // Set after the commit so the 1F plan is active when the command starts.
            new UIDocument(doc).ActiveView = plan1F;
            return link;
        }

        private static void AddElement(Document doc, BuiltInCategory category, string name, double x1, double y1, double z1, double x2, double y2, double z2)
        {
            // Each element is a DirectShape of the given category, whose only geometry is the
            // bounding box set below.
            DirectShape element = DirectShape.CreateElement(doc, new ElementId(category));
            element.Name = name;
            element.SetBoundingBox(new BoundingBoxXYZ { Min = new XYZ(Mm(x1), Mm(y1), Mm(z1)), Max = new XYZ(Mm(x2), Mm(y2), Mm(z2)) });
        }

        private static void PrintModel(Document doc, RevitLinkInstance link)
        {
            Console.WriteLine($"Model {doc.Title} (lengths in mm):");
            foreach (Element element in new FilteredElementCollector(doc))
                Console.WriteLine("  " + Describe(element));
            Console.WriteLine($"Linked model {link.GetLinkDocument().Title}, moved by {Text(link.GetTransform().Origin)}:");
            foreach (Element element in new FilteredElementCollector(link.GetLinkDocument()))
                Console.WriteLine("  " + Describe(element));
        }

        private static string Describe(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            string extra = element is Level level ? $" elevation {FromMm(level.Elevation)}" : element is View view ? $" {view.ViewType}" : "";
            // Columns are the id padded to 5, the type name to 18 and the category to 20, with "-"
            // when there is no category. The box is omitted when the element has none.
            return $"{element.Id,5}  {element.GetType().Name,-18} {element.Category?.Name ?? "-",-20} {element.Name}{extra}{(box == null ? "" : " box " + Text(box))}";
        }

        private static void AcceptDialog(object sender, EventArgs e)
        {
            // Only visible modal forms are handled. ToList copies the set first, since closing a
            // form changes OpenForms during the loop.
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
            {
                Console.WriteLine($"[--accept] OK in dialog \"{form.Text}\"");
                // The form's accept button is clicked when there is one, as with OK in
                // SectionBoxSize. Otherwise DialogResult is set to OK, which closes a modal form.
                if (form.AcceptButton is IButtonControl ok)
                    ok.PerformClick();
                else
                    form.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Comma-separated integer ids; int.Parse throws on anything else.
        /// </summary>
        private static IEnumerable<ElementId> Ids(string list) => list.Split(',').Select(s => new ElementId(int.Parse(s)));
        /// <summary>
        /// Millimetres to internal feet: 304.8 mm becomes 1.0.
        /// </summary>
        private static double Mm(double millimetres) => UnitUtils.ConvertToInternalUnits(millimetres, DisplayUnitType.DUT_MILLIMETERS);
        /// <summary>
        /// Back to millimetres, with at most one decimal, so 2999.96 prints as "3000".
        /// </summary>
        private static string FromMm(double feet) => UnitUtils.ConvertFromInternalUnits(feet, DisplayUnitType.DUT_MILLIMETERS).ToString("0.#", CultureInfo.InvariantCulture);
        private static string Text(XYZ p) => $"({FromMm(p.X)}, {FromMm(p.Y)}, {FromMm(p.Z)})";
        /// <summary>
        /// Printed as min-max, each corner as (x, y, z) in millimetres.
        /// </summary>
        private static string Text(BoundingBoxXYZ box) => Text(box.Min) + "-" + Text(box.Max);
    }
}
