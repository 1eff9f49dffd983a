/*
 * Dialog that collects a number and its options and publishes them to DrawingSettings when OK is
 * clicked: the scope from the two radio buttons, the value, a per-row count, an optional color and
 * an optional minimum. OK sets AddValueAccepted to 1 and Cancel sets it to 0, so callers check it
 * after the form closes. Cancel leaves every other setting as it was. The two checkboxes enable or
 * fill their text boxes as they change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace App.Drawing
{
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class TextOptionsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox valueTextBox;
        private Button okButton;
        private RadioButton selectedRadioButton;
        private RadioButton allRadioButton;
        private GroupBox optionsGroupBox;
        private Label captionLabel;
        private Label hintLabel;
        private Button cancelButton;
        private Label perRowLabel;
        private TextBox perRowTextBox;
        private TextBox firstPageTextBox;
        private CheckBox firstPageCheckBox;
        private TextBox skipTextBox;
        private CheckBox skipCheckBox;

        public TextOptionsForm()
        {
            InitializeComponent();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DrawingSettings.AddValueAccepted = 0;
            this.Close();
        }
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Both radio buttons sit in optionsGroupBox, so at most one is checked, and
            // selectedRadioButton starts checked. If neither were checked, the previous scope
            // would be kept.
            if (allRadioButton.Checked)
                DrawingSettings.AddValueScope = Config.StringTable.Get(1960);
            else if (selectedRadioButton.Checked)
                DrawingSettings.AddValueScope = Config.StringTable.Get(36);

            DrawingSettings.AddValue = ValueExtensions.ParseFloatOrZero(valueTextBox.Text);
            DrawingSettings.AddValueDecimals = ValueExtensions.ParseIntOrZero(perRowTextBox.Text);
            // When the box is unchecked, the color is set to 256 with its flag at 0, whatever the
            // text box holds.
            if (firstPageCheckBox.Checked)
            {
                DrawingSettings.AddValueColor = ValueExtensions.ParseIntOrZero(firstPageTextBox.Text);
                DrawingSettings.AddValueColorSet = 1;
            }

            else
            {
                DrawingSettings.AddValueColor = 256;
                DrawingSettings.AddValueColorSet = 0;

            }

            // When the box is unchecked, the minimum is reset to 0 and its flag cleared, so a
            // value from an earlier run does not carry over.
            if (skipCheckBox.Checked)
            {
                DrawingSettings.ClampToMinimum = 1;
                DrawingSettings.MinimumValue = ValueExtensions.ParseIntOrZero(skipTextBox.Text);
            }
            else
            {
                DrawingSettings.ClampToMinimum = 0;
                DrawingSettings.MinimumValue = 0;
            }

            DrawingSettings.AddValueAccepted = 1;
            this.Close();
        }

        /// <summary>
        /// Setting Checked to the value it already has raises no further CheckedChanged, so these
        /// assignments do not recurse. Checking refills the box from the last stored color, and
        /// unchecking blanks and disables it.
        /// </summary>
        private void FirstPageCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (firstPageCheckBox.Checked)
            {
                firstPageCheckBox.Checked = true;
                firstPageTextBox.Enabled = true;
                firstPageTextBox.Text = DrawingSettings.AddValueColor.ToString();
            }
            else
            {
                firstPageCheckBox.Checked = false;
                firstPageTextBox.Text = "";
                firstPageTextBox.Enabled = false;
            }
        }

        private void SkipCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (skipCheckBox.Checked)
                skipTextBox.Enabled = true;
            else
                skipTextBox.Enabled = false;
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
            this.valueTextBox = new TextBox();
            this.okButton = new Button();
            this.selectedRadioButton = new RadioButton();
            this.allRadioButton = new RadioButton();
            this.optionsGroupBox = new GroupBox();
            this.firstPageTextBox = new TextBox();
            this.firstPageCheckBox = new CheckBox();
            this.perRowLabel = new Label();
            this.perRowTextBox = new TextBox();
            this.captionLabel = new Label();
            this.hintLabel = new Label();
            this.cancelButton = new Button();
            this.skipTextBox = new TextBox();
            this.skipCheckBox = new CheckBox();

            this.optionsGroupBox.SuspendLayout();
            this.SuspendLayout();

            this.valueTextBox.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 12F);
            this.valueTextBox.Location = new System.Drawing.Point(80, 9);
            this.valueTextBox.Name = Config.StringTable.Get(3576);
            this.valueTextBox.Size = new System.Drawing.Size(91, 26);
            this.valueTextBox.TabIndex = 0;

            this.okButton.Location = new System.Drawing.Point(222, 9);
            this.okButton.Name = Config.StringTable.Get(3580);
            this.okButton.Size = new System.Drawing.Size(49, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = Config.StringTable.Get(3672);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);

            this.selectedRadioButton.AutoSize = true;
            this.selectedRadioButton.Checked = true;
            this.selectedRadioButton.Location = new System.Drawing.Point(7, 20);
            this.selectedRadioButton.Name = Config.StringTable.Get(4396);
            this.selectedRadioButton.Size = new System.Drawing.Size(71, 16);
            this.selectedRadioButton.TabIndex = 2;
            this.selectedRadioButton.TabStop = true;
            this.selectedRadioButton.Text = Config.StringTable.Get(4400);
            this.selectedRadioButton.UseVisualStyleBackColor = true;

            this.allRadioButton.AutoSize = true;
            this.allRadioButton.Location = new System.Drawing.Point(84, 18);
            this.allRadioButton.Name = Config.StringTable.Get(4404);
            this.allRadioButton.Size = new System.Drawing.Size(71, 16);
            this.allRadioButton.TabIndex = 3;
            this.allRadioButton.Text = Config.StringTable.Get(4408);
            this.allRadioButton.UseVisualStyleBackColor = true;

            this.optionsGroupBox.Controls.Add(this.skipTextBox);
            this.optionsGroupBox.Controls.Add(this.skipCheckBox);
            this.optionsGroupBox.Controls.Add(this.firstPageTextBox);
            this.optionsGroupBox.Controls.Add(this.firstPageCheckBox);
            this.optionsGroupBox.Controls.Add(this.perRowLabel);
            this.optionsGroupBox.Controls.Add(this.perRowTextBox);
            this.optionsGroupBox.Controls.Add(this.selectedRadioButton);
            this.optionsGroupBox.Controls.Add(this.allRadioButton);

            this.optionsGroupBox.Location = new System.Drawing.Point(9, 56);
            this.optionsGroupBox.Name = Config.StringTable.Get(3736);
            this.optionsGroupBox.Size = new System.Drawing.Size(261, 94);
            this.optionsGroupBox.TabIndex = 4;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = Config.StringTable.Get(4200);

            this.firstPageTextBox.Location = new System.Drawing.Point(73, 43);
            this.firstPageTextBox.Name = Config.StringTable.Get(4412);
            this.firstPageTextBox.Size = new System.Drawing.Size(37, 21);
            this.firstPageTextBox.TabIndex = 8;
            this.firstPageTextBox.Text = Config.StringTable.Get(1924);
            this.firstPageTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            this.firstPageCheckBox.AutoSize = true;
            this.firstPageCheckBox.Location = new System.Drawing.Point(9, 45);
            this.firstPageCheckBox.Name = Config.StringTable.Get(4416);
            this.firstPageCheckBox.Size = new System.Drawing.Size(48, 16);
            this.firstPageCheckBox.TabIndex = 9;
            this.firstPageCheckBox.Text = Config.StringTable.Get(4420);
            this.firstPageCheckBox.UseVisualStyleBackColor = true;
            this.firstPageCheckBox.CheckedChanged += new System.EventHandler(this.FirstPageCheckBox_CheckedChanged);

            this.perRowLabel.AutoSize = true;
            this.perRowLabel.Location = new System.Drawing.Point(158, 47);
            this.perRowLabel.Name = Config.StringTable.Get(4088);
            this.perRowLabel.Size = new System.Drawing.Size(65, 12);
            this.perRowLabel.TabIndex = 8;
            this.perRowLabel.Text = Config.StringTable.Get(4424);

            this.perRowTextBox.Location = new System.Drawing.Point(229, 42);
            this.perRowTextBox.Name = Config.StringTable.Get(4428);
            this.perRowTextBox.Size = new System.Drawing.Size(18, 21);
            this.perRowTextBox.TabIndex = 4;
            this.perRowTextBox.Text = Config.StringTable.Get(1932);
            this.perRowTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            this.captionLabel.AutoSize = true;
            this.captionLabel.Location = new System.Drawing.Point(9, 16);
            this.captionLabel.Name = Config.StringTable.Get(3496);
            this.captionLabel.Size = new System.Drawing.Size(65, 12);
            this.captionLabel.TabIndex = 5;
            this.captionLabel.Text = Config.StringTable.Get(4432);

            this.hintLabel.AutoSize = true;
            this.hintLabel.ForeColor = System.Drawing.Color.Red;
            this.hintLabel.Location = new System.Drawing.Point(78, 41);
            this.hintLabel.Name = Config.StringTable.Get(3504);
            this.hintLabel.Size = new System.Drawing.Size(89, 12);
            this.hintLabel.TabIndex = 6;
            this.hintLabel.Text = Config.StringTable.Get(4436);

            this.cancelButton.Location = new System.Drawing.Point(222, 36);
            this.cancelButton.Name = Config.StringTable.Get(4040);
            this.cancelButton.Size = new System.Drawing.Size(49, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = Config.StringTable.Get(4044);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);

            this.skipTextBox.Location = new System.Drawing.Point(73, 73);
            this.skipTextBox.Name = Config.StringTable.Get(4440);
            this.skipTextBox.Size = new System.Drawing.Size(37, 21);
            this.skipTextBox.TabIndex = 10;
            this.skipTextBox.Text = Config.StringTable.Get(716);
            this.skipTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            this.skipCheckBox.AutoSize = true;
            this.skipCheckBox.Location = new System.Drawing.Point(9, 75);
            this.skipCheckBox.Name = Config.StringTable.Get(4444);
            this.skipCheckBox.Size = new System.Drawing.Size(60, 16);
            this.skipCheckBox.TabIndex = 11;
            this.skipCheckBox.Text = Config.StringTable.Get(4448);
          
            this.skipCheckBox.UseVisualStyleBackColor = true;
            this.skipCheckBox.CheckedChanged += new System.EventHandler(this.SkipCheckBox_CheckedChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(282, 162);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.hintLabel);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.optionsGroupBox);
            this.Controls.Add(this.valueTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = Config.StringTable.Get(4452);
            this.Text = Config.StringTable.Get(4456);
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        static TextOptionsForm()
        {
            LicenseManager.Validate(typeof(TextOptionsForm));
        }
    }
}
