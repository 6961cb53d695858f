/*
 * Checks the helpers that the commands build on. These are level and floor-plan lookup between two
 * elevations, the orientation and naming of new views, curve loop and chain checks, and polygon
 * centroid and curve midpoint. Length conversion between feet and display units is checked too.
 * Elements are made inside model.Run, and vectors are compared after rounding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MelvoDex.RevitUtil;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The rules of the levels, views, directions and units that the jobs rest on.</summary>
    public class GeometryRuleTests
    {
        private readonly TestModel model = new TestModel();

        /// <summary>
        /// Rounds each coordinate to 9 places, so vectors that come out of normalising compare
        /// equal despite floating-point noise.
        /// </summary>
        private static double[] Rounded(XYZ v) => new[] { Math.Round(v.X, 9), Math.Round(v.Y, 9), Math.Round(v.Z, 9) };

        [Fact]
        public void LevelsAndFloorPlansBetweenElevationsComeSortedWithBothBounds()
        {
            // A basement made last, so the document holds it after the floors above it.
            Level basement = null;
            ViewPlan basementPlan = null;
            model.Run(() =>
            {
                // The basement sits at -3000, below the model's floors.
                basement = Level.Create(model.Doc, Mm(-3000));
                basementPlan = ViewPlan.Create(model.Doc, model.PlanType.Id, basement.Id);
            });

            // Both bounds are inclusive, so -3000 takes in the basement and 3000 takes in the
            // floor at that height. The results are ordered by elevation, not by the order the
            // elements were created.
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
            // The eye is placed at ten times the direction vector.
            Assert.Equal(Rounded(direction * 10), Rounded(orientation.EyePosition));
            // Square to the forward direction, in the vertical plane through it, pointing up.
            Assert.Equal(Rounded(new XYZ(-1, 1, 2).Normalize()), Rounded(orientation.UpDirection));
            // Looking straight down, up runs along Y.
            model.Run(() => view = CreationUtil.NewView3D(model.Doc, -XYZ.BasisZ));
            Assert.Equal(new double[] { 0, 1, 0 }, Rounded(view.GetOrientation().UpDirection));

            // Without a 3D view type there is none to make.
            Document empty = new Application().NewProjectDocument("空项目");
            // With no 3D view family type, the lookup gives InvalidElementId and NewView3D returns
            // null instead of a view.
            Assert.Equal(ElementId.InvalidElementId, SelectionUtil.GetView3dFamilyTypeId(empty));
            Assert.Null(CreationUtil.NewView3D(empty, direction));
        }

        [Fact]
        public void DraftingViewsTakeTheNextFreeName()
        {
            var names = new List<string>();
            model.Run(() =>
            {
                // A drafting view family type is made first, in the same run as both views.
                new ViewFamilyType(model.Doc, ViewFamily.Drafting, "绘图视图");
                names.Add(ViewUtil.CreateViewDrafting(model.Doc).Name);
                names.Add(ViewUtil.CreateViewDrafting(model.Doc).Name);
            });

            // The first view takes the bare name; the second finds that name taken and gets the
            // suffix 1.
            Assert.Equal(new[] { "MyViewDrafting", "MyViewDrafting1" }, names);
        }

        [Fact]
        public void LinesMakeALoopOnlyWhenTheLastEndMeetsTheFirstStart()
        {
            Func<double, double, double, double, Curve> line = (x1, y1, x2, y2) => Line.CreateBound(new XYZ(x1, y1, 0), new XYZ(x2, y2, 0));
            // The third line runs from (0,5) to (10,5), against the way round the rectangle, so
            // the loop check has to accept a reversed line.
            IList<Curve> rectangle = new List<Curve> { line(0, 0, 10, 0), line(10, 0, 10, 5), line(0, 5, 10, 5), line(0, 5, 0, 0) };

            Assert.True(MathUtil.IsCurveLoopClosed(rectangle, out IList<Curve> loop));
            // The first three lines end at (0,5) and (10,5), away from the first start (0,0), so
            // they do not close.
            Assert.False(MathUtil.IsCurveLoopClosed(rectangle.Take(3).ToList(), out loop));
            // The closed loop makes one chain, each line turned to run on from the one before.
            MathUtil.MakeCurveChain(rectangle, out IList<IList<Curve>> chains);
            IList<Curve> chain = Assert.Single(chains);
            // The modulo wraps the fourth line's end back to the first line's start.
            Assert.All(Enumerable.Range(0, 4), i => Assert.True(chain[i].GetEndPoint(1).IsAlmostEqualTo(chain[(i + 1) % 4].GetEndPoint(0))));
        }

        [Fact]
        public void CentroidAndMidpointKeepTheirFractions()
        {
            XYZ center = null;
            double area = 0, length = 0;
            // For the triangle (0,0),(1,0),(0,1) the call returns 0 and gives centroid (1/3,1/3),
            // area 0.5 and perimeter 1+1+√2.
            Assert.Equal(0, MathUtil.PolyCentriod(new List<XYZ> { XYZ.Zero, XYZ.BasisX, XYZ.BasisY }, ref center, ref area, ref length));
            Assert.Equal(Rounded(new XYZ(1 / 3.0, 1 / 3.0, 0)), Rounded(center));
            Assert.Equal(new[] { 0.5, 2 + Math.Sqrt(2) }, new[] { area, length });

            // A line whose end parameter is 1 but whose start is 0.2: the middle of 0.2..1.
            Line bound = Line.CreateBound(XYZ.Zero, XYZ.BasisX);
            bound.MakeBound(0.2, 1);
            // The midpoint is taken between the bound parameters, (0.2+1)/2 = 0.6, along a unit
            // line from the origin.
            Assert.Equal(0.6, MathUtil.GetMidPoint(bound).X, 9);
        }

        [Fact]
        public void LengthsConvertBetweenFeetAndTheDisplayUnits()
        {
            // Each pair holds how many of that unit make one foot, so 2 feet is 609.6 mm, 0.6096 m
            // or 60.96 cm.
            foreach (var (unit, perFoot) in new[] { (DisplayUnitType.DUT_MILLIMETERS, 304.8), (DisplayUnitType.DUT_METERS, 0.3048), (DisplayUnitType.DUT_CENTIMETERS, 30.48) })
            {
                Assert.Equal(2, UnitHelper.CovertToAPI(2 * perFoot, unit), 9);
                Assert.Equal(2 * perFoot, UnitHelper.CovertFromAPI(unit, 2), 9);
            }
            // A unit the list does not name passes through unchanged.
            Assert.Equal(5, UnitHelper.CovertToAPI(5, DisplayUnitType.DUT_SQUARE_METERS));
            Assert.Equal(5, UnitHelper.CovertFromAPI(DisplayUnitType.DUT_SQUARE_METERS, 5));
            // The millimetre helpers use the same 304.8 factor: 609.6 mm is 2 feet.
            Assert.Equal(2, UnitHelper.mmToFeet(609.6), 9);
            Assert.Equal(609.6, UnitHelper.feetToMM(2), 9);
        }
    }
}
