/*
 * Collects the settings for a partial 3D view of a Revit model: which floors to cover, top and
 * bottom offsets in millimetres, and two checkbox options. On Load the document's levels are
 * sorted and added to two combo boxes in the same order, so a combo index is also an index into
 * the sorted list; a saved settings file, if present, then restores the mode, offsets and
 * checkboxes. The three radio buttons switch modes, and each mode setter unchecks the other
 * buttons and shows or hides the combos. BottomElevation and TopElevation turn the selections into
 * elevations, which are checked against each other on an OK close, and the settings are saved
 * whenever a close goes through.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelvoDex.General;
using MelvoDex.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MelvoDex.General.Partial3DView
{
    /// <summary>
    /// 局部三维图表设置菜单
    /// </summary>
    public class Partial3DViewCreationForm : Form
    {
        /// <summary>
        /// 是否显示剪裁框
        /// </summary>
        public bool ShowSectionBox
        {
            // True when the section box checkbox is ticked; it starts unticked when no settings
            // file exists.
            get
            {
                return ckbShowSectionBox.Checked;
            }
        }

        /// <summary>
        /// 临时3d视图是重命名还是覆盖命名
        /// </summary>
        public bool Temp3dViewNameSetting
        {
            // True when the naming checkbox is ticked; with no settings file it starts ticked.
            get
            {
                return ckbTemp3dViewNameSetting.Checked;
            }
        }

        //公有Revit用于得到需要设置的标高数据
        private ExternalCommandData m_Revit;

        //本地用于计算高度
        private List<Level> m_SortedlevelList = new List<Level>();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox ckbShowSectionBox;
        private System.Windows.Forms.CheckBox ckbTemp3dViewNameSetting;
        /// <summary>
        /// In current-floor and single-floor modes this combo holds the one chosen level, and in
        /// multi-floor mode it holds the top level; its index lines up with m_SortedlevelList.
        /// </summary>
        private MelvoDex.Utility.MelvoDexComboBox cmbBoxSelTopFloor;
        /// <summary>
        /// Only visible and used in multi-floor mode, where its index picks the bottom level.
        /// </summary>
        private MelvoDex.Utility.MelvoDexComboBox cmbBoxSelBottomFloor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbSelTopFloor;
        private System.Windows.Forms.Label lbSelBottomFloor;
        private System.Windows.Forms.RadioButton radioBtnCurrentFloor;
        private System.Windows.Forms.RadioButton radioBtnSelectMultiFloors;
        private System.Windows.Forms.RadioButton radioBtnSelectOneFloor;
        private System.Windows.Forms.TextBox tbBottomOffset;
        private System.Windows.Forms.TextBox tbTopOffset;

        /// <summary>
        /// 初始化Revit
        /// </summary>
        /// <param name="cmdData"></param>
        public Partial3DViewCreationForm(ExternalCommandData cmdData)
        {
            // Only the command data is kept here; the level list stays empty until the Load
            // handler fills it, so the elevation methods depend on the form having loaded.
            m_Revit = cmdData;
            InitializeComponent();
        }

        /// <summary>
        /// 获取设置平面视图高度
        /// </summary>
        /// <returns></returns>
        public double BottomElevation()
        {
            // Picks a base level by the active mode, then adds the bottom offset text converted
            // from millimetres with UnitHelper. Example: the level at 3500 mm with offset "200"
            // gives 3700 mm, expressed in the units UnitHelper converts to.
            double elevation = 0.0;

            if (radioBtnCurrentFloor.Checked)
            {
                elevation = m_Revit.Application.ActiveUIDocument.ActiveView.GenLevel.Elevation;
            }
            else if (radioBtnSelectOneFloor.Checked)
            {
                // Single-floor mode keeps its choice in the top combo, so that index picks the
                // base level.
                Level selectedLevel = m_SortedlevelList[cmbBoxSelTopFloor.SelectedIndex];
                elevation = selectedLevel.Elevation;
            }
            else
            {
                // Only multi-floor mode reaches here; the bottom combo's index maps straight into
                // the sorted list.
                Level selectedLevel = m_SortedlevelList[cmbBoxSelBottomFloor.SelectedIndex];
                elevation = selectedLevel.Elevation;
            }
            // This is the same text the Validating handler checked with int.Parse, read as whole
            // millimetres.
            int baseOffsetValue = Convert.ToInt32(tbBottomOffset.Text);
            double baseOffet = UnitHelper.CovertToAPI(baseOffsetValue, DisplayUnitType.DUT_MILLIMETERS);

            return elevation + baseOffet;
        }

        /// <summary>
        /// 释放窗体资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the container when disposing, then lets the base Form release its controls
            // and handle.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 获取所有按照标高排序的Level
        /// </summary>
        /// <param name="doc"></param>
        private List<Level> GetSortLevels(Document doc)
        {
            // Collects every Level in the document and orders the list with LevelComparer; the
            // resulting positions are the indices both combo boxes share, so the list must not be
            // reordered without refilling them.
            List<Level> levelList = new List<Level>();
            // 获取当前工程所有标高
            foreach (Element elem in new FilteredElementCollector(doc).OfClass(typeof(Level)).ToElements())
            {
                Level level = elem as Level;
                if (null == level)
                {
                    continue;
                }
                levelList.Add(level);
            }
            // 按高度排序
            levelList.Sort(new LevelComparer());

            return levelList;
        }

        /// <summary>
        /// Builds the controls and wires the events. The current-floor radio is set checked before
        /// its CheckedChanged handler is attached, so no mode setter runs before the Load handler
        /// has read the levels; the OK and Cancel buttons close the dialog through their
        /// DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbBoxSelBottomFloor = new MelvoDex.Utility.MelvoDexComboBox();
            this.cmbBoxSelTopFloor = new MelvoDex.Utility.MelvoDexComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbSelBottomFloor = new System.Windows.Forms.Label();
            this.lbSelTopFloor = new System.Windows.Forms.Label();
            this.radioBtnSelectMultiFloors = new System.Windows.Forms.RadioButton();
            this.radioBtnSelectOneFloor = new System.Windows.Forms.RadioButton();
            this.radioBtnCurrentFloor = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbBottomOffset = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTopOffset = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ckbTemp3dViewNameSetting = new System.Windows.Forms.CheckBox();
            this.ckbShowSectionBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(62, 277);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(55, 23);
            this.btnOk.TabIndex = 12;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(135, 277);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(55, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbSelBottomFloor);
            this.groupBox1.Controls.Add(this.lbSelTopFloor);
            this.groupBox1.Controls.Add(this.radioBtnSelectMultiFloors);
            this.groupBox1.Controls.Add(this.radioBtnSelectOneFloor);
            this.groupBox1.Controls.Add(this.radioBtnCurrentFloor);
            this.groupBox1.Controls.Add(this.cmbBoxSelBottomFloor);
            this.groupBox1.Controls.Add(this.cmbBoxSelTopFloor);
            this.groupBox1.Location = new System.Drawing.Point(9, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(255, 108);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "楼层选择";
            // 
            // cmbBoxSelBottomFloor
            // 
            this.cmbBoxSelBottomFloor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxSelBottomFloor.FormattingEnabled = true;
            this.cmbBoxSelBottomFloor.Location = new System.Drawing.Point(81, 80);
            this.cmbBoxSelBottomFloor.Name = "cmbBoxSelBottomFloor";
            this.cmbBoxSelBottomFloor.Size = new System.Drawing.Size(121, 20);
            this.cmbBoxSelBottomFloor.TabIndex = 7;
            // 
            // cmbBoxSelTopFloor
            // 
            this.cmbBoxSelTopFloor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxSelTopFloor.FormattingEnabled = true;
            this.cmbBoxSelTopFloor.Location = new System.Drawing.Point(81, 51);
            this.cmbBoxSelTopFloor.Name = "cmbBoxSelTopFloor";
            this.cmbBoxSelTopFloor.Size = new System.Drawing.Size(121, 20);
            this.cmbBoxSelTopFloor.TabIndex = 6;
            // 
            // lbSelBottomFloor
            // 
            this.lbSelBottomFloor.AutoSize = true;
            this.lbSelBottomFloor.Location = new System.Drawing.Point(14, 82);
            this.lbSelBottomFloor.Name = "lbSelBottomFloor";
            this.lbSelBottomFloor.Size = new System.Drawing.Size(53, 12);
            this.lbSelBottomFloor.TabIndex = 9;
            this.lbSelBottomFloor.Text = "底部楼层";
            // 
            // lbSelTopFloor
            // 
            this.lbSelTopFloor.AutoSize = true;
            this.lbSelTopFloor.Location = new System.Drawing.Point(14, 56);
            this.lbSelTopFloor.Name = "lbSelTopFloor";
            this.lbSelTopFloor.Size = new System.Drawing.Size(53, 12);
            this.lbSelTopFloor.TabIndex = 8;
            this.lbSelTopFloor.Text = "顶部楼层";
            // 
            // radioBtnSelectMultiFloors
            // 
            this.radioBtnSelectMultiFloors.AutoSize = true;
            this.radioBtnSelectMultiFloors.Location = new System.Drawing.Point(169, 20);
            this.radioBtnSelectMultiFloors.Name = "radioBtnSelectMultiFloors";
            this.radioBtnSelectMultiFloors.Size = new System.Drawing.Size(71, 16);
            this.radioBtnSelectMultiFloors.TabIndex = 5;
            this.radioBtnSelectMultiFloors.Text = "选择多层";
            this.radioBtnSelectMultiFloors.UseVisualStyleBackColor = true;
            this.radioBtnSelectMultiFloors.CheckedChanged += new System.EventHandler(this.rbSelectMultiFloors_CheckedChanged);
            // 
            // radioBtnSelectOneFloor
            // 
            this.radioBtnSelectOneFloor.AutoSize = true;
            this.radioBtnSelectOneFloor.Location = new System.Drawing.Point(92, 20);
            this.radioBtnSelectOneFloor.Name = "radioBtnSelectOneFloor";
            this.radioBtnSelectOneFloor.Size = new System.Drawing.Size(71, 16);
            this.radioBtnSelectOneFloor.TabIndex = 3;
            this.radioBtnSelectOneFloor.Text = "选择单层";
            this.radioBtnSelectOneFloor.UseVisualStyleBackColor = true;
            this.radioBtnSelectOneFloor.CheckedChanged += new System.EventHandler(this.rbSelectOneFloor_CheckedChanged);
            // 
            // radioBtnCurrentFloor
            // 
            this.radioBtnCurrentFloor.AutoSize = true;
            this.radioBtnCurrentFloor.Checked = true;
            this.radioBtnCurrentFloor.Location = new System.Drawing.Point(15, 20);
            this.radioBtnCurrentFloor.Name = "radioBtnCurrentFloor";
            this.radioBtnCurrentFloor.Size = new System.Drawing.Size(71, 16);
            this.radioBtnCurrentFloor.TabIndex = 2;
            this.radioBtnCurrentFloor.TabStop = true;
            this.radioBtnCurrentFloor.Text = "当前楼层";
            this.radioBtnCurrentFloor.UseVisualStyleBackColor = true;
            this.radioBtnCurrentFloor.CheckedChanged += new System.EventHandler(this.rbCurrentFloor_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tbBottomOffset);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.tbTopOffset);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(9, 120);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(255, 77);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "偏移量";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(203, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 21;
            this.label4.Text = "mm";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(203, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 20;
            this.label3.Text = "mm";
            // 
            // tbBottomOffset
            // 
            this.tbBottomOffset.Location = new System.Drawing.Point(130, 46);
            this.tbBottomOffset.Name = "tbBottomOffset";
            this.tbBottomOffset.Size = new System.Drawing.Size(55, 21);
            this.tbBottomOffset.TabIndex = 19;
            this.tbBottomOffset.Validating += new System.ComponentModel.CancelEventHandler(this.tbBottomOffset_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 12);
            this.label2.TabIndex = 18;
            this.label2.Text = "下部剪裁相对偏移";
            // 
            // tbTopOffset
            // 
            this.tbTopOffset.Location = new System.Drawing.Point(130, 17);
            this.tbTopOffset.Name = "tbTopOffset";
            this.tbTopOffset.Size = new System.Drawing.Size(55, 21);
            this.tbTopOffset.TabIndex = 17;
            this.tbTopOffset.Validating += new System.ComponentModel.CancelEventHandler(this.tbTopOffset_Validating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = "上部剪裁相对偏移";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ckbTemp3dViewNameSetting);
            this.groupBox3.Controls.Add(this.ckbShowSectionBox);
            this.groupBox3.Location = new System.Drawing.Point(9, 199);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(255, 72);
            this.groupBox3.TabIndex = 18;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "其它";
            // 
            // ckbTemp3dViewNameSetting
            // 
            this.ckbTemp3dViewNameSetting.AutoSize = true;
            this.ckbTemp3dViewNameSetting.Location = new System.Drawing.Point(14, 45);
            this.ckbTemp3dViewNameSetting.Name = "ckbTemp3dViewNameSetting";
            this.ckbTemp3dViewNameSetting.Size = new System.Drawing.Size(216, 16);
            this.ckbTemp3dViewNameSetting.TabIndex = 9;
            this.ckbTemp3dViewNameSetting.Text = "新生成临时3D视图覆盖上次生成视图";
            this.ckbTemp3dViewNameSetting.UseVisualStyleBackColor = true;
            // 
            // ckbShowSectionBox
            // 
            this.ckbShowSectionBox.AutoSize = true;
            this.ckbShowSectionBox.Location = new System.Drawing.Point(14, 20);
            this.ckbShowSectionBox.Name = "ckbShowSectionBox";
            this.ckbShowSectionBox.Size = new System.Drawing.Size(84, 16);
            this.ckbShowSectionBox.TabIndex = 8;
            this.ckbShowSectionBox.Text = "显示剪裁框";
            this.ckbShowSectionBox.UseVisualStyleBackColor = true;
            // 
            // Partial3DViewCreationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(273, 318);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Partial3DViewCreationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "局部三维";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Partial3DViewForm_FormClosing);
            this.Load += new System.EventHandler(this.Partial3DViewForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 判断前值是否小于或等于后值
        /// </summary>
        private bool Lessthan_Or_Equal(double val1, double val2)
        {
            // Compares with a 1e-9 tolerance, so values that differ only by rounding count as
            // equal. Example: val1 = 10.0 and val2 = 10.0 - 5e-10 give a difference of 5e-10,
            // which is not above 1e-9, so the result is true.
            return val1 - val2 <= 1e-9;
        }

        /// <summary>
        /// 初始化窗体数据
        /// </summary>
        private void LoadStoreFormData()
        {
            // Without a settings file the form falls back to current-floor mode with zero offsets,
            // the section box off and the naming checkbox on; these steps mirror
            // SetSelectCurrentFloorMode.
            string path = PathUtil.GetPartial3DViewSettingsPath();
            if (!File.Exists(path))
            {
                radioBtnCurrentFloor.Checked = true;
                radioBtnSelectOneFloor.Checked = false;
                radioBtnSelectMultiFloors.Checked = false;
                lbSelTopFloor.Text = "当前楼层:";
                Level currentLevel = m_Revit.Application.ActiveUIDocument.ActiveView.GenLevel;
                int index = m_SortedlevelList.FindIndex(s => s.Id.IntegerValue == currentLevel.Id.IntegerValue);
                cmbBoxSelTopFloor.SelectedIndex = index;
                cmbBoxSelTopFloor.Enabled = false;
                lbSelBottomFloor.Visible = false;
                cmbBoxSelBottomFloor.Visible = false;
                tbTopOffset.Text = "0";
                tbBottomOffset.Text = "0";
                ckbShowSectionBox.Checked = false;
                ckbTemp3dViewNameSetting.Checked = true;
            }
            else
            {
                // Only the mode, checkbox states and offset texts are stored; combo selections are
                // not, so each mode setter below resets them to its own defaults.
                Partial3DViewSettings settings = JsonSettings.JsonDeserialize<Partial3DViewSettings>(path);
                // Setting Checked fires the CheckedChanged handler, which calls the mode setter
                // when the value becomes true; the explicit call covers the case where the value
                // does not change and no event fires, as with current-floor mode, which is checked
                // from the start.
                radioBtnCurrentFloor.Checked = settings.CurrentFloorChecked; if (radioBtnCurrentFloor.Checked)
                {
                    SetSelectCurrentFloorMode();
                }
                radioBtnSelectOneFloor.Checked = settings.SelectOneFloorChecked; if (radioBtnSelectOneFloor.Checked)
                {
                    SetSelectOneFloorMode();
                }
                radioBtnSelectMultiFloors.Checked = settings.SelectMultiFloorsChecked; if (radioBtnSelectMultiFloors.Checked)
                {
                    SetSelectMultiFloorsMode();
                }

                // The offset texts are restored as the stored strings, without parsing.
                ckbShowSectionBox.Checked = settings.ShowSectionBox;
                ckbTemp3dViewNameSetting.Checked = settings.Temp3dViewNameSettingChecked;
                tbTopOffset.Text = settings.TopOffset;
                tbBottomOffset.Text = settings.BottomOffset;
            }
        }

        /// <summary>
        /// Runs on any close. With OK it checks the floor order and the computed heights, and if
        /// either check fails it shows a message and cancels the close; a cancelled close skips the
        /// save.
        /// </summary>
        private void Partial3DViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The floor order is checked in the multi-floor mode only, because the other modes
            // derive the top from the next level up or a fixed height; the heights in every mode.
            if (this.DialogResult == DialogResult.OK)
            {
                if (radioBtnSelectMultiFloors.Checked && cmbBoxSelTopFloor.SelectedIndex < cmbBoxSelBottomFloor.SelectedIndex)
                {
                    MessageBox.Show("选择的顶部楼层低于底部楼层。");
                    e.Cancel = true;
                    return;
                }
                if (Lessthan_Or_Equal(this.TopElevation(), this.BottomElevation()))
                {
                    MessageBox.Show("顶标高不能小于或者等于底标高。");
                    e.Cancel = true;
                    return;
                }
            }
            // Reached on an OK close that passes the checks and on every other close, so the
            // settings are saved even when the user cancels.
            WriteStoreFormDate();
        }

        private void Partial3DViewForm_Load(object sender, EventArgs e)
        {
            // The levels are read and both combos filled in sorted order before LoadStoreFormData
            // runs, which needs them to set the selected indices.
            Document doc = m_Revit.Application.ActiveUIDocument.Document;
            m_SortedlevelList = GetSortLevels(doc);
            foreach (Level level in m_SortedlevelList)
            {
                cmbBoxSelTopFloor.Items.Add(level.Name);
                cmbBoxSelBottomFloor.Items.Add(level.Name);
            }
            LoadStoreFormData();
        }

        private void rbCurrentFloor_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnCurrentFloor.Checked)
            {
                this.SetSelectCurrentFloorMode();
            }
        }

        private void rbSelectMultiFloors_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnSelectMultiFloors.Checked)
            {
                this.SetSelectMultiFloorsMode();
            }
        }

        private void rbSelectOneFloor_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnSelectOneFloor.Checked)
            {
                this.SetSelectOneFloorMode();
            }
        }

        private void SetSelectCurrentFloorMode()
        {
            Level currentLevel = m_Revit.Application.ActiveUIDocument.ActiveView.GenLevel;
            // FindIndex matches the active view's level by the integer value of its Id to find its
            // position in the sorted list and in the combo.
            int index = m_SortedlevelList.FindIndex(s => s.Id.IntegerValue == currentLevel.Id.IntegerValue);
            radioBtnSelectOneFloor.Checked = false;
            radioBtnSelectMultiFloors.Checked = false;
            lbSelTopFloor.Text = "当前楼层:";
            cmbBoxSelTopFloor.SelectedIndex = index;
            // In this mode the combo only shows the current level, so it is disabled and the
            // bottom combo is hidden.
            cmbBoxSelTopFloor.Enabled = false;
            lbSelBottomFloor.Visible = false;
            cmbBoxSelBottomFloor.Visible = false;
        }

        private void SetSelectMultiFloorsMode()
        {
            radioBtnCurrentFloor.Checked = false;
            radioBtnSelectOneFloor.Checked = false;
            lbSelTopFloor.Text = "顶部楼层";
            cmbBoxSelTopFloor.Enabled = true;
            // Entering multi-floor mode selects the highest level as top and the lowest as bottom,
            // spanning all levels.
            cmbBoxSelTopFloor.SelectedIndex = cmbBoxSelBottomFloor.Items.Count - 1;
            lbSelBottomFloor.Visible = true;
            cmbBoxSelBottomFloor.Visible = true;
            lbSelBottomFloor.Text = "底部楼层:";
            cmbBoxSelBottomFloor.SelectedIndex = 0;
        }

        private void SetSelectOneFloorMode()
        {
            radioBtnCurrentFloor.Checked = false;
            radioBtnSelectMultiFloors.Checked = false;
            lbSelTopFloor.Text = "选择楼层:";
            cmbBoxSelTopFloor.Enabled = true;
            // Entering single-floor mode selects the lowest level.
            cmbBoxSelTopFloor.SelectedIndex = 0;
            lbSelBottomFloor.Visible = false;
            cmbBoxSelBottomFloor.Visible = false;
        }

        private void tbBottomOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Rejects text that int.Parse cannot read; cancelling the event keeps focus in the box
            // until the user enters a whole number of millimetres.
            try
            {
                // Text too large for an int throws OverflowException, which gets the same message.
                int.Parse(tbBottomOffset.Text);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                MessageBox.Show("请输入一个整数。");
                e.Cancel = true;
            }
        }

        private void tbTopOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same check as for the bottom offset, applied to the top offset box.
            try
            {
                int.Parse(tbTopOffset.Text);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                MessageBox.Show("请输入一个整数。");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 获取设置平面视图高度
        /// </summary>
        public double TopElevation()
        {
            // In current-floor and single-floor modes the top is the next level above the chosen
            // one, or BottomElevation plus 3000 mm when the chosen level is the highest, so the
            // bottom offset is counted too. In multi-floor mode the top is the level above the
            // chosen top, or the highest level plus 3000 mm. The top offset is added last.
            double elevation = 0.0;

            if (radioBtnCurrentFloor.Checked || radioBtnSelectOneFloor.Checked)
            {
                if (cmbBoxSelTopFloor.SelectedIndex == cmbBoxSelTopFloor.Items.Count - 1)
                {
                    // Example: levels at 0, 3500 and 7000 mm, with 7000 chosen, a bottom offset of
                    // 200 and a top offset of 100, give 7000 + 200 + 3000 + 100 = 10300 mm.
                    elevation = BottomElevation() + UnitHelper.CovertToAPI(3000, DisplayUnitType.DUT_MILLIMETERS);
                }
                else
                {
                    // Example: with levels at 0, 3500 and 7000 mm and index 1 chosen, the top is
                    // the level at 7000 mm, so the view covers that whole storey.
                    Level boundLevel = m_SortedlevelList[cmbBoxSelTopFloor.SelectedIndex + 1];
                    elevation = boundLevel.Elevation;
                }
            }
            else
            {
                if (cmbBoxSelTopFloor.SelectedIndex == cmbBoxSelTopFloor.Items.Count - 1)
                {
                    Level boundLevel = m_SortedlevelList[cmbBoxSelTopFloor.SelectedIndex];
                    // No bottom offset is included here, unlike the single-floor case above; only
                    // the top offset is added below.
                    elevation = boundLevel.Elevation + UnitHelper.CovertToAPI(3000, DisplayUnitType.DUT_MILLIMETERS);
                }
                else
                {
                    // The bound is the level above the chosen top floor, so the chosen top storey
                    // is included in full.
                    Level boundLevel = m_SortedlevelList[cmbBoxSelTopFloor.SelectedIndex + 1];
                    elevation = boundLevel.Elevation;
                }
            }
            // Read as whole millimetres and converted in the same way as the bottom offset.
            int topOffsetValue = Convert.ToInt32(tbTopOffset.Text);
            double topOffet = UnitHelper.CovertToAPI(topOffsetValue, DisplayUnitType.DUT_MILLIMETERS);

            return elevation + topOffet;
        }

        /// <summary>
        /// 写入窗体设置
        /// </summary>
        private void WriteStoreFormDate()
        {
            // Captures the current mode flags, the checkboxes and the raw offset texts; these are
            // the properties LoadStoreFormData reads back.
            Partial3DViewSettings settings = new Partial3DViewSettings
            {
                CurrentFloorChecked = radioBtnCurrentFloor.Checked,
                SelectOneFloorChecked = radioBtnSelectOneFloor.Checked,
                SelectMultiFloorsChecked = radioBtnSelectMultiFloors.Checked,
                ShowSectionBox = ckbShowSectionBox.Checked,
                Temp3dViewNameSettingChecked = ckbTemp3dViewNameSetting.Checked,
                TopOffset = tbTopOffset.Text,
                BottomOffset = tbBottomOffset.Text

            };
            // Written to the same path that LoadStoreFormData checks on the next load.
            JsonSettings.JsonSerialize<Partial3DViewSettings>(PathUtil.GetPartial3DViewSettingsPath(), settings);
        }
    }
}
