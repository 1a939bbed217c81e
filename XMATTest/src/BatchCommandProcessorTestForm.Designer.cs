namespace XMAT_Test
{
    partial class BatchCommandProcessorTestForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            System.Windows.Forms.ToolStripMenuItem viewValuesXmlMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewValuesXmlTestMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewUiXmlMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewUiXmlTestMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewResourceXMLMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewResourceXMLTestMenuItem;
            System.Windows.Forms.ToolStripMenuItem viewMenuItem;
            System.Windows.Forms.FlowLayoutPanel bottomFlowLayoutPanel;
            System.Windows.Forms.ToolStripMenuItem copyValuesToolStripMenuItem;
            System.Windows.Forms.ToolStripMenuItem pasteValuesToolStripMenuItem;
            System.Windows.Forms.ToolStripMenuItem clearValuesToolStripMenuItem;
            System.Windows.Forms.MenuStrip menuStrip;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.validateOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this.validateAndApplyRadioButton = new System.Windows.Forms.RadioButton();
            this.getButton = new System.Windows.Forms.Button();
            this.delButton = new System.Windows.Forms.Button();
            this.setButton = new System.Windows.Forms.Button();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recordRowDataGridView = new System.Windows.Forms.DataGridView();
            this.ColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnToolTip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            viewValuesXmlMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewValuesXmlTestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewUiXmlMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewUiXmlTestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewResourceXMLMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewResourceXMLTestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            bottomFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            copyValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            pasteValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            clearValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            menuStrip = new System.Windows.Forms.MenuStrip();
            bottomFlowLayoutPanel.SuspendLayout();
            menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordRowDataGridView)).BeginInit();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewValuesXmlMenuItem
            // 
            viewValuesXmlMenuItem.Name = "toolStripMenuItem1";
            viewValuesXmlMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F11;
            viewValuesXmlMenuItem.Size = new System.Drawing.Size(245, 22);
            viewValuesXmlMenuItem.Text = "Values XML";
            viewValuesXmlMenuItem.Click += new System.EventHandler(this.viewValuesXmlMenuItem_Click);
            // 
            // viewValuesXmlTestMenuItem
            // 
            viewValuesXmlTestMenuItem.Name = "viewValuesXmlTestMenuItem";
            viewValuesXmlTestMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F11)));
            viewValuesXmlTestMenuItem.Size = new System.Drawing.Size(245, 22);
            viewValuesXmlTestMenuItem.Text = "Values XML(Test)";
            viewValuesXmlTestMenuItem.Click += new System.EventHandler(this.viewValuesXmlTestMenuItem_Click);
            // 
            // viewUiXmlMenuItem
            // 
            viewUiXmlMenuItem.Name = "viewUiXmlMenuItem";
            viewUiXmlMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F12;
            viewUiXmlMenuItem.Size = new System.Drawing.Size(245, 22);
            viewUiXmlMenuItem.Text = "UI XML";
            viewUiXmlMenuItem.Click += new System.EventHandler(this.viewUiXMLMenuItem_Click);
            // 
            // viewUiXmlTestMenuItem
            // 
            viewUiXmlTestMenuItem.Name = "viewUiXmlTestMenuItem";
            viewUiXmlTestMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F12)));
            viewUiXmlTestMenuItem.Size = new System.Drawing.Size(245, 22);
            viewUiXmlTestMenuItem.Text = "UI XML(Test)";
            viewUiXmlTestMenuItem.Click += new System.EventHandler(this.viewUiXMLTestMenuItem_Click);
            // 
            // viewResourceXMLMenuItem
            // 
            viewResourceXMLMenuItem.Name = "viewResourceXMLMenuItem";
            viewResourceXMLMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F12)));
            viewResourceXMLMenuItem.Size = new System.Drawing.Size(245, 22);
            viewResourceXMLMenuItem.Text = "Resource XML";
            viewResourceXMLMenuItem.Click += new System.EventHandler(this.viewResourceXMLMenuItem_Click);
            // 
            // viewResourceXMLTestMenuItem
            // 
            viewResourceXMLTestMenuItem.Name = "viewResourceXMLTestMenuItem";
            viewResourceXMLTestMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)
                        | System.Windows.Forms.Keys.F12)));
            viewResourceXMLTestMenuItem.Size = new System.Drawing.Size(245, 22);
            viewResourceXMLTestMenuItem.Text = "Resource XML(Test)";
            viewResourceXMLTestMenuItem.Click += new System.EventHandler(this.viewResourceXMLTestMenuItem_Click);
            // 
            // viewMenuItem
            // 
            viewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            viewValuesXmlMenuItem,
            viewValuesXmlTestMenuItem,
            viewUiXmlMenuItem,
            viewUiXmlTestMenuItem,
            viewResourceXMLMenuItem,
            viewResourceXMLTestMenuItem});
            viewMenuItem.Name = "viewMenuItem";
            viewMenuItem.Size = new System.Drawing.Size(49, 20);
            viewMenuItem.Text = "Debug";
            // 
            // bottomFlowLayoutPanel
            // 
            bottomFlowLayoutPanel.AutoSize = true;
            bottomFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            bottomFlowLayoutPanel.Controls.Add(this.validateOnlyRadioButton);
            bottomFlowLayoutPanel.Controls.Add(this.validateAndApplyRadioButton);
            bottomFlowLayoutPanel.Controls.Add(this.getButton);
            bottomFlowLayoutPanel.Controls.Add(this.delButton);
            bottomFlowLayoutPanel.Controls.Add(this.setButton);
            bottomFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            bottomFlowLayoutPanel.Location = new System.Drawing.Point(0, 249);
            bottomFlowLayoutPanel.Name = "bottomFlowLayoutPanel";
            bottomFlowLayoutPanel.Size = new System.Drawing.Size(342, 28);
            bottomFlowLayoutPanel.TabIndex = 0;
            // 
            // validateOnlyRadioButton
            // 
            this.validateOnlyRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.validateOnlyRadioButton.AutoSize = true;
            this.validateOnlyRadioButton.Checked = true;
            this.validateOnlyRadioButton.Location = new System.Drawing.Point(3, 6);
            this.validateOnlyRadioButton.Name = "validateOnlyRadioButton";
            this.validateOnlyRadioButton.Size = new System.Drawing.Size(88, 16);
            this.validateOnlyRadioButton.TabIndex = 0;
            this.validateOnlyRadioButton.TabStop = true;
            this.validateOnlyRadioButton.Text = "&ValidateOnly";
            this.validateOnlyRadioButton.UseVisualStyleBackColor = true;
            // 
            // validateAndApplyRadioButton
            // 
            this.validateAndApplyRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.validateAndApplyRadioButton.AutoSize = true;
            this.validateAndApplyRadioButton.Location = new System.Drawing.Point(97, 6);
            this.validateAndApplyRadioButton.Name = "validateAndApplyRadioButton";
            this.validateAndApplyRadioButton.Size = new System.Drawing.Size(101, 16);
            this.validateAndApplyRadioButton.TabIndex = 0;
            this.validateAndApplyRadioButton.Text = "Validate&&&Apply";
            this.validateAndApplyRadioButton.UseVisualStyleBackColor = true;
            // 
            // getButton
            // 
            this.getButton.AutoSize = true;
            this.getButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.getButton.Location = new System.Drawing.Point(204, 3);
            this.getButton.Name = "getButton";
            this.getButton.Size = new System.Drawing.Size(33, 22);
            this.getButton.TabIndex = 0;
            this.getButton.Text = "&Get";
            this.getButton.UseVisualStyleBackColor = true;
            this.getButton.Click += new System.EventHandler(this.getButton_Click);
            // 
            // delButton
            // 
            this.delButton.AutoSize = true;
            this.delButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.delButton.Location = new System.Drawing.Point(243, 3);
            this.delButton.Name = "delButton";
            this.delButton.Size = new System.Drawing.Size(32, 22);
            this.delButton.TabIndex = 0;
            this.delButton.Text = "&Del";
            this.delButton.UseVisualStyleBackColor = true;
            this.delButton.Click += new System.EventHandler(this.delButton_Click);
            // 
            // setButton
            // 
            this.setButton.AutoSize = true;
            this.setButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.setButton.Location = new System.Drawing.Point(281, 3);
            this.setButton.Name = "setButton";
            this.setButton.Size = new System.Drawing.Size(32, 22);
            this.setButton.TabIndex = 0;
            this.setButton.Text = "&Set";
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new System.EventHandler(this.setButton_Click);
            // 
            // copyValuesToolStripMenuItem
            // 
            copyValuesToolStripMenuItem.Name = "copyValuesToolStripMenuItem";
            copyValuesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.C)));
            copyValuesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            copyValuesToolStripMenuItem.Text = "Copy Values";
            copyValuesToolStripMenuItem.Click += new System.EventHandler(this.copyValuesToolStripMenuItem_Click);
            // 
            // pasteValuesToolStripMenuItem
            // 
            pasteValuesToolStripMenuItem.Name = "pasteValuesToolStripMenuItem";
            pasteValuesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.V)));
            pasteValuesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            pasteValuesToolStripMenuItem.Text = "Paste Values";
            pasteValuesToolStripMenuItem.Click += new System.EventHandler(this.pasteValuesToolStripMenuItem_Click);
            // 
            // clearValuesToolStripMenuItem
            // 
            clearValuesToolStripMenuItem.Name = "clearValuesToolStripMenuItem";
            clearValuesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
                        | System.Windows.Forms.Keys.Delete)));
            clearValuesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            clearValuesToolStripMenuItem.Text = "Clear Values";
            clearValuesToolStripMenuItem.Click += new System.EventHandler(this.clearValuesToolStripMenuItem_Click);
            // 
            // menuStrip
            // 
            menuStrip.AllowMerge = false;
            menuStrip.Dock = System.Windows.Forms.DockStyle.None;
            menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            viewMenuItem});
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(342, 24);
            menuStrip.TabIndex = 0;
            menuStrip.Text = "menuStrip";
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            copyValuesToolStripMenuItem,
            pasteValuesToolStripMenuItem,
            clearValuesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // recordRowDataGridView
            // 
            this.recordRowDataGridView.AllowUserToAddRows = false;
            this.recordRowDataGridView.AllowUserToDeleteRows = false;
            this.recordRowDataGridView.AllowUserToResizeRows = false;
            this.recordRowDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.recordRowDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.recordRowDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.recordRowDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.recordRowDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIndex,
            this.ColumnId,
            this.ColumnType,
            this.ColumnToolTip,
            this.ColumnValue});
            this.recordRowDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recordRowDataGridView.Location = new System.Drawing.Point(0, 0);
            this.recordRowDataGridView.MultiSelect = false;
            this.recordRowDataGridView.Name = "recordRowDataGridView";
            this.recordRowDataGridView.RowHeadersVisible = false;
            this.recordRowDataGridView.RowTemplate.Height = 21;
            this.recordRowDataGridView.Size = new System.Drawing.Size(342, 249);
            this.recordRowDataGridView.StandardTab = true;
            this.recordRowDataGridView.TabIndex = 0;
            this.recordRowDataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.recordRowDataGridView_KeyDown);
            // 
            // ColumnIndex
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnIndex.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColumnIndex.Frozen = true;
            this.ColumnIndex.HeaderText = "Index";
            this.ColumnIndex.Name = "ColumnIndex";
            this.ColumnIndex.ReadOnly = true;
            this.ColumnIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnIndex.Width = 37;
            // 
            // ColumnId
            // 
            this.ColumnId.HeaderText = "Label";
            this.ColumnId.Name = "ColumnId";
            this.ColumnId.ReadOnly = true;
            this.ColumnId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnId.Width = 37;
            // 
            // ColumnType
            // 
            this.ColumnType.HeaderText = "ControlType";
            this.ColumnType.Name = "ColumnType";
            this.ColumnType.ReadOnly = true;
            this.ColumnType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnType.Width = 72;
            // 
            // ColumnToolTip
            // 
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnToolTip.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnToolTip.HeaderText = "Restriction";
            this.ColumnToolTip.Name = "ColumnToolTip";
            this.ColumnToolTip.ReadOnly = true;
            this.ColumnToolTip.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnToolTip.Width = 66;
            // 
            // ColumnValue
            // 
            this.ColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnValue.FillWeight = 200F;
            this.ColumnValue.HeaderText = "Value";
            this.ColumnValue.MinimumWidth = 100;
            this.ColumnValue.Name = "ColumnValue";
            this.ColumnValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.toolStripContainer.ContentPanel.Controls.Add(this.recordRowDataGridView);
            this.toolStripContainer.ContentPanel.Controls.Add(bottomFlowLayoutPanel);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(342, 277);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new System.Drawing.Size(342, 323);
            this.toolStripContainer.TabIndex = 1;
            this.toolStripContainer.Text = "toolStripContainer1";
            this.toolStripContainer.TopToolStripPanel.Controls.Add(menuStrip);
            // 
            // statusStrip
            // 
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 0);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(342, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // BatchCommandProcessorTestForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(342, 323);
            this.Controls.Add(this.toolStripContainer);
            this.MainMenuStrip = menuStrip;
            this.Name = "BatchCommandProcessorTestForm";
            this.Text = "BatchCommandProcessorTestForm";
            this.Shown += new System.EventHandler(this.BatchCommandProcessorTestForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BatchCommandProcessorTestForm_FormClosed);
            bottomFlowLayoutPanel.ResumeLayout(false);
            bottomFlowLayoutPanel.PerformLayout();
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordRowDataGridView)).EndInit();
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
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button setButton;
        private System.Windows.Forms.Button delButton;
        private System.Windows.Forms.DataGridView recordRowDataGridView;
        private System.Windows.Forms.RadioButton validateOnlyRadioButton;
        private System.Windows.Forms.RadioButton validateAndApplyRadioButton;
        private System.Windows.Forms.Button getButton;
        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnToolTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnValue;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
    }
}
