/*
 * Checks the family pane's request handler. Each test stores a request and its input in the
 * handler, then raises the external event that carries it out on the model. The results are read
 * back as parameter values, placed instances, loaded families, and the ids passed to the
 * recent-families callback. Refused writes are reported on the console, so the constructor sends
 * Console.Out to a StringWriter, and Dispose restores it and deletes the temporary folder of .rfa
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>Each request as the pane makes it: stored in the handler and raised through its external event.</summary>
    public class RequestHandlerTests : IDisposable
    {
        private readonly TestModel model = new TestModel();
        private readonly RequestHandler handler = new RequestHandler();
        private readonly ExternalEvent exEvent;
        private readonly List<ElementId> recent = new List<ElementId>();
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter stdout = Console.Out;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public RequestHandlerTests()
        {
            exEvent = ExternalEvent.Create(handler);
            // Every id the handler reports as recent is added to this list, in call order.
            handler.AddRecentFamilySym = recent.Add;
            Directory.CreateDirectory(folder);
            Console.SetOut(output);
        }

        public void Dispose()
        {
            // Console.Out is process-wide, so it is put back before the next test runs.
            Console.SetOut(stdout);
            Directory.Delete(folder, true);
        }

        private void Raise(RequestId request, Action keep)
        {
            // The request id is set and the input stored before Raise, which carries out the
            // request with whatever input the handler then holds.
            handler.Request.Make(request);
            keep();
            exEvent.Raise();
        }

        private string Rfa(string name)
        {
            string path = Path.Combine(folder, name + ".rfa");
            // The file is written empty; the tests check the loaded family's name, which comes
            // from the file name.
            File.WriteAllText(path, "");
            return path;
        }

        private IEnumerable<T> All<T>() where T : Element => new FilteredElementCollector(model.Doc).OfClass(typeof(T)).Cast<T>();

        private IEnumerable<double> PlacedXs(FamilySymbol symbol) =>
            All<FamilyInstance>().Where(i => i.Symbol.Id == symbol.Id).Select(i => Math.Round(((LocationPoint)i.Location).Point.X * 304.8));

        [Fact]
        public void SetParameterWritesTheShownValueAndReportsARefusedOne()
        {
            Parameter text = null, width = null, count = null, flag = null, level = null, area = null;
            model.Run(() =>
            {
                var type = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 200mm");
                text = type.AddParameter("注释", StorageType.String, ParameterType.Text, BuiltInParameterGroup.PG_TEXT);
                width = type.AddParameter("宽度", StorageType.Double, ParameterType.Length, BuiltInParameterGroup.PG_CONSTRUCTION);
                count = type.AddParameter("数量", StorageType.Integer, ParameterType.Integer, BuiltInParameterGroup.PG_DATA);
                flag = type.AddParameter("外墙", StorageType.Integer, ParameterType.YesNo, BuiltInParameterGroup.PG_DATA);
                level = type.AddParameter("标高", StorageType.ElementId, ParameterType.Invalid, BuiltInParameterGroup.PG_CONSTRAINTS);
                level.Set(model.Levels[0].Id);
                area = type.AddParameter("面积", StorageType.Double, ParameterType.Area, BuiltInParameterGroup.PG_DIMENSIONS, true);
            });
            // Each value must read back exactly as typed: the yes/no parameter as "True", and the
            // element id parameter as the level name "2F".
            var typed = new[] { (text, "混凝土墙"), (width, "250"), (count, "3"), (flag, "True"), (level, "2F") };
            foreach (var (p, value) in typed)
            {
                // The handler takes the parameter by ref, and a foreach variable cannot be passed
                // by ref, so it goes through a local.
                Parameter pa = p;
                Raise(RequestId.SetParameter, () => handler.getParaAndValue(ref pa, value));
                Assert.Equal(value, Util.GetParamVal(model.Doc, p));
            }
            // No write was refused, so nothing was printed.
            Assert.Equal("", output.ToString());

            // These are a length that is not a number, a value for the area parameter made with
            // the extra true argument, and a level name that matches no level.
            Raise(RequestId.SetParameter, () => handler.getParaAndValue(ref width, "abc"));
            Raise(RequestId.SetParameter, () => handler.getParaAndValue(ref area, "10"));
            Raise(RequestId.SetParameter, () => handler.getParaAndValue(ref level, "4F"));

            // Each refused write leaves the earlier value: width 250, area 0, level 2F.
            Assert.Equal("250", Util.GetParamVal(model.Doc, width));
            Assert.Equal("0", Util.GetParamVal(model.Doc, area));
            Assert.Equal("2F", Util.GetParamVal(model.Doc, level));
            // Each refusal prints one line naming the parameter and the rejected text.
            Assert.Equal("示例族库: 参数“宽度”不能设置为“abc”" + Environment.NewLine
                + "示例族库: 参数“面积”不能设置为“10”" + Environment.NewLine
                + "示例族库: 参数“标高”不能设置为“4F”" + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void PlacingActivatesAFamilyTypeAndPlacesItAtEachClickAndPostsASystemType()
        {
            ElementType wallType = null;
            model.Run(() => wallType = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 200mm"));
            // Both request ids are checked the same way, each with its own family symbol.
            foreach (RequestId request in new[] { RequestId.AddInstanceFromSym, RequestId.DragAndDrop })
            {
                FamilySymbol symbol = null;
                model.Run(() => symbol = new FamilySymbol(new Family(model.Doc, "桌" + request, BuiltInCategory.OST_Furniture), "1200"));
                // Two points are queued, and the symbol request uses both, making one instance at
                // each.
                model.UiDoc.PlacementPoints.Enqueue(Mm(1000, 0, 0));
                model.UiDoc.PlacementPoints.Enqueue(Mm(3000, 0, 0));

                Raise(request, () => handler.getFamilySym(symbol));
                // The wall type is not a family symbol; it goes to PostedPlacements instead of
                // being placed, once per request id.
                Raise(request, () => handler.getFamilySym(wallType));

                // The symbol is activated so that it can be placed.
                Assert.True(symbol.IsActive);
                Assert.Equal(new double[] { 1000, 3000 }, PlacedXs(symbol));
            }
            Assert.Equal(new[] { wallType, wallType }, model.UiDoc.PostedPlacements);
            Assert.Equal("", output.ToString());
        }

        [Fact]
        public void LoadFamilyLoadsTheFileOnceAddsItToRecentAndPlacesItWhenAsked()
        {
            string path = Rfa("单扇门");
            model.UiDoc.PlacementPoints.Enqueue(Mm(500, 0, 0));

            // The same path is loaded twice, once with true and once with false, and only one
            // placement point is queued.
            Raise(RequestId.LoadFamily, () => handler.getFamilyPath(path, true));
            Raise(RequestId.LoadFamily, () => handler.getFamilyPath(path, false));

            // Loading the same file again adds no second family, but the recent list still gets
            // its id each time.
            Family family = All<Family>().Single();
            Assert.Equal("单扇门", family.Name);
            Assert.Equal(new[] { family.Id, family.Id }, recent);
            var symbol = (FamilySymbol)model.Doc.GetElement(family.GetFamilySymbolIds().Single());
            // There is one instance, at 500, the single queued point.
            Assert.Equal(new double[] { 500 }, PlacedXs(symbol));
            Assert.Equal("", output.ToString());
        }

        [Fact]
        public void LoadFamiliesLoadsEveryListedFileAndAddsEachToRecent()
        {
            var paths = new List<string> { Rfa("门"), Rfa("窗"), Rfa("柱") };

            // One request carries the whole list.
            Raise(RequestId.LoadFamilies, () => handler.getFamliesPath(paths));

            Assert.Equal(new[] { "门", "窗", "柱" }, All<Family>().Select(f => f.Name));
            // Recent gets each new family's id in the same order that the collector lists the
            // families.
            Assert.Equal(All<Family>().Select(f => f.Id), recent);
        }
    }
}
