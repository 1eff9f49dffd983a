/*
 * Sets DrawingSettings.PickedValue from a borderless dialog. The constructor loads the current
 * value into the text box. Each of four labels stores its own Config.StringTable string, and the
 * button or Enter stores the typed text; each of these writes then closes the form. Escape closes
 * without changing the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class ValuePickerForm : Form
    {
        private Button button1;
        private Label LABELZ1;
        private Label LABELZ2;
        private Label LABELZ3;
        private Label LABELZ4;
        private TextBox textBox1;
        private System.ComponentModel.IContainer components = null;


        public ValuePickerForm()
        {
            InitializeComponent();
            textBox1.Text = DrawingSettings.PickedValue;
            textBox1.SelectAll();
            textBox1.Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DrawingSettings.PickedValue = textBox1.Text;
            Close();
        }

        /// <summary>
        /// The stored string uses the same table index as this label's Text, so a click picks
        /// exactly what the label shows.
        /// </summary>
        private void LABELZ1_Click(object sender, EventArgs e)
        {
            DrawingSettings.PickedValue = Config.StringTable.Get(1680);
            Close();
        }

        private void LABELZ2_Click(object sender, EventArgs e)
        {
            DrawingSettings.PickedValue = Config.StringTable.Get(1684);
            Close();
        }

        private void LABELZ3_Click(object sender, EventArgs e)
        {
            DrawingSettings.PickedValue = Config.StringTable.Get(372);
            Close();
        }

        private void LABELZ4_Click(object sender, EventArgs e)
        {
            DrawingSettings.PickedValue = Config.StringTable.Get(1688);
            Close();
        }

        private void ValuePickerForm_KeyDown(object sender, KeyEventArgs e)
        {
            // These are two separate ifs, but a single key event cannot match both Escape and
            // Enter.
            if(e.KeyCode == Keys.Escape) Close();
            if (e.KeyCode == Keys.Enter)
            {
                DrawingSettings.PickedValue = textBox1.Text;
                Close();
            }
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
        /// This returns early when the flag is true, so controls exist only when it is false.
        /// Positions and sizes are partly in hex, for example 0x5b is 91.
        /// </summary>
        private void InitializeComponent()
        {
            if (Config.StringTable.GetFlag(784)) return;
            this.button1 = new Button();
            this.LABELZ1 = new Label();
            this.LABELZ2 = new Label();
            this.LABELZ3 = new Label();
            this.LABELZ4 = new Label();
            this.textBox1 = new TextBox();
            base.SuspendLayout();
            this.button1.Location = new Point(149, 39);
            this.button1.Name = Config.StringTable.Get(3580);
            this.button1.Size = new System.Drawing.Size(37, 26);
            this.button1.TabIndex = 1;
            this.button1.Text = Config.StringTable.Get(3672);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.LABELZ1.AutoSize = true;
            this.LABELZ1.Font = new Font(Config.StringTable.Get(3484), 12F);
            this.LABELZ1.Location = new Point(8, 11);
            this.LABELZ1.Name = Config.StringTable.Get(3676);
            this.LABELZ1.Size = new Size(40, 0x10);
            this.LABELZ1.TabIndex = 1;
            this.LABELZ1.Text = Config.StringTable.Get(1680);
            this.LABELZ1.Click += new EventHandler(this.LABELZ1_Click);
            this.LABELZ2.AutoSize = true;
            this.LABELZ2.Font = new Font(Config.StringTable.Get(3484), 12F);
            this.LABELZ2.Location = new Point(0x2f, 11);
            this.LABELZ2.Name = Config.StringTable.Get(3680);
            this.LABELZ2.Size = new Size(40, 0x10);
            this.LABELZ2.TabIndex = 2;
            this.LABELZ2.Text = Config.StringTable.Get(1684);
            this.LABELZ2.Click += new EventHandler(this.LABELZ2_Click);
            this.LABELZ3.AutoSize = true;
            this.LABELZ3.Font = new Font(Config.StringTable.Get(3484), 12F);
            this.LABELZ3.Location = new Point(0x5b, 11);
            this.LABELZ3.Name = Config.StringTable.Get(3684);
            this.LABELZ3.Size = new Size(0x30, 0x10);
            this.LABELZ3.TabIndex = 3;
            this.LABELZ3.Text = Config.StringTable.Get(372);
            this.LABELZ3.Click += new EventHandler(this.LABELZ3_Click);
            this.LABELZ4.AutoSize = true;
            this.LABELZ4.Font = new Font(Config.StringTable.Get(3484), 12F);
            this.LABELZ4.Location = new Point(0x8f, 12);
            this.LABELZ4.Name = Config.StringTable.Get(3688);
            this.LABELZ4.Size = new Size(0x30, 0x10);
            this.LABELZ4.TabIndex = 4;
            this.LABELZ4.Text = Config.StringTable.Get(1688);
            this.LABELZ4.Click += new EventHandler(this.LABELZ4_Click);
            this.textBox1.Font = new Font(Config.StringTable.Get(3484), 12F);
            this.textBox1.Location = new Point(11, 0x27);
            this.textBox1.Name = Config.StringTable.Get(3576);
            this.textBox1.Size = new Size(0x84, 0x1a);
            this.textBox1.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0xcd, 0x51);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.LABELZ4);
            base.Controls.Add(this.LABELZ3);
            base.Controls.Add(this.LABELZ2);
            base.Controls.Add(this.LABELZ1);
            base.Controls.Add(this.button1);
            base.FormBorderStyle = FormBorderStyle.None;
            base.KeyPreview = true;
            base.Name = Config.StringTable.Get(3692);
            this.Text = Config.StringTable.Get(3696);
            this.KeyDown += new KeyEventHandler(this.ValuePickerForm_KeyDown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// The license is validated before any instance is created, and a failure stops the type
        /// from being used.
        /// </summary>
        static ValuePickerForm() => System.ComponentModel.LicenseManager.Validate(typeof(ValuePickerForm));
    }
}
