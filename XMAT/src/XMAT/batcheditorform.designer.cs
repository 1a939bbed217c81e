namespace XMAT
{
    using System.ComponentModel;
    using System.Resources;
    using System.Windows.Forms;
    using XMAT.CommandForms;

    public partial class BatchEditorForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label findLabel;
            System.Windows.Forms.FlowLayoutPanel intervalFlowLayoutPanel;
            System.Windows.Forms.Label msLabel;
            System.Windows.Forms.FlowLayoutPanel processFlowLayoutPanel;
            System.Windows.Forms.TableLayoutPanel helpTlp;
            System.Windows.Forms.FlowLayoutPanel helpOperationControlsPanel;
            System.Windows.Forms.ColumnHeader columnHeader1;
            System.Windows.Forms.ColumnHeader columnHeader2;
            System.Windows.Forms.ColumnHeader columnHeader3;
            System.Windows.Forms.ColumnHeader columnHeader4;
            System.Windows.Forms.ColumnHeader columnHeader5;
            System.Windows.Forms.Label label1;
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchEditorForm));
            this.intervalLabel = new System.Windows.Forms.Label();
            this.intervalNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.delButton = new System.Windows.Forms.Button();
            this.setButton = new System.Windows.Forms.Button();
            this.helpContentTextBox = new XRichTextBox();
            this.helpKeywordComboBox = new XComboBox();
            this.helpNextButton = new XButton();
            this.helpPrevButton = new XButton();
            this.innerSplitContainer = new System.Windows.Forms.SplitContainer();
            this.recordsTopFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.recordOperationFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.moveFirstButton = new System.Windows.Forms.Button();
            this.movePreviousButton = new System.Windows.Forms.Button();
            this.currentRowIndexNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.recordsRowCountLabel = new System.Windows.Forms.Label();
            this.moveNextButton = new System.Windows.Forms.Button();
            this.moveLastButton = new System.Windows.Forms.Button();
            this.recordsBottomFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.findKeywordTextBox = new System.Windows.Forms.TextBox();
            this.findMethodComboBox = new System.Windows.Forms.ComboBox();
            this.findColumnCheckBox = new System.Windows.Forms.CheckBox();
            this.resultTopFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.actionFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.validateOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this.validateAndApplyRadioButton = new System.Windows.Forms.RadioButton();
            this.topSplitContainer = new System.Windows.Forms.SplitContainer();
            this.resultListView = new System.Windows.Forms.ListView();
            this.resultIconImageList = new System.Windows.Forms.ImageList(this.components);
            this.resultFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.resultNormalEndCheckBox = new System.Windows.Forms.CheckBox();
            this.resultInformationCheckBox = new System.Windows.Forms.CheckBox();
            this.resultErrorCheckBox = new System.Windows.Forms.CheckBox();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteAsSingleStrandedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resultTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resultShowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            findLabel = new System.Windows.Forms.Label();
            intervalFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            msLabel = new System.Windows.Forms.Label();
            processFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            helpTlp = new System.Windows.Forms.TableLayoutPanel();
            helpOperationControlsPanel = new System.Windows.Forms.FlowLayoutPanel();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            columnHeader3 = new System.Windows.Forms.ColumnHeader();
            columnHeader4 = new System.Windows.Forms.ColumnHeader();
            columnHeader5 = new System.Windows.Forms.ColumnHeader();
            label1 = new System.Windows.Forms.Label();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            intervalFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intervalNumericUpDown)).BeginInit();
            processFlowLayoutPanel.SuspendLayout();
            helpTlp.SuspendLayout();
            helpOperationControlsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.innerSplitContainer)).BeginInit();
            this.innerSplitContainer.Panel1.SuspendLayout();
            this.innerSplitContainer.Panel2.SuspendLayout();
            this.innerSplitContainer.SuspendLayout();
            this.recordsTopFlowLayoutPanel.SuspendLayout();
            this.recordOperationFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentRowIndexNumericUpDown)).BeginInit();
            this.recordsBottomFlowLayoutPanel.SuspendLayout();
            this.resultTopFlowLayoutPanel.SuspendLayout();
            this.actionFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).BeginInit();
            this.topSplitContainer.Panel1.SuspendLayout();
            this.topSplitContainer.Panel2.SuspendLayout();
            this.topSplitContainer.SuspendLayout();
            this.resultFlowLayoutPanel.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // findLabel
            // 
            resources.ApplyResources(findLabel, "findLabel");
            findLabel.Image = global::XMAT.Properties.Resources.Find;
            findLabel.Name = "findLabel";
            // 
            // intervalFlowLayoutPanel
            // 
            resources.ApplyResources(intervalFlowLayoutPanel, "intervalFlowLayoutPanel");
            intervalFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            intervalFlowLayoutPanel.Controls.Add(this.intervalLabel);
            intervalFlowLayoutPanel.Controls.Add(this.intervalNumericUpDown);
            intervalFlowLayoutPanel.Controls.Add(msLabel);
            intervalFlowLayoutPanel.Name = "intervalFlowLayoutPanel";
            // 
            // intervalLabel
            // 
            resources.ApplyResources(this.intervalLabel, "intervalLabel");
            this.intervalLabel.Name = "intervalLabel";
            // 
            // intervalNumericUpDown
            // 
            resources.ApplyResources(this.intervalNumericUpDown, "intervalNumericUpDown");
            this.intervalNumericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.intervalNumericUpDown.Name = "intervalNumericUpDown";
            // 
            // msLabel
            // 
            resources.ApplyResources(msLabel, "msLabel");
            msLabel.Name = "msLabel";
            // 
            // processFlowLayoutPanel
            // 
            resources.ApplyResources(processFlowLayoutPanel, "processFlowLayoutPanel");
            processFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            processFlowLayoutPanel.Controls.Add(this.delButton);
            processFlowLayoutPanel.Controls.Add(this.setButton);
            processFlowLayoutPanel.Name = "processFlowLayoutPanel";
            // 
            // delButton
            // 
            resources.ApplyResources(this.delButton, "delButton");
            this.delButton.Name = "delButton";
            this.delButton.UseVisualStyleBackColor = true;
            this.delButton.Click += new System.EventHandler(this.delButton_Click);
            // 
            // setButton
            // 
            resources.ApplyResources(this.setButton, "setButton");
            this.setButton.Name = "setButton";
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new System.EventHandler(this.setButton_Click);
            // 
            // helpTlp
            // 
            resources.ApplyResources(helpTlp, "helpTlp");
            helpTlp.Controls.Add(this.helpContentTextBox, 0, 1);
            helpTlp.Controls.Add(helpOperationControlsPanel, 0, 0);
            helpTlp.Name = "helpTlp";
            // 
            // helpContentTextBox
            // 
            this.helpContentTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.helpContentTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.helpContentTextBox.DetectUrls = false;
            resources.ApplyResources(this.helpContentTextBox, "helpContentTextBox");
            this.helpContentTextBox.HideSelection = false;
            this.helpContentTextBox.Name = "helpContentTextBox";
            this.helpContentTextBox.ReadOnly = true;
            // 
            // helpOperationControlsPanel
            // 
            resources.ApplyResources(helpOperationControlsPanel, "helpOperationControlsPanel");
            helpOperationControlsPanel.Controls.Add(this.helpKeywordComboBox);
            helpOperationControlsPanel.Controls.Add(this.helpNextButton);
            helpOperationControlsPanel.Controls.Add(this.helpPrevButton);
            helpOperationControlsPanel.Name = "helpOperationControlsPanel";
            // 
            // helpKeywordComboBox
            // 
            this.helpKeywordComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.helpKeywordComboBox, "helpKeywordComboBox");
            this.helpKeywordComboBox.Name = "helpKeywordComboBox";
            // 
            // helpNextButton
            // 
            resources.ApplyResources(this.helpNextButton, "helpNextButton");
            this.helpNextButton.BackColor = System.Drawing.SystemColors.Control;
            this.helpNextButton.Name = "helpNextButton";
            this.helpNextButton.UseVisualStyleBackColor = true;
            // 
            // helpPrevButton
            // 
            resources.ApplyResources(this.helpPrevButton, "helpPrevButton");
            this.helpPrevButton.BackColor = System.Drawing.SystemColors.Control;
            this.helpPrevButton.Name = "helpPrevButton";
            this.helpPrevButton.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(columnHeader5, "columnHeader5");
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // innerSplitContainer
            // 
            this.innerSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.innerSplitContainer, "innerSplitContainer");
            this.innerSplitContainer.Name = "innerSplitContainer";
            // 
            // innerSplitContainer.Panel1
            // 
            this.innerSplitContainer.Panel1.Controls.Add(this.recordsTopFlowLayoutPanel);
            this.innerSplitContainer.Panel1.Controls.Add(this.resultTopFlowLayoutPanel);
            // 
            // innerSplitContainer.Panel2
            // 
            this.innerSplitContainer.Panel2.Controls.Add(helpTlp);
            // 
            // recordsTopFlowLayoutPanel
            // 
            resources.ApplyResources(this.recordsTopFlowLayoutPanel, "recordsTopFlowLayoutPanel");
            this.recordsTopFlowLayoutPanel.Controls.Add(this.recordOperationFlowLayoutPanel);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.recordsBottomFlowLayoutPanel);
            this.recordsTopFlowLayoutPanel.Name = "recordsTopFlowLayoutPanel";
            // 
            // recordOperationFlowLayoutPanel
            // 
            resources.ApplyResources(this.recordOperationFlowLayoutPanel, "recordOperationFlowLayoutPanel");
            this.recordOperationFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.recordOperationFlowLayoutPanel.Controls.Add(this.moveFirstButton);
            this.recordOperationFlowLayoutPanel.Controls.Add(this.movePreviousButton);
            this.recordOperationFlowLayoutPanel.Controls.Add(this.currentRowIndexNumericUpDown);
            this.recordOperationFlowLayoutPanel.Controls.Add(this.recordsRowCountLabel);
            this.recordOperationFlowLayoutPanel.Controls.Add(this.moveNextButton);
            this.recordOperationFlowLayoutPanel.Controls.Add(this.moveLastButton);
            this.recordOperationFlowLayoutPanel.Name = "recordOperationFlowLayoutPanel";
            // 
            // moveFirstButton
            // 
            resources.ApplyResources(this.moveFirstButton, "moveFirstButton");
            this.moveFirstButton.FlatAppearance.BorderSize = 0;
            this.moveFirstButton.Image = global::XMAT.Properties.Resources.DataContainer_MoveFirstHS;
            this.moveFirstButton.Name = "moveFirstButton";
            this.moveFirstButton.UseVisualStyleBackColor = true;
            this.moveFirstButton.Click += new System.EventHandler(this.moveFirstButton_Click);
            // 
            // movePreviousButton
            // 
            resources.ApplyResources(this.movePreviousButton, "movePreviousButton");
            this.movePreviousButton.FlatAppearance.BorderSize = 0;
            this.movePreviousButton.Image = global::XMAT.Properties.Resources.DataContainer_MovePreviousHS;
            this.movePreviousButton.Name = "movePreviousButton";
            this.movePreviousButton.UseVisualStyleBackColor = true;
            this.movePreviousButton.Click += new System.EventHandler(this.movePreviousButton_Click);
            // 
            // currentRowIndexNumericUpDown
            // 
            resources.ApplyResources(this.currentRowIndexNumericUpDown, "currentRowIndexNumericUpDown");
            this.currentRowIndexNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.currentRowIndexNumericUpDown.Name = "currentRowIndexNumericUpDown";
            this.currentRowIndexNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.currentRowIndexNumericUpDown.ValueChanged += new System.EventHandler(this.currentRowIndexNumericUpDown_ValueChanged);
            // 
            // recordsRowCountLabel
            // 
            resources.ApplyResources(this.recordsRowCountLabel, "recordsRowCountLabel");
            this.recordsRowCountLabel.Name = "recordsRowCountLabel";
            // 
            // moveNextButton
            // 
            resources.ApplyResources(this.moveNextButton, "moveNextButton");
            this.moveNextButton.FlatAppearance.BorderSize = 0;
            this.moveNextButton.Image = global::XMAT.Properties.Resources.DataContainer_MoveNextHS;
            this.moveNextButton.Name = "moveNextButton";
            this.moveNextButton.UseVisualStyleBackColor = true;
            this.moveNextButton.Click += new System.EventHandler(this.moveNextButton_Click);
            // 
            // moveLastButton
            // 
            resources.ApplyResources(this.moveLastButton, "moveLastButton");
            this.moveLastButton.FlatAppearance.BorderSize = 0;
            this.moveLastButton.Image = global::XMAT.Properties.Resources.DataContainer_MoveLastHS;
            this.moveLastButton.Name = "moveLastButton";
            this.moveLastButton.UseVisualStyleBackColor = true;
            this.moveLastButton.Click += new System.EventHandler(this.moveLastButton_Click);
            // 
            // recordsBottomFlowLayoutPanel
            // 
            resources.ApplyResources(this.recordsBottomFlowLayoutPanel, "recordsBottomFlowLayoutPanel");
            this.recordsBottomFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.recordsBottomFlowLayoutPanel.Controls.Add(findLabel);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findKeywordTextBox);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findMethodComboBox);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findColumnCheckBox);
            this.recordsBottomFlowLayoutPanel.Name = "recordsBottomFlowLayoutPanel";
            // 
            // findKeywordTextBox
            // 
            resources.ApplyResources(this.findKeywordTextBox, "findKeywordTextBox");
            this.findKeywordTextBox.Name = "findKeywordTextBox";
            // 
            // findMethodComboBox
            // 
            resources.ApplyResources(this.findMethodComboBox, "findMethodComboBox");
            this.findMethodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.findMethodComboBox.FormattingEnabled = true;
            this.findMethodComboBox.Items.AddRange(new object[] {
            resources.GetString("findMethodComboBox.Items"),
            resources.GetString("findMethodComboBox.Items1"),
            resources.GetString("findMethodComboBox.Items2"),
            resources.GetString("findMethodComboBox.Items3")});
            this.findMethodComboBox.Name = "findMethodComboBox";
            // 
            // findColumnCheckBox
            // 
            resources.ApplyResources(this.findColumnCheckBox, "findColumnCheckBox");
            this.findColumnCheckBox.Name = "findColumnCheckBox";
            this.findColumnCheckBox.UseVisualStyleBackColor = true;
            // 
            // resultTopFlowLayoutPanel
            // 
            resources.ApplyResources(this.resultTopFlowLayoutPanel, "resultTopFlowLayoutPanel");
            this.resultTopFlowLayoutPanel.Controls.Add(intervalFlowLayoutPanel);
            this.resultTopFlowLayoutPanel.Controls.Add(this.actionFlowLayoutPanel);
            this.resultTopFlowLayoutPanel.Controls.Add(processFlowLayoutPanel);
            this.resultTopFlowLayoutPanel.Name = "resultTopFlowLayoutPanel";
            // 
            // actionFlowLayoutPanel
            // 
            resources.ApplyResources(this.actionFlowLayoutPanel, "actionFlowLayoutPanel");
            this.actionFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.actionFlowLayoutPanel.Controls.Add(this.validateOnlyRadioButton);
            this.actionFlowLayoutPanel.Controls.Add(this.validateAndApplyRadioButton);
            this.actionFlowLayoutPanel.Name = "actionFlowLayoutPanel";
            // 
            // validateOnlyRadioButton
            // 
            resources.ApplyResources(this.validateOnlyRadioButton, "validateOnlyRadioButton");
            this.validateOnlyRadioButton.Checked = true;
            this.validateOnlyRadioButton.Name = "validateOnlyRadioButton";
            this.validateOnlyRadioButton.TabStop = true;
            this.validateOnlyRadioButton.UseVisualStyleBackColor = true;
            // 
            // validateAndApplyRadioButton
            // 
            resources.ApplyResources(this.validateAndApplyRadioButton, "validateAndApplyRadioButton");
            this.validateAndApplyRadioButton.Name = "validateAndApplyRadioButton";
            this.validateAndApplyRadioButton.UseVisualStyleBackColor = true;
            // 
            // topSplitContainer
            // 
            this.topSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.topSplitContainer, "topSplitContainer");
            this.topSplitContainer.Name = "topSplitContainer";
            // 
            // topSplitContainer.Panel1
            // 
            this.topSplitContainer.Panel1.Controls.Add(this.innerSplitContainer);
            // 
            // topSplitContainer.Panel2
            // 
            this.topSplitContainer.Panel2.Controls.Add(this.resultListView);
            this.topSplitContainer.Panel2.Controls.Add(this.resultFlowLayoutPanel);
            this.topSplitContainer.TabStop = false;
            // 
            // resultListView
            // 
            this.resultListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1,
            columnHeader2,
            columnHeader3,
            columnHeader4,
            columnHeader5});
            resources.ApplyResources(this.resultListView, "resultListView");
            this.resultListView.FullRowSelect = true;
            this.resultListView.GridLines = true;
            this.resultListView.HideSelection = false;
            this.resultListView.MultiSelect = false;
            this.resultListView.Name = "resultListView";
            this.resultListView.SmallImageList = this.resultIconImageList;
            this.resultListView.UseCompatibleStateImageBehavior = false;
            this.resultListView.View = System.Windows.Forms.View.Details;
            this.resultListView.SelectedIndexChanged += new System.EventHandler(this.resultListView_SelectedIndexChanged);
            // 
            // resultIconImageList
            // 
            this.resultIconImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("resultIconImageList.ImageStream")));
            this.resultIconImageList.TransparentColor = System.Drawing.Color.Magenta;
            this.resultIconImageList.Images.SetKeyName(0, "ResultOK.bmp");
            this.resultIconImageList.Images.SetKeyName(1, "ResultError.bmp");
            this.resultIconImageList.Images.SetKeyName(2, "ResultInformation.bmp");
            this.resultIconImageList.Images.SetKeyName(3, "ResultQuestion.bmp");
            this.resultIconImageList.Images.SetKeyName(4, "ResultWarning.bmp");
            // 
            // resultFlowLayoutPanel
            // 
            resources.ApplyResources(this.resultFlowLayoutPanel, "resultFlowLayoutPanel");
            this.resultFlowLayoutPanel.Controls.Add(label1);
            this.resultFlowLayoutPanel.Controls.Add(this.resultNormalEndCheckBox);
            this.resultFlowLayoutPanel.Controls.Add(this.resultInformationCheckBox);
            this.resultFlowLayoutPanel.Controls.Add(this.resultErrorCheckBox);
            this.resultFlowLayoutPanel.Name = "resultFlowLayoutPanel";
            // 
            // resultNormalEndCheckBox
            // 
            resources.ApplyResources(this.resultNormalEndCheckBox, "resultNormalEndCheckBox");
            this.resultNormalEndCheckBox.Checked = true;
            this.resultNormalEndCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.resultNormalEndCheckBox.ImageList = this.resultIconImageList;
            this.resultNormalEndCheckBox.Name = "resultNormalEndCheckBox";
            this.resultNormalEndCheckBox.TabStop = false;
            this.resultNormalEndCheckBox.UseVisualStyleBackColor = true;
            this.resultNormalEndCheckBox.CheckedChanged += new System.EventHandler(this.resultCheckBox_CheckedChanged);
            // 
            // resultInformationCheckBox
            // 
            resources.ApplyResources(this.resultInformationCheckBox, "resultInformationCheckBox");
            this.resultInformationCheckBox.Checked = true;
            this.resultInformationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.resultInformationCheckBox.ImageList = this.resultIconImageList;
            this.resultInformationCheckBox.Name = "resultInformationCheckBox";
            this.resultInformationCheckBox.TabStop = false;
            this.resultInformationCheckBox.UseVisualStyleBackColor = true;
            this.resultInformationCheckBox.CheckedChanged += new System.EventHandler(this.resultCheckBox_CheckedChanged);
            // 
            // resultErrorCheckBox
            // 
            resources.ApplyResources(this.resultErrorCheckBox, "resultErrorCheckBox");
            this.resultErrorCheckBox.Checked = true;
            this.resultErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.resultErrorCheckBox.ImageList = this.resultIconImageList;
            this.resultErrorCheckBox.Name = "resultErrorCheckBox";
            this.resultErrorCheckBox.TabStop = false;
            this.resultErrorCheckBox.UseVisualStyleBackColor = true;
            this.resultErrorCheckBox.CheckedChanged += new System.EventHandler(this.resultCheckBox_CheckedChanged);
            // 
            // menuStrip
            // 
            this.menuStrip.AllowMerge = false;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpTopToolStripMenuItem,
            this.resultTopToolStripMenuItem});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pasteToolStripMenuItem,
            this.pasteAsSingleStrandedToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // pasteAsSingleStrandedToolStripMenuItem
            // 
            this.pasteAsSingleStrandedToolStripMenuItem.Name = "pasteAsSingleStrandedToolStripMenuItem";
            resources.ApplyResources(this.pasteAsSingleStrandedToolStripMenuItem, "pasteAsSingleStrandedToolStripMenuItem");
            this.pasteAsSingleStrandedToolStripMenuItem.Click += new System.EventHandler(this.pasteAsSingleStrandedToolStripMenuItem_Click);
            // 
            // helpTopToolStripMenuItem
            // 
            this.helpTopToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem,
            toolStripSeparator1,
            this.toolTipToolStripMenuItem});
            this.helpTopToolStripMenuItem.Name = "helpTopToolStripMenuItem";
            resources.ApplyResources(this.helpTopToolStripMenuItem, "helpTopToolStripMenuItem");
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.CheckOnClick = true;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // toolTipToolStripMenuItem
            // 
            this.toolTipToolStripMenuItem.CheckOnClick = true;
            this.toolTipToolStripMenuItem.Name = "toolTipToolStripMenuItem";
            resources.ApplyResources(this.toolTipToolStripMenuItem, "toolTipToolStripMenuItem");
            // 
            // resultTopToolStripMenuItem
            // 
            this.resultTopToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resultShowToolStripMenuItem});
            this.resultTopToolStripMenuItem.Name = "resultTopToolStripMenuItem";
            resources.ApplyResources(this.resultTopToolStripMenuItem, "resultTopToolStripMenuItem");
            // 
            // resultShowToolStripMenuItem
            // 
            this.resultShowToolStripMenuItem.CheckOnClick = true;
            this.resultShowToolStripMenuItem.Name = "resultShowToolStripMenuItem";
            resources.ApplyResources(this.resultShowToolStripMenuItem, "resultShowToolStripMenuItem");
            this.resultShowToolStripMenuItem.Click += new System.EventHandler(this.resultShowToolStripMenuItem_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "txt";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // BatchEditorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.topSplitContainer);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "BatchEditorForm";
            this.Shown += new System.EventHandler(this.BatchEditorForm_Shown);
            intervalFlowLayoutPanel.ResumeLayout(false);
            intervalFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intervalNumericUpDown)).EndInit();
            processFlowLayoutPanel.ResumeLayout(false);
            processFlowLayoutPanel.PerformLayout();
            helpTlp.ResumeLayout(false);
            helpTlp.PerformLayout();
            helpOperationControlsPanel.ResumeLayout(false);
            helpOperationControlsPanel.PerformLayout();
            this.innerSplitContainer.Panel1.ResumeLayout(false);
            this.innerSplitContainer.Panel1.PerformLayout();
            this.innerSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.innerSplitContainer)).EndInit();
            this.innerSplitContainer.ResumeLayout(false);
            this.recordsTopFlowLayoutPanel.ResumeLayout(false);
            this.recordsTopFlowLayoutPanel.PerformLayout();
            this.recordOperationFlowLayoutPanel.ResumeLayout(false);
            this.recordOperationFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentRowIndexNumericUpDown)).EndInit();
            this.recordsBottomFlowLayoutPanel.ResumeLayout(false);
            this.recordsBottomFlowLayoutPanel.PerformLayout();
            this.resultTopFlowLayoutPanel.ResumeLayout(false);
            this.resultTopFlowLayoutPanel.PerformLayout();
            this.actionFlowLayoutPanel.ResumeLayout(false);
            this.actionFlowLayoutPanel.PerformLayout();
            this.topSplitContainer.Panel1.ResumeLayout(false);
            this.topSplitContainer.Panel2.ResumeLayout(false);
            this.topSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).EndInit();
            this.topSplitContainer.ResumeLayout(false);
            this.resultFlowLayoutPanel.ResumeLayout(false);
            this.resultFlowLayoutPanel.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label intervalLabel;
        private NumericUpDown intervalNumericUpDown;
        private Button delButton;
        private Button setButton;
        private XRichTextBox helpContentTextBox;
        private XButton helpNextButton;
        private XButton helpPrevButton;
        private XComboBox helpKeywordComboBox;
        private SplitContainer innerSplitContainer;
        private FlowLayoutPanel recordsTopFlowLayoutPanel;
        private FlowLayoutPanel recordOperationFlowLayoutPanel;
        private Button moveFirstButton;
        private Button movePreviousButton;
        private NumericUpDown currentRowIndexNumericUpDown;
        private Label recordsRowCountLabel;
        private Button moveNextButton;
        private Button moveLastButton;
        private FlowLayoutPanel recordsBottomFlowLayoutPanel;
        private TextBox findKeywordTextBox;
        private ComboBox findMethodComboBox;
        private CheckBox findColumnCheckBox;
        private FlowLayoutPanel resultTopFlowLayoutPanel;
        private FlowLayoutPanel actionFlowLayoutPanel;
        private RadioButton validateOnlyRadioButton;
        private RadioButton validateAndApplyRadioButton;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem pasteAsSingleStrandedToolStripMenuItem;
        private ToolStripMenuItem helpTopToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem toolTipToolStripMenuItem;
        private ToolStripMenuItem resultTopToolStripMenuItem;
        private ToolStripMenuItem resultShowToolStripMenuItem;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        private SplitContainer topSplitContainer;
        private ListView resultListView;
        private ImageList resultIconImageList;
        private FlowLayoutPanel resultFlowLayoutPanel;
        private CheckBox resultNormalEndCheckBox;
        private CheckBox resultInformationCheckBox;
        private CheckBox resultErrorCheckBox;
    }
}
