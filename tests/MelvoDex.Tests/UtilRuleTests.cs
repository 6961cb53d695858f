/*
 * Checks Util's static helpers on a fresh TestModel: the discipline sets that classify a category
 * id, the index that picks a discipline, the searches that fill three parallel result lists, and
 * the text shown for a parameter of each storage type. The lists are fields seeded with one entry
 * so a test can tell whether a call replaces their contents, as SearchInAllSystemType does, or
 * appends to them, as GetAllSystemElementType does.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The rules of Util that the family pane's browsing, search and parameter list rest on.</summary>
    public class UtilRuleTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own model and freshly
        /// seeded lists.
        /// </summary>
        private readonly TestModel model = new TestModel();
        private readonly List<string> names = new List<string> { "旧类别" };
        private readonly List<int> flags = new List<int> { 9 };
        private readonly List<Element> found = new List<Element>();

        private static int Id(BuiltInCategory category) => (int)category;

        [Fact]
        public void DisciplineSetsHoldTheirNamedAndRawCategories()
        {
            Assert.True(Util.bArchiFamily(Id(BuiltInCategory.OST_Walls)) && Util.bArchiFamily(-2000175));
            Assert.False(Util.bArchiFamily(Id(BuiltInCategory.OST_CableTray)));
            Assert.True(Util.bStruFamily(Id(BuiltInCategory.OST_StructuralFraming)) && Util.bStruFamily(-2009030) && Util.bStruFamily(-2001354));
            Assert.False(Util.bStruFamily(-2001327) || Util.bStruFamily(Id(BuiltInCategory.OST_Doors)));
            Assert.True(Util.bMechaFamily(Id(BuiltInCategory.OST_DuctFitting)));
            Assert.False(Util.bMechaFamily(Id(BuiltInCategory.OST_PipeFitting)));
            Assert.True(Util.bElectFamily(Id(BuiltInCategory.OST_CableTray)));
            Assert.False(Util.bElectFamily(Id(BuiltInCategory.OST_DuctFitting)));
            Assert.True(Util.bPipeFamily(Id(BuiltInCategory.OST_PipeCurves)) && Util.bPipeFamily(-2008163));
            Assert.False(Util.bPipeFamily(Id(BuiltInCategory.OST_Walls)));
            Assert.True(Util.bAnnotationFamily(Id(BuiltInCategory.OST_Sprinklers)));
            Assert.False(Util.bAnnotationFamily(Id(BuiltInCategory.OST_PipeCurves)) || Util.bAnnotationFamily(Id(BuiltInCategory.OST_GenericAnnotation)));
        }

        [Fact]
        public void FamilyCateIndexTakesTheFirstMatchingDisciplineElseSix()
        {
            // First match wins: OST_MechanicalEquipment gets 1 like the walls rather than 3, and
            // OST_Sprinklers, held by the annotation set, gets 5. -2008163 gets 6 although the
            // pipe set holds it, so pipe membership alone gives no lower index.
            int[] ids =
            {
                Id(BuiltInCategory.OST_Walls), -2000175, Id(BuiltInCategory.OST_GenericModel), Id(BuiltInCategory.OST_MechanicalEquipment),
                -2009030, -2001354, Id(BuiltInCategory.OST_DuctFitting), Id(BuiltInCategory.OST_CableTray),
                Id(BuiltInCategory.OST_Sprinklers), -2001327, -2008163, Id(BuiltInCategory.OST_GenericAnnotation),
            };
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 3, 4, 5, 6, 6, 6 }, System.Array.ConvertAll(ids, Util.GetFamilyCateIndex));
        }

        [Fact]
        public void SearchMatchesFamiliesThenTypesByNameTypeNameOrCategory()
        {
            Family door = null;
            FamilySymbol doorType = null;
            ElementType wallType = null, floorType = null;
            model.Run(() =>
            {
                door = new Family(model.Doc, "单扇门", BuiltInCategory.OST_Doors);
                doorType = new FamilySymbol(door, "900x2100");
                wallType = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 200mm");
                floorType = new ElementType(model.Doc, BuiltInCategory.OST_Floors, "楼板", "混凝土 150");
            });
            // Each text hits a different field (the type name, the family name and the category
            // name), yet each run leaves the same lists: the family first, then its type, with one
            // category name and flag 0 for a family.
            foreach (string text in new[] { "900", "单扇", "Door" })
            {
                Util.SearchInAllSystemType(model.Doc, names, flags, found, text);
                Assert.Equal(new Element[] { door, doorType }, found);
                Assert.Equal(new[] { "Doors" }, names);
                Assert.Equal(new[] { 0 }, flags);
            }
            // System types differ: only the matching type is found, with no family element, and
            // its category carries flag 1.
            foreach (var (text, type) in new[] { ("200mm", wallType), ("基本", wallType), ("Floor", floorType) })
            {
                Util.SearchInAllSystemType(model.Doc, names, flags, found, text);
                Assert.Equal(new Element[] { type }, found);
                Assert.Equal(new[] { type.Category.Name }, names);
                Assert.Equal(new[] { 1 }, flags);
            }
        }

        [Fact]
        public void AllSystemElementTypesAppendTypesWithACategoryAndEachCategoryOnce()
        {
            ElementType wall1 = null, wall2 = null, floor = null;
            model.Run(() =>
            {
                wall1 = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 200mm");
                wall2 = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 300mm");
                floor = new ElementType(model.Doc, BuiltInCategory.OST_Floors, "楼板", "混凝土 150");
            });
            found.Add(model.Levels[0]);

            Util.GetAllSystemElementType(model.Doc, names, flags, found);

            // The two wall types share one Walls entry, so names and flags grow by one per
            // category, not per type; the model's view family types are not in the result.
            Assert.Equal(new Element[] { model.Levels[0], wall1, wall2, floor }, found);
            Assert.Equal(new[] { "旧类别", "Walls", "Floors" }, names);
            Assert.Equal(new[] { 9, 1, 1 }, flags);
        }

        [Fact]
        public void ParamValShowsEachStorageTypeAsText()
        {
            ElementType type = null;
            var p = new Dictionary<string, Parameter>();
            model.Run(() =>
            {
                type = new ElementType(model.Doc, BuiltInCategory.OST_Walls, "基本墙", "常规 - 200mm");
                Parameter Add(string name, StorageType storage, ParameterType kind) => p[name] = type.AddParameter(name, storage, kind, BuiltInParameterGroup.PG_DATA);
                // Stored in feet through Mm, the width reads "1500" in the model's millimetre
                // units.
                Add("宽度", StorageType.Double, ParameterType.Length).Set(Mm(1500));
                // An element id shows the element's name, 2F here, while a category id, which
                // names no element, shows its number.
                Add("标高", StorageType.ElementId, ParameterType.Invalid).Set(model.Levels[1].Id);
                Add("类别", StorageType.ElementId, ParameterType.Invalid).Set(new ElementId(BuiltInCategory.OST_Walls));
                Add("数量", StorageType.Integer, ParameterType.Integer).Set(3);
                // Yes/no values read True or False, with an unset one reading False; an unset text
                // reads empty and StorageType.None gives a fixed notice.
                Add("可见", StorageType.Integer, ParameterType.YesNo).Set(1);
                Add("隐藏", StorageType.Integer, ParameterType.YesNo);
                Add("注释", StorageType.String, ParameterType.Text);
                Add("说明", StorageType.String, ParameterType.Text).Set("外墙");
                Add("其他", StorageType.None, ParameterType.Invalid);
            });
            string Val(string name) => Util.GetParamVal(model.Doc, p[name]);

            Assert.Equal(new[] { "1500", "2F", "-2000011", "3", "True", "False", "", "外墙", "Unexposed parameter" },
                new[] { Val("宽度"), Val("标高"), Val("类别"), Val("数量"), Val("可见"), Val("隐藏"), Val("注释"), Val("说明"), Val("其他") });
        }
    }
}
