using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace XMAT.CommandForms
{
    partial class ExportSettingsForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSettingsForm));
            System.Windows.Forms.Button executeButton;
            System.Windows.Forms.Button cancelButton;
            System.Windows.Forms.Label directoryLabel;
            System.Windows.Forms.Label recordsInFileLabel;
            System.Windows.Forms.Label fileTypeLabel;
            System.Windows.Forms.Label maxDegreeOfParallelismLabel;
            System.Windows.Forms.Label xpsPageCountInFixedDocumentLabel;
            System.Windows.Forms.FlowLayoutPanel directoryFlowLayoutPanel;
            System.Windows.Forms.TableLayoutPanel paramsTableLayoutPanel;
            System.Windows.Forms.TableLayoutPanel topTableLayoutPanel;
            System.Windows.Forms.TableLayoutPanel buttonsTableLayoutPanel;
            this.outputDirectoryContentLabel = new System.Windows.Forms.Label();
            this.changeDirectoryButton = new System.Windows.Forms.Button();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.fileTypeComboBox = new System.Windows.Forms.ComboBox();
            this.splitCheckBox = new System.Windows.Forms.CheckBox();
            this.splitContentFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.splitTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.recordsInFileNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.splitDebugTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.maxDegreeOfParallelismNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.xpsPageCountInFixedDocumentNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            executeButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            directoryFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            paramsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            directoryLabel = new System.Windows.Forms.Label();
            recordsInFileLabel = new System.Windows.Forms.Label();
            fileTypeLabel = new System.Windows.Forms.Label();
            maxDegreeOfParallelismLabel = new System.Windows.Forms.Label();
            xpsPageCountInFixedDocumentLabel = new System.Windows.Forms.Label();
            topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            buttonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            directoryFlowLayoutPanel.SuspendLayout();
            paramsTableLayoutPanel.SuspendLayout();
            this.splitContentFlowLayoutPanel.SuspendLayout();
            this.splitTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordsInFileNumericUpDown)).BeginInit();
            this.splitDebugTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxDegreeOfParallelismNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpsPageCountInFixedDocumentNumericUpDown)).BeginInit();
            topTableLayoutPanel.SuspendLayout();
            buttonsTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // executeButton
            // 
            resources.ApplyResources(executeButton, "executeButton");
            executeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            executeButton.Name = "executeButton";
            executeButton.UseVisualStyleBackColor = true;
            executeButton.Click += new System.EventHandler(this.executeButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // directoryFlowLayoutPanel
            // 
            resources.ApplyResources(directoryFlowLayoutPanel, "directoryFlowLayoutPanel");
            directoryFlowLayoutPanel.Controls.Add(this.outputDirectoryContentLabel);
            directoryFlowLayoutPanel.Controls.Add(this.changeDirectoryButton);
            directoryFlowLayoutPanel.Name = "directoryFlowLayoutPanel";
            // 
            // outputDirectoryContentLabel
            // 
            this.outputDirectoryContentLabel.AutoEllipsis = true;
            resources.ApplyResources(this.outputDirectoryContentLabel, "outputDirectoryContentLabel");
            this.outputDirectoryContentLabel.BackColor = System.Drawing.SystemColors.Info;
            this.outputDirectoryContentLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.outputDirectoryContentLabel.MaximumSize = new System.Drawing.Size(300, 100);
            this.outputDirectoryContentLabel.MinimumSize = new System.Drawing.Size(300, 0);
            this.outputDirectoryContentLabel.Name = "outputDirectoryContentLabel";
            this.outputDirectoryContentLabel.UseCompatibleTextRendering = true;
            this.outputDirectoryContentLabel.UseMnemonic = false;
            // 
            // changeDirectoryButton
            // 
            resources.ApplyResources(this.changeDirectoryButton, "changeDirectoryButton");
            this.changeDirectoryButton.Name = "changeDirectoryButton";
            this.changeDirectoryButton.Click += new System.EventHandler(this.changeDirectoryButton_Click);
            // 
            // paramsTableLayoutPanel
            // 
            resources.ApplyResources(paramsTableLayoutPanel, "paramsTableLayoutPanel");
            paramsTableLayoutPanel.Controls.Add(directoryLabel, 0, 0);
            paramsTableLayoutPanel.Controls.Add(directoryFlowLayoutPanel, 1, 0);
            paramsTableLayoutPanel.Controls.Add(this.fileNameLabel, 0, 1);
            paramsTableLayoutPanel.Controls.Add(this.fileNameTextBox, 1, 1);
            paramsTableLayoutPanel.Controls.Add(fileTypeLabel, 0, 2);
            paramsTableLayoutPanel.Controls.Add(this.fileTypeComboBox, 1, 2);
            paramsTableLayoutPanel.Controls.Add(this.splitCheckBox, 0, 3);
            paramsTableLayoutPanel.Controls.Add(this.splitContentFlowLayoutPanel, 1, 3);
            paramsTableLayoutPanel.Name = "paramsTableLayoutPanel";
            // 
            // directoryLabel
            // 
            resources.ApplyResources(directoryLabel, "directoryLabel");
            directoryLabel.Name = "directoryLabel";
            // 
            // fileNameLabel
            // 
            resources.ApplyResources(this.fileNameLabel, "fileNameLabel");
            this.fileNameLabel.Name = "fileNameLabel";
            // 
            // fileNameTextBox
            // 
            resources.ApplyResources(this.fileNameTextBox, "fileNameTextBox");
            this.fileNameTextBox.Name = "fileNameTextBox";
            // 
            // fileTypeLabel
            // 
            resources.ApplyResources(fileTypeLabel, "fileTypeLabel");
            fileTypeLabel.Name = "fileTypeLabel";
            // 
            // fileTypeComboBox
            // 
            resources.ApplyResources(this.fileTypeComboBox, "fileTypeComboBox");
            this.fileTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fileTypeComboBox.FormattingEnabled = true;
            this.fileTypeComboBox.Name = "fileTypeComboBox";
            this.fileTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.fileTypeComboBox_SelectedIndexChanged);
            // 
            // splitCheckBox
            // 
            resources.ApplyResources(this.splitCheckBox, "splitCheckBox");
            this.splitCheckBox.Checked = true;
            this.splitCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.splitCheckBox.Name = "splitCheckBox";
            this.splitCheckBox.UseVisualStyleBackColor = true;
            this.splitCheckBox.CheckedChanged += new System.EventHandler(this.splitCheckBox_CheckedChanged);
            // 
            // splitContentFlowLayoutPanel
            // 
            resources.ApplyResources(this.splitContentFlowLayoutPanel, "splitContentFlowLayoutPanel");
            this.splitContentFlowLayoutPanel.Controls.Add(this.splitTableLayoutPanel);
            this.splitContentFlowLayoutPanel.Controls.Add(this.splitDebugTableLayoutPanel);
            this.splitContentFlowLayoutPanel.Name = "splitContentFlowLayoutPanel";
            // 
            // splitTableLayoutPanel
            // 
            resources.ApplyResources(this.splitTableLayoutPanel, "splitTableLayoutPanel");
            this.splitTableLayoutPanel.Controls.Add(recordsInFileLabel, 0, 0);
            this.splitTableLayoutPanel.Controls.Add(this.recordsInFileNumericUpDown, 1, 0);
            this.splitTableLayoutPanel.Name = "splitTableLayoutPanel";
            // 
            // recordsInFileLabel
            // 
            resources.ApplyResources(recordsInFileLabel, "recordsInFileLabel");
            recordsInFileLabel.Name = "recordsInFileLabel";
            // 
            // recordsInFileNumericUpDown
            // 
            resources.ApplyResources(this.recordsInFileNumericUpDown, "recordsInFileNumericUpDown");
            this.recordsInFileNumericUpDown.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.recordsInFileNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.recordsInFileNumericUpDown.Name = "recordsInFileNumericUpDown";
            this.recordsInFileNumericUpDown.Value = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            // 
            // splitDebugTableLayoutPanel
            // 
            resources.ApplyResources(this.splitDebugTableLayoutPanel, "splitDebugTableLayoutPanel");
            this.splitDebugTableLayoutPanel.Controls.Add(maxDegreeOfParallelismLabel, 0, 0);
            this.splitDebugTableLayoutPanel.Controls.Add(this.maxDegreeOfParallelismNumericUpDown, 1, 0);
            this.splitDebugTableLayoutPanel.Controls.Add(xpsPageCountInFixedDocumentLabel, 0, 1);
            this.splitDebugTableLayoutPanel.Controls.Add(this.xpsPageCountInFixedDocumentNumericUpDown, 1, 1);
            this.splitDebugTableLayoutPanel.Name = "splitDebugTableLayoutPanel";
            // 
            // maxDegreeOfParallelismLabel
            // 
            resources.ApplyResources(maxDegreeOfParallelismLabel, "maxDegreeOfParallelismLabel");
            maxDegreeOfParallelismLabel.Name = "maxDegreeOfParallelismLabel";
            // 
            // maxDegreeOfParallelismNumericUpDown
            // 
            resources.ApplyResources(this.maxDegreeOfParallelismNumericUpDown, "maxDegreeOfParallelismNumericUpDown");
            this.maxDegreeOfParallelismNumericUpDown.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.maxDegreeOfParallelismNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.maxDegreeOfParallelismNumericUpDown.Name = "maxDegreeOfParallelismNumericUpDown";
            this.maxDegreeOfParallelismNumericUpDown.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // xpsPageCountInFixedDocumentLabel
            // 
            resources.ApplyResources(xpsPageCountInFixedDocumentLabel, "xpsPageCountInFixedDocumentLabel");
            xpsPageCountInFixedDocumentLabel.Name = "xpsPageCountInFixedDocumentLabel";
            // 
            // xpsPageCountInFixedDocumentNumericUpDown
            // 
            resources.ApplyResources(this.xpsPageCountInFixedDocumentNumericUpDown, "xpsPageCountInFixedDocumentNumericUpDown");
            this.xpsPageCountInFixedDocumentNumericUpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.xpsPageCountInFixedDocumentNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.xpsPageCountInFixedDocumentNumericUpDown.Name = "xpsPageCountInFixedDocumentNumericUpDown";
            this.xpsPageCountInFixedDocumentNumericUpDown.Value = new decimal(new int[] {
            999,
            0,
            0,
            0});
            // 
            // topTableLayoutPanel
            // 
            resources.ApplyResources(topTableLayoutPanel, "topTableLayoutPanel");
            topTableLayoutPanel.Controls.Add(paramsTableLayoutPanel, 0, 0);
            topTableLayoutPanel.Controls.Add(buttonsTableLayoutPanel, 0, 1);
            topTableLayoutPanel.Name = "topTableLayoutPanel";
            // 
            // buttonsTableLayoutPanel
            // 
            resources.ApplyResources(buttonsTableLayoutPanel, "buttonsTableLayoutPanel");
            buttonsTableLayoutPanel.Controls.Add(executeButton, 0, 0);
            buttonsTableLayoutPanel.Controls.Add(cancelButton, 1, 0);
            buttonsTableLayoutPanel.Name = "buttonsTableLayoutPanel";
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // ExportSettingsForm
            // 
            this.AcceptButton = executeButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = cancelButton;
            this.Controls.Add(topTableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportSettingsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.ExportSettingsForm_Shown);
            directoryFlowLayoutPanel.ResumeLayout(false);
            directoryFlowLayoutPanel.PerformLayout();
            paramsTableLayoutPanel.ResumeLayout(false);
            paramsTableLayoutPanel.PerformLayout();
            this.splitContentFlowLayoutPanel.ResumeLayout(false);
            this.splitContentFlowLayoutPanel.PerformLayout();
            this.splitTableLayoutPanel.ResumeLayout(false);
            this.splitTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordsInFileNumericUpDown)).EndInit();
            this.splitDebugTableLayoutPanel.ResumeLayout(false);
            this.splitDebugTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxDegreeOfParallelismNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpsPageCountInFixedDocumentNumericUpDown)).EndInit();
            topTableLayoutPanel.ResumeLayout(false);
            topTableLayoutPanel.PerformLayout();
            buttonsTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private FolderBrowserDialog folderBrowserDialog;
        private Button changeDirectoryButton;
        private ComboBox fileTypeComboBox;
        private CheckBox splitCheckBox;
        private TableLayoutPanel splitTableLayoutPanel;
        private NumericUpDown recordsInFileNumericUpDown;
        private TextBox fileNameTextBox;
        private Label outputDirectoryContentLabel;
        private FlowLayoutPanel splitContentFlowLayoutPanel;
        private TableLayoutPanel splitDebugTableLayoutPanel;
        private NumericUpDown maxDegreeOfParallelismNumericUpDown;
        private NumericUpDown xpsPageCountInFixedDocumentNumericUpDown;
        private Label fileNameLabel;
    }
}
