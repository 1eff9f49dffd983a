/*
 * Dialog that shows the DrawingSettings legend color and linetype lists side by side in a grid and
 * lets the user edit them. On save it writes the grid back into those lists and, if the checkbox
 * is ticked, into the settings file. DataSaved tells the caller whether Save closed the form.
 * Cancel and the window's close box both leave it false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace App.Drawing
{
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class ListEditorForm : Form
    {
        public bool DataSaved = false;
        private System.ComponentModel.IContainer components = null;
        


        private DataGridView groupsGrid;
        private Button saveButton;
        private Button cancelButton;
        private CheckBox saveConfigCheckBox;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn titleColumn;

        public ListEditorForm()
        {
            this.InitializeComponent();
        }

        private void ListEditorForm_Load(object sender, EventArgs e)
        {
            // Only as many rows as the shorter list are filled, so with 5 colors and 3 linetypes
            // only 3 rows appear. Rows.Add inserts ahead of the grid's blank new-entry row, so
            // Rows[i] is the row just added.
            for (int count = Math.Min(DrawingSettings.LegendColors.Count, DrawingSettings.LegendLinetypes.Count), i = 0; i < count; i++)
            {
                groupsGrid.Rows.Add();
                groupsGrid.Rows[i].Cells[0].Value = DrawingSettings.LegendColors[i];
                groupsGrid.Rows[i].Cells[1].Value = DrawingSettings.LegendLinetypes[i];
            }
            // The checkbox follows whether DrawingSettings.RowIndex is zero, which overrides the
            // designer's default of checked.
            if (DrawingSettings.RowIndex == 0) saveConfigCheckBox.Checked = true;
            else saveConfigCheckBox.Checked = false;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DataSaved = false;
            this.Close();

        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            DataSaved = true;

            int count = this.groupsGrid.Rows.Count;
            DrawingSettings.LegendLinetypes = new List<string>();
            DrawingSettings.LegendColors = new List<string>();
            // The last grid row is the blank new-entry row, so only count - 1 rows are saved. Both
            // lists are rebuilt from scratch and stay the same length, and an empty cell becomes
            // an empty string through Convert.ToString.
            for (int i = 0; i < (count - 1); i++)
            {
                DrawingSettings.LegendColors.Add(Convert.ToString(this.groupsGrid.Rows[i].Cells[0].Value));
                DrawingSettings.LegendLinetypes.Add(Convert.ToString(this.groupsGrid.Rows[i].Cells[1].Value));
            }
            if (this.saveConfigCheckBox.Checked)
            {
                SettingsFile.SaveConfig();
            }

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupsGrid = new DataGridView();
            this.saveButton = new Button();
            this.cancelButton = new Button();
            this.saveConfigCheckBox = new CheckBox();
            this.nameColumn = new DataGridViewTextBoxColumn();
            this.titleColumn = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.groupsGrid)).BeginInit();
            this.SuspendLayout();

            this.groupsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.groupsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.nameColumn,
        this.titleColumn});
            this.groupsGrid.Location = new System.Drawing.Point(12, 12);
            this.groupsGrid.Name = Config.StringTable.Get(4460);
            this.groupsGrid.RowTemplate.Height = 23;
            this.groupsGrid.Size = new System.Drawing.Size(444, 418);
            this.groupsGrid.TabIndex = 0;

            this.saveButton.Location = new System.Drawing.Point(334, 436);
            this.saveButton.Name = Config.StringTable.Get(3580);
            this.saveButton.Size = new System.Drawing.Size(51, 23);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = Config.StringTable.Get(4464);
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);

            this.cancelButton.Location = new System.Drawing.Point(397, 436);
            this.cancelButton.Name = Config.StringTable.Get(4040);
            this.cancelButton.Size = new System.Drawing.Size(51, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = Config.StringTable.Get(4044);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);

            this.saveConfigCheckBox.AutoSize = true;
            this.saveConfigCheckBox.Checked = true;
            this.saveConfigCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveConfigCheckBox.Location = new System.Drawing.Point(12, 440);
            this.saveConfigCheckBox.Name = Config.StringTable.Get(4468);
            this.saveConfigCheckBox.Size = new System.Drawing.Size(96, 16);
            this.saveConfigCheckBox.TabIndex = 3;
            this.saveConfigCheckBox.Text = Config.StringTable.Get(4472);
            this.saveConfigCheckBox.UseVisualStyleBackColor = true;

            this.nameColumn.HeaderText = Config.StringTable.Get(4476);
            this.nameColumn.Name = Config.StringTable.Get(4480);
            this.nameColumn.Width = 200;

            this.titleColumn.HeaderText = Config.StringTable.Get(4484);
            this.titleColumn.Name = Config.StringTable.Get(4488);
            this.titleColumn.Width = 200;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(474, 471);
            this.Controls.Add(this.saveConfigCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.groupsGrid);
            this.Name = Config.StringTable.Get(4492);
            this.Text = Config.StringTable.Get(676);
            this.Load += new System.EventHandler(this.ListEditorForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        static ListEditorForm()
        {
            LicenseManager.Validate(typeof(ListEditorForm));
        }
    }
}
