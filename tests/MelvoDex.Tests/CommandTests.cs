/*
 * Runs each command as Revit would, through IExternalCommand.Execute on a TestModel. The
 * selection's queued picks and the dialog answers registered with Answer are read while the
 * command runs, so they are set up before Execute is called. Each test then checks the result, the
 * active view, its section box and the elements shown.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelvoDex.Command;
using MelvoDex.General.Partial3DView;
using MelvoDex.Utility;
using SectionBoxApp.General;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>Each command as Revit runs it: created from its class and executed on a project.</summary>
    public class CommandTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own model.
        /// </summary>
        private readonly TestModel model = new TestModel();

        private Result Execute(IExternalCommand command)
        {
            // Execute takes the message by ref along with an element set; both start empty and are
            // not read afterwards.
            string message = "";
            return command.Execute(model.CommandData, ref message, new ElementSet());
        }

        [Fact]
        public void Partial3DViewMakesAnActiveBoxedViewOverTheDraggedRectangle()
        {
            // Deleting the saved settings makes the dialog open on its defaults rather than on
            // choices saved by an earlier run.
            File.Delete(PathUtil.GetPartial3DViewSettingsPath());
            Element sectionBox = AddBox(model.Doc, BuiltInCategory.OST_SectionBox, 0, 0, 0, 1, 1, 1);
            // The corners are given right to left, so the box asserted below shows that the
            // command orders them: x values 5000 and 1000 become 1000..5000.
            model.UiDoc.Selection.QueuedBoxPicks.Enqueue(new PickedBox(Mm(5000, 1000, 0), Mm(1000, 3000, 0)));
            Answer<Partial3DViewCreationForm>(form => Find<Button>(form, "btnOk").PerformClick());

            Assert.Equal(Result.Succeeded, Execute(new CmdPartial3DView()));

            var view = Assert.IsType<View3D>(model.UiDoc.ActiveView);
            Assert.Equal("局部三维视图", view.Name);
            // The dragged corners give the extent in x and y, 1000..5000 and 1000..3000, and z
            // runs from 0 to 3000.
            AssertBox(Mm(1000, 1000, 0), Mm(5000, 3000, 3000), view.GetSectionBox());
            Assert.Equal(DisplayStyle.Realistic, view.DisplayStyle);
            Assert.Equal(ViewDetailLevel.Medium, view.DetailLevel);
            // The existing section box element is hidden in the new view.
            Assert.True(sectionBox.IsHidden(view));
        }

        [Fact]
        public void SectionBoxAddGrowsTheBoxAroundTheSelectionByTheTypedAmount()
        {
            Element wall = AddBox(model.Doc, BuiltInCategory.OST_Walls, 0, 0, 0, 6000, 200, 3000);
            Element door = AddBox(model.Doc, BuiltInCategory.OST_Doors, 2000, -100, 0, 3000, 300, 2100);
            model.UiDoc.Selection.SetElementIds(new[] { wall.Id, door.Id });
            Answer<SectionBoxSize>(form =>
            {
                Find<TextBox>(form, "tbIncrease").Text = "500";
                Find<Button>(form, "btnOk").PerformClick();
            });

            Assert.Equal(Result.Succeeded, Execute(new CmdSectionBoxAdd()));

            var view = Assert.IsType<View3D>(model.UiDoc.ActiveView);
            Assert.Equal("Section Box", view.Name);
            // The wall spans x 0..6000, y 0..200, z 0..3000, and the door spans y -100..300.
            // Growing their union by 500 on every side gives -500..6500, -600..800 and -500..3500.
            AssertBox(Mm(-500, -600, -500), Mm(6500, 800, 3500), view.GetSectionBox());
            Assert.Equal(new[] { wall.Id, door.Id }, model.UiDoc.ShownElementIds);
        }

        [Fact]
        public void SilentSectionBoxAddUsesTheDefaultsWithoutADialog()
        {
            Element wall = AddBox(model.Doc, BuiltInCategory.OST_Walls, 0, 0, 0, 6000, 200, 3000);
            Element column = AddBox(model.Doc, BuiltInCategory.OST_Columns, 0, 0, 3000, 400, 400, 6000);
            model.UiDoc.Selection.SetElementIds(new[] { wall.Id, column.Id });

            Assert.Equal(Result.Succeeded, Execute(new CmdSectionBoxAddSilent()));

            var view = Assert.IsType<View3D>(model.UiDoc.ActiveView);
            Assert.Equal("Section Box", view.Name);
            // The wall and column together span x 0..6000, y 0..400, z 0..6000, and the box is
            // exactly that, so the silent run adds no margin.
            AssertBox(Mm(0, 0, 0), Mm(6000, 400, 6000), view.GetSectionBox());
        }

        [Fact]
        public void ShowFamilyPaneShowsThePaneRegisteredAtStartup()
        {
            // The pane is registered under the id the command looks up, as at startup; without
            // this the command would have no pane to show.
            new UIControlledApplication(model.UiApp).RegisterDockablePane(startApplication.m_familyPaneId, "示例族库", new Pane());

            Assert.Equal(Result.Succeeded, Execute(new CmdShowFamilyPane()));

            Assert.True(model.UiApp.GetDockablePane(startApplication.m_familyPaneId).IsShown());
        }

        /// <summary>
        /// A provider that sets nothing up; registering needs a provider object, and the test
        /// checks only that the pane is shown.
        /// </summary>
        private class Pane : IDockablePaneProvider
        {
            public void SetupDockablePane(DockablePaneProviderData data) { }
        }
    }
}
