namespace XMAT
{
    partial class BatchProcessLogViewer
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

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchProcessLogViewer));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeViewLog = new LogTreeView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonExportLog = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDeleteLogs = new System.Windows.Forms.ToolStripButton();
            this.splitContainerLog = new System.Windows.Forms.SplitContainer();
            this.dataGridViewLogs = new System.Windows.Forms.DataGridView();
            this.toolStripDataFile = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDataFile = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonCollectivelyExportListupData = new System.Windows.Forms.ToolStripButton();
            this.splitContainerDetail = new System.Windows.Forms.SplitContainer();
            this.dataGridViewDetailLog = new DataGridViewVirtualMode();
            this.toolStripDetail = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelRecord = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonOpenListupReport = new System.Windows.Forms.ToolStripButton();
            this.dataGridViewInputValue = new System.Windows.Forms.DataGridView();
            this.toolStripInputValue = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelCmdParams = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripCommandParametersVertical = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonCommandParameters = new System.Windows.Forms.ToolStripButton();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCollectivelyExportListupData = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdParamsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemToolTip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemOpenListupReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bpHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelElapsed = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDropDownButtonAbort = new System.Windows.Forms.ToolStripDropDownButton();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.bindingSourceLog = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceDetailLog = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceInputValueLog = new System.Windows.Forms.BindingSource(this.components);
            this.backgroundWorkerReadDetailLog = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerReadLogs = new System.ComponentModel.BackgroundWorker();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLog)).BeginInit();
            this.splitContainerLog.Panel1.SuspendLayout();
            this.splitContainerLog.Panel2.SuspendLayout();
            this.splitContainerLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogs)).BeginInit();
            this.toolStripDataFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerDetail)).BeginInit();
            this.splitContainerDetail.Panel1.SuspendLayout();
            this.splitContainerDetail.Panel2.SuspendLayout();
            this.splitContainerDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDetailLog)).BeginInit();
            this.toolStripDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputValue)).BeginInit();
            this.toolStripInputValue.SuspendLayout();
            this.toolStripCommandParametersVertical.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDetailLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceInputValueLog)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeViewLog);
            this.splitContainer.Panel1.Controls.Add(this.toolStrip);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.splitContainerLog);
            // 
            // treeViewLog
            // 
            this.treeViewLog.BackColor = System.Drawing.SystemColors.Window;
            this.treeViewLog.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.treeViewLog, "treeViewLog");
            this.treeViewLog.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewLog.ImageList = this.imageListTree;
            this.treeViewLog.Name = "treeViewLog";
            this.treeViewLog.ShowPlusMinus = false;
            this.treeViewLog.ShowRootLines = false;
            this.treeViewLog.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLog_AfterCollapse);
            this.treeViewLog.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLog_AfterExpand);
            this.treeViewLog.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLog_AfterSelect);
            this.treeViewLog.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewLog_NodeMouseClick);
            this.treeViewLog.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewLog_NodeMouseDoubleClick);
            this.treeViewLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewLog_KeyDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "Close");
            this.imageListTree.Images.SetKeyName(1, "Open");
            this.imageListTree.Images.SetKeyName(2, "Log");
            this.imageListTree.Images.SetKeyName(3, "LogError");
            this.imageListTree.Images.SetKeyName(4, "LogWarning");
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonExportLog,
            this.toolStripButtonDeleteLogs});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonExportLog
            // 
            resources.ApplyResources(this.toolStripButtonExportLog, "toolStripButtonExportLog");
            this.toolStripButtonExportLog.Name = "toolStripButtonExportLog";
            this.toolStripButtonExportLog.Click += new System.EventHandler(this.toolStripButtonExportLog_Click);
            // 
            // toolStripButtonDeleteLogs
            // 
            resources.ApplyResources(this.toolStripButtonDeleteLogs, "toolStripButtonDeleteLogs");
            this.toolStripButtonDeleteLogs.Name = "toolStripButtonDeleteLogs";
            this.toolStripButtonDeleteLogs.Click += new System.EventHandler(this.toolStripButtonDeleteLogs_Click);
            // 
            // splitContainerLog
            // 
            this.splitContainerLog.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainerLog, "splitContainerLog");
            this.splitContainerLog.Name = "splitContainerLog";
            // 
            // splitContainerLog.Panel1
            // 
            this.splitContainerLog.Panel1.Controls.Add(this.dataGridViewLogs);
            this.splitContainerLog.Panel1.Controls.Add(this.toolStripDataFile);
            // 
            // splitContainerLog.Panel2
            // 
            this.splitContainerLog.Panel2.Controls.Add(this.splitContainerDetail);
            this.splitContainerLog.Panel2.Controls.Add(this.toolStripCommandParametersVertical);
            // 
            // dataGridViewLogs
            // 
            this.dataGridViewLogs.AllowUserToAddRows = false;
            this.dataGridViewLogs.AllowUserToDeleteRows = false;
            this.dataGridViewLogs.AllowUserToResizeRows = false;
            this.dataGridViewLogs.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridViewLogs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(this.dataGridViewLogs, "dataGridViewLogs");
            this.dataGridViewLogs.MultiSelect = false;
            this.dataGridViewLogs.Name = "dataGridViewLogs";
            this.dataGridViewLogs.ReadOnly = true;
            this.dataGridViewLogs.RowHeadersVisible = false;
            this.dataGridViewLogs.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewLogs.RowTemplate.Height = 21;
            this.dataGridViewLogs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLogs.ShowCellErrors = false;
            this.dataGridViewLogs.ShowEditingIcon = false;
            this.dataGridViewLogs.ShowRowErrors = false;
            this.dataGridViewLogs.StandardTab = true;
            this.dataGridViewLogs.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewLogs_CellDoubleClick);
            this.dataGridViewLogs.ColumnDividerDoubleClick += new System.Windows.Forms.DataGridViewColumnDividerDoubleClickEventHandler(this.dataGridViewLogs_ColumnDividerDoubleClick);
            this.dataGridViewLogs.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewLogs_RowsAdded);
            this.dataGridViewLogs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewLogs_KeyDown);
            // 
            // toolStripDataFile
            // 
            resources.ApplyResources(this.toolStripDataFile, "toolStripDataFile");
            this.toolStripDataFile.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDataFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDataFile,
            this.toolStripButtonCollectivelyExportListupData});
            this.toolStripDataFile.Name = "toolStripDataFile";
            this.toolStripDataFile.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripLabelDataFile
            // 
            resources.ApplyResources(this.toolStripLabelDataFile, "toolStripLabelDataFile");
            this.toolStripLabelDataFile.Name = "toolStripLabelDataFile";
            this.toolStripLabelDataFile.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            // 
            // toolStripButtonCollectivelyExportListupData
            // 
            this.toolStripButtonCollectivelyExportListupData.Image = global::XMAT.Properties.Resources.SaveAll;
            this.toolStripButtonCollectivelyExportListupData.Name = "toolStripButtonCollectivelyExportListupData";
            this.toolStripButtonCollectivelyExportListupData.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.toolStripButtonCollectivelyExportListupData, "toolStripButtonCollectivelyExportListupData");
            this.toolStripButtonCollectivelyExportListupData.Click += new System.EventHandler(this.toolStripButtonCollectivelyExportListupData_Click);
            // 
            // splitContainerDetail
            // 
            this.splitContainerDetail.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainerDetail, "splitContainerDetail");
            this.splitContainerDetail.Name = "splitContainerDetail";
            // 
            // splitContainerDetail.Panel1
            // 
            this.splitContainerDetail.Panel1.Controls.Add(this.dataGridViewDetailLog);
            this.splitContainerDetail.Panel1.Controls.Add(this.toolStripDetail);
            // 
            // splitContainerDetail.Panel2
            // 
            this.splitContainerDetail.Panel2.Controls.Add(this.dataGridViewInputValue);
            this.splitContainerDetail.Panel2.Controls.Add(this.toolStripInputValue);
            // 
            // dataGridViewDetailLog
            // 
            this.dataGridViewDetailLog.AllowUserToAddRows = false;
            this.dataGridViewDetailLog.AllowUserToDeleteRows = false;
            this.dataGridViewDetailLog.AllowUserToResizeRows = false;
            this.dataGridViewDetailLog.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridViewDetailLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(this.dataGridViewDetailLog, "dataGridViewDetailLog");
            this.dataGridViewDetailLog.MultiSelect = false;
            this.dataGridViewDetailLog.Name = "dataGridViewDetailLog";
            this.dataGridViewDetailLog.ReadOnly = true;
            this.dataGridViewDetailLog.RowHeadersVisible = false;
            this.dataGridViewDetailLog.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewDetailLog.RowTemplate.Height = 21;
            this.dataGridViewDetailLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDetailLog.ShowCellErrors = false;
            this.dataGridViewDetailLog.ShowEditingIcon = false;
            this.dataGridViewDetailLog.ShowRowErrors = false;
            this.dataGridViewDetailLog.StandardTab = true;
            this.dataGridViewDetailLog.VirtualMode = true;
            this.dataGridViewDetailLog.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewDetailLog_CellDoubleClick);
            this.dataGridViewDetailLog.SelectionChanged += new System.EventHandler(this.dataGridViewDetailLog_SelectionChanged);
            this.dataGridViewDetailLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewDetailLog_KeyDown);
            // 
            // toolStripDetail
            // 
            resources.ApplyResources(this.toolStripDetail, "toolStripDetail");
            this.toolStripDetail.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDetail.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelRecord,
            this.toolStripButtonOpenListupReport});
            this.toolStripDetail.Name = "toolStripDetail";
            this.toolStripDetail.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripLabelRecord
            // 
            this.toolStripLabelRecord.Name = "toolStripLabelRecord";
            this.toolStripLabelRecord.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            resources.ApplyResources(this.toolStripLabelRecord, "toolStripLabelRecord");
            // 
            // toolStripButtonOpenListupReport
            // 
            resources.ApplyResources(this.toolStripButtonOpenListupReport, "toolStripButtonOpenListupReport");
            this.toolStripButtonOpenListupReport.Name = "toolStripButtonOpenListupReport";
            this.toolStripButtonOpenListupReport.Click += new System.EventHandler(this.toolStripButtonOpenListupReport_Click);
            // 
            // dataGridViewInputValue
            // 
            this.dataGridViewInputValue.AllowUserToAddRows = false;
            this.dataGridViewInputValue.AllowUserToDeleteRows = false;
            this.dataGridViewInputValue.AllowUserToResizeRows = false;
            this.dataGridViewInputValue.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridViewInputValue.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(this.dataGridViewInputValue, "dataGridViewInputValue");
            this.dataGridViewInputValue.MultiSelect = false;
            this.dataGridViewInputValue.Name = "dataGridViewInputValue";
            this.dataGridViewInputValue.ReadOnly = true;
            this.dataGridViewInputValue.RowHeadersVisible = false;
            this.dataGridViewInputValue.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewInputValue.RowTemplate.Height = 21;
            this.dataGridViewInputValue.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewInputValue.ShowCellErrors = false;
            this.dataGridViewInputValue.ShowEditingIcon = false;
            this.dataGridViewInputValue.ShowRowErrors = false;
            this.dataGridViewInputValue.StandardTab = true;
            // 
            // toolStripInputValue
            // 
            resources.ApplyResources(this.toolStripInputValue, "toolStripInputValue");
            this.toolStripInputValue.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripInputValue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelCmdParams,
            this.toolStripButton});
            this.toolStripInputValue.Name = "toolStripInputValue";
            this.toolStripInputValue.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripLabelCmdParams
            // 
            this.toolStripLabelCmdParams.Name = "toolStripLabelCmdParams";
            this.toolStripLabelCmdParams.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            resources.ApplyResources(this.toolStripLabelCmdParams, "toolStripLabelCmdParams");
            // 
            // toolStripButton
            // 
            this.toolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButton.Checked = true;
            this.toolStripButton.CheckOnClick = true;
            this.toolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton, "toolStripButton");
            this.toolStripButton.Name = "toolStripButton";
            this.toolStripButton.CheckedChanged += new System.EventHandler(this.toolStripButton_CheckedChanged);
            // 
            // toolStripCommandParametersVertical
            // 
            resources.ApplyResources(this.toolStripCommandParametersVertical, "toolStripCommandParametersVertical");
            this.toolStripCommandParametersVertical.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripCommandParametersVertical.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonCommandParameters});
            this.toolStripCommandParametersVertical.Name = "toolStripCommandParametersVertical";
            this.toolStripCommandParametersVertical.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripCommandParametersVertical.TabStop = true;
            this.toolStripCommandParametersVertical.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical270;
            this.toolStripCommandParametersVertical.Enter += new System.EventHandler(this.toolStripCommandParametersVertical_Enter);
            this.toolStripCommandParametersVertical.Leave += new System.EventHandler(this.toolStripCommandParametersVertical_Leave);
            // 
            // toolStripButtonCommandParameters
            // 
            this.toolStripButtonCommandParameters.Checked = true;
            this.toolStripButtonCommandParameters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonCommandParameters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonCommandParameters, "toolStripButtonCommandParameters");
            this.toolStripButtonCommandParameters.Name = "toolStripButtonCommandParameters";
            this.toolStripButtonCommandParameters.MouseHover += new System.EventHandler(this.toolStripButtonInputValue_MouseHover);
            // 
            // menuStrip
            // 
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportLogToolStripMenuItem,
            this.deleteLogsToolStripMenuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItemCollectivelyExportListupData,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // exportLogToolStripMenuItem
            // 
            resources.ApplyResources(this.exportLogToolStripMenuItem, "exportLogToolStripMenuItem");
            this.exportLogToolStripMenuItem.Name = "exportLogToolStripMenuItem";
            this.exportLogToolStripMenuItem.Click += new System.EventHandler(this.ExportLogToolStripMenuItem_Click);
            // 
            // deleteLogsToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteLogsToolStripMenuItem, "deleteLogsToolStripMenuItem");
            this.deleteLogsToolStripMenuItem.Name = "deleteLogsToolStripMenuItem";
            this.deleteLogsToolStripMenuItem.Click += new System.EventHandler(this.deleteLogsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemCollectivelyExportListupData
            // 
            this.toolStripMenuItemCollectivelyExportListupData.Image = global::XMAT.Properties.Resources.SaveAll;
            this.toolStripMenuItemCollectivelyExportListupData.Name = "toolStripMenuItemCollectivelyExportListupData";
            resources.ApplyResources(this.toolStripMenuItemCollectivelyExportListupData, "toolStripMenuItemCollectivelyExportListupData");
            this.toolStripMenuItemCollectivelyExportListupData.Click += new System.EventHandler(this.toolStripButtonCollectivelyExportListupData_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdParamsToolStripMenuItem,
            this.toolStripMenuItemToolTip,
            this.toolStripSeparator2,
            this.toolStripMenuItemOpenListupReport,
            this.toolStripSeparator3,
            this.refreshToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // cmdParamsToolStripMenuItem
            // 
            this.cmdParamsToolStripMenuItem.Checked = true;
            this.cmdParamsToolStripMenuItem.CheckOnClick = true;
            this.cmdParamsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmdParamsToolStripMenuItem.Name = "cmdParamsToolStripMenuItem";
            resources.ApplyResources(this.cmdParamsToolStripMenuItem, "cmdParamsToolStripMenuItem");
            this.cmdParamsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.inputValueToolStripMenuItem_CheckedChanged);
            // 
            // toolStripMenuItemToolTip
            // 
            this.toolStripMenuItemToolTip.Checked = true;
            this.toolStripMenuItemToolTip.CheckOnClick = true;
            this.toolStripMenuItemToolTip.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.toolStripMenuItemToolTip, "toolStripMenuItemToolTip");
            this.toolStripMenuItemToolTip.Name = "toolStripMenuItemToolTip";
            this.toolStripMenuItemToolTip.CheckedChanged += new System.EventHandler(this.toolStripMenuItemToolTip_CheckedChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItemOpenListupReport
            // 
            this.toolStripMenuItemOpenListupReport.Name = "toolStripMenuItemOpenListupReport";
            resources.ApplyResources(this.toolStripMenuItemOpenListupReport, "toolStripMenuItemOpenListupReport");
            this.toolStripMenuItemOpenListupReport.Click += new System.EventHandler(this.toolStripButtonOpenListupReport_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Image = global::XMAT.Properties.Resources.RefreshArrow_Blue;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bpHelpToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // bpHelpToolStripMenuItem
            // 
            this.bpHelpToolStripMenuItem.Image = global::XMAT.Properties.Resources.Help;
            this.bpHelpToolStripMenuItem.Name = "bpHelpToolStripMenuItem";
            resources.ApplyResources(this.bpHelpToolStripMenuItem, "bpHelpToolStripMenuItem");
            this.bpHelpToolStripMenuItem.Click += new System.EventHandler(this.bpHelpToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripStatusLabelProgress,
            this.toolStripStatusLabelElapsed,
            this.toolStripDropDownButtonAbort});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            // 
            // toolStripStatusLabelProgress
            // 
            this.toolStripStatusLabelProgress.Name = "toolStripStatusLabelProgress";
            resources.ApplyResources(this.toolStripStatusLabelProgress, "toolStripStatusLabelProgress");
            // 
            // toolStripStatusLabelElapsed
            // 
            this.toolStripStatusLabelElapsed.Name = "toolStripStatusLabelElapsed";
            resources.ApplyResources(this.toolStripStatusLabelElapsed, "toolStripStatusLabelElapsed");
            this.toolStripStatusLabelElapsed.Spring = true;
            // 
            // toolStripDropDownButtonAbort
            // 
            this.toolStripDropDownButtonAbort.Image = global::XMAT.Properties.Resources.Abort;
            this.toolStripDropDownButtonAbort.Name = "toolStripDropDownButtonAbort";
            this.toolStripDropDownButtonAbort.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripDropDownButtonAbort.ShowDropDownArrow = false;
            resources.ApplyResources(this.toolStripDropDownButtonAbort, "toolStripDropDownButtonAbort");
            this.toolStripDropDownButtonAbort.Click += new System.EventHandler(this.toolStripDropDownButtonAbort_Click);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // backgroundWorkerReadDetailLog
            // 
            this.backgroundWorkerReadDetailLog.WorkerReportsProgress = true;
            this.backgroundWorkerReadDetailLog.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerReadDetailLog_DoWork);
            this.backgroundWorkerReadDetailLog.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerReadDetailLog_RunWorkerCompleted);
            // 
            // backgroundWorkerReadLogs
            // 
            this.backgroundWorkerReadLogs.WorkerReportsProgress = true;
            this.backgroundWorkerReadLogs.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerReadLogs_DoWork);
            this.backgroundWorkerReadLogs.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerReadLogs_ProgressChanged);
            this.backgroundWorkerReadLogs.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerReadLogs_RunWorkerCompleted);
            // 
            // BatchProcessLogViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "BatchProcessLogViewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchProcessLogViewer_FormClosing);
            this.Load += new System.EventHandler(this.BatchProcessLogViewer_Load);
            this.Shown += new System.EventHandler(this.BatchProcessLogViewer_Shown);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainerLog.Panel1.ResumeLayout(false);
            this.splitContainerLog.Panel1.PerformLayout();
            this.splitContainerLog.Panel2.ResumeLayout(false);
            this.splitContainerLog.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerLog)).EndInit();
            this.splitContainerLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogs)).EndInit();
            this.toolStripDataFile.ResumeLayout(false);
            this.toolStripDataFile.PerformLayout();
            this.splitContainerDetail.Panel1.ResumeLayout(false);
            this.splitContainerDetail.Panel1.PerformLayout();
            this.splitContainerDetail.Panel2.ResumeLayout(false);
            this.splitContainerDetail.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerDetail)).EndInit();
            this.splitContainerDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDetailLog)).EndInit();
            this.toolStripDetail.ResumeLayout(false);
            this.toolStripDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputValue)).EndInit();
            this.toolStripInputValue.ResumeLayout(false);
            this.toolStripInputValue.PerformLayout();
            this.toolStripCommandParametersVertical.ResumeLayout(false);
            this.toolStripCommandParametersVertical.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDetailLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceInputValueLog)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.SplitContainer splitContainerLog;
        private System.Windows.Forms.ToolStrip toolStrip;
        private LogTreeView treeViewLog;
        private System.Windows.Forms.ToolStripButton toolStripButtonExportLog;
        private System.Windows.Forms.ToolStripButton toolStripButtonDeleteLogs;
        private System.Windows.Forms.ImageList imageListTree;
        private System.Windows.Forms.ToolStripMenuItem cmdParamsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bpHelpToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridViewLogs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.BindingSource bindingSourceLog;
        private System.Windows.Forms.BindingSource bindingSourceDetailLog;
        private System.Windows.Forms.BindingSource bindingSourceInputValueLog;
        private System.ComponentModel.BackgroundWorker backgroundWorkerReadDetailLog;
        private System.ComponentModel.BackgroundWorker backgroundWorkerReadLogs;
        private System.Windows.Forms.SplitContainer splitContainerDetail;
        private System.Windows.Forms.ToolStrip toolStripDetail;
        private System.Windows.Forms.ToolStripLabel toolStripLabelRecord;
        private System.Windows.Forms.DataGridView dataGridViewInputValue;
        private System.Windows.Forms.ToolStrip toolStripCommandParametersVertical;
        private System.Windows.Forms.ToolStripButton toolStripButtonCommandParameters;
        private System.Windows.Forms.ToolStripMenuItem deleteLogsToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStripInputValue;
        private System.Windows.Forms.ToolStripLabel toolStripLabelCmdParams;
        private System.Windows.Forms.ToolStripButton toolStripButton;
        private DataGridViewVirtualMode dataGridViewDetailLog;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpenListupReport;
        private System.Windows.Forms.ToolStrip toolStripDataFile;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDataFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonCollectivelyExportListupData;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonAbort;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelElapsed;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProgress;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCollectivelyExportListupData;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpenListupReport;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemToolTip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    }
}
