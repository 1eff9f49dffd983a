namespace App.Drawing
{
    partial class SelectionFilterForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.GroupBox filterGroup;
        private System.Windows.Forms.TextBox colorText;
        private System.Windows.Forms.ComboBox colorOperator;
        private System.Windows.Forms.CheckBox colorCheck;
        private System.Windows.Forms.TextBox layerText;
        private System.Windows.Forms.ComboBox layerOperator;
        private System.Windows.Forms.CheckBox layerCheck;
        private System.Windows.Forms.TextBox typeText;
        private System.Windows.Forms.ComboBox typeOperator;
        private System.Windows.Forms.CheckBox typeCheck;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox modeGroup;
        private System.Windows.Forms.RadioButton secondModeRadio;
        private System.Windows.Forms.RadioButton firstModeRadio;
        private System.Windows.Forms.GroupBox textGroup;
        private System.Windows.Forms.TextBox valueText;
        private System.Windows.Forms.ComboBox valueOperator;
        private System.Windows.Forms.CheckBox valueCheck;
        private System.Windows.Forms.TextBox heightText;
        private System.Windows.Forms.ComboBox heightOperator;
        private System.Windows.Forms.CheckBox heightCheck;
        private System.Windows.Forms.TextBox contentText;
        private System.Windows.Forms.ComboBox contentOperator;
        private System.Windows.Forms.CheckBox contentCheck;
        private System.Windows.Forms.GroupBox blockGroup;
        private System.Windows.Forms.TextBox subtitleText;
        private System.Windows.Forms.ComboBox subtitleOperator;
        private System.Windows.Forms.CheckBox subtitleCheck;
        private System.Windows.Forms.TextBox captionIndexText;
        private System.Windows.Forms.ComboBox captionOperator;
        private System.Windows.Forms.CheckBox captionCheck;
        private System.Windows.Forms.TextBox scaleText;
        private System.Windows.Forms.ComboBox scaleOperator;
        private System.Windows.Forms.CheckBox scaleCheck;
        private System.Windows.Forms.GroupBox otherGroup;
        private System.Windows.Forms.GroupBox styleGroup;
        private System.Windows.Forms.TextBox styleHeightText;
        private System.Windows.Forms.ComboBox styleHeightOperator;
        private System.Windows.Forms.CheckBox styleHeightCheck;
        private System.Windows.Forms.TextBox styleNameText;
        private System.Windows.Forms.ComboBox styleNameOperator;
        private System.Windows.Forms.CheckBox styleNameCheck;
        private System.Windows.Forms.TextBox value2Text;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            if (!Config.StringTable.GetFlag(840)) return;
            this.okButton = new System.Windows.Forms.Button();
            this.filterGroup = new System.Windows.Forms.GroupBox();
            this.colorText = new System.Windows.Forms.TextBox();
            this.colorOperator = new System.Windows.Forms.ComboBox();
            this.colorCheck = new System.Windows.Forms.CheckBox();
            this.layerText = new System.Windows.Forms.TextBox();
            this.layerOperator = new System.Windows.Forms.ComboBox();
            this.layerCheck = new System.Windows.Forms.CheckBox();
            this.typeText = new System.Windows.Forms.TextBox();
            this.typeOperator = new System.Windows.Forms.ComboBox();
            this.typeCheck = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.modeGroup = new System.Windows.Forms.GroupBox();
            this.secondModeRadio = new System.Windows.Forms.RadioButton();
            this.firstModeRadio = new System.Windows.Forms.RadioButton();
            this.textGroup = new System.Windows.Forms.GroupBox();
            this.styleGroup = new System.Windows.Forms.GroupBox();
            this.otherGroup = new System.Windows.Forms.GroupBox();
            this.styleHeightText = new System.Windows.Forms.TextBox();
            this.styleHeightOperator = new System.Windows.Forms.ComboBox();
            this.styleHeightCheck = new System.Windows.Forms.CheckBox();
            this.styleNameText = new System.Windows.Forms.TextBox();
            this.styleNameOperator = new System.Windows.Forms.ComboBox();
            this.styleNameCheck = new System.Windows.Forms.CheckBox();
            this.value2Text = new System.Windows.Forms.TextBox();
            this.valueText = new System.Windows.Forms.TextBox();
            this.valueOperator = new System.Windows.Forms.ComboBox();
            this.valueCheck = new System.Windows.Forms.CheckBox();
            this.heightText = new System.Windows.Forms.TextBox();
            this.heightOperator = new System.Windows.Forms.ComboBox();
            this.heightCheck = new System.Windows.Forms.CheckBox();
            this.contentText = new System.Windows.Forms.TextBox();
            this.contentOperator = new System.Windows.Forms.ComboBox();
            this.contentCheck = new System.Windows.Forms.CheckBox();
            this.blockGroup = new System.Windows.Forms.GroupBox();
            this.subtitleText = new System.Windows.Forms.TextBox();
            this.subtitleOperator = new System.Windows.Forms.ComboBox();
            this.subtitleCheck = new System.Windows.Forms.CheckBox();
            this.captionIndexText = new System.Windows.Forms.TextBox();
            this.captionOperator = new System.Windows.Forms.ComboBox();
            this.captionCheck = new System.Windows.Forms.CheckBox();
            this.scaleText = new System.Windows.Forms.TextBox();
            this.scaleOperator = new System.Windows.Forms.ComboBox();
            this.scaleCheck = new System.Windows.Forms.CheckBox();
            this.filterGroup.SuspendLayout();
            this.modeGroup.SuspendLayout();
            this.textGroup.SuspendLayout();
            this.styleGroup.SuspendLayout();
            this.blockGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(157, 29);
            this.okButton.Name = Config.StringTable.Get(3580);
            this.okButton.Size = new System.Drawing.Size(47, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = Config.StringTable.Get(3672);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // filterGroup
            // 
            this.filterGroup.Controls.Add(this.colorText);
            this.filterGroup.Controls.Add(this.colorOperator);
            this.filterGroup.Controls.Add(this.colorCheck);
            this.filterGroup.Controls.Add(this.layerText);
            this.filterGroup.Controls.Add(this.layerOperator);
            this.filterGroup.Controls.Add(this.layerCheck);
            this.filterGroup.Controls.Add(this.typeText);
            this.filterGroup.Controls.Add(this.typeOperator);
            this.filterGroup.Controls.Add(this.typeCheck);
            this.filterGroup.Location = new System.Drawing.Point(19, 64);
            this.filterGroup.Name = Config.StringTable.Get(4140);
            this.filterGroup.Size = new System.Drawing.Size(256, 101);
            this.filterGroup.TabIndex = 1;
            this.filterGroup.TabStop = false;
            this.filterGroup.Text = Config.StringTable.Get(4144);
            // 
            // colorText
            // 
            this.colorText.Location = new System.Drawing.Point(138, 70);
            this.colorText.Name = Config.StringTable.Get(4148);
            this.colorText.Size = new System.Drawing.Size(108, 21);
            this.colorText.TabIndex = 9;
            // 
            // colorOperator
            // 
            this.colorOperator.FormattingEnabled = true;
            this.colorOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.colorOperator.Location = new System.Drawing.Point(85, 70);
            this.colorOperator.Name = Config.StringTable.Get(4152);
            this.colorOperator.Size = new System.Drawing.Size(47, 20);
            this.colorOperator.TabIndex = 7;
            // 
            // colorCheck
            // 
            this.colorCheck.AutoSize = true;
            this.colorCheck.Location = new System.Drawing.Point(6, 72);
            this.colorCheck.Name = Config.StringTable.Get(4156);
            this.colorCheck.Size = new System.Drawing.Size(72, 16);
            this.colorCheck.TabIndex = 8;
            this.colorCheck.Text = Config.StringTable.Get(4160);
            this.colorCheck.UseVisualStyleBackColor = true;
            // 
            // layerText
            // 
            this.layerText.Location = new System.Drawing.Point(138, 45);
            this.layerText.Name = Config.StringTable.Get(4164);
            this.layerText.Size = new System.Drawing.Size(108, 21);
            this.layerText.TabIndex = 6;
            // 
            // layerOperator
            // 
            this.layerOperator.FormattingEnabled = true;
            this.layerOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.layerOperator.Location = new System.Drawing.Point(84, 46);
            this.layerOperator.Name = Config.StringTable.Get(4168);
            this.layerOperator.Size = new System.Drawing.Size(47, 20);
            this.layerOperator.TabIndex = 4;
            // 
            // layerCheck
            // 
            this.layerCheck.AutoSize = true;
            this.layerCheck.Location = new System.Drawing.Point(6, 47);
            this.layerCheck.Name = Config.StringTable.Get(4172);
            this.layerCheck.Size = new System.Drawing.Size(72, 16);
            this.layerCheck.TabIndex = 5;
            this.layerCheck.Text = Config.StringTable.Get(4176);
            this.layerCheck.UseVisualStyleBackColor = true;
            // 
            // typeText
            // 
            this.typeText.Location = new System.Drawing.Point(138, 20);
            this.typeText.Name = Config.StringTable.Get(4180);
            this.typeText.Size = new System.Drawing.Size(108, 21);
            this.typeText.TabIndex = 3;
            // 
            // typeOperator
            // 
            this.typeOperator.FormattingEnabled = true;
            this.typeOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.typeOperator.Location = new System.Drawing.Point(84, 21);
            this.typeOperator.Name = Config.StringTable.Get(4184);
            this.typeOperator.Size = new System.Drawing.Size(47, 20);
            this.typeOperator.TabIndex = 2;
            // 
            // typeCheck
            // 
            this.typeCheck.AutoSize = true;
            this.typeCheck.Checked = true;
            this.typeCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.typeCheck.Enabled = false;
            this.typeCheck.Location = new System.Drawing.Point(6, 22);
            this.typeCheck.Name = Config.StringTable.Get(4188);
            this.typeCheck.Size = new System.Drawing.Size(72, 16);
            this.typeCheck.TabIndex = 2;
            this.typeCheck.Text = Config.StringTable.Get(4192);
            this.typeCheck.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(218, 29);
            this.cancelButton.Name = Config.StringTable.Get(4040);
            this.cancelButton.Size = new System.Drawing.Size(47, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = Config.StringTable.Get(4044);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // modeGroup
            // 
            this.modeGroup.Controls.Add(this.secondModeRadio);
            this.modeGroup.Controls.Add(this.firstModeRadio);
            this.modeGroup.Location = new System.Drawing.Point(19, 12);
            this.modeGroup.Name = Config.StringTable.Get(4196);
            this.modeGroup.Size = new System.Drawing.Size(121, 46);
            this.modeGroup.TabIndex = 3;
            this.modeGroup.TabStop = false;
            this.modeGroup.Text = Config.StringTable.Get(4200);
            // 
            // secondModeRadio
            // 
            this.secondModeRadio.AutoSize = true;
            this.secondModeRadio.Location = new System.Drawing.Point(59, 20);
            this.secondModeRadio.Name = Config.StringTable.Get(4204);
            this.secondModeRadio.Size = new System.Drawing.Size(47, 16);
            this.secondModeRadio.TabIndex = 1;
            this.secondModeRadio.TabStop = true;
            this.secondModeRadio.Text = Config.StringTable.Get(4208);
            this.secondModeRadio.UseVisualStyleBackColor = true;
            // 
            // firstModeRadio
            // 
            this.firstModeRadio.AutoSize = true;
            this.firstModeRadio.Checked = true;
            this.firstModeRadio.Location = new System.Drawing.Point(6, 20);
            this.firstModeRadio.Name = Config.StringTable.Get(4212);
            this.firstModeRadio.Size = new System.Drawing.Size(47, 16);
            this.firstModeRadio.TabIndex = 0;
            this.firstModeRadio.TabStop = true;
            this.firstModeRadio.Text = Config.StringTable.Get(4216);
            this.firstModeRadio.UseVisualStyleBackColor = true;
            // 
            // textGroup
            // 
            this.textGroup.Controls.Add(this.styleGroup);
            this.textGroup.Controls.Add(this.value2Text);
            this.textGroup.Controls.Add(this.valueText);
            this.textGroup.Controls.Add(this.valueOperator);
            this.textGroup.Controls.Add(this.valueCheck);
            this.textGroup.Controls.Add(this.heightText);
            this.textGroup.Controls.Add(this.heightOperator);
            this.textGroup.Controls.Add(this.heightCheck);
            this.textGroup.Controls.Add(this.contentText);
            this.textGroup.Controls.Add(this.contentOperator);
            this.textGroup.Controls.Add(this.contentCheck);
            this.textGroup.Location = new System.Drawing.Point(20, 172);
            this.textGroup.Name = Config.StringTable.Get(4220);
            this.textGroup.Size = new System.Drawing.Size(256, 119);
            this.textGroup.TabIndex = 4;
            this.textGroup.TabStop = false;
            this.textGroup.Text = Config.StringTable.Get(4224);
            // 
            // styleGroup
            // 
            this.styleGroup.Controls.Add(this.otherGroup);
            this.styleGroup.Controls.Add(this.styleHeightText);
            this.styleGroup.Controls.Add(this.styleHeightOperator);
            this.styleGroup.Controls.Add(this.styleHeightCheck);
            this.styleGroup.Controls.Add(this.styleNameText);
            this.styleGroup.Controls.Add(this.styleNameOperator);
            this.styleGroup.Controls.Add(this.styleNameCheck);
            this.styleGroup.Location = new System.Drawing.Point(0, 72);
            this.styleGroup.Name = Config.StringTable.Get(4228);
            this.styleGroup.Size = new System.Drawing.Size(256, 79);
            this.styleGroup.TabIndex = 7;
            this.styleGroup.TabStop = false;
            this.styleGroup.Text = Config.StringTable.Get(4232);
            // 
            // otherGroup
            // 
            this.otherGroup.Location = new System.Drawing.Point(0, -63);
            this.otherGroup.Name = Config.StringTable.Get(4236);
            this.otherGroup.Size = new System.Drawing.Size(256, 49);
            this.otherGroup.TabIndex = 6;
            this.otherGroup.TabStop = false;
            this.otherGroup.Text = Config.StringTable.Get(4240);
            // 
            // styleHeightText
            // 
            this.styleHeightText.Location = new System.Drawing.Point(137, 45);
            this.styleHeightText.Name = Config.StringTable.Get(4244);
            this.styleHeightText.Size = new System.Drawing.Size(109, 21);
            this.styleHeightText.TabIndex = 6;
            // 
            // styleHeightOperator
            // 
            this.styleHeightOperator.FormattingEnabled = true;
            this.styleHeightOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132), Config.StringTable.Get(2228), Config.StringTable.Get(4248), Config.StringTable.Get(4252) });
            this.styleHeightOperator.Location = new System.Drawing.Point(83, 46);
            this.styleHeightOperator.Name = Config.StringTable.Get(4256);
            this.styleHeightOperator.Size = new System.Drawing.Size(47, 20);
            this.styleHeightOperator.TabIndex = 4;
            // 
            // styleHeightCheck
            // 
            this.styleHeightCheck.AutoSize = true;
            this.styleHeightCheck.Location = new System.Drawing.Point(6, 47);
            this.styleHeightCheck.Name = Config.StringTable.Get(4260);
            this.styleHeightCheck.Size = new System.Drawing.Size(72, 16);
            this.styleHeightCheck.TabIndex = 5;
            this.styleHeightCheck.Text = Config.StringTable.Get(4264);
            this.styleHeightCheck.UseVisualStyleBackColor = true;
            // 
            // styleNameText
            // 
            this.styleNameText.Location = new System.Drawing.Point(137, 20);
            this.styleNameText.Name = Config.StringTable.Get(4268);
            this.styleNameText.Size = new System.Drawing.Size(109, 21);
            this.styleNameText.TabIndex = 3;
            // 
            // styleNameOperator
            // 
            this.styleNameOperator.FormattingEnabled = true;
            this.styleNameOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.styleNameOperator.Location = new System.Drawing.Point(83, 21);
            this.styleNameOperator.Name = Config.StringTable.Get(4272);
            this.styleNameOperator.Size = new System.Drawing.Size(47, 20);
            this.styleNameOperator.TabIndex = 2;
            // 
            // styleNameCheck
            // 
            this.styleNameCheck.AutoSize = true;
            this.styleNameCheck.Location = new System.Drawing.Point(6, 22);
            this.styleNameCheck.Name = Config.StringTable.Get(4276);
            this.styleNameCheck.Size = new System.Drawing.Size(72, 16);
            this.styleNameCheck.TabIndex = 2;
            this.styleNameCheck.Text = Config.StringTable.Get(4280);
            this.styleNameCheck.UseVisualStyleBackColor = true;
            // 
            // value2Text
            // 
            this.value2Text.Location = new System.Drawing.Point(137, 94);
            this.value2Text.Name = Config.StringTable.Get(4284);
            this.value2Text.Size = new System.Drawing.Size(109, 21);
            this.value2Text.TabIndex = 10;
            // 
            // valueText
            // 
            this.valueText.Location = new System.Drawing.Point(137, 70);
            this.valueText.Name = Config.StringTable.Get(4288);
            this.valueText.Size = new System.Drawing.Size(109, 21);
            this.valueText.TabIndex = 9;
            // 
            // valueOperator
            // 
            this.valueOperator.FormattingEnabled = true;
            this.valueOperator.Items.AddRange(new object[] { Config.StringTable.Get(2228), Config.StringTable.Get(4248), Config.StringTable.Get(4252) });
            this.valueOperator.Location = new System.Drawing.Point(83, 71);
            this.valueOperator.Name = Config.StringTable.Get(4292);
            this.valueOperator.Size = new System.Drawing.Size(47, 20);
            this.valueOperator.TabIndex = 7;
            // 
            // valueCheck
            // 
            this.valueCheck.AutoSize = true;
            this.valueCheck.Location = new System.Drawing.Point(6, 72);
            this.valueCheck.Name = Config.StringTable.Get(4296);
            this.valueCheck.Size = new System.Drawing.Size(72, 16);
            this.valueCheck.TabIndex = 8;
            this.valueCheck.Text = Config.StringTable.Get(4300);
            this.valueCheck.UseVisualStyleBackColor = true;
            // 
            // heightText
            // 
            this.heightText.Location = new System.Drawing.Point(137, 45);
            this.heightText.Name = Config.StringTable.Get(4304);
            this.heightText.Size = new System.Drawing.Size(109, 21);
            this.heightText.TabIndex = 6;
            // 
            // heightOperator
            // 
            this.heightOperator.FormattingEnabled = true;
            this.heightOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.heightOperator.Location = new System.Drawing.Point(83, 46);
            this.heightOperator.Name = Config.StringTable.Get(4308);
            this.heightOperator.Size = new System.Drawing.Size(47, 20);
            this.heightOperator.TabIndex = 4;
            // 
            // heightCheck
            // 
            this.heightCheck.AutoSize = true;
            this.heightCheck.Location = new System.Drawing.Point(6, 47);
            this.heightCheck.Name = Config.StringTable.Get(4312);
            this.heightCheck.Size = new System.Drawing.Size(72, 16);
            this.heightCheck.TabIndex = 5;
            this.heightCheck.Text = Config.StringTable.Get(3956);
            this.heightCheck.UseVisualStyleBackColor = true;
            // 
            // contentText
            // 
            this.contentText.Location = new System.Drawing.Point(137, 20);
            this.contentText.Name = Config.StringTable.Get(4316);
            this.contentText.Size = new System.Drawing.Size(109, 21);
            this.contentText.TabIndex = 3;
            // 
            // contentOperator
            // 
            this.contentOperator.FormattingEnabled = true;
            this.contentOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132) });
            this.contentOperator.Location = new System.Drawing.Point(83, 21);
            this.contentOperator.Name = Config.StringTable.Get(4320);
            this.contentOperator.Size = new System.Drawing.Size(47, 20);
            this.contentOperator.TabIndex = 2;
            // 
            // contentCheck
            // 
            this.contentCheck.AutoSize = true;
            this.contentCheck.Location = new System.Drawing.Point(6, 22);
            this.contentCheck.Name = Config.StringTable.Get(4324);
            this.contentCheck.Size = new System.Drawing.Size(72, 16);
            this.contentCheck.TabIndex = 2;
            this.contentCheck.Text = Config.StringTable.Get(4328);
            this.contentCheck.UseVisualStyleBackColor = true;
            // 
            // blockGroup
            // 
            this.blockGroup.Controls.Add(this.subtitleText);
            this.blockGroup.Controls.Add(this.subtitleOperator);
            this.blockGroup.Controls.Add(this.subtitleCheck);
            this.blockGroup.Controls.Add(this.captionIndexText);
            this.blockGroup.Controls.Add(this.captionOperator);
            this.blockGroup.Controls.Add(this.captionCheck);
            this.blockGroup.Controls.Add(this.scaleText);
            this.blockGroup.Controls.Add(this.scaleOperator);
            this.blockGroup.Controls.Add(this.scaleCheck);
            this.blockGroup.Location = new System.Drawing.Point(19, 174);
            this.blockGroup.Name = Config.StringTable.Get(4332);
            this.blockGroup.Size = new System.Drawing.Size(256, 101);
            this.blockGroup.TabIndex = 5;
            this.blockGroup.TabStop = false;
            this.blockGroup.Text = Config.StringTable.Get(4336);
            // 
            // subtitleText
            // 
            this.subtitleText.Location = new System.Drawing.Point(137, 70);
            this.subtitleText.Name = Config.StringTable.Get(4340);
            this.subtitleText.Size = new System.Drawing.Size(109, 21);
            this.subtitleText.TabIndex = 9;
            // 
            // subtitleOperator
            // 
            this.subtitleOperator.FormattingEnabled = true;
            this.subtitleOperator.Items.AddRange(new object[] { Config.StringTable.Get(3176), Config.StringTable.Get(2316) });
            this.subtitleOperator.Location = new System.Drawing.Point(83, 71);
            this.subtitleOperator.Name = Config.StringTable.Get(4344);
            this.subtitleOperator.Size = new System.Drawing.Size(47, 20);
            this.subtitleOperator.TabIndex = 7;
            // 
            // subtitleCheck
            // 
            this.subtitleCheck.AutoSize = true;
            this.subtitleCheck.Location = new System.Drawing.Point(6, 72);
            this.subtitleCheck.Name = Config.StringTable.Get(4348);
            this.subtitleCheck.Size = new System.Drawing.Size(72, 16);
            this.subtitleCheck.TabIndex = 8;
            this.subtitleCheck.Text = Config.StringTable.Get(4352);
            this.subtitleCheck.UseVisualStyleBackColor = true;
            // 
            // captionIndexText
            // 
            this.captionIndexText.Location = new System.Drawing.Point(137, 45);
            this.captionIndexText.Name = Config.StringTable.Get(4356);
            this.captionIndexText.Size = new System.Drawing.Size(109, 21);
            this.captionIndexText.TabIndex = 6;
            // 
            // captionOperator
            // 
            this.captionOperator.FormattingEnabled = true;
            this.captionOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132), Config.StringTable.Get(2228), Config.StringTable.Get(4248) });
            this.captionOperator.Location = new System.Drawing.Point(83, 46);
            this.captionOperator.Name = Config.StringTable.Get(4360);
            this.captionOperator.Size = new System.Drawing.Size(47, 20);
            this.captionOperator.TabIndex = 4;
            // 
            // captionCheck
            // 
            this.captionCheck.AutoSize = true;
            this.captionCheck.Location = new System.Drawing.Point(6, 47);
            this.captionCheck.Name = Config.StringTable.Get(4364);
            this.captionCheck.Size = new System.Drawing.Size(72, 16);
            this.captionCheck.TabIndex = 5;
            this.captionCheck.Text = Config.StringTable.Get(4368);
            this.captionCheck.UseVisualStyleBackColor = true;
            // 
            // scaleText
            // 
            this.scaleText.Location = new System.Drawing.Point(137, 20);
            this.scaleText.Name = Config.StringTable.Get(4372);
            this.scaleText.Size = new System.Drawing.Size(109, 21);
            this.scaleText.TabIndex = 3;
            // 
            // scaleOperator
            // 
            this.scaleOperator.FormattingEnabled = true;
            this.scaleOperator.Items.AddRange(new object[] { Config.StringTable.Get(4136), Config.StringTable.Get(4132), Config.StringTable.Get(2228), Config.StringTable.Get(4248) });
            this.scaleOperator.Location = new System.Drawing.Point(83, 21);
            this.scaleOperator.Name = Config.StringTable.Get(4376);
            this.scaleOperator.Size = new System.Drawing.Size(47, 20);
            this.scaleOperator.TabIndex = 2;
            // 
            // scaleCheck
            // 
            this.scaleCheck.AutoSize = true;
            this.scaleCheck.Location = new System.Drawing.Point(6, 22);
            this.scaleCheck.Name = Config.StringTable.Get(4380);
            this.scaleCheck.Size = new System.Drawing.Size(72, 16);
            this.scaleCheck.TabIndex = 2;
            this.scaleCheck.Text = Config.StringTable.Get(4384);
            this.scaleCheck.UseVisualStyleBackColor = true;
            // 
            // SelectionFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(286, 316);
            this.Controls.Add(this.blockGroup);
            this.Controls.Add(this.textGroup);
            this.Controls.Add(this.modeGroup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.filterGroup);
            this.Controls.Add(this.okButton);
            this.Name = Config.StringTable.Get(4388);
            this.Text = Config.StringTable.Get(4392);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SelectionFilterForm_KeyPress);
            this.filterGroup.ResumeLayout(false);
            this.filterGroup.PerformLayout();
            this.modeGroup.ResumeLayout(false);
            this.modeGroup.PerformLayout();
            this.textGroup.ResumeLayout(false);
            this.textGroup.PerformLayout();
            this.styleGroup.ResumeLayout(false);
            this.styleGroup.PerformLayout();
            this.blockGroup.ResumeLayout(false);
            this.blockGroup.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
