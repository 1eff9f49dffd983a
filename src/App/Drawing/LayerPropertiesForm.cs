/*
 * A Windows Forms dialog for entering or editing a layer's name, description, linetype,
 * lineweight, colour index and plot flag. The caller fills the controls with SetDefaultValues for
 * a new entry or LoadValues for an existing one, then shows the form. OK copies the trimmed
 * control values into the public fields and closes, while Cancel closes and leaves those fields as
 * they were. Clicking the linetype or colour box opens an AutoCAD picker that writes its choice
 * back into that box. A license check runs once, before the first instance is built.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Drawing
{
    /// <summary>
    /// The static constructor passes this type to LicenseManager.Validate, which looks up this
    /// provider from the attribute.
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class LayerPropertiesForm : Form
    {
        /// <summary>
        /// The public fields from here down are written only by OnOkClick, so they keep their
        /// defaults until OK is pressed.
        /// </summary>
        public string EntryName;

        public string Lineweight;

        public string LinetypeName;

        public bool IsPlottable;

        public string Description;

        /// <summary>
        /// Held as short, so OnOkClick narrows the parsed integer.
        /// </summary>
        public short ColorIndex;

        private Label labelName;

        private Label labelLinetype;

        private Label labelLineweight;

        private Label labelDescription;

        private TextBox textName;

        private TextBox textLinetype;

        private TextBox textDescription;

        private CheckBox checkPlottable;

        private Button buttonCancel;

        private Button buttonOk;

        private ComboBox comboLineweight;

        private Label labelColor;

        private TextBox textColor;

        private IContainer components = null;

        public LayerPropertiesForm()
        {
            this.InitializeComponent();
        }

        public void SetDefaultValues()
        {
            this.textColor.Text = Config.StringTable.Get(1924);
            this.textLinetype.Text = Config.StringTable.Get(4080);
            this.comboLineweight.SelectedItem = Config.StringTable.Get(764);
            this.checkPlottable.Checked = true;
            this.textName.Focus();
        }

        /// <summary>
        /// The lineweight is chosen by SelectedItem, so it is selected only when it equals one of
        /// the combo's items.
        /// </summary>
        public void LoadValues(string name, string linetypeName, string lineweight, string description, int colorIndex, bool isPlottable)
        {
            this.textName.Text = name;
            this.textColor.Text = colorIndex.ToString(Config.StringTable.Get(3244));
            this.textLinetype.Text = linetypeName;
            this.textDescription.Text = description;
            this.comboLineweight.SelectedItem = lineweight;
            this.checkPlottable.Checked = isPlottable;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            this.EntryName = this.textName.Text.Trim();
            // When the text typed into the combo matches no list item, SelectedItem is null and
            // the raw Text is used.
            this.Lineweight = (this.comboLineweight.SelectedItem ?? this.comboLineweight.Text).ToString().Trim();
            this.LinetypeName = this.textLinetype.Text.Trim();
            this.Description = this.textDescription.Text.Trim();
            this.IsPlottable = this.checkPlottable.Checked;
            this.ColorIndex = (short)ValueExtensions.ParseIntOrZero(this.textColor.Text.Trim());
            this.Close();
        }

        private void OnLinetypeClick(object sender, EventArgs e)
        {
            // When this flag is set, the click does nothing and no picker opens.
            if (Config.StringTable.GetFlag(820))
            {
                return;
            }
            LinetypeDialog dlg = new LinetypeDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ObjectId lineTypeId = dlg.Linetype;
                // Reads from the database of the active drawing, so a document must be open.
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    LinetypeTable ltt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                    LinetypeTableRecord ltr = tr.GetObject(lineTypeId, OpenMode.ForRead) as LinetypeTableRecord;
                    // Only the name of the chosen record is kept, and OnOkClick later returns it
                    // as LinetypeName.
                    this.textLinetype.Text = ltr.Name;
                    tr.Commit();
                }
            }
        }

        private void OnColorClick(object sender, EventArgs e)
        {
            if (Config.StringTable.GetFlag(824))
            {
                return;
            }
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                int r = dlg.Color.ColorValue.R;
                int g = dlg.Color.ColorValue.G;
                int b = dlg.Color.ColorValue.B;
                // The box is tinted with the picked RGB while its text holds the colour index, so
                // OnOkClick parses the index and not the RGB.
                this.textColor.BackColor = Color.FromArgb(r, g, b);
                this.textColor.Text = dlg.Color.ColorIndex.ToString(Config.StringTable.Get(3244));
            }
        }

        /// <summary>
        /// No code here assigns components, so in practice only base.Dispose releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds, places and tab-orders the controls, and hooks the linetype and colour boxes to
        /// their pickers.
        /// </summary>
        private void InitializeComponent()
        {
            if (Config.StringTable.GetFlag(828))
            {
                return;
            }
            this.labelName = new Label();
            this.labelLinetype = new Label();
            this.labelLineweight = new Label();
            this.labelDescription = new Label();
            this.textName = new TextBox();
            this.textLinetype = new TextBox();
            this.textDescription = new TextBox();
            this.checkPlottable = new CheckBox();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.comboLineweight = new ComboBox();
            this.labelColor = new Label();
            this.textColor = new TextBox();
            base.SuspendLayout();
            this.labelName.AutoSize = true;
            this.labelName.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.labelName.Location = new Point(12, 18);
            this.labelName.Name = Config.StringTable.Get(3496);
            this.labelName.Size = new Size(37, 15);
            this.labelName.TabIndex = 0;
            this.labelName.Text = Config.StringTable.Get(4084);
            this.labelLinetype.AutoSize = true;
            this.labelLinetype.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.labelLinetype.Location = new Point(12, 76);
            this.labelLinetype.Name = Config.StringTable.Get(3504);
            this.labelLinetype.Size = new Size(37, 15);
            this.labelLinetype.TabIndex = 1;
            this.labelLinetype.Text = Config.StringTable.Get(4008);
            this.labelLineweight.AutoSize = true;
            this.labelLineweight.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.labelLineweight.Location = new Point(200, 76);
            this.labelLineweight.Name = Config.StringTable.Get(4088);
            this.labelLineweight.Size = new Size(37, 15);
            this.labelLineweight.TabIndex = 2;
            this.labelLineweight.Text = Config.StringTable.Get(4016);
            this.labelDescription.AutoSize = true;
            this.labelDescription.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.labelDescription.Location = new Point(12, 45);
            this.labelDescription.Name = Config.StringTable.Get(3952);
            this.labelDescription.Size = new Size(37, 15);
            this.labelDescription.TabIndex = 4;
            this.labelDescription.Text = Config.StringTable.Get(4032);
            this.textName.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.textName.Location = new Point(55, 12);
            this.textName.Name = Config.StringTable.Get(4092);
            this.textName.Size = new Size(360, 24);
            this.textName.TabIndex = 5;
            this.textLinetype.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.textLinetype.Location = new Point(55, 72);
            this.textLinetype.Name = Config.StringTable.Get(4096);
            this.textLinetype.Size = new Size(135, 24);
            this.textLinetype.TabIndex = 6;
            this.textLinetype.Click += new EventHandler(this.OnLinetypeClick);
            this.textDescription.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.textDescription.Location = new Point(55, 42);
            this.textDescription.Name = Config.StringTable.Get(4100);
            this.textDescription.Size = new Size(360, 24);
            this.textDescription.TabIndex = 8;
            this.checkPlottable.AutoSize = true;
            this.checkPlottable.Checked = true;
            this.checkPlottable.CheckState = CheckState.Checked;
            this.checkPlottable.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.checkPlottable.Location = new Point(116, 107);
            this.checkPlottable.Name = Config.StringTable.Get(4104);
            this.checkPlottable.Size = new Size(56, 19);
            this.checkPlottable.TabIndex = 9;
            this.checkPlottable.Text = Config.StringTable.Get(4024);
            this.checkPlottable.UseVisualStyleBackColor = true;
            this.buttonCancel.Location = new Point(313, 120);
            this.buttonCancel.Name = Config.StringTable.Get(4040);
            this.buttonCancel.Size = new Size(48, 23);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = Config.StringTable.Get(4044);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.OnCancelClick);
            this.buttonOk.Location = new Point(367, 120);
            this.buttonOk.Name = Config.StringTable.Get(3580);
            this.buttonOk.Size = new Size(48, 23);
            this.buttonOk.TabIndex = 11;
            this.buttonOk.Text = Config.StringTable.Get(3672);
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.OnOkClick);
            this.comboLineweight.FormattingEnabled = true;
            this.comboLineweight.Items.AddRange(new object[]
            {
                Config.StringTable.Get(740),
                Config.StringTable.Get(744),
                Config.StringTable.Get(748),
                Config.StringTable.Get(752),
                Config.StringTable.Get(756),
                Config.StringTable.Get(760),
                Config.StringTable.Get(764),
                Config.StringTable.Get(768),
                Config.StringTable.Get(772),
                Config.StringTable.Get(776),
                Config.StringTable.Get(780),
                Config.StringTable.Get(784),
                Config.StringTable.Get(788),
                Config.StringTable.Get(792),
                Config.StringTable.Get(796),
                Config.StringTable.Get(800),
                Config.StringTable.Get(804)
            });
            this.comboLineweight.Location = new Point(243, 76);
            this.comboLineweight.Name = Config.StringTable.Get(4108);
            this.comboLineweight.Size = new Size(53, 20);
            this.comboLineweight.TabIndex = 12;
            this.comboLineweight.Text = Config.StringTable.Get(764);
            this.labelColor.AutoSize = true;
            this.labelColor.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.labelColor.Location = new Point(12, 108);
            this.labelColor.Name = Config.StringTable.Get(3936);
            this.labelColor.Size = new Size(37, 15);
            this.labelColor.TabIndex = 13;
            this.labelColor.Text = Config.StringTable.Get(4000);
            this.textColor.Font = new Font(Config.StringTable.Get(3484), 11f);
            this.textColor.Location = new Point(55, 102);
            this.textColor.Name = Config.StringTable.Get(4112);
            this.textColor.Size = new Size(40, 24);
            this.textColor.TabIndex = 14;
            this.textColor.Text = Config.StringTable.Get(1924);
            this.textColor.TextAlign = HorizontalAlignment.Center;
            this.textColor.Click += new EventHandler(this.OnColorClick);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(426, 153);
            base.Controls.Add(this.textColor);
            base.Controls.Add(this.labelColor);
            base.Controls.Add(this.comboLineweight);
            base.Controls.Add(this.buttonOk);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.checkPlottable);
            base.Controls.Add(this.textDescription);
            base.Controls.Add(this.textLinetype);
            base.Controls.Add(this.textName);
            base.Controls.Add(this.labelDescription);
            base.Controls.Add(this.labelLineweight);
            base.Controls.Add(this.labelLinetype);
            base.Controls.Add(this.labelName);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = Config.StringTable.Get(4116);
            this.Text = Config.StringTable.Get(4120);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        static LayerPropertiesForm()
        {
            // Runs once per AppDomain before the first instance, and throws LicenseException if no
            // license is granted.
            LicenseManager.Validate(typeof(LayerPropertiesForm));
        }
    }
}
