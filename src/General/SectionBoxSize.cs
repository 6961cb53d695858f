/*
 * Collects the settings for a section box: the 3D view name (reused or new), whether the box grows
 * around the selection or has a fixed width, the amount, and whether to arrange windows. Amounts
 * are typed in the project's length display unit and converted to internal units by
 * UnitHelper.CovertToAPI when the getters are read. The Validating handlers keep focus in a box
 * holding a non-number, so OK can't proceed. Cancel has CausesValidation off and closes
 * regardless. The getters read the controls, so they are meant to be called after ShowDialog
 * returns.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.Utility;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SectionBoxApp.General
{
    /// <summary>
    /// Asks for the name of the 3D view that gets the section box and for the box's size: grown
    /// around the selection by an amount, or a fixed width. Amounts are typed in the project's
    /// length display unit.
    /// </summary>
    public class SectionBoxSize : Form
    {
        /// <summary>
        /// Stays null, as no component is added to it; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox ckbArrangeWindows;
        private MelvoDex.Utility.MelvoDexComboBox cmbViewName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbIncreaseUnit;
        private System.Windows.Forms.Label lbViewName;
        private System.Windows.Forms.Label lbWidthUnit;
        private System.Windows.Forms.RadioButton rbFixedSize;
        private System.Windows.Forms.RadioButton rbIncrease;
        private System.Windows.Forms.TextBox tbIncrease;
        private System.Windows.Forms.TextBox tbWidth;

        /// <summary>
        /// Lists the existing 3D view names and names the project's length unit.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="viewNames">names of the 3D views that can be reused</param>
        /// <param name="allowArrangeWindows">whether the windows may be arranged side by side</param>
        public SectionBoxSize(UIDocument doc, IEnumerable<string> viewNames, bool allowArrangeWindows)
        {
            InitializeComponent();
            foreach (string viewName in viewNames)
            {
                cmbViewName.Items.Add(viewName);
            }
            // One label serves both amount boxes. In RevitHost it names millimetres.
            string unitLabel = LabelUtils.GetLabelFor(GetLengthDisplayUnit(doc));
            lbIncreaseUnit.Text = unitLabel;
            lbWidthUnit.Text = unitLabel;
            // When disabled, the box stays unchecked unless set elsewhere, so
            // Get_SectionBoxSize_ArrangeWindows returns false.
            ckbArrangeWindows.Enabled = allowArrangeWindows;
        }

        /// <summary>
        /// Whether the view windows are to be arranged side by side.
        /// </summary>
        public bool Get_SectionBoxSize_ArrangeWindows()
        {
            return ckbArrangeWindows.Checked;
        }

        /// <summary>
        /// The name of the 3D view, chosen from the list or typed as a new one.
        /// </summary>
        public string Get_SectionBoxSize_ViewName()
        {
            return cmbViewName.Text;
        }

        /// <summary>
        /// The fixed width of the box in internal units.
        /// </summary>
        public double SectionBoxSize_Width(UIDocument doc)
        {
            // Parsed in the current culture, like the Validating check. Example: 500 typed in
            // millimetres becomes 500 / 304.8 ≈ 1.640 feet.
            double width = Convert.ToDouble(tbWidth.Text);
            return UnitHelper.CovertToAPI(width, GetLengthDisplayUnit(doc));
        }

        /// <summary>
        /// True for a box of fixed size, false for a box grown around the selection.
        /// </summary>
        public bool SectionSizeSet()
        {
            // The two radio buttons share groupBox1, so exactly one is checked; rbIncrease starts
            // checked.
            return rbFixedSize.Checked;
        }

        /// <summary>
        /// The amount the box grows on each side, in internal units.
        /// </summary>
        public double SectionSizeWidthIncrease(UIDocument doc)
        {
            double increase = Convert.ToDouble(tbIncrease.Text);
            return UnitHelper.CovertToAPI(increase, GetLengthDisplayUnit(doc));
        }

        /// <summary>
        /// Releases the form's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The unit that the project shows lengths in.
        /// </summary>
        private static DisplayUnitType GetLengthDisplayUnit(UIDocument doc)
        {
            return doc.Document.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
        }

        /// <summary>
        /// OK is the accept button and returns DialogResult.OK. Cancel is the cancel button, with
        /// validation off so it closes even when a box holds invalid text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbViewName = new System.Windows.Forms.Label();
            this.cmbViewName = new MelvoDex.Utility.MelvoDexComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbIncrease = new System.Windows.Forms.RadioButton();
            this.tbIncrease = new System.Windows.Forms.TextBox();
            this.lbIncreaseUnit = new System.Windows.Forms.Label();
            this.rbFixedSize = new System.Windows.Forms.RadioButton();
            this.tbWidth = new System.Windows.Forms.TextBox();
            this.lbWidthUnit = new System.Windows.Forms.Label();
            this.ckbArrangeWindows = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbViewName
            // 
            this.lbViewName.AutoSize = true;
            this.lbViewName.Location = new System.Drawing.Point(14, 15);
            this.lbViewName.Name = "lbViewName";
            this.lbViewName.Size = new System.Drawing.Size(83, 12);
            this.lbViewName.TabIndex = 0;
            this.lbViewName.Text = "3D view name:";
            // 
            // cmbViewName
            // 
            this.cmbViewName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbViewName.FormattingEnabled = true;
            this.cmbViewName.Location = new System.Drawing.Point(110, 12);
            this.cmbViewName.Name = "cmbViewName";
            this.cmbViewName.Size = new System.Drawing.Size(200, 20);
            this.cmbViewName.TabIndex = 1;
            this.cmbViewName.Text = "Section Box";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbIncrease);
            this.groupBox1.Controls.Add(this.tbIncrease);
            this.groupBox1.Controls.Add(this.lbIncreaseUnit);
            this.groupBox1.Controls.Add(this.rbFixedSize);
            this.groupBox1.Controls.Add(this.tbWidth);
            this.groupBox1.Controls.Add(this.lbWidthUnit);
            this.groupBox1.Location = new System.Drawing.Point(9, 42);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(305, 80);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Section box size";
            // 
            // rbIncrease
            // 
            this.rbIncrease.AutoSize = true;
            this.rbIncrease.Checked = true;
            this.rbIncrease.Location = new System.Drawing.Point(14, 22);
            this.rbIncrease.Name = "rbIncrease";
            this.rbIncrease.Size = new System.Drawing.Size(155, 16);
            this.rbIncrease.TabIndex = 3;
            this.rbIncrease.TabStop = true;
            this.rbIncrease.Text = "Grow around selection by";
            this.rbIncrease.UseVisualStyleBackColor = true;
            // 
            // tbIncrease
            // 
            this.tbIncrease.Location = new System.Drawing.Point(175, 19);
            this.tbIncrease.Name = "tbIncrease";
            this.tbIncrease.Size = new System.Drawing.Size(55, 21);
            this.tbIncrease.TabIndex = 4;
            this.tbIncrease.Text = "0";
            this.tbIncrease.Validating += new System.ComponentModel.CancelEventHandler(this.tbIncrease_Validating);
            // 
            // lbIncreaseUnit
            // 
            this.lbIncreaseUnit.AutoSize = true;
            this.lbIncreaseUnit.Location = new System.Drawing.Point(236, 23);
            this.lbIncreaseUnit.Name = "lbIncreaseUnit";
            this.lbIncreaseUnit.Size = new System.Drawing.Size(17, 12);
            this.lbIncreaseUnit.TabIndex = 5;
            // 
            // rbFixedSize
            // 
            this.rbFixedSize.AutoSize = true;
            this.rbFixedSize.Location = new System.Drawing.Point(14, 51);
            this.rbFixedSize.Name = "rbFixedSize";
            this.rbFixedSize.Size = new System.Drawing.Size(119, 16);
            this.rbFixedSize.TabIndex = 6;
            this.rbFixedSize.Text = "Fixed size, width";
            this.rbFixedSize.UseVisualStyleBackColor = true;
            // 
            // tbWidth
            // 
            this.tbWidth.Location = new System.Drawing.Point(175, 48);
            this.tbWidth.Name = "tbWidth";
            this.tbWidth.Size = new System.Drawing.Size(55, 21);
            this.tbWidth.TabIndex = 7;
            this.tbWidth.Text = "0";
            this.tbWidth.Validating += new System.ComponentModel.CancelEventHandler(this.tbWidth_Validating);
            // 
            // lbWidthUnit
            // 
            this.lbWidthUnit.AutoSize = true;
            this.lbWidthUnit.Location = new System.Drawing.Point(236, 52);
            this.lbWidthUnit.Name = "lbWidthUnit";
            this.lbWidthUnit.Size = new System.Drawing.Size(17, 12);
            this.lbWidthUnit.TabIndex = 8;
            // 
            // ckbArrangeWindows
            // 
            this.ckbArrangeWindows.AutoSize = true;
            this.ckbArrangeWindows.Location = new System.Drawing.Point(23, 131);
            this.ckbArrangeWindows.Name = "ckbArrangeWindows";
            this.ckbArrangeWindows.Size = new System.Drawing.Size(186, 16);
            this.ckbArrangeWindows.TabIndex = 9;
            this.ckbArrangeWindows.Text = "Arrange windows side by side";
            this.ckbArrangeWindows.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(168, 158);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(70, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(244, 158);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SectionBoxSize
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(323, 193);
            this.Controls.Add(this.lbViewName);
            this.Controls.Add(this.cmbViewName);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ckbArrangeWindows);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SectionBoxSize";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Section Box";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Runs when focus leaves the box. On text that fails to parse, a message is shown and
        /// focus is held in the box.
        /// </summary>
        private void tbIncrease_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                double.Parse(tbIncrease.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show("Please enter a number.");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same check as tbIncrease_Validating, for the fixed width.
        /// </summary>
        private void tbWidth_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                double.Parse(tbWidth.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show("Please enter a number.");
                e.Cancel = true;
            }
        }
    }
}
