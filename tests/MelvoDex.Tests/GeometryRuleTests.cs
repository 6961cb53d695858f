using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The rules of the levels, views, directions and units that the jobs rest on.</summary>
    public class GeometryRuleTests
    {
        private readonly TestModel model = new TestModel();

        private static double[] Rounded(XYZ v) => new[] { Math.Round(v.X, 9), Math.Round(v.Y, 9), Math.Round(v.Z, 9) };

        [Fact]
        public void LevelsAndFloorPlansBetweenElevationsComeSortedWithBothBounds()
        {
            // A basement made last, so the document holds it after the floors above it.
            Level basement = null;
            ViewPlan basementPlan = null;
            model.Run(() =>
            {
                basement = Level.Create(model.Doc, Mm(-3000));
                basementPlan = ViewPlan.Create(model.Doc, model.PlanType.Id, basement.Id);
            });

            Assert.Equal(new[] { basement, model.Levels[0], model.Levels[1] },
                SelectionUtil.GetSortedLevelsBetweenElevations(model.Doc, Mm(-3000), Mm(3000)));
            Assert.Equal(new View[] { basementPlan, model.Plans[0], model.Plans[1] },
                SelectionUtil.GetSortedFloorViewsBetweenElevations(model.Doc, Mm(-3000), Mm(3000)));
        }

        [Fact]
        public void NewView3DLooksAlongTheDirectionWithUpTiltedUpwards()
        {
            XYZ direction = new XYZ(-1, 1, -1).Normalize();
            View3D view = null;
            model.Run(() => view = CreationUtil.NewView3D(model.Doc, direction));

            Assert.Equal(model.View3DType.Id, view.GetTypeId());
            ViewOrientation3D orientation = view.GetOrientation();
            Assert.Equal(Rounded(direction), Rounded(orientation.ForwardDirection));
            Assert.Equal(Rounded(direction * 10), Rounded(orientation.EyePosition));
            // Square to the forward direction, in the vertical plane through it, pointing up.
            Assert.Equal(Rounded(new XYZ(-1, 1, 2).Normalize()), Rounded(orientation.UpDirection));

            // Without a 3D view type there is none to make.
            Document empty = new Application().NewProjectDocument("空项目");
            Assert.Equal(ElementId.InvalidElementId, SelectionUtil.GetView3dFamilyTypeId(empty));
            Assert.Null(CreationUtil.NewView3D(empty, direction));
        }

        [Fact]
        public void LengthsConvertBetweenFeetAndTheDisplayUnits()
        {
            foreach (var (unit, perFoot) in new[] { (DisplayUnitType.DUT_MILLIMETERS, 304.8), (DisplayUnitType.DUT_METERS, 0.3048), (DisplayUnitType.DUT_CENTIMETERS, 30.48) })
            {
                Assert.Equal(2, UnitHelper.CovertToAPI(2 * perFoot, unit), 9);
                Assert.Equal(2 * perFoot, UnitHelper.CovertFromAPI(unit, 2), 9);
            }
            // A unit the list does not name passes through unchanged.
            Assert.Equal(5, UnitHelper.CovertToAPI(5, DisplayUnitType.DUT_SQUARE_METERS));
            Assert.Equal(5, UnitHelper.CovertFromAPI(DisplayUnitType.DUT_SQUARE_METERS, 5));
            Assert.Equal(2, UnitHelper.mmToFeet(609.6), 9);
            Assert.Equal(609.6, UnitHelper.feetToMM(2), 9);
        }
    }
}
