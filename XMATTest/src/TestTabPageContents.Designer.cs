namespace XMAT_Test
{
    partial class TestTabPageContents
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.languageLabel = new System.Windows.Forms.Label();
            this.langJpRadioButton = new System.Windows.Forms.RadioButton();
            this.langEnRadioButton = new System.Windows.Forms.RadioButton();
            this.adoptiveFidLabel = new System.Windows.Forms.Label();
            this.adoptiveFidNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.uiXmlCommandGroupBox = new System.Windows.Forms.GroupBox();
            this.UiCustomCommandCheckBox = new System.Windows.Forms.CheckBox();
            this.uiCommandNameLabel = new System.Windows.Forms.Label();
            this.UiCommandNameComboBox = new System.Windows.Forms.ComboBox();
            this.UiCustomCommandFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.UiCustomCommandNameComboBox = new System.Windows.Forms.ComboBox();
            this.UiChooseFolderButton = new System.Windows.Forms.Button();
            this.UiNameListRefreshButton = new System.Windows.Forms.Button();
            this.uiCommandTypeLabel = new System.Windows.Forms.Label();
            this.UiCommandTypeComboBox = new System.Windows.Forms.ComboBox();
            this.UiExecuteBatchGroupBox = new System.Windows.Forms.GroupBox();
            this.destFpcLabel = new System.Windows.Forms.Label();
            this.DestFpcNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.UiBatchCommandEditorCheckBox = new System.Windows.Forms.CheckBox();
            this.UiCommandExecuteButton = new System.Windows.Forms.Button();
            this.winMatCommandGroupBox = new System.Windows.Forms.GroupBox();
            this.winMatCommandNameLabel = new System.Windows.Forms.Label();
            this.winMatCommandNameTextBox = new System.Windows.Forms.TextBox();
            this.winMatExecuteButton = new System.Windows.Forms.Button();
            this.cdlSignalGroupBox = new System.Windows.Forms.GroupBox();
            this.cdlCommandNameLabel = new System.Windows.Forms.Label();
            this.cdlCommandNameComboBox = new System.Windows.Forms.ComboBox();
            this.cdlFidLabel = new System.Windows.Forms.Label();
            this.cdlFidComboBox = new System.Windows.Forms.ComboBox();
            this.cdlProcessLabel = new System.Windows.Forms.Label();
            this.cdlProcessComboBox = new System.Windows.Forms.ComboBox();
            this.cdlOidLabel = new System.Windows.Forms.Label();
            this.cdlOidDisplayLabel = new System.Windows.Forms.Label();
            this.cdlDescLabel = new System.Windows.Forms.Label();
            this.cdlDescDisplayLabel = new System.Windows.Forms.Label();
            this.cdlTimeoutLabel = new System.Windows.Forms.Label();
            this.cdlTimeoutDisplayLabel = new System.Windows.Forms.Label();
            this.cdlExecuteButton = new System.Windows.Forms.Button();
            this.UiCustomCommandFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uiXmlCommandGroupBox.SuspendLayout();
            this.UiCustomCommandFlowLayoutPanel.SuspendLayout();
            this.UiExecuteBatchGroupBox.SuspendLayout();
            this.winMatCommandGroupBox.SuspendLayout();
            this.cdlSignalGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.adoptiveFidNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DestFpcNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // languageLabel
            // 
            this.languageLabel.AutoSize = true;
            this.languageLabel.Location = new System.Drawing.Point(8, 12);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(52, 13);
            this.languageLabel.TabIndex = 0;
            this.languageLabel.Text = "Language";
            // 
            // langJpRadioButton
            // 
            this.langJpRadioButton.AutoSize = true;
            this.langJpRadioButton.Location = new System.Drawing.Point(80, 10);
            this.langJpRadioButton.Name = "langJpRadioButton";
            this.langJpRadioButton.Size = new System.Drawing.Size(36, 17);
            this.langJpRadioButton.TabIndex = 1;
            this.langJpRadioButton.Text = "jp";
            // 
            // langEnRadioButton
            // 
            this.langEnRadioButton.AutoSize = true;
            this.langEnRadioButton.Location = new System.Drawing.Point(130, 10);
            this.langEnRadioButton.Name = "langEnRadioButton";
            this.langEnRadioButton.Size = new System.Drawing.Size(36, 17);
            this.langEnRadioButton.TabIndex = 2;
            this.langEnRadioButton.Text = "en";
            // 
            // adoptiveFidLabel
            // 
            this.adoptiveFidLabel.AutoSize = true;
            this.adoptiveFidLabel.Location = new System.Drawing.Point(200, 12);
            this.adoptiveFidLabel.Name = "adoptiveFidLabel";
            this.adoptiveFidLabel.Size = new System.Drawing.Size(76, 13);
            this.adoptiveFidLabel.TabIndex = 3;
            this.adoptiveFidLabel.Text = "Adoptive FID";
            // 
            // adoptiveFidNumericUpDown
            // 
            this.adoptiveFidNumericUpDown.Location = new System.Drawing.Point(290, 9);
            this.adoptiveFidNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.adoptiveFidNumericUpDown.Name = "adoptiveFidNumericUpDown";
            this.adoptiveFidNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this.adoptiveFidNumericUpDown.TabIndex = 4;
            this.adoptiveFidNumericUpDown.Value = new decimal(new int[] { 255, 0, 0, 0 });
            // 
            // uiXmlCommandGroupBox
            // 
            this.uiXmlCommandGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uiXmlCommandGroupBox.Controls.Add(this.UiCustomCommandCheckBox);
            this.uiXmlCommandGroupBox.Controls.Add(this.uiCommandNameLabel);
            this.uiXmlCommandGroupBox.Controls.Add(this.UiCommandNameComboBox);
            this.uiXmlCommandGroupBox.Controls.Add(this.UiCustomCommandFlowLayoutPanel);
            this.uiXmlCommandGroupBox.Controls.Add(this.uiCommandTypeLabel);
            this.uiXmlCommandGroupBox.Controls.Add(this.UiCommandTypeComboBox);
            this.uiXmlCommandGroupBox.Controls.Add(this.UiExecuteBatchGroupBox);
            this.uiXmlCommandGroupBox.Controls.Add(this.UiCommandExecuteButton);
            this.uiXmlCommandGroupBox.Location = new System.Drawing.Point(8, 40);
            this.uiXmlCommandGroupBox.Name = "uiXmlCommandGroupBox";
            this.uiXmlCommandGroupBox.Size = new System.Drawing.Size(584, 170);
            this.uiXmlCommandGroupBox.TabIndex = 5;
            this.uiXmlCommandGroupBox.Text = "UI XML Command";
            // 
            // UiCustomCommandCheckBox
            // 
            this.UiCustomCommandCheckBox.AutoSize = true;
            this.UiCustomCommandCheckBox.Location = new System.Drawing.Point(10, 20);
            this.UiCustomCommandCheckBox.Name = "UiCustomCommandCheckBox";
            this.UiCustomCommandCheckBox.Size = new System.Drawing.Size(108, 17);
            this.UiCustomCommandCheckBox.TabIndex = 0;
            this.UiCustomCommandCheckBox.Text = "Command Folder";
            // 
            // uiCommandNameLabel
            // 
            this.uiCommandNameLabel.AutoSize = true;
            this.uiCommandNameLabel.Location = new System.Drawing.Point(10, 52);
            this.uiCommandNameLabel.Name = "uiCommandNameLabel";
            this.uiCommandNameLabel.Size = new System.Drawing.Size(28, 13);
            this.uiCommandNameLabel.TabIndex = 1;
            this.uiCommandNameLabel.Text = "Name";
            // 
            // UiCommandNameComboBox
            // 
            this.UiCommandNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UiCommandNameComboBox.Location = new System.Drawing.Point(90, 48);
            this.UiCommandNameComboBox.Name = "UiCommandNameComboBox";
            this.UiCommandNameComboBox.Size = new System.Drawing.Size(200, 21);
            this.UiCommandNameComboBox.TabIndex = 2;
            // 
            // UiCustomCommandFlowLayoutPanel
            // 
            this.UiCustomCommandFlowLayoutPanel.Controls.Add(this.UiCustomCommandNameComboBox);
            this.UiCustomCommandFlowLayoutPanel.Controls.Add(this.UiChooseFolderButton);
            this.UiCustomCommandFlowLayoutPanel.Controls.Add(this.UiNameListRefreshButton);
            this.UiCustomCommandFlowLayoutPanel.Location = new System.Drawing.Point(87, 44);
            this.UiCustomCommandFlowLayoutPanel.Name = "UiCustomCommandFlowLayoutPanel";
            this.UiCustomCommandFlowLayoutPanel.Size = new System.Drawing.Size(490, 30);
            this.UiCustomCommandFlowLayoutPanel.TabIndex = 3;
            this.UiCustomCommandFlowLayoutPanel.Visible = false;
            // 
            // UiCustomCommandNameComboBox
            // 
            this.UiCustomCommandNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UiCustomCommandNameComboBox.Name = "UiCustomCommandNameComboBox";
            this.UiCustomCommandNameComboBox.Size = new System.Drawing.Size(200, 21);
            this.UiCustomCommandNameComboBox.TabIndex = 0;
            // 
            // UiChooseFolderButton
            // 
            this.UiChooseFolderButton.ContextMenuStrip = this.UiCustomCommandFolderContextMenu;
            this.UiChooseFolderButton.Name = "UiChooseFolderButton";
            this.UiChooseFolderButton.Size = new System.Drawing.Size(110, 23);
            this.UiChooseFolderButton.TabIndex = 1;
            this.UiChooseFolderButton.Text = "Choose Folder...";
            this.UiChooseFolderButton.UseVisualStyleBackColor = true;
            // 
            // UiNameListRefreshButton
            // 
            this.UiNameListRefreshButton.Name = "UiNameListRefreshButton";
            this.UiNameListRefreshButton.Size = new System.Drawing.Size(75, 23);
            this.UiNameListRefreshButton.TabIndex = 2;
            this.UiNameListRefreshButton.Text = "Refresh";
            this.UiNameListRefreshButton.UseVisualStyleBackColor = true;
            // 
            // uiCommandTypeLabel
            // 
            this.uiCommandTypeLabel.AutoSize = true;
            this.uiCommandTypeLabel.Location = new System.Drawing.Point(10, 90);
            this.uiCommandTypeLabel.Name = "uiCommandTypeLabel";
            this.uiCommandTypeLabel.Size = new System.Drawing.Size(28, 13);
            this.uiCommandTypeLabel.TabIndex = 4;
            this.uiCommandTypeLabel.Text = "Type";
            // 
            // UiCommandTypeComboBox
            // 
            this.UiCommandTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UiCommandTypeComboBox.Location = new System.Drawing.Point(90, 86);
            this.UiCommandTypeComboBox.Name = "UiCommandTypeComboBox";
            this.UiCommandTypeComboBox.Size = new System.Drawing.Size(200, 21);
            this.UiCommandTypeComboBox.TabIndex = 5;
            // 
            // UiExecuteBatchGroupBox
            // 
            this.UiExecuteBatchGroupBox.Controls.Add(this.destFpcLabel);
            this.UiExecuteBatchGroupBox.Controls.Add(this.DestFpcNumericUpDown);
            this.UiExecuteBatchGroupBox.Controls.Add(this.UiBatchCommandEditorCheckBox);
            this.UiExecuteBatchGroupBox.Enabled = false;
            this.UiExecuteBatchGroupBox.Location = new System.Drawing.Point(300, 76);
            this.UiExecuteBatchGroupBox.Name = "UiExecuteBatchGroupBox";
            this.UiExecuteBatchGroupBox.Size = new System.Drawing.Size(270, 48);
            this.UiExecuteBatchGroupBox.TabIndex = 6;
            this.UiExecuteBatchGroupBox.Text = "Batch";
            // 
            // destFpcLabel
            // 
            this.destFpcLabel.AutoSize = true;
            this.destFpcLabel.Location = new System.Drawing.Point(8, 21);
            this.destFpcLabel.Name = "destFpcLabel";
            this.destFpcLabel.Size = new System.Drawing.Size(52, 13);
            this.destFpcLabel.TabIndex = 0;
            this.destFpcLabel.Text = "Dest FPC";
            // 
            // DestFpcNumericUpDown
            // 
            this.DestFpcNumericUpDown.Location = new System.Drawing.Point(70, 18);
            this.DestFpcNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.DestFpcNumericUpDown.Name = "DestFpcNumericUpDown";
            this.DestFpcNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this.DestFpcNumericUpDown.TabIndex = 1;
            this.DestFpcNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // UiBatchCommandEditorCheckBox
            // 
            this.UiBatchCommandEditorCheckBox.AutoSize = true;
            this.UiBatchCommandEditorCheckBox.Location = new System.Drawing.Point(150, 20);
            this.UiBatchCommandEditorCheckBox.Name = "UiBatchCommandEditorCheckBox";
            this.UiBatchCommandEditorCheckBox.Size = new System.Drawing.Size(60, 17);
            this.UiBatchCommandEditorCheckBox.TabIndex = 2;
            this.UiBatchCommandEditorCheckBox.Text = "Editor";
            // 
            // UiCommandExecuteButton
            // 
            this.UiCommandExecuteButton.Location = new System.Drawing.Point(90, 134);
            this.UiCommandExecuteButton.Name = "UiCommandExecuteButton";
            this.UiCommandExecuteButton.Size = new System.Drawing.Size(75, 23);
            this.UiCommandExecuteButton.TabIndex = 7;
            this.UiCommandExecuteButton.Text = "Execute";
            this.UiCommandExecuteButton.UseVisualStyleBackColor = true;
            // 
            // winMatCommandGroupBox
            // 
            this.winMatCommandGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.winMatCommandGroupBox.Controls.Add(this.winMatCommandNameLabel);
            this.winMatCommandGroupBox.Controls.Add(this.winMatCommandNameTextBox);
            this.winMatCommandGroupBox.Controls.Add(this.winMatExecuteButton);
            this.winMatCommandGroupBox.Location = new System.Drawing.Point(8, 216);
            this.winMatCommandGroupBox.Name = "winMatCommandGroupBox";
            this.winMatCommandGroupBox.Size = new System.Drawing.Size(584, 56);
            this.winMatCommandGroupBox.TabIndex = 6;
            this.winMatCommandGroupBox.Text = "WIN-MAT Command";
            // 
            // winMatCommandNameLabel
            // 
            this.winMatCommandNameLabel.AutoSize = true;
            this.winMatCommandNameLabel.Location = new System.Drawing.Point(10, 24);
            this.winMatCommandNameLabel.Name = "winMatCommandNameLabel";
            this.winMatCommandNameLabel.Size = new System.Drawing.Size(28, 13);
            this.winMatCommandNameLabel.TabIndex = 0;
            this.winMatCommandNameLabel.Text = "Name";
            // 
            // winMatCommandNameTextBox
            // 
            this.winMatCommandNameTextBox.Location = new System.Drawing.Point(90, 20);
            this.winMatCommandNameTextBox.Name = "winMatCommandNameTextBox";
            this.winMatCommandNameTextBox.Size = new System.Drawing.Size(200, 20);
            this.winMatCommandNameTextBox.TabIndex = 1;
            // 
            // winMatExecuteButton
            // 
            this.winMatExecuteButton.Location = new System.Drawing.Point(300, 18);
            this.winMatExecuteButton.Name = "winMatExecuteButton";
            this.winMatExecuteButton.Size = new System.Drawing.Size(75, 23);
            this.winMatExecuteButton.TabIndex = 2;
            this.winMatExecuteButton.Text = "Execute";
            this.winMatExecuteButton.UseVisualStyleBackColor = true;
            // 
            // cdlSignalGroupBox
            // 
            this.cdlSignalGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cdlSignalGroupBox.Controls.Add(this.cdlCommandNameLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlCommandNameComboBox);
            this.cdlSignalGroupBox.Controls.Add(this.cdlFidLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlFidComboBox);
            this.cdlSignalGroupBox.Controls.Add(this.cdlProcessLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlProcessComboBox);
            this.cdlSignalGroupBox.Controls.Add(this.cdlOidLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlOidDisplayLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlDescLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlDescDisplayLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlTimeoutLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlTimeoutDisplayLabel);
            this.cdlSignalGroupBox.Controls.Add(this.cdlExecuteButton);
            this.cdlSignalGroupBox.Location = new System.Drawing.Point(8, 278);
            this.cdlSignalGroupBox.Name = "cdlSignalGroupBox";
            this.cdlSignalGroupBox.Size = new System.Drawing.Size(584, 150);
            this.cdlSignalGroupBox.TabIndex = 7;
            this.cdlSignalGroupBox.Text = "CDL Signal";
            // 
            // cdlCommandNameLabel
            // 
            this.cdlCommandNameLabel.AutoSize = true;
            this.cdlCommandNameLabel.Location = new System.Drawing.Point(10, 24);
            this.cdlCommandNameLabel.Name = "cdlCommandNameLabel";
            this.cdlCommandNameLabel.Size = new System.Drawing.Size(28, 13);
            this.cdlCommandNameLabel.TabIndex = 0;
            this.cdlCommandNameLabel.Text = "Name";
            // 
            // cdlCommandNameComboBox
            // 
            this.cdlCommandNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cdlCommandNameComboBox.Location = new System.Drawing.Point(90, 20);
            this.cdlCommandNameComboBox.Name = "cdlCommandNameComboBox";
            this.cdlCommandNameComboBox.Size = new System.Drawing.Size(200, 21);
            this.cdlCommandNameComboBox.TabIndex = 1;
            // 
            // cdlFidLabel
            // 
            this.cdlFidLabel.AutoSize = true;
            this.cdlFidLabel.Location = new System.Drawing.Point(10, 54);
            this.cdlFidLabel.Name = "cdlFidLabel";
            this.cdlFidLabel.Size = new System.Drawing.Size(22, 13);
            this.cdlFidLabel.TabIndex = 2;
            this.cdlFidLabel.Text = "FID";
            // 
            // cdlFidComboBox
            // 
            this.cdlFidComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cdlFidComboBox.Location = new System.Drawing.Point(90, 50);
            this.cdlFidComboBox.Name = "cdlFidComboBox";
            this.cdlFidComboBox.Size = new System.Drawing.Size(80, 21);
            this.cdlFidComboBox.TabIndex = 3;
            // 
            // cdlProcessLabel
            // 
            this.cdlProcessLabel.AutoSize = true;
            this.cdlProcessLabel.Location = new System.Drawing.Point(10, 84);
            this.cdlProcessLabel.Name = "cdlProcessLabel";
            this.cdlProcessLabel.Size = new System.Drawing.Size(46, 13);
            this.cdlProcessLabel.TabIndex = 4;
            this.cdlProcessLabel.Text = "Process";
            // 
            // cdlProcessComboBox
            // 
            this.cdlProcessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cdlProcessComboBox.Location = new System.Drawing.Point(90, 80);
            this.cdlProcessComboBox.Name = "cdlProcessComboBox";
            this.cdlProcessComboBox.Size = new System.Drawing.Size(120, 21);
            this.cdlProcessComboBox.TabIndex = 5;
            // 
            // cdlOidLabel
            // 
            this.cdlOidLabel.AutoSize = true;
            this.cdlOidLabel.Location = new System.Drawing.Point(300, 24);
            this.cdlOidLabel.Name = "cdlOidLabel";
            this.cdlOidLabel.Size = new System.Drawing.Size(22, 13);
            this.cdlOidLabel.TabIndex = 6;
            this.cdlOidLabel.Text = "OID";
            // 
            // cdlOidDisplayLabel
            // 
            this.cdlOidDisplayLabel.AutoSize = true;
            this.cdlOidDisplayLabel.Location = new System.Drawing.Point(390, 24);
            this.cdlOidDisplayLabel.Name = "cdlOidDisplayLabel";
            this.cdlOidDisplayLabel.Size = new System.Drawing.Size(4, 13);
            this.cdlOidDisplayLabel.TabIndex = 7;
            // 
            // cdlDescLabel
            // 
            this.cdlDescLabel.AutoSize = true;
            this.cdlDescLabel.Location = new System.Drawing.Point(300, 54);
            this.cdlDescLabel.Name = "cdlDescLabel";
            this.cdlDescLabel.Size = new System.Drawing.Size(70, 13);
            this.cdlDescLabel.TabIndex = 8;
            this.cdlDescLabel.Text = "Description";
            // 
            // cdlDescDisplayLabel
            // 
            this.cdlDescDisplayLabel.Location = new System.Drawing.Point(390, 54);
            this.cdlDescDisplayLabel.Name = "cdlDescDisplayLabel";
            this.cdlDescDisplayLabel.Size = new System.Drawing.Size(185, 26);
            this.cdlDescDisplayLabel.TabIndex = 9;
            // 
            // cdlTimeoutLabel
            // 
            this.cdlTimeoutLabel.AutoSize = true;
            this.cdlTimeoutLabel.Location = new System.Drawing.Point(300, 84);
            this.cdlTimeoutLabel.Name = "cdlTimeoutLabel";
            this.cdlTimeoutLabel.Size = new System.Drawing.Size(46, 13);
            this.cdlTimeoutLabel.TabIndex = 10;
            this.cdlTimeoutLabel.Text = "Timeout";
            // 
            // cdlTimeoutDisplayLabel
            // 
            this.cdlTimeoutDisplayLabel.AutoSize = true;
            this.cdlTimeoutDisplayLabel.Location = new System.Drawing.Point(390, 84);
            this.cdlTimeoutDisplayLabel.Name = "cdlTimeoutDisplayLabel";
            this.cdlTimeoutDisplayLabel.Size = new System.Drawing.Size(4, 13);
            this.cdlTimeoutDisplayLabel.TabIndex = 11;
            // 
            // cdlExecuteButton
            // 
            this.cdlExecuteButton.Location = new System.Drawing.Point(90, 114);
            this.cdlExecuteButton.Name = "cdlExecuteButton";
            this.cdlExecuteButton.Size = new System.Drawing.Size(75, 23);
            this.cdlExecuteButton.TabIndex = 12;
            this.cdlExecuteButton.Text = "Execute";
            this.cdlExecuteButton.UseVisualStyleBackColor = true;
            // 
            // UiCustomCommandFolderContextMenu
            // 
            this.UiCustomCommandFolderContextMenu.Name = "UiCustomCommandFolderContextMenu";
            this.UiCustomCommandFolderContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // TestTabPageContents
            // 
            this.AutoScroll = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.langJpRadioButton);
            this.Controls.Add(this.langEnRadioButton);
            this.Controls.Add(this.adoptiveFidLabel);
            this.Controls.Add(this.adoptiveFidNumericUpDown);
            this.Controls.Add(this.uiXmlCommandGroupBox);
            this.Controls.Add(this.winMatCommandGroupBox);
            this.Controls.Add(this.cdlSignalGroupBox);
            this.Name = "TestTabPageContents";
            this.Size = new System.Drawing.Size(600, 436);
            ((System.ComponentModel.ISupportInitialize)(this.adoptiveFidNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DestFpcNumericUpDown)).EndInit();
            this.cdlSignalGroupBox.ResumeLayout(false);
            this.cdlSignalGroupBox.PerformLayout();
            this.winMatCommandGroupBox.ResumeLayout(false);
            this.winMatCommandGroupBox.PerformLayout();
            this.UiExecuteBatchGroupBox.ResumeLayout(false);
            this.UiExecuteBatchGroupBox.PerformLayout();
            this.UiCustomCommandFlowLayoutPanel.ResumeLayout(false);
            this.uiXmlCommandGroupBox.ResumeLayout(false);
            this.uiXmlCommandGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label languageLabel;
        public System.Windows.Forms.RadioButton langJpRadioButton;
        public System.Windows.Forms.RadioButton langEnRadioButton;
        private System.Windows.Forms.Label adoptiveFidLabel;
        public System.Windows.Forms.NumericUpDown adoptiveFidNumericUpDown;
        private System.Windows.Forms.GroupBox uiXmlCommandGroupBox;
        public System.Windows.Forms.CheckBox UiCustomCommandCheckBox;
        private System.Windows.Forms.Label uiCommandNameLabel;
        public System.Windows.Forms.ComboBox UiCommandNameComboBox;
        public System.Windows.Forms.FlowLayoutPanel UiCustomCommandFlowLayoutPanel;
        public System.Windows.Forms.ComboBox UiCustomCommandNameComboBox;
        public System.Windows.Forms.Button UiChooseFolderButton;
        public System.Windows.Forms.Button UiNameListRefreshButton;
        private System.Windows.Forms.Label uiCommandTypeLabel;
        public System.Windows.Forms.ComboBox UiCommandTypeComboBox;
        public System.Windows.Forms.GroupBox UiExecuteBatchGroupBox;
        private System.Windows.Forms.Label destFpcLabel;
        public System.Windows.Forms.NumericUpDown DestFpcNumericUpDown;
        public System.Windows.Forms.CheckBox UiBatchCommandEditorCheckBox;
        public System.Windows.Forms.Button UiCommandExecuteButton;
        private System.Windows.Forms.GroupBox winMatCommandGroupBox;
        private System.Windows.Forms.Label winMatCommandNameLabel;
        public System.Windows.Forms.TextBox winMatCommandNameTextBox;
        public System.Windows.Forms.Button winMatExecuteButton;
        private System.Windows.Forms.GroupBox cdlSignalGroupBox;
        private System.Windows.Forms.Label cdlCommandNameLabel;
        public System.Windows.Forms.ComboBox cdlCommandNameComboBox;
        private System.Windows.Forms.Label cdlFidLabel;
        public System.Windows.Forms.ComboBox cdlFidComboBox;
        private System.Windows.Forms.Label cdlProcessLabel;
        public System.Windows.Forms.ComboBox cdlProcessComboBox;
        private System.Windows.Forms.Label cdlOidLabel;
        public System.Windows.Forms.Label cdlOidDisplayLabel;
        private System.Windows.Forms.Label cdlDescLabel;
        public System.Windows.Forms.Label cdlDescDisplayLabel;
        private System.Windows.Forms.Label cdlTimeoutLabel;
        public System.Windows.Forms.Label cdlTimeoutDisplayLabel;
        public System.Windows.Forms.Button cdlExecuteButton;
        public System.Windows.Forms.ContextMenuStrip UiCustomCommandFolderContextMenu;
    }
}
