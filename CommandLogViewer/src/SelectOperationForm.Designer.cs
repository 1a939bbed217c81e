namespace CommandLogViewer
{
    partial class SelectOperationForm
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
            this.viewRadioButton = new System.Windows.Forms.RadioButton();
            this.dumpRadioButton = new System.Windows.Forms.RadioButton();
            this.dumpSeperatedRadioButton = new System.Windows.Forms.RadioButton();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // viewRadioButton
            // 
            this.viewRadioButton.AutoSize = true;
            this.viewRadioButton.Checked = true;
            this.viewRadioButton.Location = new System.Drawing.Point(16, 14);
            this.viewRadioButton.Name = "viewRadioButton";
            this.viewRadioButton.TabIndex = 0;
            this.viewRadioButton.TabStop = true;
            this.viewRadioButton.Text = "&View";
            // 
            // dumpRadioButton
            // 
            this.dumpRadioButton.AutoSize = true;
            this.dumpRadioButton.Location = new System.Drawing.Point(16, 38);
            this.dumpRadioButton.Name = "dumpRadioButton";
            this.dumpRadioButton.TabIndex = 1;
            this.dumpRadioButton.Text = "&Dump for SiMAT";
            // 
            // dumpSeperatedRadioButton
            // 
            this.dumpSeperatedRadioButton.AutoSize = true;
            this.dumpSeperatedRadioButton.Location = new System.Drawing.Point(16, 62);
            this.dumpSeperatedRadioButton.Name = "dumpSeperatedRadioButton";
            this.dumpSeperatedRadioButton.TabIndex = 2;
            this.dumpSeperatedRadioButton.Text = "Dump for SiMAT(&separated)";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(56, 96);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(137, 96);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            // 
            // SelectOperationForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(228, 132);
            this.Controls.Add(this.viewRadioButton);
            this.Controls.Add(this.dumpRadioButton);
            this.Controls.Add(this.dumpSeperatedRadioButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectOperationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Operation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton viewRadioButton;
        private System.Windows.Forms.RadioButton dumpRadioButton;
        private System.Windows.Forms.RadioButton dumpSeperatedRadioButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
