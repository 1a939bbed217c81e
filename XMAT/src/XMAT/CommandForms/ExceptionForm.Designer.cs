namespace XMAT.CommandForms
{
    partial class ExceptionForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を、破棄しない場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionForm));
            XButton showUiXmlButton;
            XButton showValuesXmlButton;
            XButton closeButton;
            this.topLeftPictureBox = new System.Windows.Forms.PictureBox();
            this.headerLabel = new System.Windows.Forms.Label();
            this.exceptionMessageRichTextBox = new XRichTextBox();
            this.detailGroupBox = new System.Windows.Forms.GroupBox();
            this.detailsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            XButton saveDataButton;
            XButton saveAndOpenDataButton;
            System.Windows.Forms.Label descriptionLabel;
            this.saveDataFileDialog = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.TableLayoutPanel topTableLayoutPanel;
            System.Windows.Forms.FlowLayoutPanel headerFlowLayoutPanel;
            System.Windows.Forms.TableLayoutPanel buttonsTableLayoutPanel;
            topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            headerFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            buttonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            showUiXmlButton = new XButton();
            showValuesXmlButton = new XButton();
            closeButton = new XButton();
            saveDataButton = new XButton();
            descriptionLabel = new System.Windows.Forms.Label();
            saveAndOpenDataButton = new XButton();
            topTableLayoutPanel.SuspendLayout();
            headerFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topLeftPictureBox)).BeginInit();
            this.detailGroupBox.SuspendLayout();
            this.detailsTableLayoutPanel.SuspendLayout();
            buttonsTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // showUiXmlButton
            // 
            resources.ApplyResources(showUiXmlButton, "showUiXmlButton");
            showUiXmlButton.BackColor = System.Drawing.SystemColors.Control;
            showUiXmlButton.Name = "showUiXmlButton";
            showUiXmlButton.UseVisualStyleBackColor = true;
            showUiXmlButton.Click += new System.EventHandler(this.showUiXmlButton_Click);
            // 
            // showValuesXmlButton
            // 
            resources.ApplyResources(showValuesXmlButton, "showValuesXmlButton");
            showValuesXmlButton.BackColor = System.Drawing.SystemColors.Control;
            showValuesXmlButton.Name = "showValuesXmlButton";
            showValuesXmlButton.UseVisualStyleBackColor = true;
            showValuesXmlButton.Click += new System.EventHandler(this.showValuesXmlButton_Click);
            // 
            // closeButton
            // 
            resources.ApplyResources(closeButton, "closeButton");
            closeButton.BackColor = System.Drawing.SystemColors.Control;
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Name = "closeButton";
            closeButton.UseVisualStyleBackColor = true;
            // 
            // saveDataButton
            // 
            resources.ApplyResources(saveDataButton, "saveDataButton");
            saveDataButton.BackColor = System.Drawing.SystemColors.Control;
            saveDataButton.Name = "saveDataButton";
            saveDataButton.UseVisualStyleBackColor = true;
            saveDataButton.Click += new System.EventHandler(this.saveDataButton_Click);
            // 
            // descriptionLabel
            // 
            this.detailsTableLayoutPanel.SetColumnSpan(descriptionLabel, 2);
            resources.ApplyResources(descriptionLabel, "descriptionLabel");
            descriptionLabel.Name = "descriptionLabel";
            // 
            // saveAndOpenDataButton
            // 
            resources.ApplyResources(saveAndOpenDataButton, "saveAndOpenDataButton");
            saveAndOpenDataButton.BackColor = System.Drawing.SystemColors.Control;
            saveAndOpenDataButton.Name = "saveAndOpenDataButton";
            saveAndOpenDataButton.UseVisualStyleBackColor = true;
            saveAndOpenDataButton.Click += new System.EventHandler(this.saveAndOpenDataButton_Click);
            // 
            // topTableLayoutPanel
            // 
            resources.ApplyResources(topTableLayoutPanel, "topTableLayoutPanel");
            topTableLayoutPanel.Controls.Add(headerFlowLayoutPanel, 0, 0);
            topTableLayoutPanel.Controls.Add(this.exceptionMessageRichTextBox, 0, 1);
            topTableLayoutPanel.Controls.Add(this.detailGroupBox, 0, 2);
            topTableLayoutPanel.Controls.Add(buttonsTableLayoutPanel, 0, 3);
            topTableLayoutPanel.Name = "topTableLayoutPanel";
            // 
            // headerFlowLayoutPanel
            // 
            resources.ApplyResources(headerFlowLayoutPanel, "headerFlowLayoutPanel");
            headerFlowLayoutPanel.Controls.Add(this.topLeftPictureBox);
            headerFlowLayoutPanel.Controls.Add(this.headerLabel);
            headerFlowLayoutPanel.Name = "headerFlowLayoutPanel";
            // 
            // topLeftPictureBox
            // 
            resources.ApplyResources(this.topLeftPictureBox, "topLeftPictureBox");
            this.topLeftPictureBox.Name = "topLeftPictureBox";
            this.topLeftPictureBox.TabStop = false;
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // exceptionMessageRichTextBox
            // 
            this.exceptionMessageRichTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.exceptionMessageRichTextBox.DetectUrls = false;
            resources.ApplyResources(this.exceptionMessageRichTextBox, "exceptionMessageRichTextBox");
            this.exceptionMessageRichTextBox.Name = "exceptionMessageRichTextBox";
            this.exceptionMessageRichTextBox.ReadOnly = true;
            // 
            // detailGroupBox
            // 
            resources.ApplyResources(this.detailGroupBox, "detailGroupBox");
            this.detailGroupBox.Controls.Add(this.detailsTableLayoutPanel);
            this.detailGroupBox.Name = "detailGroupBox";
            this.detailGroupBox.TabStop = false;
            // 
            // detailsTableLayoutPanel
            // 
            resources.ApplyResources(this.detailsTableLayoutPanel, "detailsTableLayoutPanel");
            this.detailsTableLayoutPanel.Controls.Add(showUiXmlButton, 0, 0);
            this.detailsTableLayoutPanel.Controls.Add(showValuesXmlButton, 1, 0);
            this.detailsTableLayoutPanel.Controls.Add(descriptionLabel, 0, 1);
            this.detailsTableLayoutPanel.Name = "detailsTableLayoutPanel";
            // 
            // buttonsTableLayoutPanel
            // 
            resources.ApplyResources(buttonsTableLayoutPanel, "buttonsTableLayoutPanel");
            buttonsTableLayoutPanel.Controls.Add(saveDataButton, 0, 0);
            buttonsTableLayoutPanel.Controls.Add(saveAndOpenDataButton, 1, 0);
            buttonsTableLayoutPanel.Controls.Add(closeButton, 2, 0);
            buttonsTableLayoutPanel.Name = "buttonsTableLayoutPanel";
            // 
            // saveDataFileDialog
            // 
            this.saveDataFileDialog.DefaultExt = "xml";
            resources.ApplyResources(this.saveDataFileDialog, "saveDataFileDialog");
            // 
            // ExceptionForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = closeButton;
            this.Controls.Add(topTableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExceptionForm_FormClosing);
            topTableLayoutPanel.ResumeLayout(false);
            topTableLayoutPanel.PerformLayout();
            headerFlowLayoutPanel.ResumeLayout(false);
            headerFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topLeftPictureBox)).EndInit();
            this.detailGroupBox.ResumeLayout(false);
            this.detailGroupBox.PerformLayout();
            this.detailsTableLayoutPanel.ResumeLayout(false);
            this.detailsTableLayoutPanel.PerformLayout();
            buttonsTableLayoutPanel.ResumeLayout(false);
            buttonsTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox detailGroupBox;
        private XRichTextBox exceptionMessageRichTextBox;
        private System.Windows.Forms.SaveFileDialog saveDataFileDialog;
        private System.Windows.Forms.TableLayoutPanel detailsTableLayoutPanel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.PictureBox topLeftPictureBox;
    }
}
