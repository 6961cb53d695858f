/*
 * Drives the partial 3D view dialog and command on a TestModel whose floors 1F, 2F and 3F come out
 * 3000 mm apart in these results. Show opens the dialog, runs the answer once the form is up, and
 * cancels it if the answer left it open. Execute runs the command as Revit would. The tests read
 * the bottom and top elevations the form works out, the messages its checks raise, the settings it
 * saves on OK, and the names the command gives new 3D views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelvoDex.Command;
using MelvoDex.General;
using MelvoDex.General.Partial3DView;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The rules that the partial 3D view rests on: the dialog's heights and checks, the new view's name.</summary>
    public class Partial3DViewRuleTests
    {
        private readonly TestModel model = new TestModel();

        public Partial3DViewRuleTests() => File.Delete(PathUtil.GetPartial3DViewSettingsPath());

        /// <summary>Opens the dialog on the 1F plan and answers it; a dialog that the answer leaves open is cancelled.</summary>
        private DialogResult Show(Action<Partial3DViewCreationForm> answer)
        {
            // The answer runs while the dialog is open. A failure is caught there and rethrown
            // once ShowDialog has returned, after the form is closed.
            Exception failure = null;
            Answer<Partial3DViewCreationForm>(form =>
            {
                try { answer(form); }
                catch (Exception e) { failure = e; }
                // A modal dialog blocks until it closes, so one left open by the answer, or by a
                // failure in it, is closed as cancelled here.
                if (form.DialogResult == DialogResult.None)
                    form.DialogResult = DialogResult.Cancel;
            });
            using (var form = new Partial3DViewCreationForm(model.CommandData))
            {
                DialogResult result = form.ShowDialog();
                if (failure != null)
                    throw failure;
                return result;
            }
        }

        private Result Execute()
        {
            string message = "";
            return new CmdPartial3DView().Execute(model.CommandData, ref message, new ElementSet());
        }

        [Fact]
        public void HeightsFollowTheModeTheFloorsAndTheOffsetsInMillimetres()
        {
            var mm = new List<double>();
            Show(form =>
            {
                // Elevations come back in feet. Multiplying by 304.8 and rounding to 6 places
                // gives millimetres free of floating-point noise.
                Action read = () => mm.AddRange(new[] { form.BottomElevation(), form.TopElevation() }.Select(ft => Math.Round(ft * 304.8, 6)));
                read(); // current floor 1F: up to 2F
                // Offsets are typed in millimetres: bottom +100 and top -200 move 0..3000 to
                // 100..2800.
                Find<TextBox>(form, "tbBottomOffset").Text = "100";
                Find<TextBox>(form, "tbTopOffset").Text = "-200";
                read();
                Find<RadioButton>(form, "radioBtnSelectOneFloor").Checked = true;
                Find<ComboBox>(form, "cmbBoxSelTopFloor").SelectedIndex = 1;
                // This gives 3000+100 to 6000-200, that is 3100..5800.
                read(); // 2F: up to 3F
                Find<ComboBox>(form, "cmbBoxSelTopFloor").SelectedIndex = 2;
                // With no floor above, the top is the offset bottom plus 3000: 6100+3000-200 =
                // 8900.
                read(); // 3F, the top floor: 3000 mm above the bottom
                Find<RadioButton>(form, "radioBtnSelectMultiFloors").Checked = true;
                // Here the extra 3000 is added to the 3F level, not to the bottom: 6000+3000-200 =
                // 8800, with the bottom at 100.
                read(); // opens on all floors: 1F to 3000 mm above 3F
                Find<ComboBox>(form, "cmbBoxSelTopFloor").SelectedIndex = 1;
                read(); // 1F to 2F: up to 3F
                Find<Button>(form, "btnCancel").PerformClick();
            });

            Assert.Equal(new double[] { 0, 3000, 100, 2800, 3100, 5800, 6100, 8900, 100, 8800, 100, 5800 }, mm);
        }

        [Fact]
        public void BadFloorsHeightsOrOffsetsKeepTheDialogOpen()
        {
            var messages = new List<string>();
            var open = new List<bool>();
            DialogResult result = Show(form =>
            {
                Action ok = () =>
                {
                    // A refused OK leaves the form visible with DialogResult None, which is what
                    // the open list records.
                    messages.AddRange(Messages(() => Find<Button>(form, "btnOk").PerformClick()));
                    open.Add(form.Visible && form.DialogResult == DialogResult.None);
                };
                // The top, 3000-3000 = 0, equals the bottom, 0, so OK is refused.
                Find<TextBox>(form, "tbTopOffset").Text = "-3000";
                ok(); // current floor 1F, top pulled down from 2F by 3000 mm: at the bottom
                Find<RadioButton>(form, "radioBtnSelectMultiFloors").Checked = true;
                Find<ComboBox>(form, "cmbBoxSelTopFloor").SelectedIndex = 0;
                Find<ComboBox>(form, "cmbBoxSelBottomFloor").SelectedIndex = 2;
                ok(); // top floor 1F below the bottom floor 3F
                Find<ComboBox>(form, "cmbBoxSelTopFloor").SelectedIndex = 1;
                Find<ComboBox>(form, "cmbBoxSelBottomFloor").SelectedIndex = 1;
                Find<TextBox>(form, "tbTopOffset").Text = "-3000";
                ok(); // 2F alone, top pulled down to 3000 mm: at the bottom
                foreach (string text in new[] { "1.5", "99999999999" })
                {
                    // A fraction and a number too large for an int both fail the integer check, so
                    // ValidateChildren returns false before any OK.
                    Find<TextBox>(form, "tbBottomOffset").Text = text;
                    bool valid = true;
                    messages.AddRange(Messages(() => valid = form.ValidateChildren()));
                    open.Add(valid);
                }
                Find<TextBox>(form, "tbBottomOffset").Text = "0";
                // A top of 3000-2999 = 1 mm over a bottom of 0 passes, so this OK closes the
                // dialog.
                Find<TextBox>(form, "tbTopOffset").Text = "-2999";
                ok(); // 1 mm high
            });

            Assert.Equal(new[] { "顶标高不能小于或者等于底标高。", "选择的顶部楼层低于底部楼层。", "顶标高不能小于或者等于底标高。", "请输入一个整数。", "请输入一个整数。" }, messages);
            // The three refused OKs keep the dialog open, the two bad texts fail validation, and
            // the last OK closes it.
            Assert.Equal(new[] { true, true, true, false, false, false }, open);
            Assert.Equal(DialogResult.OK, result);
            // OK writes the settings file, holding the multi-floor mode and the top offset as
            // typed.
            Partial3DViewSettings saved = JsonSettings.JsonDeserialize<Partial3DViewSettings>(PathUtil.GetPartial3DViewSettingsPath());
            Assert.True(saved.SelectMultiFloorsChecked);
            Assert.Equal("-2999", saved.TopOffset);
        }

        [Fact]
        public void NewViewTakesTheOverwrittenNameOrTheNextNumber()
        {
            var old = new View3D[3];
            model.Run(() =>
            {
                // The existing names are the bare name and the same name with suffixes 2 and 7.
                string[] names = { "局部三维视图", "局部三维视图2", "局部三维视图7" };
                for (int i = 0; i < 3; i++)
                    (old[i] = View3D.CreateIsometric(model.Doc, model.View3DType.Id)).Name = names[i];
            });
            Func<bool, string> make = overwrite =>
            {
                // The command needs a floor plan active, and each run leaves its new 3D view
                // active, so the 1F plan is made active again.
                model.UiDoc.ActiveView = model.Plans[0];
                model.UiDoc.Selection.QueuedBoxPicks.Enqueue(new PickedBox(Mm(0, 0, 0), Mm(1000, 1000, 0)));
                Answer<Partial3DViewCreationForm>(form =>
                {
                    Find<CheckBox>(form, "ckbTemp3dViewNameSetting").Checked = overwrite;
                    Find<Button>(form, "btnOk").PerformClick();
                });
                Assert.Equal(Result.Succeeded, Execute());
                return model.UiDoc.ActiveView.Name;
            };

            // With overwrite checked, the view holding the bare name is deleted and the new view
            // takes that name.
            Assert.Equal("局部三维视图", make(true));
            Assert.False(old[0].IsValidObject);
            // Without overwrite, the number follows the highest suffix, 7, giving 8; the gap at 3
            // is not filled.
            Assert.Equal("局部三维视图8", make(false));
            // The two remaining old views are listed first, then the two views made by the
            // command.
            Assert.Equal(new[] { "局部三维视图2", "局部三维视图7", "局部三维视图", "局部三维视图8" },
                new FilteredElementCollector(model.Doc).OfClass(typeof(View3D)).ToElements().Select(v => v.Name));
        }

        [Fact]
        public void OutsideAFloorPlanItSaysSoAndMakesNothing()
        {
            View3D view = null;
            model.Run(() => view = View3D.CreateIsometric(model.Doc, model.View3DType.Id));
            model.UiDoc.ActiveView = view;
            Result result = Result.Succeeded;

            // The command shows one message and returns Cancelled before making any view.
            Assert.Equal(new[] { "请在楼层平面视图下运行该命令" }, Messages(() => result = Execute()));

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new Element[] { view }, new FilteredElementCollector(model.Doc).OfClass(typeof(View3D)).ToElements());
        }
    }
}
