/*
 * Calls ViewSectionBoxAdd.Run directly to check how the section box is sized and placed. The cases
 * are a fixed size around the selection, host coordinates for an element picked inside a link, and
 * no view when there is nothing to box. With false as the second argument the test answers the
 * size dialog; with true it answers none and relies on the picks queued on the selection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.General;
using SectionBoxApp.General;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The rules that adding a section box rests on, through ViewSectionBoxAdd.Run.</summary>
    public class SectionBoxRuleTests
    {
        private readonly TestModel model = new TestModel();

        private View3D[] Views3D() => new FilteredElementCollector(model.Doc).OfClass(typeof(View3D)).Cast<View3D>().ToArray();

        [Fact]
        public void FixedSizeCentresTheBoxOnTheSelectionInTheReusedView()
        {
            View3D existing = null;
            // A 3D view already named Section Box is reused: no second view is made, and this one
            // becomes active.
            model.Run(() => (existing = View3D.CreateIsometric(model.Doc, model.View3DType.Id)).Name = "Section Box");
            Element wall = AddBox(model.Doc, BuiltInCategory.OST_Walls, 0, 0, 0, 6000, 200, 3000);
            model.UiDoc.Selection.SetElementIds(new[] { wall.Id });
            Answer<SectionBoxSize>(form =>
            {
                Find<RadioButton>(form, "rbFixedSize").Checked = true;
                Find<TextBox>(form, "tbWidth").Text = "1000";
                Find<Button>(form, "btnOk").PerformClick();
            });

            Assert.Equal(Result.Succeeded, ViewSectionBoxAdd.Run(model.CommandData, false));

            Assert.Equal(new[] { existing }, Views3D());
            Assert.Equal(existing, model.UiDoc.ActiveView);
            // The wall's centre (3000,100,1500) with width 1000 gives 500 either side on each
            // axis: 2500..3500, -400..600, 1000..2000.
            AssertBox(Mm(2500, -400, 1000), Mm(3500, 600, 2000), existing.GetSectionBox());
        }

        [Fact]
        public void ElementsPickedInALinkAreBoxedInHostCoordinates()
        {
            Document linkDoc = model.App.NewLinkedDocument("结构模型");
            Element beam = AddBox(linkDoc, BuiltInCategory.OST_StructuralFraming, 0, 0, 0, 2000, 1000, 3000);
            RevitLinkInstance link = null;
            // The 90° turn about Z is applied first, turning (x,y) into (-y,x); then the shift
            // adds (10000,5000).
            Transform placement = Transform.CreateTranslation(Mm(10000, 5000, 0)).Multiply(Transform.CreateRotation(XYZ.BasisZ, Math.PI / 2));
            model.Run(() => link = new RevitLinkInstance(model.Doc, linkDoc, placement));
            model.UiDoc.Selection.SetElementIds(new[] { link.Id });
            // The selection holds only the link, so the beam is picked through a link reference.
            model.UiDoc.Selection.QueuedObjectPicks.Enqueue(new[] { new Reference(beam).CreateLinkReference(link) });

            Assert.Equal(Result.Succeeded, ViewSectionBoxAdd.Run(model.CommandData, true));

            // The beam's x 0..2000 and y 0..1000 become x -1000..0 and y 0..2000 after the turn,
            // then 9000..10000 and 5000..7000 after the shift; z stays 0..3000.
            AssertBox(Mm(9000, 5000, 0), Mm(10000, 7000, 3000), ((View3D)model.UiDoc.ActiveView).GetSectionBox());
            // The picked beam is not a host element, so no host ids are shown.
            Assert.Empty(model.UiDoc.ShownElementIds);
        }

        [Fact]
        public void NoBoxOrNoPickEndsWithoutAView()
        {
            Element unbounded = null;
            // The shape is given no geometry, so it yields no bounding box.
            model.Run(() => unbounded = DirectShape.CreateElement(model.Doc, new ElementId(BuiltInCategory.OST_GenericModel)));
            var output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                // Nothing selected and the pick cancelled.
                Assert.Equal(Result.Cancelled, ViewSectionBoxAdd.Run(model.CommandData, true));
                // The pick gives an element without a bounding box.
                model.UiDoc.Selection.QueuedObjectPicks.Enqueue(new[] { new Reference(unbounded) });
                Assert.Equal(Result.Cancelled, ViewSectionBoxAdd.Run(model.CommandData, true));
            }
            finally
            {
                Console.SetOut(stdout);
            }

            // The pick still leaves the selection holding the picked element.
            Assert.Equal(new[] { unbounded.Id }, model.UiDoc.Selection.GetElementIds());
            // Only the second run prints a line; the cancelled pick ends without one.
            Assert.Equal("Add Section Box: Could not create section box from selected elements." + Environment.NewLine, output.ToString());
            // Neither run leaves a 3D view.
            Assert.Empty(Views3D());
        }
    }
}
