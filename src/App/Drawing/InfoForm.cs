/*
 * Displays a multiline text box above three labels in a form whose type is license-checked before
 * first use; every text, control name and font name comes from Config.StringTable.
 */
using System.Windows.Forms;
using System.Drawing;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class InfoForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LABELZ1;
        private System.Windows.Forms.Label LABEL3;
        private System.Windows.Forms.Label LABEL5;
        private System.Windows.Forms.TextBox textBox8;

        public InfoForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// When the flag is false, no controls are created and every control field stays null.
        /// </summary>
        void InitializeComponent()
        {
            if (Config.StringTable.GetFlag(776))
            {
                this.LABELZ1 = new System.Windows.Forms.Label();
                this.LABEL3 = new System.Windows.Forms.Label();
                this.LABEL5 = new System.Windows.Forms.Label();
                this.textBox8 = new System.Windows.Forms.TextBox();
                this.SuspendLayout();
                // 
                // LABELZ1
                // 
                this.LABELZ1.AutoSize = true;
                this.LABELZ1.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 11F);
                this.LABELZ1.ForeColor = System.Drawing.Color.Fuchsia;
                this.LABELZ1.Location = new System.Drawing.Point(9, 351);
                this.LABELZ1.Name = Config.StringTable.Get(3488);
                this.LABELZ1.Size = new System.Drawing.Size(97, 15);
                this.LABELZ1.TabIndex = 0;
                this.LABELZ1.Text = Config.StringTable.Get(3492);
                // 
                // LABEL3
                // 
                this.LABEL3.AutoSize = true;
                this.LABEL3.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 11F);
                this.LABEL3.Location = new System.Drawing.Point(9, 305);
                this.LABEL3.Name = Config.StringTable.Get(3496);
                this.LABEL3.Size = new System.Drawing.Size(290, 15);
                this.LABEL3.TabIndex = 2;
                this.LABEL3.Text = Config.StringTable.Get(3500);
                // 
                // LABEL5
                // 
                this.LABEL5.AutoSize = true;
                this.LABEL5.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 11F);
                this.LABEL5.Location = new System.Drawing.Point(9, 328);
                this.LABEL5.Name = Config.StringTable.Get(3504);
                this.LABEL5.Size = new System.Drawing.Size(159, 15);
                this.LABEL5.TabIndex = 3;
                this.LABEL5.Text = Config.StringTable.Get(3508);
                // 
                // textBox8
                // 
                this.textBox8.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 11F);
                this.textBox8.Location = new System.Drawing.Point(12, 12);
                this.textBox8.Multiline = true;
                this.textBox8.Name = Config.StringTable.Get(3512);
                this.textBox8.Size = new System.Drawing.Size(403, 277);
                this.textBox8.TabIndex = 4;
                // 
                // InfoForm
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(429, 408);
                this.Controls.Add(this.textBox8);
                this.Controls.Add(this.LABEL5);
                this.Controls.Add(this.LABEL3);
                this.Controls.Add(this.LABELZ1);
                this.Name = Config.StringTable.Get(3516);
                this.Text = Config.StringTable.Get(3516);
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }

        static InfoForm() => System.ComponentModel.LicenseManager.Validate(typeof(InfoForm));
    }
}
