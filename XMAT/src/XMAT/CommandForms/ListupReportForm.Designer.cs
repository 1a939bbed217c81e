namespace XMAT.CommandForms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Printing;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Xps.Packaging;
    using System.Windows.Xps.Serialization;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Provide form to display listup report.
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
		/// <summary>
		/// Generated layout code. The order of SuspendLayout, BeginInit, EndInit and ResumeLayout
		/// calls must stay paired, and the grid's VirtualMode with CellValueNeeded supplies all
		/// cell values.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListupReportForm));
            System.Windows.Forms.Label findLabel;
            System.Windows.Forms.DataGridViewCellStyle recordsDataGridViewDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.ToolStripMenuItem fileMenuItem;
            System.Windows.Forms.ToolStripMenuItem closeMenuItem;
            System.Windows.Forms.ToolStripMenuItem exportTopMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewTopMenuItem;
            System.Windows.Forms.ToolStripMenuItem columnsMenuItem;
            System.Windows.Forms.ToolStripMenuItem searchTopMenuItem;
            System.Windows.Forms.ToolStripMenuItem helpTopMenuItem;
            System.Windows.Forms.ToolStripMenuItem helpMenuItem;
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.abortExportingToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.contentTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.conditionElementHost = createElementHost();
            this.recordsPanel = new System.Windows.Forms.Panel();
            this.recordsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.recordsDataGridView = new XMAT.CommandForms.ListupReportForm.DoubleBufferedDataGridView();
            this.recordColumnsDisplaySettingsTreeView = new XMAT.CommandForms.ListupReportForm.RecordColumnsDisplaySettingsTreeView();
            this.recordFormViewElementHost = createElementHost();
            this.recordsTopFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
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
            this.searchNextButton = new XButton();
            this.searchPrevButton = new XButton();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAndOpenFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.conditionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.simpleRecordViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.recordColumnsDisplaySettringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnsToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.resizeRecordColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoResizeRecordColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowPlacementMenuStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.commandNameInputMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findNextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findPreviousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            
            findLabel = new System.Windows.Forms.Label();
            fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            columnsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            searchTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.contentTableLayoutPanel.SuspendLayout();
            this.recordsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordsSplitContainer)).BeginInit();
            this.recordsSplitContainer.Panel1.SuspendLayout();
            this.recordsSplitContainer.Panel2.SuspendLayout();
            this.recordsSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordsDataGridView)).BeginInit();
            this.recordsTopFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentRowIndexNumericUpDown)).BeginInit();
            this.recordsBottomFlowLayoutPanel.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            
            resources.ApplyResources(findLabel, "findLabel");
            findLabel.Image = global::XMAT.Properties.Resources.Find;
            findLabel.Name = "findLabel";
            // 
            // toolStripContainer.BottomToolStripPanel
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.contentTableLayoutPanel);
            resources.ApplyResources(this.toolStripContainer.ContentPanel, "toolStripContainer.ContentPanel");
            resources.ApplyResources(this.toolStripContainer, "toolStripContainer");
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.RightToolStripPanelVisible = false;
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
            // 
            // statusStrip
            // 
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.abortExportingToolStripButton});
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            this.toolStripStatusLabel.Spring = true;
            // 
            // abortExportingToolStripButton
            // 
            resources.ApplyResources(this.abortExportingToolStripButton, "abortExportingToolStripButton");
            this.abortExportingToolStripButton.Name = "abortExportingToolStripButton";
            this.abortExportingToolStripButton.ShowDropDownArrow = false;
            this.abortExportingToolStripButton.Click += new System.EventHandler(this.abortExportingToolStripButton_Click);
            // 
            // contentTableLayoutPanel
            // 
            resources.ApplyResources(this.contentTableLayoutPanel, "contentTableLayoutPanel");
            this.contentTableLayoutPanel.Controls.Add(this.conditionElementHost, 0, 0);
            this.contentTableLayoutPanel.Controls.Add(this.recordsPanel, 0, 1);
            this.contentTableLayoutPanel.Name = "contentTableLayoutPanel";
            // 
            // conditionElementHost
            // 
            resources.ApplyResources(this.conditionElementHost, "conditionElementHost");
            this.conditionElementHost.BackColor = System.Drawing.SystemColors.Window;
            this.conditionElementHost.MinimumSize = new System.Drawing.Size(0, 20);
            this.conditionElementHost.Name = "conditionElementHost";
            // 
            // recordsPanel
            // 
            this.recordsPanel.Controls.Add(this.recordsSplitContainer);
            this.recordsPanel.Controls.Add(this.recordsTopFlowLayoutPanel);
            this.recordsPanel.Controls.Add(this.recordsBottomFlowLayoutPanel);
            resources.ApplyResources(this.recordsPanel, "recordsPanel");
            this.recordsPanel.Name = "recordsPanel";
            // 
            // recordsSplitContainer
            // 
            this.recordsSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.recordsSplitContainer, "recordsSplitContainer");
            this.recordsSplitContainer.Name = "recordsSplitContainer";
            // 
            // recordsSplitContainer.Panel1
            // 
            this.recordsSplitContainer.Panel1.Controls.Add(this.recordsDataGridView);
            // 
            // recordsSplitContainer.Panel2
            // 
            this.recordsSplitContainer.Panel2.Controls.Add(this.recordColumnsDisplaySettingsTreeView);
            this.recordsSplitContainer.Panel2.Controls.Add(this.recordFormViewElementHost);
            
            this.recordsSplitContainer.TabStop = false;
            // 
            // recordsDataGridView
            // 
            this.recordsDataGridView.AllowUserToAddRows = false;
            this.recordsDataGridView.AllowUserToDeleteRows = false;
            this.recordsDataGridView.AllowUserToResizeRows = false;
            this.recordsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(this.recordsDataGridView, "recordsDataGridView");
            this.recordsDataGridView.MultiSelect = false;
            this.recordsDataGridView.Name = "recordsDataGridView";
            this.recordsDataGridView.ReadOnly = true;
            this.recordsDataGridView.RowHeadersVisible = false;
            recordsDataGridViewDefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.recordsDataGridView.RowsDefaultCellStyle = recordsDataGridViewDefaultCellStyle;
            this.recordsDataGridView.RowTemplate.Height = 21;
            this.recordsDataGridView.StandardTab = true;
            this.recordsDataGridView.VirtualMode = true;
            this.recordsDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.recordsDataGridView_CellPainting);
            this.recordsDataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.recordsDataGridView_CellValueNeeded);
            this.recordsDataGridView.CurrentCellChanged += new System.EventHandler(this.recordsDataGridView_CurrentCellChanged);
            this.recordsDataGridView.Scroll += new System.Windows.Forms.ScrollEventHandler(this.recordsDataGridView_Scroll);
            this.recordsDataGridView.SizeChanged += new System.EventHandler(this.recordsDataGridView_SizeChanged);
            // 
            // recordColumnsDisplaySettingsTreeView
            // 
            this.recordColumnsDisplaySettingsTreeView.CheckBoxes = true;
            resources.ApplyResources(this.recordColumnsDisplaySettingsTreeView, "recordColumnsDisplaySettingsTreeView");
            this.recordColumnsDisplaySettingsTreeView.Name = "recordColumnsDisplaySettingsTreeView";
            this.recordColumnsDisplaySettingsTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("recordColumnsDisplaySettingsTreeView.Nodes")))});
            this.recordColumnsDisplaySettingsTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.recordColumnsDisplaySettingsTreeView_BeforeCheck);
            this.recordColumnsDisplaySettingsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.recordColumnsDisplaySettingsTreeView_AfterCheck);
            this.recordColumnsDisplaySettingsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.recordColumnsDisplaySettingsTreeView_AfterSelect);
            this.recordColumnsDisplaySettingsTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.recordColumnsDisplaySettingsTreeView_MouseDown);
            // 
            // recordFormViewElementHost
            // 
            this.recordFormViewElementHost.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.recordFormViewElementHost, "recordFormViewElementHost");
            this.recordFormViewElementHost.Name = "recordFormViewElementHost";
            // 
            // recordsTopFlowLayoutPanel
            // 
            resources.ApplyResources(this.recordsTopFlowLayoutPanel, "recordsTopFlowLayoutPanel");
            this.recordsTopFlowLayoutPanel.Controls.Add(this.moveFirstButton);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.movePreviousButton);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.currentRowIndexNumericUpDown);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.recordsRowCountLabel);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.moveNextButton);
            this.recordsTopFlowLayoutPanel.Controls.Add(this.moveLastButton);
            this.recordsTopFlowLayoutPanel.Name = "recordsTopFlowLayoutPanel";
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
            this.recordsBottomFlowLayoutPanel.Controls.Add(findLabel);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findKeywordTextBox);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findMethodComboBox);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.findColumnCheckBox);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.searchNextButton);
            this.recordsBottomFlowLayoutPanel.Controls.Add(this.searchPrevButton);
            this.recordsBottomFlowLayoutPanel.Name = "recordsBottomFlowLayoutPanel";
            // 
            // findKeywordTextBox
            // 
            resources.ApplyResources(this.findKeywordTextBox, "findKeywordTextBox");
            this.findKeywordTextBox.Name = "findKeywordTextBox";
            this.findKeywordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findKeywordTextBox_KeyDown);
            // 
            // findMethodComboBox
            // 
            this.findMethodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.findMethodComboBox.FormattingEnabled = true;
            this.findMethodComboBox.Items.AddRange(new object[] {
            resources.GetString("findMethodComboBox.Items"),
            resources.GetString("findMethodComboBox.Items1"),
            resources.GetString("findMethodComboBox.Items2"),
            resources.GetString("findMethodComboBox.Items3")});
            resources.ApplyResources(this.findMethodComboBox, "findMethodComboBox");
            this.findMethodComboBox.Name = "findMethodComboBox";
            // 
            // findColumnCheckBox
            // 
            resources.ApplyResources(this.findColumnCheckBox, "findColumnCheckBox");
            this.findColumnCheckBox.Name = "findColumnCheckBox";
            this.findColumnCheckBox.UseVisualStyleBackColor = true;
            // 
            // searchNextButton
            // 
            resources.ApplyResources(this.searchNextButton, "searchNextButton");
            this.searchNextButton.BackColor = System.Drawing.SystemColors.Control;
            this.searchNextButton.Name = "searchNextButton";
            this.searchNextButton.UseVisualStyleBackColor = true;
            this.searchNextButton.Click += new System.EventHandler(this.searchNextButton_Click);
            // 
            // searchPrevButton
            // 
            resources.ApplyResources(this.searchPrevButton, "searchPrevButton");
            this.searchPrevButton.BackColor = System.Drawing.SystemColors.Control;
            this.searchPrevButton.Name = "searchPrevButton";
            this.searchPrevButton.UseVisualStyleBackColor = true;
            this.searchPrevButton.Click += new System.EventHandler(this.searchPrevButton_Click);
            // 
            // menuStrip
            // 
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileMenuItem,
            exportTopMenuItem,
            viewTopMenuItem,
            this.windowToolStripMenuItem,
            searchTopMenuItem,
            helpTopMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileMenuItem
            // 
            fileMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            closeMenuItem});
            fileMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(fileMenuItem, "fileToolStripMenuItem");
            // 
            // closeMenuItem
            // 
            closeMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(closeMenuItem, "closeToolStripMenuItem");
            closeMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // exportTopMenuItem
            // 
            exportTopMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            exportTopMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem,
            this.exportAndOpenFileToolStripMenuItem});
            exportTopMenuItem.Name = "exportTopToolStripMenuItem";
            resources.ApplyResources(exportTopMenuItem, "exportTopToolStripMenuItem");
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Image = global::XMAT.Properties.Resources.Save;
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // exportAndOpenFileToolStripMenuItem
            // 
            this.exportAndOpenFileToolStripMenuItem.Image = global::XMAT.Properties.Resources.Save;
            resources.ApplyResources(this.exportAndOpenFileToolStripMenuItem, "exportAndOpenFileToolStripMenuItem");
            this.exportAndOpenFileToolStripMenuItem.Name = "exportAndOpenFileToolStripMenuItem";
            this.exportAndOpenFileToolStripMenuItem.Click += new System.EventHandler(this.exportAndOpenFileInRelatedApplicationToolStripMenuItem_Click);
            // 
            // viewTopMenuItem
            // 
            viewTopMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            viewTopMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.conditionToolStripMenuItem,
            this.viewToolStripSeparator1,
            this.simpleRecordViewToolStripMenuItem,
            this.viewToolStripSeparator2,
            columnsMenuItem});
            viewTopMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(viewTopMenuItem, "viewToolStripMenuItem");
            // 
            // conditionToolStripMenuItem
            // 
            this.conditionToolStripMenuItem.Checked = true;
            this.conditionToolStripMenuItem.CheckOnClick = true;
            this.conditionToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.conditionToolStripMenuItem.Name = "conditionToolStripMenuItem";
            resources.ApplyResources(this.conditionToolStripMenuItem, "conditionToolStripMenuItem");
            this.conditionToolStripMenuItem.CheckedChanged += new System.EventHandler(this.conditionToolStripItem_CheckedChanged);
            // 
            // viewToolStripSeparator1
            // 
            this.viewToolStripSeparator1.Name = "viewToolStripSeparator1";
            resources.ApplyResources(this.viewToolStripSeparator1, "viewToolStripSeparator1");
            // 
            // simpleRecordViewToolStripMenuItem
            // 
            this.simpleRecordViewToolStripMenuItem.CheckOnClick = true;
            this.simpleRecordViewToolStripMenuItem.Name = "simpleRecordViewToolStripMenuItem";
            resources.ApplyResources(this.simpleRecordViewToolStripMenuItem, "simpleRecordViewToolStripMenuItem");
            this.simpleRecordViewToolStripMenuItem.Click += new System.EventHandler(this.simpleRecordViewToolStripMenuItem_Click);
            // 
            // viewToolStripSeparator2
            // 
            this.viewToolStripSeparator2.Name = "viewToolStripSeparator2";
            resources.ApplyResources(this.viewToolStripSeparator2, "viewToolStripSeparator2");
            // 
            // columnsMenuItem
            // 
            columnsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recordColumnsDisplaySettringToolStripMenuItem,
            this.columnsToolStripSeparator,
            this.resizeRecordColumnsToolStripMenuItem,
            this.autoResizeRecordColumnsToolStripMenuItem});
            columnsMenuItem.Name = "columnsToolStripMenuItem";
            resources.ApplyResources(columnsMenuItem, "columnsToolStripMenuItem");
            // 
            // recordColumnsDisplaySettringToolStripMenuItem
            // 
            this.recordColumnsDisplaySettringToolStripMenuItem.CheckOnClick = true;
            this.recordColumnsDisplaySettringToolStripMenuItem.Name = "recordColumnsDisplaySettringToolStripMenuItem";
            resources.ApplyResources(this.recordColumnsDisplaySettringToolStripMenuItem, "recordColumnsDisplaySettringToolStripMenuItem");
            this.recordColumnsDisplaySettringToolStripMenuItem.Click += new System.EventHandler(this.recordColumnsDisplaySettingToolStripMenuItem_Click);
            // 
            // columnsToolStripSeparator
            // 
            this.columnsToolStripSeparator.Name = "columnsToolStripSeparator";
            resources.ApplyResources(this.columnsToolStripSeparator, "columnsToolStripSeparator");
            // 
            // resizeRecordColumnsToolStripMenuItem
            // 
            resources.ApplyResources(this.resizeRecordColumnsToolStripMenuItem, "resizeRecordColumnsToolStripMenuItem");
            this.resizeRecordColumnsToolStripMenuItem.Name = "resizeRecordColumnsToolStripMenuItem";
            this.resizeRecordColumnsToolStripMenuItem.Click += new System.EventHandler(this.resizeRecordColumnsToolStripMenuItem_Click);
            // 
            // autoResizeRecordColumnsToolStripMenuItem
            // 
            this.autoResizeRecordColumnsToolStripMenuItem.CheckOnClick = true;
            resources.ApplyResources(this.autoResizeRecordColumnsToolStripMenuItem, "autoResizeRecordColumnsToolStripMenuItem");
            this.autoResizeRecordColumnsToolStripMenuItem.Name = "autoResizeRecordColumnsToolStripMenuItem";
            this.autoResizeRecordColumnsToolStripMenuItem.Click += new System.EventHandler(this.autoResizeRecordColumnsToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.windowPlacementMenuStripItem,
            this.windowToolStripSeparator,
            this.commandNameInputMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            resources.ApplyResources(this.windowToolStripMenuItem, "windowToolStripMenuItem");
            // 
            // windowPlacementMenuStripItem
            // 
            this.windowPlacementMenuStripItem.Image = global::XMAT.Properties.Resources.ArrangeWindows;
            resources.ApplyResources(this.windowPlacementMenuStripItem, "windowPlacementMenuStripItem");
            this.windowPlacementMenuStripItem.Name = "windowPlacementMenuStripItem";
            // 
            // windowToolStripSeparator
            // 
            this.windowToolStripSeparator.Name = "windowToolStripSeparator";
            resources.ApplyResources(this.windowToolStripSeparator, "windowToolStripSeparator");
            // 
            // commandNameInputMenuItem
            // 
            this.commandNameInputMenuItem.Image = global::XMAT.Properties.Resources.TextBox;
            resources.ApplyResources(this.commandNameInputMenuItem, "commandNameInputMenuItem");
            this.commandNameInputMenuItem.Name = "commandNameInputMenuItem";
            // 
            // searchTopMenuItem
            // 
            searchTopMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            searchTopMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findNextToolStripMenuItem,
            this.findPreviousToolStripMenuItem});
            searchTopMenuItem.Name = "searchToolStripMenuItem";
            resources.ApplyResources(searchTopMenuItem, "searchToolStripMenuItem");
            // 
            // findNextToolStripMenuItem
            // 
            this.findNextToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.findNextToolStripMenuItem.Name = "findNextToolStripMenuItem";
            resources.ApplyResources(this.findNextToolStripMenuItem, "findNextToolStripMenuItem");
            this.findNextToolStripMenuItem.Click += new System.EventHandler(this.findNextToolStripMenuItem_Click);
            // 
            // findPreviousToolStripMenuItem
            // 
            this.findPreviousToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.findPreviousToolStripMenuItem.Name = "findPreviousToolStripMenuItem";
            resources.ApplyResources(this.findPreviousToolStripMenuItem, "findPreviousToolStripMenuItem");
            this.findPreviousToolStripMenuItem.Click += new System.EventHandler(this.findPreviousToolStripMenuItem_Click);
            // 
            // helpTopMenuItem
            // 
            helpTopMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            helpTopMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            helpMenuItem});
            helpTopMenuItem.Name = "helpTopToolStripMenuItem";
            resources.ApplyResources(helpTopMenuItem, "helpTopToolStripMenuItem");
            // 
            // helpMenuItem
            // 
            helpMenuItem.Image = global::XMAT.Properties.Resources.Help;
            helpMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(helpMenuItem, "helpToolStripMenuItem");
            helpMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // ListupReportForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.toolStripContainer);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            
            this.Name = "ListupReportForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ListupReportForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ListupReportForm_FormClosed);
            this.Shown += new System.EventHandler(this.ListupReportForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListupReportForm_KeyDown);
            
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ContentPanel.PerformLayout();
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.contentTableLayoutPanel.ResumeLayout(false);
            this.contentTableLayoutPanel.PerformLayout();
            this.recordsPanel.ResumeLayout(false);
            this.recordsPanel.PerformLayout();
            this.recordsSplitContainer.Panel1.ResumeLayout(false);
            this.recordsSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recordsSplitContainer)).EndInit();
            this.recordsSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recordsDataGridView)).EndInit();
            this.recordsTopFlowLayoutPanel.ResumeLayout(false);
            this.recordsTopFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentRowIndexNumericUpDown)).EndInit();
            this.recordsBottomFlowLayoutPanel.ResumeLayout(false);
            this.recordsBottomFlowLayoutPanel.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
		}

        /// <summary>
        /// Pen used to draw cell borders of the records grid.
        /// </summary>
        private static readonly System.Drawing.Pen recordsDataGridViewCellBorderPen = new System.Drawing.Pen(XColors.DataGridViewCellBorderColor);

        /// <summary>
        /// Brush used to fill column header cells of the records grid.
        /// </summary>
        private static readonly System.Drawing.SolidBrush recordsDataGridViewColumnHeaderCellBackColorBrush = new System.Drawing.SolidBrush(XColors.DataGridViewColumnHeaderCellBackColor);

        /// <summary>
        /// Tree view for record column display settings that ignores double clicks.
        /// </summary>
        private class RecordColumnsDisplaySettingsTreeView : System.Windows.Forms.TreeView
        {
            /// <summary>
            /// Swallows left button double click messages.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                // Value of the Win32 WM_LBUTTONDBLCLK message. A double click on a check box node
                // would otherwise toggle the check twice and leave the checked state out of step
                // with the column display settings.
                const int wmLButtonDblClk = 0x203;

                switch (m.Msg) {
                    case wmLButtonDblClk:
                        // Returning without calling the base procedure discards the message, so
                        // the tree view never sees the double click at all.
                        return;
                }
                // Every other message, single clicks included, keeps the normal TreeView handling,
                // so checking, selection and MouseDown still work.
                base.WndProc(ref m);
            }
        }

		/// <summary>
		/// DataGridView with double buffering enabled,
		/// prevent flickering when scrolling.
		/// </summary>
		public class DoubleBufferedDataGridView : DataGridView
		{
			/// <summary>
			/// Initialize a new instance of the DoubleBufferedDataGridView class.
			/// </summary>
			public DoubleBufferedDataGridView()
			{
				// The grid runs in virtual mode and also custom paints its cells, so without a
				// back buffer each scroll repaints visibly cell by cell.
				this.DoubleBuffered = true;
			}
		}

		/// <summary>
		/// Provide inguish of controller of listup report view of form.
		/// </summary>
		private partial class ElementHostController
		{
			/// <summary>
			/// the reference of x-report panel in client area
			/// </summary>
			private System.Windows.Controls.Panel recordPanel;

			/// <summary>
			/// Provide a dictionary that can retrieve form-view record using key of index.
			/// </summary>
			private Dictionary<int, FrameworkElement> indexedElementDictionary;

			/// <summary>
			/// the reference of ElementHost.Child when indicating a object.
			/// </summary>
			private FrameworkElement indicatingFrameworkElement;

			/// <summary>
			/// Reader of listup records.
			/// </summary>
			private readonly RecordReader recordReader;

			/// <summary>
			/// Exporter of Record form view in xps report format.
			/// </summary>
			private readonly FormViewXpsReportExporter xpsFormViewReportExporter;

			/// <summary>
			/// the reference of report condition panel.
			/// </summary>
			private readonly System.Windows.Controls.Panel reportConditionPanel;

			/// <summary>
			/// Represents the scroller associated with condition panel.
			/// </summary>
			public readonly UIElement ReportConditionUIElement;

			/// <summary>
			/// Initializes a new instance of the ElementHostController class.
			/// </summary>
			public ElementHostController(XmlDocument dataXmlDocument,
										RecordReader recordReader,
										List<RecordDataGridViewColumn> columnList,
										PageOrientation pageOrientation)
			{
				// prepare for listup record and its related report
				this.recordReader = recordReader;
				// The exporter is built before the condition panel because it both creates that
				// panel and supplies the page rectangle used to size it.
				this.xpsFormViewReportExporter = new FormViewXpsReportExporter(dataXmlDocument,
																				this.recordReader,
																				columnList,
																				pageOrientation);
				// generate report condition panel
				this.reportConditionPanel = this.xpsFormViewReportExporter.CreateListupReportConditionPanel();
				// Stretch with top alignment keeps the panel at the top of the scroller, filling
				// the width up to MaxWidth.
				this.reportConditionPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				this.reportConditionPanel.VerticalAlignment = VerticalAlignment.Top;
				// Caps the condition panel at the export page width, so the on-screen condition
				// panel wraps at the same width as the report page instead of stretching with the
				// window.
				this.reportConditionPanel.MaxWidth = this.xpsFormViewReportExporter.PageRect.Width;
				// generate scroller
				this.ReportConditionUIElement = new ScrollViewer()
				{
					Content = this.reportConditionPanel,
					HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
					VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
				};
			}
		}
	}
}
