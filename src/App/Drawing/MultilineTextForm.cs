/*
 * Small fixed dialog for entering multi-line text, prefilled from DrawingSettings.LastText with
 * all of it selected. Accepting stores the text back into LastText and sets
 * DrawingSettings.TextAccepted. Holding Ctrl while accepting also sets ContinueRequested, which
 * the caller reads after the form closes. Escape closes without changing either setting.
 */
using System;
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
    public class MultilineTextForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        public bool ContinueRequested;


        private TextBox textBox;
        private Button okButton;

        public MultilineTextForm()
        {
            this.InitializeComponent();
            this.Text = Config.StringTable.Get(4496);

            this.textBox.Text = DrawingSettings.LastText;
            this.textBox.SelectAll();
        }
        public MultilineTextForm(string title)
        {
            this.InitializeComponent();
            this.Text = title;

            this.textBox.Text = DrawingSettings.LastText;
            this.textBox.SelectAll();

        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DrawingSettings.LastText = this.textBox.Text;
            DrawingSettings.TextAccepted = true;
            // Holding Ctrl while clicking OK also marks a request to continue, in addition to
            // accepting the text.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                ContinueRequested = true;
            }
            this.Close();

        }

        /// <summary>
        /// Wired to both the text box and the form, with KeyPreview on. Plain Return accepts the
        /// text and closes. On Ctrl+Return both Return blocks run, so the text is stored and both
        /// TextAccepted and ContinueRequested are set.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();

            if (e.KeyCode == Keys.Return)
            {
                DrawingSettings.LastText = this.textBox.Text;
                DrawingSettings.TextAccepted = true;
                this.Close();
            }
            if (e.KeyCode == Keys.Return && (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                DrawingSettings.LastText = this.textBox.Text;
                ContinueRequested = true;
                this.Close();
            }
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
            this.textBox = new TextBox();
            this.okButton = new Button();
            this.SuspendLayout();

            this.textBox.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox.Location = new System.Drawing.Point(12, 14);
            this.textBox.Multiline = true;
            this.textBox.Name = Config.StringTable.Get(3576);
            this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox.Size = new System.Drawing.Size(400, 183);
            this.textBox.TabIndex = 0;
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);

            this.okButton.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.okButton.Location = new System.Drawing.Point(428, 14);
            this.okButton.Name = Config.StringTable.Get(3580);
            this.okButton.Size = new System.Drawing.Size(43, 183);
            this.okButton.TabIndex = 1;
            this.okButton.Text = Config.StringTable.Get(3584);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 206);
            this.ControlBox = false;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.textBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = Config.StringTable.Get(4500);
            this.Text = Config.StringTable.Get(4504);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        static MultilineTextForm()
        {
            LicenseManager.Validate(typeof(MultilineTextForm));
        }
    }
}
