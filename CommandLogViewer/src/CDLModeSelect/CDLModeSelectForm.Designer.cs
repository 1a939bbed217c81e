namespace CDLModeSelect
{
    partial class CDLModeSelectForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.langGroupBox = new System.Windows.Forms.GroupBox();
            this.japaneseRadioButton = new System.Windows.Forms.RadioButton();
            this.englishRadioButton = new System.Windows.Forms.RadioButton();
            this.extentionLangLabel = new System.Windows.Forms.Label();
            this.extentionLangComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.langGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // langGroupBox
            // 
            this.langGroupBox.Controls.Add(this.japaneseRadioButton);
            this.langGroupBox.Controls.Add(this.englishRadioButton);
            this.langGroupBox.Location = new System.Drawing.Point(12, 8);
            this.langGroupBox.Name = "langGroupBox";
            this.langGroupBox.Size = new System.Drawing.Size(244, 68);
            this.langGroupBox.TabIndex = 0;
            this.langGroupBox.TabStop = false;
            this.langGroupBox.Text = "CDL Mode";
            // 
            // japaneseRadioButton
            // 
            this.japaneseRadioButton.AutoSize = true;
            this.japaneseRadioButton.Checked = true;
            this.japaneseRadioButton.Location = new System.Drawing.Point(12, 18);
            this.japaneseRadioButton.Name = "japaneseRadioButton";
            this.japaneseRadioButton.TabIndex = 0;
            this.japaneseRadioButton.TabStop = true;
            this.japaneseRadioButton.Text = "&Japanese (ja-JP)";
            // 
            // englishRadioButton
            // 
            this.englishRadioButton.AutoSize = true;
            this.englishRadioButton.Location = new System.Drawing.Point(12, 42);
            this.englishRadioButton.Name = "englishRadioButton";
            this.englishRadioButton.TabIndex = 1;
            this.englishRadioButton.Text = "&English (en-US)";
            // 
            // extentionLangLabel
            // 
            this.extentionLangLabel.AutoSize = true;
            this.extentionLangLabel.Location = new System.Drawing.Point(12, 88);
            this.extentionLangLabel.Name = "extentionLangLabel";
            this.extentionLangLabel.TabIndex = 1;
            this.extentionLangLabel.Text = "Extension Characters";
            // 
            // extentionLangComboBox
            // 
            this.extentionLangComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.extentionLangComboBox.Location = new System.Drawing.Point(136, 84);
            this.extentionLangComboBox.Name = "extentionLangComboBox";
            this.extentionLangComboBox.Size = new System.Drawing.Size(120, 20);
            this.extentionLangComboBox.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(100, 118);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(181, 118);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            // 
            // CDLModeSelectForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(268, 154);
            this.Controls.Add(this.langGroupBox);
            this.Controls.Add(this.extentionLangLabel);
            this.Controls.Add(this.extentionLangComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDLModeSelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select CDL Mode";
            this.langGroupBox.ResumeLayout(false);
            this.langGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox langGroupBox;
        private System.Windows.Forms.RadioButton japaneseRadioButton;
        private System.Windows.Forms.RadioButton englishRadioButton;
        private System.Windows.Forms.Label extentionLangLabel;
        private System.Windows.Forms.ComboBox extentionLangComboBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
