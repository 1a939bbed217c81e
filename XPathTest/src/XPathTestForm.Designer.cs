using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace XPathTest
{
	partial class XPathTestForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Attributes", System.Windows.Forms.HorizontalAlignment.Left);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XPathTestForm));
			this.xpathTextBox = new System.Windows.Forms.TextBox();
			this.evaluateResultOverviewListView = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.evaluateResultDetailListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.topSplitContainer = new System.Windows.Forms.SplitContainer();
			this.elementsSplitContainer = new System.Windows.Forms.SplitContainer();
			this.elementTreeView = new System.Windows.Forms.TreeView();
			this.attributesListView = new System.Windows.Forms.ListView();
			this.innerTextTextBox = new System.Windows.Forms.TextBox();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.xmlElementTreeNodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.setAsCurrentNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			System.Windows.Forms.TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			System.Windows.Forms.Label xpathLabel = new System.Windows.Forms.Label();
			System.Windows.Forms.Button evaluateButton = new System.Windows.Forms.Button();
			System.Windows.Forms.Label resultLabel = new System.Windows.Forms.Label();
			System.Windows.Forms.ColumnHeader attributeNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			System.Windows.Forms.ColumnHeader attributeValueColumnHeader = new System.Windows.Forms.ColumnHeader();
			System.Windows.Forms.ToolStripContainer toolStripContainer = new System.Windows.Forms.ToolStripContainer();
			System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			tableLayoutPanel.SuspendLayout();
			toolStripContainer.ContentPanel.SuspendLayout();
			toolStripContainer.TopToolStripPanel.SuspendLayout();
			toolStripContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).BeginInit();
			this.topSplitContainer.Panel1.SuspendLayout();
			this.topSplitContainer.Panel2.SuspendLayout();
			this.topSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.elementsSplitContainer)).BeginInit();
			this.elementsSplitContainer.Panel1.SuspendLayout();
			this.elementsSplitContainer.Panel2.SuspendLayout();
			this.elementsSplitContainer.SuspendLayout();
			this.menuStrip.SuspendLayout();
			this.xmlElementTreeNodeContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			tableLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
			tableLayoutPanel.ColumnCount = 3;
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.Controls.Add(xpathLabel, 0, 0);
			tableLayoutPanel.Controls.Add(this.xpathTextBox, 1, 0);
			tableLayoutPanel.Controls.Add(evaluateButton, 2, 0);
			tableLayoutPanel.Controls.Add(resultLabel, 0, 1);
			tableLayoutPanel.Controls.Add(this.evaluateResultOverviewListView, 1, 1);
			tableLayoutPanel.Controls.Add(this.evaluateResultDetailListView, 1, 2);
			tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel.Name = "tableLayoutPanel1";
			tableLayoutPanel.RowCount = 3;
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			tableLayoutPanel.Size = new System.Drawing.Size(399, 162);
			tableLayoutPanel.TabIndex = 0;
			// 
			// xpathLabel
			// 
			xpathLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			xpathLabel.AutoSize = true;
			xpathLabel.Location = new System.Drawing.Point(5, 14);
			xpathLabel.Name = "xpathLabel";
			xpathLabel.Size = new System.Drawing.Size(35, 12);
			xpathLabel.TabIndex = 0;
			xpathLabel.Text = "XPath";
			// 
			// xpathTextBox
			// 
			this.xpathTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xpathTextBox.Location = new System.Drawing.Point(51, 5);
			this.xpathTextBox.Multiline = true;
			this.xpathTextBox.Name = "xpathTextBox";
			this.xpathTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.xpathTextBox.Size = new System.Drawing.Size(272, 30);
			this.xpathTextBox.TabIndex = 0;
			// 
			// evaluateButton
			// 
			evaluateButton.AutoSize = true;
			evaluateButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			evaluateButton.Dock = System.Windows.Forms.DockStyle.Fill;
			evaluateButton.Location = new System.Drawing.Point(333, 7);
			evaluateButton.Margin = new System.Windows.Forms.Padding(5);
			evaluateButton.Name = "evaluateButton";
			evaluateButton.Size = new System.Drawing.Size(59, 26);
			evaluateButton.TabIndex = 0;
			evaluateButton.Text = "Evaluate";
			evaluateButton.UseVisualStyleBackColor = true;
			evaluateButton.Click += new System.EventHandler(this.evaluateButton_Click);
			// 
			// resultLabel
			// 
			resultLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			resultLabel.AutoSize = true;
			resultLabel.Location = new System.Drawing.Point(5, 57);
			resultLabel.Name = "resultLabel";
			resultLabel.Size = new System.Drawing.Size(38, 12);
			resultLabel.TabIndex = 0;
			resultLabel.Text = "Result";
			// 
			// evaluateResultOverviewListView
			// 
			this.evaluateResultOverviewListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5});
			tableLayoutPanel.SetColumnSpan(this.evaluateResultOverviewListView, 2);
			this.evaluateResultOverviewListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.evaluateResultOverviewListView.FullRowSelect = true;
			this.evaluateResultOverviewListView.HideSelection = false;
			this.evaluateResultOverviewListView.Location = new System.Drawing.Point(51, 43);
			this.evaluateResultOverviewListView.Name = "evaluateResultOverviewListView";
			this.evaluateResultOverviewListView.Size = new System.Drawing.Size(343, 40);
			this.evaluateResultOverviewListView.TabIndex = 0;
			this.evaluateResultOverviewListView.UseCompatibleStateImageBehavior = false;
			this.evaluateResultOverviewListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Type";
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Value";
			// 
			// evaluateResultDetailListView
			// 
			this.evaluateResultDetailListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			tableLayoutPanel.SetColumnSpan(this.evaluateResultDetailListView, 2);
			this.evaluateResultDetailListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.evaluateResultDetailListView.FullRowSelect = true;
			this.evaluateResultDetailListView.GridLines = true;
			this.evaluateResultDetailListView.HideSelection = false;
			this.evaluateResultDetailListView.Location = new System.Drawing.Point(51, 91);
			this.evaluateResultDetailListView.MultiSelect = false;
			this.evaluateResultDetailListView.Name = "evaluateResultDetailListView";
			this.evaluateResultDetailListView.Size = new System.Drawing.Size(343, 66);
			this.evaluateResultDetailListView.TabIndex = 0;
			this.evaluateResultDetailListView.UseCompatibleStateImageBehavior = false;
			this.evaluateResultDetailListView.View = System.Windows.Forms.View.Details;
			this.evaluateResultDetailListView.SelectedIndexChanged += new System.EventHandler(this.evaluateResultDetailListView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Type";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Value";
			// 
			// toolStripContainer
			// 
			// 
			// toolStripContainer.ContentPanel
			// 
			toolStripContainer.ContentPanel.Controls.Add(this.topSplitContainer);
			toolStripContainer.ContentPanel.Size = new System.Drawing.Size(592, 349);
			toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			toolStripContainer.Location = new System.Drawing.Point(0, 0);
			toolStripContainer.Name = "toolStripContainer";
			toolStripContainer.Size = new System.Drawing.Size(592, 373);
			toolStripContainer.TabIndex = 0;
			toolStripContainer.Text = "toolStripContainer1";
			// 
			// toolStripContainer.TopToolStripPanel
			// 
			toolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
			// 
			// topSplitContainer
			// 
			this.topSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.topSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.topSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.topSplitContainer.Name = "topSplitContainer";
			// 
			// topSplitContainer.Panel1
			// 
			this.topSplitContainer.Panel1.Controls.Add(this.elementTreeView);
			// 
			// topSplitContainer.Panel2
			// 
			this.topSplitContainer.Panel2.Controls.Add(this.elementsSplitContainer);
			this.topSplitContainer.Size = new System.Drawing.Size(592, 349);
			this.topSplitContainer.SplitterDistance = 187;
			this.topSplitContainer.TabIndex = 0;
			this.topSplitContainer.TabStop = false;
			// 
			// elementsSplitContainer
			// 
			this.elementsSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.elementsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementsSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.elementsSplitContainer.Name = "elementsSplitContainer";
			this.elementsSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// elementsSplitContainer.Panel1
			// 
			this.elementsSplitContainer.Panel1.Controls.Add(this.attributesListView);
			this.elementsSplitContainer.Panel1.Controls.Add(this.innerTextTextBox);
			// 
			// elementsSplitContainer.Panel2
			// 
			this.elementsSplitContainer.Panel2.Controls.Add(tableLayoutPanel);
			this.elementsSplitContainer.Size = new System.Drawing.Size(401, 349);
			this.elementsSplitContainer.SplitterDistance = 181;
			this.elementsSplitContainer.TabIndex = 0;
			this.elementsSplitContainer.TabStop = false;
			// 
			// elementTreeView
			// 
			this.elementTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementTreeView.HideSelection = false;
			this.elementTreeView.Location = new System.Drawing.Point(0, 0);
			this.elementTreeView.Name = "elementTreeView";
			this.elementTreeView.Size = new System.Drawing.Size(185, 347);
			this.elementTreeView.TabIndex = 0;
			this.elementTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.elementTreeView_AfterSelect);
			// 
			// attributesListView
			// 
			this.attributesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            attributeNameColumnHeader,
            attributeValueColumnHeader});
			this.attributesListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attributesListView.FullRowSelect = true;
			listViewGroup1.Header = "Attributes";
			listViewGroup1.Name = "attributes";
			this.attributesListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1});
			this.attributesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.attributesListView.HideSelection = false;
			this.attributesListView.Location = new System.Drawing.Point(0, 30);
			this.attributesListView.Name = "attributesListView";
			this.attributesListView.Size = new System.Drawing.Size(399, 149);
			this.attributesListView.TabIndex = 1;
			this.attributesListView.UseCompatibleStateImageBehavior = false;
			this.attributesListView.View = System.Windows.Forms.View.Details;
			// 
			// innerTextTextBox
			// 
			this.innerTextTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.innerTextTextBox.Location = new System.Drawing.Point(0, 0);
			this.innerTextTextBox.Multiline = true;
			this.innerTextTextBox.Name = "innerTextTextBox";
			this.innerTextTextBox.ReadOnly = true;
			this.innerTextTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.innerTextTextBox.Size = new System.Drawing.Size(399, 30);
			this.innerTextTextBox.TabIndex = 0;
			// 
			// menuStrip
			// 
			this.menuStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "MenuStrip";
			this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.menuStrip.Size = new System.Drawing.Size(592, 24);
			this.menuStrip.TabIndex = 0;
			// 
			// fileToolStripMenuItem
			// 
			fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            saveAsToolStripMenuItem});
			fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			fileToolStripMenuItem.Size = new System.Drawing.Size(36, 20);
			fileToolStripMenuItem.Text = "File";
			// 
			// saveAsToolStripMenuItem
			// 
			saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			saveAsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			saveAsToolStripMenuItem.Text = "Save as...";
			saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
			// 
			// xmlElementTreeNodeContextMenuStrip
			// 
			this.xmlElementTreeNodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setAsCurrentNodeToolStripMenuItem});
			this.xmlElementTreeNodeContextMenuStrip.Name = "xmlElementTreeNodeContextMenuStrip";
			this.xmlElementTreeNodeContextMenuStrip.Size = new System.Drawing.Size(176, 26);
			// 
			// setAsCurrentNodeToolStripMenuItem
			// 
			this.setAsCurrentNodeToolStripMenuItem.Name = "setAsCurrentNodeToolStripMenuItem";
			this.setAsCurrentNodeToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.setAsCurrentNodeToolStripMenuItem.Text = "Set as Current Node";
			this.setAsCurrentNodeToolStripMenuItem.Click += new System.EventHandler(this.setAsCurrentNodeToolStripMenuItem_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "xml";
			this.saveFileDialog.Filter = "XML File|*.xml";
			this.saveFileDialog.Title = "Save XML Document File";
			// 
			// XPathTestForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(592, 373);
			this.Controls.Add(toolStripContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip;
			this.Name = "XPathTestForm";
			this.Text = "Form1";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.XPathTestForm_KeyDown);
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			toolStripContainer.ContentPanel.ResumeLayout(false);
			toolStripContainer.TopToolStripPanel.ResumeLayout(false);
			toolStripContainer.TopToolStripPanel.PerformLayout();
			toolStripContainer.ResumeLayout(false);
			toolStripContainer.PerformLayout();
			this.topSplitContainer.Panel1.ResumeLayout(false);
			this.topSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).EndInit();
			this.topSplitContainer.ResumeLayout(false);
			this.elementsSplitContainer.Panel1.ResumeLayout(false);
			this.elementsSplitContainer.Panel1.PerformLayout();
			this.elementsSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.elementsSplitContainer)).EndInit();
			this.elementsSplitContainer.ResumeLayout(false);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.xmlElementTreeNodeContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private TextBox xpathTextBox;
		private ListView evaluateResultDetailListView;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private SplitContainer topSplitContainer;
		private SplitContainer elementsSplitContainer;
		private TreeView elementTreeView;
		private ListView attributesListView;
		private ContextMenuStrip xmlElementTreeNodeContextMenuStrip;
		private ToolStripMenuItem setAsCurrentNodeToolStripMenuItem;
		private TextBox innerTextTextBox;
		private ListView evaluateResultOverviewListView;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private SaveFileDialog saveFileDialog;
		private MenuStrip menuStrip;
	}
}
