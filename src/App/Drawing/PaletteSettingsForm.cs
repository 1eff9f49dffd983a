/*
 * Shows and edits the toolkit's settings, which live in the static DrawingSettings, in a three-tab
 * WinForms dialog; the class is licence-checked once by a static constructor. On Load the controls
 * are filled from DrawingSettings: language combos from the installed keyboard layouts, checkboxes
 * and radio buttons from integer flags, the command list, numeric text fields, and one grid row
 * per LayerInfo. The grid's context menu edits rows through a modal LayerPropertiesForm and
 * changes DrawingSettings.LayerFileLines right away. Other edits stay in the controls until OK
 * copies them back and saves, so Exit, Escape and Enter discard them but not the LayerFileLines
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using BELTENIA.Properties;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using App.Licensing;
namespace App.Drawing
{
    /// <summary>
    /// The provider named here is the one LicenseManager.Validate consults in the static
    /// constructor.
    /// </summary>
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public class PaletteSettingsForm : Form
    {
        private System.Windows.Forms.Label lblBefKB;
        private System.Windows.Forms.Label lblAftKB;
        private System.Windows.Forms.Button btOK;
        /// <summary>
        /// Holds one entry per installed input language; its SelectedIndex is stored as
        /// DrawingSettings.SecondaryLanguageIndex, so the position in the list is the stored value.
        /// </summary>
        private System.Windows.Forms.ComboBox cmBefKBInSet;
        /// <summary>
        /// Filled the same way as cmBefKBInSet; its SelectedIndex becomes
        /// DrawingSettings.PrimaryLanguageIndex.
        /// </summary>
        private System.Windows.Forms.ComboBox cmAfKBInSet;
        private System.Windows.Forms.GroupBox gbInput;
        private System.Windows.Forms.GroupBox gbEndTag;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.TextBox txEndTag;
        /// <summary>
        /// Edited copy of DrawingSettings.SecondaryLanguageCommands; entries are written back only
        /// when OK is pressed.
        /// </summary>
        private System.Windows.Forms.ListBox lbEndTag;
        private System.Windows.Forms.CheckBox cbFormatActive;
        private System.Windows.Forms.PictureBox pbWeiXin;
        private System.Windows.Forms.Label lblWeiXin;
        private System.Windows.Forms.Button btPartSetup;
        private System.Windows.Forms.GroupBox gbFormat;
        private System.Windows.Forms.LinkLabel linkauthor;
        private System.Windows.Forms.GroupBox gbFont;
        private System.Windows.Forms.RadioButton rbFontThe;
        private System.Windows.Forms.RadioButton rbFontTwo;
        private System.Windows.Forms.RadioButton rbFontOne;
        private System.Windows.Forms.Label lblEndTagTip;
        private System.Windows.Forms.CheckBox cbtxSame;
        private System.Windows.Forms.CheckBox cbtxAlign;
        private System.Windows.Forms.TabControl tcOption;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpPart;
        private System.Windows.Forms.GroupBox gbPartLayer;
        private System.Windows.Forms.CheckBox cbLetAllPartLayer;
        private System.Windows.Forms.Button btEixt;
        private System.Windows.Forms.GroupBox gbPartSize;
        private System.Windows.Forms.TextBox txSpecHigh;
        private System.Windows.Forms.Label lblSpecHigh;
        private System.Windows.Forms.TextBox txPartHigh;
        private System.Windows.Forms.Label lblPartHigh;
        private System.Windows.Forms.TextBox txPartWidth;
        private System.Windows.Forms.Label lblPartWidth;
        private System.Windows.Forms.TabPage tpPartFeature;
        /// <summary>
        /// Columns 0 to 6 are position, layer name, colour index, linetype, lineweight text, plot
        /// flag and description; every handler below reads and writes cells by these indexes, so
        /// reordering the columns breaks them.
        /// </summary>
        private System.Windows.Forms.DataGridView dgPartFeature;
        private System.Windows.Forms.CheckBox cbNewLayer;
        private System.Windows.Forms.ContextMenuStrip cmPartFeature;
        private System.Windows.Forms.ToolStripMenuItem 添加部件代码ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 修改部件代码ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 删除部件代码ToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPartCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLinetype;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLineWeight;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colPlot;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        /// <summary>
        /// Row last right-clicked in dgPartFeature; the modify and delete menu items act on this
        /// row and check it against the current row count first.
        /// </summary>
        private int selectedRowIndex = 0;
        /// <summary>
        /// Container the designer code creates for components such as the context menu; Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Runs once per AppDomain, before the first instance is built. Validate throws
        /// LicenseException when no licence is granted, and from a static constructor that surfaces
        /// as TypeInitializationException on every later attempt to use the type.
        /// </summary>
        static PaletteSettingsForm()
        {
            LicenseManager.Validate(typeof(PaletteSettingsForm));
        }

        public PaletteSettingsForm()
        {
            // Only builds the controls; values from DrawingSettings are loaded later in the Load
            // handler, so the designer defaults are overwritten there.
            InitializeComponent();
        }
        //确定
        private void btOK_Click(System.Object sender, System.EventArgs e)
        {
            // Each checkbox is turned into a 0/1 integer flag, the same encoding the Load handler
            // reads back.
            if (cbNewLayer.Checked)
            {
                DrawingSettings.DoubleClickEdit = 1;
            }
            else DrawingSettings.DoubleClickEdit = 0;

            if (cbFormatActive.Checked)
                DrawingSettings.FormatEnabled = 1;
            else DrawingSettings.FormatEnabled = 0;
            if (cbtxSame.Checked)
                DrawingSettings.EnterSwitchesBack = 1;
            else DrawingSettings.EnterSwitchesBack = 0;
            if (cbtxAlign.Checked)
                DrawingSettings.EscSwitchesBack = 1;
            else DrawingSettings.EscSwitchesBack = 0;

            // The three radio buttons map to DoubleClickMode 0, 1 and 2; if none is checked the
            // previous mode is kept.
            if (rbFontOne.Checked)
            {
                DrawingSettings.DoubleClickMode = 0;
            }
            if (rbFontTwo.Checked)
            {
                DrawingSettings.DoubleClickMode = 1;
            }
            if (rbFontThe.Checked)
            {
                DrawingSettings.DoubleClickMode = 2;
            }

            // A combo with no selection gives -1, and -1 is stored as it is.
            DrawingSettings.SecondaryLanguageIndex = cmBefKBInSet.SelectedIndex;
            DrawingSettings.PrimaryLanguageIndex = cmAfKBInSet.SelectedIndex;

            // The list is rebuilt from scratch, so deleted commands disappear and empty entries
            // are dropped.
            DrawingSettings.SecondaryLanguageCommands.Clear();
            foreach (Object o in lbEndTag.Items)
            {
                if (o.ToString().Length > 0)
                    DrawingSettings.SecondaryLanguageCommands.Add(o.ToString());
            }
            // The flag is inverted: checked stores 0, unchecked stores 1, matching the test in the
            // Load handler.
            if (cbLetAllPartLayer.Checked)
                DrawingSettings.OffsetX = 0;
            else DrawingSettings.OffsetX = 1;

            DrawingSettings.BaseTextHeight = ValueExtensions.ParseIntOrZero(txPartHigh.Text);
            DrawingSettings.LineSpacing = ValueExtensions.ParseDoubleOrZero(txPartWidth.Text);

            DrawingSettings.DrawingScale = ValueExtensions.ParseIntOrZero(txSpecHigh.Text);
            // Layers is replaced by a new list built only from grid rows, so rows removed from the
            // grid are gone from the saved settings.
            DrawingSettings.Layers = new List<LayerInfo>();
            foreach (DataGridViewRow row in dgPartFeature.Rows)
            {
                // Convert.ToString turns a null cell into an empty string, so rows whose name cell
                // is null or blank are skipped instead of throwing.
                if (Convert.ToString(row.Cells[1].Value).Trim() != "")
                {
                    LayerInfo layerInfo = new LayerInfo();
                    layerInfo.Name = row.Cells[1].Value.ToString().Trim();
                    layerInfo.ColorIndex = (short)ValueExtensions.ParseIntOrZero(row.Cells[2].Value.ToString().Trim());
                    layerInfo.LinetypeName = row.Cells[3].Value.ToString().Trim();
                    // The lineweight text is matched against a fixed series of string-table
                    // entries, one per LineWeight value; text that matches none leaves LineWeight
                    // as LayerInfo initialised it.
                    string lineweightText = row.Cells[4].Value.ToString().Trim();
                    if (lineweightText == Config.StringTable.Get(740)) layerInfo.LineWeight = LineWeight.LineWeight000;
                    else if (lineweightText == Config.StringTable.Get(744)) layerInfo.LineWeight = LineWeight.LineWeight005;
                    else if (lineweightText == Config.StringTable.Get(748)) layerInfo.LineWeight = LineWeight.LineWeight009;
                    else if (lineweightText == Config.StringTable.Get(752)) layerInfo.LineWeight = LineWeight.LineWeight013;
                    else if (lineweightText == Config.StringTable.Get(756)) layerInfo.LineWeight = LineWeight.LineWeight015;
                    else if (lineweightText == Config.StringTable.Get(760)) layerInfo.LineWeight = LineWeight.LineWeight018;
                    else if (lineweightText == Config.StringTable.Get(764)) layerInfo.LineWeight = LineWeight.LineWeight020;
                    else if (lineweightText == Config.StringTable.Get(768)) layerInfo.LineWeight = LineWeight.LineWeight025;
                    else if (lineweightText == Config.StringTable.Get(772)) layerInfo.LineWeight = LineWeight.LineWeight030;
                    else if (lineweightText == Config.StringTable.Get(776)) layerInfo.LineWeight = LineWeight.LineWeight035;
                    else if (lineweightText == Config.StringTable.Get(780)) layerInfo.LineWeight = LineWeight.LineWeight040;
                    else if (lineweightText == Config.StringTable.Get(784)) layerInfo.LineWeight = LineWeight.LineWeight050;
                    else if (lineweightText == Config.StringTable.Get(788)) layerInfo.LineWeight = LineWeight.LineWeight053;
                    else if (lineweightText == Config.StringTable.Get(792)) layerInfo.LineWeight = LineWeight.LineWeight060;
                    else if (lineweightText == Config.StringTable.Get(796)) layerInfo.LineWeight = LineWeight.LineWeight070;
                    else if (lineweightText == Config.StringTable.Get(800)) layerInfo.LineWeight = LineWeight.LineWeight080;
                    else if (lineweightText == Config.StringTable.Get(804)) layerInfo.LineWeight = LineWeight.LineWeight090;
                    // The plot cell must hold a bool; both Load and the add and modify handlers
                    // store true or false there.
                    if ((bool)row.Cells[5].Value) layerInfo.IsOn = true;
                    else layerInfo.IsOn = false;
                    layerInfo.Description = row.Cells[6].Value.ToString().Trim();
                    DrawingSettings.Layers.Add(layerInfo);
                }
            }
            // Both saves run only after DrawingSettings has been fully refreshed from the
            // controls, and the form closes only after they return.
            ToolkitHelpers.SaveConfigFile();
            ToolkitHelpers.SaveLineCache();
            Close();
        }
        private void PaletteSettingsForm_Load(System.Object sender, System.EventArgs e)
        {
            // Items are added in the order of InstalledInputLanguages, each prefixed with its
            // position, so a stored index points back to the same layout as long as the installed
            // set has not changed.
            System.Windows.Forms.InputLanguageCollection inputLanguages = System.Windows.Forms.InputLanguage.InstalledInputLanguages;
            int i = 0;
            foreach (System.Windows.Forms.InputLanguage language in inputLanguages)
            {
                cmBefKBInSet.Items.Add(i.ToString() + Config.StringTable.Get(492) + language.LayoutName);
                cmAfKBInSet.Items.Add(i.ToString() + Config.StringTable.Get(492) + language.LayoutName);
                i++;
            }
            // A stored index that is not below the number of layouts (for example 3 when only 2
            // are installed) clears the selection instead.
            cmBefKBInSet.SelectedIndex = DrawingSettings.SecondaryLanguageIndex < i ? DrawingSettings.SecondaryLanguageIndex : -1;
            cmAfKBInSet.SelectedIndex = DrawingSettings.PrimaryLanguageIndex < i ? DrawingSettings.PrimaryLanguageIndex : -1;
            if (DrawingSettings.DoubleClickEdit == 1) cbNewLayer.Checked = true;
            else cbNewLayer.Checked = false;
            if (DrawingSettings.EnterSwitchesBack == 1) cbtxSame.Checked = true;
            else cbtxSame.Checked = false;
            if (DrawingSettings.EscSwitchesBack == 1) cbtxAlign.Checked = true;
            else cbtxAlign.Checked = false;
            if (DrawingSettings.FormatEnabled == 1) cbFormatActive.Checked = true;
            else cbFormatActive.Checked = false;
            // A mode outside 0–2 leaves the designer default, where rbFontOne is checked.
            if (DrawingSettings.DoubleClickMode == 0)
            {
                rbFontOne.Checked = true;
                rbFontTwo.Checked = false;
                rbFontThe.Checked = false;
            }
            else if (DrawingSettings.DoubleClickMode == 1)
            {
                rbFontOne.Checked = false;
                rbFontTwo.Checked = true;
                rbFontThe.Checked = false;
            }
            else if (DrawingSettings.DoubleClickMode == 2)
            {
                rbFontOne.Checked = false;
                rbFontTwo.Checked = false;
                rbFontThe.Checked = true;
            }
            // The list is cleared first so that it holds exactly the non-empty stored commands.
            lbEndTag.Items.Clear();
            foreach (String lbItem in DrawingSettings.SecondaryLanguageCommands)
            {
                if (lbItem.Length > 0)
                    lbEndTag.Items.Add(lbItem);
            }
            if (DrawingSettings.OffsetX == 0)
                cbLetAllPartLayer.Checked = true;
            else cbLetAllPartLayer.Checked = false;
            // Numbers are shown using format strings taken from the string table.
            txPartHigh.Text = DrawingSettings.BaseTextHeight.ToString(Config.StringTable.Get(3244));
            txPartWidth.Text = DrawingSettings.LineSpacing.ToString(Config.StringTable.Get(640));
            txSpecHigh.Text = DrawingSettings.DrawingScale.ToString(Config.StringTable.Get(3244));

            int iIndex = 0;
            // One grid row per stored layer, in list order, so row i1 matches
            // DrawingSettings.Layers[i1].
            for (int i1 = 0; i1 < DrawingSettings.Layers.Count; i1++)
            {
                dgPartFeature.Rows.Add(new DataGridViewRow());
                // The header gets the 0-based position and column 0 gets the 1-based one, since
                // iIndex is incremented in between: the first layer shows header "0" and cell
                // value 1.
                dgPartFeature.Rows[i1].HeaderCell.Value = (iIndex++).ToString();
                LayerInfo layerInfo = DrawingSettings.Layers[i1];
                dgPartFeature.Rows[i1].Cells[0].Value = iIndex;
                dgPartFeature.Rows[i1].Cells[1].Value = layerInfo.Name;
                dgPartFeature.Rows[i1].Cells[2].Value = layerInfo.ColorIndex;
                // The colour cell's background is painted with the colour ToAciColor returns for
                // the index.
                dgPartFeature.Rows[i1].Cells[2].Style.BackColor = ToolkitHelpers.ToAciColor(layerInfo.ColorIndex);
                dgPartFeature.Rows[i1].Cells[3].Value = layerInfo.LinetypeName.ToUpper();
                // Removing the first 10 characters strips the "LineWeight" prefix from the enum
                // name, so LineWeight025 shows as "025".
                dgPartFeature.Rows[i1].Cells[4].Value = layerInfo.LineWeight.ToString().Remove(0, 10);
                if (layerInfo.IsOn) dgPartFeature.Rows[i1].Cells[5].Value = true;
                else dgPartFeature.Rows[i1].Cells[5].Value = false;
                dgPartFeature.Rows[i1].Cells[6].Value = layerInfo.Description;
            }
            // Sorting is disabled so that row positions stay in line with the stored layer order
            // and the 1-based numbers in column 0.
            for (int i1 = 0; i1 < dgPartFeature.Columns.Count; i1++)
            {
                dgPartFeature.Columns[i1].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            dgPartFeature.AllowUserToAddRows = false;
            // The grid is read-only; rows are changed only through the context-menu dialogs.
            dgPartFeature.ReadOnly = true;
            dgPartFeature.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgPartFeature.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            dgPartFeature.RowHeadersWidth = 50;
            dgPartFeature.RowHeadersVisible = false;
            dgPartFeature.AllowUserToResizeRows = false;
            dgPartFeature.ClearSelection();
        }
        private void btExit_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }
        private void PaletteSettingsForm_PreviewKeyDown(System.Object sender, PreviewKeyDownEventArgs e)
        {
            // KeyPreview is on, so either key closes the form without copying anything into
            // DrawingSettings.
            if (e.KeyCode == Keys.Escape) Close();
            if (e.KeyCode == Keys.Enter) Close();
        }
        private void btnAdd_Click(System.Object sender, System.EventArgs e)
        {
            // The comparison ignores case by upper-casing both sides; an existing match shows a
            // message for each matching item and blocks the add.
            bool isDuplicate = false;
            foreach (Object lbItem in lbEndTag.Items)
            {
                if (txEndTag.Text.ToUpper() == lbItem.ToString().ToUpper())
                {
                    isDuplicate = true;
                    MessageBox.Show(Config.StringTable.Get(3700) + lbItem.ToString() + Config.StringTable.Get(2080));
                }
            }
            if (!isDuplicate)
            {
                // Entries are stored upper-cased. Empty text can be added here, but OK drops empty
                // entries.
                lbEndTag.Items.Add(txEndTag.Text.ToUpper());
            }
        }
        private void btnCopy_Click(System.Object sender, System.EventArgs e)
        {
            lbEndTag.SelectedItem = txEndTag.Text;
        }
        private void btnDel_Click(System.Object sender, System.EventArgs e)
        {
            // Decrementing i after each removal keeps the loop at index 0, so it removes the first
            // selected item over and over until none is left.
            for (int i = 0; i < lbEndTag.SelectedItems.Count; i++)
            {
                Object o = lbEndTag.SelectedItems[i];
                lbEndTag.Items.Remove(o);
                i--;
            }
        }
        private void btPartSetup_Click(System.Object sender, System.EventArgs e)
        {
            InfoForm infoForm = new InfoForm();
            infoForm.StartPosition = FormStartPosition.CenterScreen;
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(infoForm);
        }
        private void linkauthor_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(Config.StringTable.Get(3704), Config.StringTable.Get(560));
        }
        private void btEixt_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }
        private void dgPartFeature_CellMouseUp(System.Object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only right clicks on data rows count; the column-header row reports RowIndex -1 and
            // is ignored.
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0)
                {
                    // Clearing and then selecting just this row shows the user which row the menu
                    // will act on.
                    dgPartFeature.ClearSelection();
                    dgPartFeature.Rows[e.RowIndex].Selected = true;
                    dgPartFeature.CurrentCell = dgPartFeature.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    this.cmPartFeature.Show(Control.MousePosition.X, Control.MousePosition.Y);

                    selectedRowIndex = e.RowIndex;
                }
            }
        }
        private void 添加部件代码ToolStripMenuItem_Click(System.Object sender, EventArgs e)
        {
            // The dialog is shown modally through AutoCAD's ShowModalDialog, and a null EntryName
            // afterwards is taken as cancel.
            LayerPropertiesForm layerForm = new LayerPropertiesForm();
            layerForm.Text = Config.StringTable.Get(3708);
            layerForm.StartPosition = FormStartPosition.CenterScreen;
            layerForm.SetDefaultValues();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(layerForm);
            if (layerForm.EntryName == null) return;

            // The new row goes at the end and gets the 1-based number Rows.Count + 1 in both the
            // header and column 0.
            int i = dgPartFeature.Rows.Count;
            dgPartFeature.Rows.Add(new DataGridViewRow());
            dgPartFeature.Rows[i].HeaderCell.Value = (i + 1).ToString();
            dgPartFeature.Rows[i].Cells[0].Value = i + 1;
            dgPartFeature.Rows[i].Cells[1].Value = layerForm.EntryName;
            dgPartFeature.Rows[i].Cells[2].Value = layerForm.ColorIndex;
            dgPartFeature.Rows[i].Cells[2].Style.BackColor = ToolkitHelpers.ToAciColor(layerForm.ColorIndex);
            dgPartFeature.Rows[i].Cells[3].Value = layerForm.LinetypeName;
            dgPartFeature.Rows[i].Cells[4].Value = layerForm.Lineweight;
            if (layerForm.IsPlottable) dgPartFeature.Rows[i].Cells[5].Value = true;
            else dgPartFeature.Rows[i].Cells[5].Value = false;
            dgPartFeature.Rows[i].Cells[6].Value = layerForm.Description;
            // The record joins name, linetype, colour, lineweight, plot flag and description with
            // a string-table separator, an order different from the grid columns. It is appended
            // to LayerFileLines at once, even if the form is later closed without OK.
            String layerRecord = layerForm.EntryName + Config.StringTable.Get(3712) + layerForm.LinetypeName +
                Config.StringTable.Get(3712) + layerForm.ColorIndex.ToString() +
                Config.StringTable.Get(3712) + layerForm.Lineweight + Config.StringTable.Get(3712) + layerForm.IsPlottable.ToString() +
                Config.StringTable.Get(3712) + layerForm.Description;
            DrawingSettings.LayerFileLines.Add(layerRecord);
        }
        private void 修改部件代码ToolStripMenuItem_Click(System.Object sender, EventArgs e)
        {
            // Guards against a stale index, for example after the last row was deleted.
            if (selectedRowIndex >= dgPartFeature.Rows.Count) return;
            String layerName = dgPartFeature.Rows[selectedRowIndex].Cells[1].Value.ToString();
            int colorIndex = ValueExtensions.ParseIntOrZero(dgPartFeature.Rows[selectedRowIndex].Cells[2].Value.ToString());
            String linetypeName = dgPartFeature.Rows[selectedRowIndex].Cells[3].Value.ToString();
            String lineweight = dgPartFeature.Rows[selectedRowIndex].Cells[4].Value.ToString();
            bool isPlottable;
            // The plot cell is cast to bool, so it must hold a boolean as written by Load or the
            // add handler.
            if ((bool)dgPartFeature.Rows[selectedRowIndex].Cells[5].Value) isPlottable = true;
            else isPlottable = false;
            String description = dgPartFeature.Rows[selectedRowIndex].Cells[6].Value.ToString();

            LayerPropertiesForm layerForm = new LayerPropertiesForm();
            layerForm.Text = Config.StringTable.Get(3716);
            layerForm.StartPosition = FormStartPosition.CenterScreen;
            layerForm.LoadValues(layerName, linetypeName, lineweight, description, colorIndex, isPlottable);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(layerForm);
            // Cancelling leaves both the grid row and LayerFileLines unchanged.
            if (layerForm.EntryName == null) return;

            dgPartFeature.Rows[selectedRowIndex].Cells[1].Value = layerForm.EntryName;
            dgPartFeature.Rows[selectedRowIndex].Cells[2].Value = layerForm.ColorIndex;
            dgPartFeature.Rows[selectedRowIndex].Cells[2].Style.BackColor = ToolkitHelpers.ToAciColor(layerForm.ColorIndex);
            dgPartFeature.Rows[selectedRowIndex].Cells[3].Value = layerForm.LinetypeName;
            dgPartFeature.Rows[selectedRowIndex].Cells[4].Value = layerForm.Lineweight;
            if (layerForm.IsPlottable) dgPartFeature.Rows[selectedRowIndex].Cells[5].Value = true;
            else dgPartFeature.Rows[selectedRowIndex].Cells[5].Value = false;
            dgPartFeature.Rows[selectedRowIndex].Cells[6].Value = layerForm.Description;
            // The new record is built in the same field order as in the add handler.
            String layerRecord = layerForm.EntryName + Config.StringTable.Get(3712) + layerForm.LinetypeName +
                Config.StringTable.Get(3712) + layerForm.ColorIndex.ToString() + Config.StringTable.Get(3712) +
                layerForm.Lineweight + Config.StringTable.Get(3712) + layerForm.IsPlottable.ToString() + Config.StringTable.Get(3712)
                + layerForm.Description;
            // The lookup uses the old name plus the separator, so a renamed layer still finds its
            // earlier record; only the first match is replaced, because setting i past Count ends
            // the loop. If no record matches, nothing is added.
            for (int i = 0; i < DrawingSettings.LayerFileLines.Count; i++)
            {
                if (DrawingSettings.LayerFileLines[i].StartsWith(layerName + Config.StringTable.Get(3712)))
                {
                    DrawingSettings.LayerFileLines[i] = layerRecord;
                    i = DrawingSettings.LayerFileLines.Count + 1;
                }
            }
        }
        private void 删除部件代码ToolStripMenuItem_Click(System.Object sender, EventArgs e)
        {
            if (selectedRowIndex >= dgPartFeature.Rows.Count) return;
            // The name is read before the row is removed, since it is the key for finding the
            // LayerFileLines record.
            String layerName = dgPartFeature.Rows[selectedRowIndex].Cells[1].Value.ToString();
            // Removes only the first record that starts with the name and separator; the row is
            // then removed whether or not a record was found.
            for (int i = 0; i < DrawingSettings.LayerFileLines.Count; i++)
            {
                if (DrawingSettings.LayerFileLines[i].StartsWith(layerName + Config.StringTable.Get(3712)))
                {
                    DrawingSettings.LayerFileLines.RemoveAt(i);
                    i = DrawingSettings.LayerFileLines.Count + 1;
                }
            }
            dgPartFeature.Rows.RemoveAt(selectedRowIndex);
        }
        protected override void Dispose(bool disposing)
        {
            // The container exists only when InitializeComponent has run; disposing it also
            // disposes the components it holds, such as the context menu.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds and lays out all controls, pairing each SuspendLayout or BeginInit with a
        /// ResumeLayout or EndInit at the end. Control names and captions come from
        /// Config.StringTable, and the grid columns are added in the cell-index order the handlers
        /// depend on. KeyPreview and the Load and PreviewKeyDown handlers are set on the form here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblBefKB = new System.Windows.Forms.Label();
            this.lblAftKB = new System.Windows.Forms.Label();
            this.btOK = new System.Windows.Forms.Button();
            this.cmBefKBInSet = new System.Windows.Forms.ComboBox();
            this.cmAfKBInSet = new System.Windows.Forms.ComboBox();
            this.gbInput = new System.Windows.Forms.GroupBox();
            this.gbFont = new System.Windows.Forms.GroupBox();
            this.rbFontThe = new System.Windows.Forms.RadioButton();
            this.rbFontTwo = new System.Windows.Forms.RadioButton();
            this.rbFontOne = new System.Windows.Forms.RadioButton();
            this.gbFormat = new System.Windows.Forms.GroupBox();
            this.cbNewLayer = new System.Windows.Forms.CheckBox();
            this.cbtxAlign = new System.Windows.Forms.CheckBox();
            this.cbtxSame = new System.Windows.Forms.CheckBox();
            this.cbFormatActive = new System.Windows.Forms.CheckBox();
            this.lblWeiXin = new System.Windows.Forms.Label();
            this.pbWeiXin = new System.Windows.Forms.PictureBox();
            this.gbEndTag = new System.Windows.Forms.GroupBox();
            this.lblEndTagTip = new System.Windows.Forms.Label();
            this.lbEndTag = new System.Windows.Forms.ListBox();
            this.txEndTag = new System.Windows.Forms.TextBox();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.linkauthor = new System.Windows.Forms.LinkLabel();
            this.btPartSetup = new System.Windows.Forms.Button();
            this.tcOption = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpPart = new System.Windows.Forms.TabPage();
            this.gbPartSize = new System.Windows.Forms.GroupBox();
            this.txPartWidth = new System.Windows.Forms.TextBox();
            this.lblPartWidth = new System.Windows.Forms.Label();
            this.txSpecHigh = new System.Windows.Forms.TextBox();
            this.lblSpecHigh = new System.Windows.Forms.Label();
            this.txPartHigh = new System.Windows.Forms.TextBox();
            this.lblPartHigh = new System.Windows.Forms.Label();
            this.gbPartLayer = new System.Windows.Forms.GroupBox();
            this.cbLetAllPartLayer = new System.Windows.Forms.CheckBox();
            this.tpPartFeature = new System.Windows.Forms.TabPage();
            this.dgPartFeature = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPartCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLinetype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLineWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPlot = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btEixt = new System.Windows.Forms.Button();
            this.cmPartFeature = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.添加部件代码ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.修改部件代码ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除部件代码ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gbInput.SuspendLayout();
            this.gbFont.SuspendLayout();
            this.gbFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWeiXin)).BeginInit();
            this.gbEndTag.SuspendLayout();
            this.tcOption.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpPart.SuspendLayout();
            this.gbPartSize.SuspendLayout();
            this.gbPartLayer.SuspendLayout();
            this.tpPartFeature.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgPartFeature)).BeginInit();
            this.cmPartFeature.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblBefKB
            // 
            this.lblBefKB.AutoSize = true;
            this.lblBefKB.Location = new System.Drawing.Point(6, 29);
            this.lblBefKB.Name = Config.StringTable.Get(3496);
            this.lblBefKB.Size = new System.Drawing.Size(113, 12);
            this.lblBefKB.TabIndex = 0;
            this.lblBefKB.Text = Config.StringTable.Get(3720);
            // 
            // lblAftKB
            // 
            this.lblAftKB.AutoSize = true;
            this.lblAftKB.Location = new System.Drawing.Point(6, 61);
            this.lblAftKB.Name = Config.StringTable.Get(3504);
            this.lblAftKB.Size = new System.Drawing.Size(113, 12);
            this.lblAftKB.TabIndex = 1;
            this.lblAftKB.Text = Config.StringTable.Get(3724);
            // 
            // btOK
            // 
            this.btOK.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10F);
            this.btOK.Location = new System.Drawing.Point(600, 473);
            this.btOK.Name = Config.StringTable.Get(3580);
            this.btOK.Size = new System.Drawing.Size(49, 26);
            this.btOK.TabIndex = 2;
            this.btOK.Text = Config.StringTable.Get(3672);
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // cmBefKBInSet
            // 
            this.cmBefKBInSet.FormattingEnabled = true;
            this.cmBefKBInSet.Location = new System.Drawing.Point(124, 26);
            this.cmBefKBInSet.Name = Config.StringTable.Get(3728);
            this.cmBefKBInSet.Size = new System.Drawing.Size(191, 20);
            this.cmBefKBInSet.TabIndex = 4;
            // 
            // cmAfKBInSet
            // 
            this.cmAfKBInSet.FormattingEnabled = true;
            this.cmAfKBInSet.Location = new System.Drawing.Point(124, 58);
            this.cmAfKBInSet.Name = Config.StringTable.Get(3732);
            this.cmAfKBInSet.Size = new System.Drawing.Size(191, 20);
            this.cmAfKBInSet.TabIndex = 5;
            // 
            // gbInput
            // 
            this.gbInput.Controls.Add(this.gbFont);
            this.gbInput.Controls.Add(this.gbFormat);
            this.gbInput.Controls.Add(this.lblWeiXin);
            this.gbInput.Controls.Add(this.pbWeiXin);
            this.gbInput.Controls.Add(this.gbEndTag);
            this.gbInput.Controls.Add(this.lblBefKB);
            this.gbInput.Controls.Add(this.lblAftKB);
            this.gbInput.Controls.Add(this.cmAfKBInSet);
            this.gbInput.Controls.Add(this.cmBefKBInSet);
            this.gbInput.Location = new System.Drawing.Point(6, 6);
            this.gbInput.Name = Config.StringTable.Get(3736);
            this.gbInput.Size = new System.Drawing.Size(532, 379);
            this.gbInput.TabIndex = 7;
            this.gbInput.TabStop = false;
            this.gbInput.Text = Config.StringTable.Get(3740);
            // 
            // gbFont
            // 
            this.gbFont.Controls.Add(this.rbFontThe);
            this.gbFont.Controls.Add(this.rbFontTwo);
            this.gbFont.Controls.Add(this.rbFontOne);
            this.gbFont.Location = new System.Drawing.Point(164, 90);
            this.gbFont.Name = Config.StringTable.Get(3744);
            this.gbFont.Size = new System.Drawing.Size(125, 95);
            this.gbFont.TabIndex = 16;
            this.gbFont.TabStop = false;
            this.gbFont.Text = Config.StringTable.Get(3748);
            // 
            // rbFontThe
            // 
            this.rbFontThe.AutoSize = true;
            this.rbFontThe.Location = new System.Drawing.Point(6, 73);
            this.rbFontThe.Name = Config.StringTable.Get(3752);
            this.rbFontThe.Size = new System.Drawing.Size(83, 16);
            this.rbFontThe.TabIndex = 2;
            this.rbFontThe.Text = Config.StringTable.Get(3756);
            this.rbFontThe.UseVisualStyleBackColor = true;
            // 
            // rbFontTwo
            // 
            this.rbFontTwo.AutoSize = true;
            this.rbFontTwo.Location = new System.Drawing.Point(7, 47);
            this.rbFontTwo.Name = Config.StringTable.Get(3760);
            this.rbFontTwo.Size = new System.Drawing.Size(71, 16);
            this.rbFontTwo.TabIndex = 1;
            this.rbFontTwo.Text = Config.StringTable.Get(3764);
            this.rbFontTwo.UseVisualStyleBackColor = true;
            // 
            // rbFontOne
            // 
            this.rbFontOne.AutoSize = true;
            this.rbFontOne.Checked = true;
            this.rbFontOne.Location = new System.Drawing.Point(7, 25);
            this.rbFontOne.Name = Config.StringTable.Get(3768);
            this.rbFontOne.Size = new System.Drawing.Size(77, 16);
            this.rbFontOne.TabIndex = 0;
            this.rbFontOne.TabStop = true;
            this.rbFontOne.Text = Config.StringTable.Get(3772);
            this.rbFontOne.UseVisualStyleBackColor = true;
            // 
            // gbFormat
            // 
            this.gbFormat.Controls.Add(this.cbNewLayer);
            this.gbFormat.Controls.Add(this.cbtxAlign);
            this.gbFormat.Controls.Add(this.cbtxSame);
            this.gbFormat.Controls.Add(this.cbFormatActive);
            this.gbFormat.Location = new System.Drawing.Point(299, 90);
            this.gbFormat.Name = Config.StringTable.Get(3776);
            this.gbFormat.Size = new System.Drawing.Size(192, 111);
            this.gbFormat.TabIndex = 14;
            this.gbFormat.TabStop = false;
            this.gbFormat.Text = Config.StringTable.Get(3780);
            // 
            // cbNewLayer
            // 
            this.cbNewLayer.AutoSize = true;
            this.cbNewLayer.Checked = true;
            this.cbNewLayer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbNewLayer.Location = new System.Drawing.Point(6, 17);
            this.cbNewLayer.Name = Config.StringTable.Get(3784);
            this.cbNewLayer.Size = new System.Drawing.Size(120, 16);
            this.cbNewLayer.TabIndex = 17;
            this.cbNewLayer.Text = Config.StringTable.Get(3788);
            this.cbNewLayer.UseVisualStyleBackColor = true;
            // 
            // cbtxAlign
            // 
            this.cbtxAlign.AutoSize = true;
            this.cbtxAlign.Checked = true;
            this.cbtxAlign.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbtxAlign.Location = new System.Drawing.Point(6, 78);
            this.cbtxAlign.Name = Config.StringTable.Get(3792);
            this.cbtxAlign.Size = new System.Drawing.Size(150, 16);
            this.cbtxAlign.TabIndex = 17;
            this.cbtxAlign.Text = Config.StringTable.Get(3796);
            this.cbtxAlign.UseVisualStyleBackColor = true;
            // 
            // cbtxSame
            // 
            this.cbtxSame.AutoSize = true;
            this.cbtxSame.Location = new System.Drawing.Point(6, 58);
            this.cbtxSame.Name = Config.StringTable.Get(3800);
            this.cbtxSame.Size = new System.Drawing.Size(162, 16);
            this.cbtxSame.TabIndex = 11;
            this.cbtxSame.Text = Config.StringTable.Get(3804);
            this.cbtxSame.UseVisualStyleBackColor = true;
            // 
            // cbFormatActive
            // 
            this.cbFormatActive.AutoSize = true;
            this.cbFormatActive.Location = new System.Drawing.Point(6, 38);
            this.cbFormatActive.Name = Config.StringTable.Get(3808);
            this.cbFormatActive.Size = new System.Drawing.Size(144, 16);
            this.cbFormatActive.TabIndex = 10;
            this.cbFormatActive.Text = Config.StringTable.Get(3812);
            this.cbFormatActive.UseVisualStyleBackColor = true;
            // 
            // lblWeiXin
            // 
            this.lblWeiXin.AutoSize = true;
            this.lblWeiXin.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10F);
            this.lblWeiXin.ForeColor = System.Drawing.Color.Fuchsia;
            this.lblWeiXin.Location = new System.Drawing.Point(170, 349);
            this.lblWeiXin.Name = Config.StringTable.Get(3816);
            this.lblWeiXin.Size = new System.Drawing.Size(133, 14);
            this.lblWeiXin.TabIndex = 12;
            this.lblWeiXin.Text = Config.StringTable.Get(3820);
            // 
            // pbWeiXin
            // 
            this.pbWeiXin.Image = BELTENIA.Properties.Resources.WeiXinID;
            this.pbWeiXin.Location = new System.Drawing.Point(171, 207);
            this.pbWeiXin.Name = Config.StringTable.Get(3824);
            this.pbWeiXin.Size = new System.Drawing.Size(140, 134);
            this.pbWeiXin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbWeiXin.TabIndex = 11;
            this.pbWeiXin.TabStop = false;
            // 
            // gbEndTag
            // 
            this.gbEndTag.Controls.Add(this.lblEndTagTip);
            this.gbEndTag.Controls.Add(this.lbEndTag);
            this.gbEndTag.Controls.Add(this.txEndTag);
            this.gbEndTag.Controls.Add(this.btnDel);
            this.gbEndTag.Controls.Add(this.btnAdd);
            this.gbEndTag.Location = new System.Drawing.Point(8, 90);
            this.gbEndTag.Name = Config.StringTable.Get(3828);
            this.gbEndTag.Size = new System.Drawing.Size(150, 256);
            this.gbEndTag.TabIndex = 9;
            this.gbEndTag.TabStop = false;
            this.gbEndTag.Text = Config.StringTable.Get(3832);
            // 
            // lblEndTagTip
            // 
            this.lblEndTagTip.AutoSize = true;
            this.lblEndTagTip.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 9F);
            this.lblEndTagTip.ForeColor = System.Drawing.Color.Blue;
            this.lblEndTagTip.Location = new System.Drawing.Point(8, 229);
            this.lblEndTagTip.Name = Config.StringTable.Get(3836);
            this.lblEndTagTip.Size = new System.Drawing.Size(125, 12);
            this.lblEndTagTip.TabIndex = 17;
            this.lblEndTagTip.Text = Config.StringTable.Get(3840);
            // 
            // lbEndTag
            // 
            this.lbEndTag.FormattingEnabled = true;
            this.lbEndTag.ItemHeight = 12;
            this.lbEndTag.Location = new System.Drawing.Point(12, 79);
            this.lbEndTag.Name = Config.StringTable.Get(3844);
            this.lbEndTag.Size = new System.Drawing.Size(108, 136);
            this.lbEndTag.TabIndex = 14;
            // 
            // txEndTag
            // 
            this.txEndTag.Location = new System.Drawing.Point(12, 50);
            this.txEndTag.Name = Config.StringTable.Get(3848);
            this.txEndTag.Size = new System.Drawing.Size(108, 21);
            this.txEndTag.TabIndex = 13;
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(65, 20);
            this.btnDel.Name = Config.StringTable.Get(3852);
            this.btnDel.Size = new System.Drawing.Size(47, 23);
            this.btnDel.TabIndex = 12;
            this.btnDel.Text = Config.StringTable.Get(3856);
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(12, 20);
            this.btnAdd.Name = Config.StringTable.Get(3860);
            this.btnAdd.Size = new System.Drawing.Size(47, 23);
            this.btnAdd.TabIndex = 10;
            this.btnAdd.Text = Config.StringTable.Get(3864);
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // linkauthor
            // 
            this.linkauthor.AutoSize = true;
            this.linkauthor.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10F);
            this.linkauthor.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkauthor.Location = new System.Drawing.Point(19, 479);
            this.linkauthor.Name = Config.StringTable.Get(3868);
            this.linkauthor.Size = new System.Drawing.Size(63, 14);
            this.linkauthor.TabIndex = 15;
            this.linkauthor.TabStop = true;
            this.linkauthor.Text = Config.StringTable.Get(3872);
            this.linkauthor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkauthor_LinkClicked);
            // 
            // btPartSetup
            // 
            this.btPartSetup.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10F, System.Drawing.FontStyle.Bold);
            this.btPartSetup.ForeColor = System.Drawing.Color.Blue;
            this.btPartSetup.Location = new System.Drawing.Point(504, 473);
            this.btPartSetup.Name = Config.StringTable.Get(3876);
            this.btPartSetup.Size = new System.Drawing.Size(90, 26);
            this.btPartSetup.TabIndex = 13;
            this.btPartSetup.Text = Config.StringTable.Get(3880);
            this.btPartSetup.UseVisualStyleBackColor = true;
            this.btPartSetup.Click += new System.EventHandler(this.btPartSetup_Click);
            // 
            // tcOption
            // 
            this.tcOption.Controls.Add(this.tpGeneral);
            this.tcOption.Controls.Add(this.tpPart);
            this.tcOption.Controls.Add(this.tpPartFeature);
            this.tcOption.Location = new System.Drawing.Point(12, 12);
            this.tcOption.Name = Config.StringTable.Get(3884);
            this.tcOption.SelectedIndex = 0;
            this.tcOption.Size = new System.Drawing.Size(703, 455);
            this.tcOption.TabIndex = 8;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbInput);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = Config.StringTable.Get(3888);
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(695, 429);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = Config.StringTable.Get(3892);
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // tpPart
            // 
            this.tpPart.Controls.Add(this.gbPartSize);
            this.tpPart.Controls.Add(this.gbPartLayer);
            this.tpPart.Location = new System.Drawing.Point(4, 22);
            this.tpPart.Name = Config.StringTable.Get(3896);
            this.tpPart.Padding = new System.Windows.Forms.Padding(3);
            this.tpPart.Size = new System.Drawing.Size(695, 429);
            this.tpPart.TabIndex = 1;
            this.tpPart.Text = Config.StringTable.Get(3900);
            this.tpPart.UseVisualStyleBackColor = true;
            // 
            // gbPartSize
            // 
            this.gbPartSize.Controls.Add(this.txPartWidth);
            this.gbPartSize.Controls.Add(this.lblPartWidth);
            this.gbPartSize.Controls.Add(this.txSpecHigh);
            this.gbPartSize.Controls.Add(this.lblSpecHigh);
            this.gbPartSize.Controls.Add(this.txPartHigh);
            this.gbPartSize.Controls.Add(this.lblPartHigh);
            this.gbPartSize.Location = new System.Drawing.Point(323, 23);
            this.gbPartSize.Name = Config.StringTable.Get(3904);
            this.gbPartSize.Size = new System.Drawing.Size(200, 100);
            this.gbPartSize.TabIndex = 2;
            this.gbPartSize.TabStop = false;
            this.gbPartSize.Text = Config.StringTable.Get(3908);
            // 
            // txPartWidth
            // 
            this.txPartWidth.Location = new System.Drawing.Point(64, 74);
            this.txPartWidth.Name = Config.StringTable.Get(3912);
            this.txPartWidth.Size = new System.Drawing.Size(46, 21);
            this.txPartWidth.TabIndex = 6;
            this.txPartWidth.Text = Config.StringTable.Get(3916);
            this.txPartWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblPartWidth
            // 
            this.lblPartWidth.AutoSize = true;
            this.lblPartWidth.Location = new System.Drawing.Point(7, 78);
            this.lblPartWidth.Name = Config.StringTable.Get(3920);
            this.lblPartWidth.Size = new System.Drawing.Size(53, 12);
            this.lblPartWidth.TabIndex = 7;
            this.lblPartWidth.Text = Config.StringTable.Get(3924);
            // 
            // txSpecHigh
            // 
            this.txSpecHigh.Location = new System.Drawing.Point(64, 47);
            this.txSpecHigh.Name = Config.StringTable.Get(3928);
            this.txSpecHigh.Size = new System.Drawing.Size(46, 21);
            this.txSpecHigh.TabIndex = 4;
            this.txSpecHigh.Text = Config.StringTable.Get(3932);
            this.txSpecHigh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblSpecHigh
            // 
            this.lblSpecHigh.AutoSize = true;
            this.lblSpecHigh.Location = new System.Drawing.Point(7, 51);
            this.lblSpecHigh.Name = Config.StringTable.Get(3936);
            this.lblSpecHigh.Size = new System.Drawing.Size(53, 12);
            this.lblSpecHigh.TabIndex = 5;
            this.lblSpecHigh.Text = Config.StringTable.Get(3940);
            // 
            // txPartHigh
            // 
            this.txPartHigh.Location = new System.Drawing.Point(64, 20);
            this.txPartHigh.Name = Config.StringTable.Get(3944);
            this.txPartHigh.Size = new System.Drawing.Size(46, 21);
            this.txPartHigh.TabIndex = 3;
            this.txPartHigh.Text = Config.StringTable.Get(3948);
            this.txPartHigh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblPartHigh
            // 
            this.lblPartHigh.AutoSize = true;
            this.lblPartHigh.Location = new System.Drawing.Point(7, 24);
            this.lblPartHigh.Name = Config.StringTable.Get(3952);
            this.lblPartHigh.Size = new System.Drawing.Size(53, 12);
            this.lblPartHigh.TabIndex = 3;
            this.lblPartHigh.Text = Config.StringTable.Get(3956);
            // 
            // gbPartLayer
            // 
            this.gbPartLayer.Controls.Add(this.cbLetAllPartLayer);
            this.gbPartLayer.Location = new System.Drawing.Point(20, 23);
            this.gbPartLayer.Name = Config.StringTable.Get(3960);
            this.gbPartLayer.Size = new System.Drawing.Size(211, 89);
            this.gbPartLayer.TabIndex = 1;
            this.gbPartLayer.TabStop = false;
            this.gbPartLayer.Text = Config.StringTable.Get(3964);
            // 
            // cbLetAllPartLayer
            // 
            this.cbLetAllPartLayer.AutoSize = true;
            this.cbLetAllPartLayer.Checked = true;
            this.cbLetAllPartLayer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLetAllPartLayer.Location = new System.Drawing.Point(7, 20);
            this.cbLetAllPartLayer.Name = Config.StringTable.Get(3968);
            this.cbLetAllPartLayer.Size = new System.Drawing.Size(72, 16);
            this.cbLetAllPartLayer.TabIndex = 2;
            this.cbLetAllPartLayer.Text = Config.StringTable.Get(3972);
            this.cbLetAllPartLayer.UseVisualStyleBackColor = true;
            // 
            // tpPartFeature
            // 
            this.tpPartFeature.Controls.Add(this.dgPartFeature);
            this.tpPartFeature.Location = new System.Drawing.Point(4, 22);
            this.tpPartFeature.Name = Config.StringTable.Get(3976);
            this.tpPartFeature.Size = new System.Drawing.Size(695, 429);
            this.tpPartFeature.TabIndex = 2;
            this.tpPartFeature.Text = Config.StringTable.Get(3980);
            this.tpPartFeature.UseVisualStyleBackColor = true;
            // 
            // dgPartFeature
            // 
            this.dgPartFeature.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgPartFeature.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colPartCode,
            this.colColor,
            this.colLinetype,
            this.colLineWeight,
            this.colPlot,
            this.colDescription});
            this.dgPartFeature.Location = new System.Drawing.Point(6, 12);
            this.dgPartFeature.Name = Config.StringTable.Get(3984);
            this.dgPartFeature.RowTemplate.Height = 23;
            this.dgPartFeature.Size = new System.Drawing.Size(682, 414);
            this.dgPartFeature.TabIndex = 0;
            this.dgPartFeature.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgPartFeature_CellMouseUp);
            this.dgPartFeature.ContextMenuStrip = this.cmPartFeature;
            // 
            // colIndex
            // 
            this.colIndex.HeaderText = Config.StringTable.Get(3988);
            this.colIndex.Name = Config.StringTable.Get(3988);
            this.colIndex.Width = 30;
            // 
            // colPartCode
            // 
            this.colPartCode.HeaderText = Config.StringTable.Get(3992);
            this.colPartCode.Name = Config.StringTable.Get(3996);
            this.colPartCode.Width = 300;
            // 
            // colColor
            // 
            this.colColor.FillWeight = 50F;
            this.colColor.HeaderText = Config.StringTable.Get(4000);
            this.colColor.Name = Config.StringTable.Get(4004);
            this.colColor.Width = 40;
            // 
            // colLinetype
            // 
            this.colLinetype.FillWeight = 60F;
            this.colLinetype.HeaderText = Config.StringTable.Get(4008);
            this.colLinetype.Name = Config.StringTable.Get(4012);
            this.colLinetype.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colLinetype.Width = 110;
            // 
            // colLineWeight
            // 
            this.colLineWeight.FillWeight = 40F;
            this.colLineWeight.HeaderText = Config.StringTable.Get(4016);
            this.colLineWeight.Name = Config.StringTable.Get(4020);
            this.colLineWeight.Width = 60;
            // 
            // colPlot
            // 
            this.colPlot.HeaderText = Config.StringTable.Get(4024);
            this.colPlot.Name = Config.StringTable.Get(4028);
            this.colPlot.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colPlot.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colPlot.Width = 40;
            // 
            // colDescription
            // 
            this.colDescription.HeaderText = Config.StringTable.Get(4032);
            this.colDescription.Name = Config.StringTable.Get(4036);
            this.colDescription.Width = 200;
            // 
            // btEixt
            // 
            this.btEixt.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10F);
            this.btEixt.Location = new System.Drawing.Point(655, 473);
            this.btEixt.Name = Config.StringTable.Get(4040);
            this.btEixt.Size = new System.Drawing.Size(49, 26);
            this.btEixt.TabIndex = 9;
            this.btEixt.Text = Config.StringTable.Get(4044);
            this.btEixt.UseVisualStyleBackColor = true;
            this.btEixt.Click += new System.EventHandler(this.btEixt_Click);
            // 
            // cmPartFeature
            // 
            this.cmPartFeature.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.添加部件代码ToolStripMenuItem,
            this.修改部件代码ToolStripMenuItem,
            this.删除部件代码ToolStripMenuItem});
            this.cmPartFeature.Name = Config.StringTable.Get(4048);
            this.cmPartFeature.Size = new System.Drawing.Size(125, 70);
            // 
            // 添加部件代码ToolStripMenuItem
            // 
            this.添加部件代码ToolStripMenuItem.Name = Config.StringTable.Get(4052);
            this.添加部件代码ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.添加部件代码ToolStripMenuItem.Text = Config.StringTable.Get(4056);
            this.添加部件代码ToolStripMenuItem.Click += new System.EventHandler(this.添加部件代码ToolStripMenuItem_Click);
            // 
            // 修改部件代码ToolStripMenuItem
            // 
            this.修改部件代码ToolStripMenuItem.Name = Config.StringTable.Get(4060);
            this.修改部件代码ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.修改部件代码ToolStripMenuItem.Text = Config.StringTable.Get(4064);
            this.修改部件代码ToolStripMenuItem.Click += new System.EventHandler(this.修改部件代码ToolStripMenuItem_Click);
            // 
            // 删除部件代码ToolStripMenuItem
            // 
            this.删除部件代码ToolStripMenuItem.Name = Config.StringTable.Get(4068);
            this.删除部件代码ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.删除部件代码ToolStripMenuItem.Text = Config.StringTable.Get(4072);
            this.删除部件代码ToolStripMenuItem.Click += new System.EventHandler(this.删除部件代码ToolStripMenuItem_Click);
            // 
            // PaletteSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 506);
            this.Controls.Add(this.btEixt);
            this.Controls.Add(this.linkauthor);
            this.Controls.Add(this.tcOption);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btPartSetup);
            this.KeyPreview = true;
            this.Name = Config.StringTable.Get(616);
            this.Text = Config.StringTable.Get(4076);
            this.Load += new System.EventHandler(this.PaletteSettingsForm_Load);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PaletteSettingsForm_PreviewKeyDown);
            this.gbInput.ResumeLayout(false);
            this.gbInput.PerformLayout();
            this.gbFont.ResumeLayout(false);
            this.gbFont.PerformLayout();
            this.gbFormat.ResumeLayout(false);
            this.gbFormat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWeiXin)).EndInit();
            this.gbEndTag.ResumeLayout(false);
            this.gbEndTag.PerformLayout();
            this.tcOption.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpPart.ResumeLayout(false);
            this.gbPartSize.ResumeLayout(false);
            this.gbPartSize.PerformLayout();
            this.gbPartLayer.ResumeLayout(false);
            this.gbPartLayer.PerformLayout();
            this.tpPartFeature.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgPartFeature)).EndInit();
            this.cmPartFeature.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
