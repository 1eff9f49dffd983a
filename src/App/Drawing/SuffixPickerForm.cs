/*
 * Lets the user edit DrawingSettings.DimensionText in a small dialog. The constructor loads the
 * current value into the text box. The button or Enter writes the typed text back and closes.
 * Escape closes without writing. Each of the thirteen clickable labels keeps the stored text up to
 * the first '/' and appends its own Config.StringTable string, so anything after an earlier slash
 * is dropped before the new part is added.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class SuffixPickerForm : Form
    {
        private TextBox textBox1;
        private Button button1;
        private Label LABEL1;
        private Label LABEL2;
        private Label LABEL3;
        private Label LABEL4;
        private Label LABELBK;
        private Label LABELCT;
        private Label LABELSN;
        private Label LABELYS;
        private Label LABELZ3;
        private Label LABELZ5;
        private Label LABELGA;
        private Label LABELGB;
        private Label lABELZ6;


        private System.ComponentModel.IContainer components = null;

        public SuffixPickerForm()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so it replaces the title set there.
            Text = Config.StringTable.Get(3520);
            
            textBox1.Text = DrawingSettings.DimensionText;
            textBox1.Focus();
            // Selecting everything makes the first keystroke replace the loaded value instead of
            // adding to it.
            textBox1.SelectAll();
        }

        /// <summary>
        /// Commits the typed text as it is, the same as pressing Enter.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            DrawingSettings.DimensionText = textBox1.Text;
            Close();
        }

        private void SuffixPickerForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is set, this handler gets Escape and Enter even while the text
            // box has focus. Escape leaves DimensionText as it was.
            if (e.KeyCode == Keys.Escape) Close();
            else if (e.KeyCode == Keys.Enter)
            {
                DrawingSettings.DimensionText = textBox1.Text;
                Close();
            }
        }

        /// <summary>
        /// Only the background colour changes, and nothing in this class sets it back.
        /// </summary>
        public void HighlightEntry()
        {
            textBox1.BackColor = Color.Red;
        }

        /// <summary>
        /// A double-click stores an empty string, whatever was typed, and closes.
        /// </summary>
        private void textBox1_DoubleClick(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = "";
            Close();
        }
        /// <summary>
        /// Split('/')[0] keeps the text before the first slash, or the whole string if there is
        /// none. For example, "12/ab" becomes "12" and then gets this label's string appended. This
        /// uses the stored DimensionText, not the text box contents, and DimensionText must be
        /// non-null for Split.
        /// </summary>
        private void LABELGB_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3524);
            Close();
        }

        private void lABELZ6_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3528);
            Close();
        }

        private void LABELGA_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3532);
            Close();
        }

        /// <summary>
        /// This follows the same keep-prefix-and-append pattern as the other label handlers; only
        /// the string-table index differs.
        /// </summary>
        private void LABEL1_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3536);
            Close();
        }

        private void LABEL2_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3540);
            Close();
        }
        private void LABEL3_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3544);
            Close();
        }

        private void LABEL4_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3548);
            Close();
        }

        private void LABELBK_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3552);
            Close();
        }

        private void LABELCT_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3556);
            Close();
        }

        private void LABELZ5_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3560);
            Close();
        }

        private void LABELZ3_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3564);
            Close();
        }

        private void LABELYS_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3568);
            Close();
        }

        private void LABELSN_Click(object sender, EventArgs e)
        {
            DrawingSettings.DimensionText = DrawingSettings.DimensionText.Split(new char[] { '/' })[0] + Config.StringTable.Get(3572);
            Close();
        }

        private void LABELGA_MouseHover(object sender, EventArgs e)
        {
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
        /// Controls are built only when flag 780 is true. The constructor uses textBox1 right after
        /// this call, so the form can only open when the flag is true.
        /// </summary>
        private void InitializeComponent()
        {
            if (Config.StringTable.GetFlag(780))
            {
                this.textBox1 = new System.Windows.Forms.TextBox();
                this.button1 = new System.Windows.Forms.Button();
                this.LABEL1 = new System.Windows.Forms.Label();
                this.LABEL2 = new System.Windows.Forms.Label();
                this.LABEL3 = new System.Windows.Forms.Label();
                this.LABEL4 = new System.Windows.Forms.Label();
                this.LABELBK = new System.Windows.Forms.Label();
                this.LABELCT = new System.Windows.Forms.Label();
                this.LABELSN = new System.Windows.Forms.Label();
                this.LABELYS = new System.Windows.Forms.Label();
                this.LABELZ3 = new System.Windows.Forms.Label();
                this.LABELZ5 = new System.Windows.Forms.Label();
                this.LABELGA = new System.Windows.Forms.Label();
                this.LABELGB = new System.Windows.Forms.Label();
                this.lABELZ6 = new System.Windows.Forms.Label();
                this.SuspendLayout();
                // 
                // textBox1
                // 
                this.textBox1.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.textBox1.Location = new System.Drawing.Point(7, 8);
                this.textBox1.Name = Config.StringTable.Get(3576);
                this.textBox1.Size = new System.Drawing.Size(236, 29);
                this.textBox1.TabIndex = 0;
                this.textBox1.DoubleClick += new System.EventHandler(this.textBox1_DoubleClick);
                // 
                // button1
                // 
                this.button1.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.button1.Location = new System.Drawing.Point(252, 6);
                this.button1.Name = Config.StringTable.Get(3580);
                this.button1.Size = new System.Drawing.Size(43, 29);
                this.button1.TabIndex = 1;
                this.button1.Text = Config.StringTable.Get(3584);
                this.button1.UseVisualStyleBackColor = true;
                this.button1.Click += new System.EventHandler(this.button1_Click);
                // 
                // LABEL1
                // 
                this.LABEL1.AutoSize = true;
                this.LABEL1.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABEL1.Location = new System.Drawing.Point(193, 62);
                this.LABEL1.Name = Config.StringTable.Get(3588);
                this.LABEL1.Size = new System.Drawing.Size(21, 14);
                this.LABEL1.TabIndex = 2;
                this.LABEL1.Text = Config.StringTable.Get(3592);
                this.LABEL1.Click += new System.EventHandler(this.LABEL1_Click);
                // 
                // LABEL2
                // 
                this.LABEL2.AutoSize = true;
                this.LABEL2.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABEL2.Location = new System.Drawing.Point(169, 62);
                this.LABEL2.Name = Config.StringTable.Get(3596);
                this.LABEL2.Size = new System.Drawing.Size(21, 14);
                this.LABEL2.TabIndex = 3;
                this.LABEL2.Text = Config.StringTable.Get(3600);
                this.LABEL2.Click += new System.EventHandler(this.LABEL2_Click);
                // 
                // LABEL3
                // 
                this.LABEL3.AutoSize = true;
                this.LABEL3.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABEL3.Location = new System.Drawing.Point(142, 62);
                this.LABEL3.Name = Config.StringTable.Get(3604);
                this.LABEL3.Size = new System.Drawing.Size(21, 14);
                this.LABEL3.TabIndex = 4;
                this.LABEL3.Text = Config.StringTable.Get(3608);
                this.LABEL3.Click += new System.EventHandler(this.LABEL3_Click);
                // 
                // LABEL4
                // 
                this.LABEL4.AutoSize = true;
                this.LABEL4.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABEL4.Location = new System.Drawing.Point(124, 62);
                this.LABEL4.Name = Config.StringTable.Get(3612);
                this.LABEL4.Size = new System.Drawing.Size(14, 14);
                this.LABEL4.TabIndex = 5;
                this.LABEL4.Text = Config.StringTable.Get(1956);
                this.LABEL4.Click += new System.EventHandler(this.LABEL4_Click);
                // 
                // LABELBK
                // 
                this.LABELBK.AutoSize = true;
                this.LABELBK.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELBK.Location = new System.Drawing.Point(107, 62);
                this.LABELBK.Name = Config.StringTable.Get(3616);
                this.LABELBK.Size = new System.Drawing.Size(14, 14);
                this.LABELBK.TabIndex = 6;
                this.LABELBK.Text = Config.StringTable.Get(1952);
                this.LABELBK.Click += new System.EventHandler(this.LABELBK_Click);
                // 
                // LABELCT
                // 
                this.LABELCT.AutoSize = true;
                this.LABELCT.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELCT.Location = new System.Drawing.Point(89, 62);
                this.LABELCT.Name = Config.StringTable.Get(3620);
                this.LABELCT.Size = new System.Drawing.Size(14, 14);
                this.LABELCT.TabIndex = 7;
                this.LABELCT.Text = Config.StringTable.Get(1948);
                this.LABELCT.Click += new System.EventHandler(this.LABELCT_Click);
                // 
                // LABELSN
                // 
                this.LABELSN.AutoSize = true;
                this.LABELSN.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELSN.Location = new System.Drawing.Point(9, 62);
                this.LABELSN.Name = Config.StringTable.Get(3624);
                this.LABELSN.Size = new System.Drawing.Size(14, 14);
                this.LABELSN.TabIndex = 8;
                this.LABELSN.Text = Config.StringTable.Get(1932);
                this.LABELSN.Click += new System.EventHandler(this.LABELSN_Click);
                // 
                // LABELYS
                // 
                this.LABELYS.AutoSize = true;
                this.LABELYS.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELYS.Location = new System.Drawing.Point(29, 62);
                this.LABELYS.Name = Config.StringTable.Get(3628);
                this.LABELYS.Size = new System.Drawing.Size(14, 14);
                this.LABELYS.TabIndex = 9;
                this.LABELYS.Text = Config.StringTable.Get(1936);
                this.LABELYS.Click += new System.EventHandler(this.LABELYS_Click);
                // 
                // LABELZ3
                // 
                this.LABELZ3.AutoSize = true;
                this.LABELZ3.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELZ3.Location = new System.Drawing.Point(49, 62);
                this.LABELZ3.Name = Config.StringTable.Get(3632);
                this.LABELZ3.Size = new System.Drawing.Size(14, 14);
                this.LABELZ3.TabIndex = 10;
                this.LABELZ3.Text = Config.StringTable.Get(1940);
                this.LABELZ3.Click += new System.EventHandler(this.LABELZ3_Click);
                // 
                // LABELZ5
                // 
                this.LABELZ5.AutoSize = true;
                this.LABELZ5.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELZ5.Location = new System.Drawing.Point(69, 62);
                this.LABELZ5.Name = Config.StringTable.Get(3636);
                this.LABELZ5.Size = new System.Drawing.Size(14, 14);
                this.LABELZ5.TabIndex = 11;
                this.LABELZ5.Text = Config.StringTable.Get(1944);
                this.LABELZ5.Click += new System.EventHandler(this.LABELZ5_Click);
                // 
                // LABELGA
                // 
                this.LABELGA.AutoSize = true;
                this.LABELGA.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELGA.Location = new System.Drawing.Point(222, 62);
                this.LABELGA.Name = Config.StringTable.Get(3640);
                this.LABELGA.Size = new System.Drawing.Size(21, 14);
                this.LABELGA.TabIndex = 12;
                this.LABELGA.Text = Config.StringTable.Get(3644);
                this.LABELGA.Click += new System.EventHandler(this.LABELGA_Click);
                this.LABELGA.MouseHover += new System.EventHandler(this.LABELGA_MouseHover);
                // 
                // LABELGB
                // 
                this.LABELGB.AutoSize = true;
                this.LABELGB.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.LABELGB.Location = new System.Drawing.Point(274, 61);
                this.LABELGB.Name = Config.StringTable.Get(3648);
                this.LABELGB.Size = new System.Drawing.Size(21, 14);
                this.LABELGB.TabIndex = 13;
                this.LABELGB.Text = Config.StringTable.Get(3652);
                this.LABELGB.Click += new System.EventHandler(this.LABELGB_Click);
                // 
                // lABELZ6
                // 
                this.lABELZ6.AutoSize = true;
                this.lABELZ6.Font = new System.Drawing.Font(Config.StringTable.Get(3484), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                this.lABELZ6.Location = new System.Drawing.Point(248, 61);
                this.lABELZ6.Name = Config.StringTable.Get(3656);
                this.lABELZ6.Size = new System.Drawing.Size(21, 14);
                this.lABELZ6.TabIndex = 14;
                this.lABELZ6.Text = Config.StringTable.Get(3660);
                this.lABELZ6.Click += new System.EventHandler(this.lABELZ6_Click);
                // 
                // SuffixPickerForm
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.AutoSize = true;
                this.ClientSize = new System.Drawing.Size(307, 83);
                this.ControlBox = false;
                this.Controls.Add(this.lABELZ6);
                this.Controls.Add(this.LABELGB);
                this.Controls.Add(this.LABELGA);
                this.Controls.Add(this.LABELZ5);
                this.Controls.Add(this.LABELZ3);
                this.Controls.Add(this.LABELYS);
                this.Controls.Add(this.LABELSN);
                this.Controls.Add(this.LABELCT);
                this.Controls.Add(this.LABELBK);
                this.Controls.Add(this.LABEL4);
                this.Controls.Add(this.LABEL3);
                this.Controls.Add(this.LABEL2);
                this.Controls.Add(this.LABEL1);
                this.Controls.Add(this.button1);
                this.Controls.Add(this.textBox1);
                this.KeyPreview = true;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = Config.StringTable.Get(3664);
                this.Text = Config.StringTable.Get(3668);
                this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SuffixPickerForm_KeyDown);
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Runs once before the type is first used. LicenseManager.Validate throws a
        /// LicenseException when TrialLicenseProvider grants no license, and the caller then sees a
        /// TypeInitializationException.
        /// </summary>
        static SuffixPickerForm() => System.ComponentModel.LicenseManager.Validate(typeof(SuffixPickerForm));
    }
}
