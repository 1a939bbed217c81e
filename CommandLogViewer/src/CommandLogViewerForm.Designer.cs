namespace CommandLogViewer
{
    partial class CommandLogViewerForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.ColumnHeader timeColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader processColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader statusColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.TabControl detailTabControl = new System.Windows.Forms.TabControl();
            System.Windows.Forms.TabPage attributesTabPage = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ListViewGroup attributesReqListViewGroup = new System.Windows.Forms.ListViewGroup("Request", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup attributesRspListViewGroup = new System.Windows.Forms.ListViewGroup("Reponse", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ColumnHeader attributeNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader attributeTypeColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader attributeSizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader attributeParsedValueColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader attributeRawValueColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage strippedBytesTabPage = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ListViewGroup strippedBytesReqListViewGroup = new System.Windows.Forms.ListViewGroup("Request", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup strippedBytesRspListViewGroup = new System.Windows.Forms.ListViewGroup("Response", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ColumnHeader strippedOffsetColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX0ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX1ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX2ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX3ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX4ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX5ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX6ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX7ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX8ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedX9ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXAColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXBColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXCColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXDColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXEColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedXFColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader strippedAsciiColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage rawBytesTabPage = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ListViewGroup rawBytesReqListViewGroup = new System.Windows.Forms.ListViewGroup("Request", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup rawBytesRspListViewGroup = new System.Windows.Forms.ListViewGroup("Response", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ColumnHeader rawOffsetColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX0ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX1ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX2ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX3ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX4ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX5ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX6ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX7ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX8ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawX9ColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXAColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXBColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXCColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXDColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXEColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawXFColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader rawAsciiColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage cdlTabPage = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ListViewGroup cdlReqListViewGroup = new System.Windows.Forms.ListViewGroup("Request", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup cdlRspListViewGroup = new System.Windows.Forms.ListViewGroup("Response", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ColumnHeader cdlRecordColumnHeader = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TableLayoutPanel detailTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.ToolStripButton clearStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripButton resizeColumnsStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripButton headToolStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripLabel searchToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandLogViewerForm));
            this.attributesListView = new System.Windows.Forms.ListView();
            this.strippedBytesListView = new System.Windows.Forms.ListView();
            this.rawBytesListView = new System.Windows.Forms.ListView();
            this.cdlListView = new System.Windows.Forms.ListView();
            this.adoptedFidLabel = new System.Windows.Forms.Label();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tailStripButton = new System.Windows.Forms.ToolStripButton();
            this.searchToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.previousToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.nextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.logFileToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.selectedItemsElapsedTimeToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.totalElapsedTimeToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.topSplitContainer = new System.Windows.Forms.SplitContainer();
            this.recordsListView = new System.Windows.Forms.ListView();
            this.MenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openWithEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exportSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyForSimatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyForSimatSeparatedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showTimeColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showCommonAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showVoidAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dumpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dumpUnseparatedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dumpSeparatedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnHeader24 = new System.Windows.Forms.ColumnHeader();
            this.openLogFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.dumpSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openCDLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            detailTabControl.SuspendLayout();
            attributesTabPage.SuspendLayout();
            strippedBytesTabPage.SuspendLayout();
            rawBytesTabPage.SuspendLayout();
            cdlTabPage.SuspendLayout();
            detailTableLayoutPanel.SuspendLayout();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).BeginInit();
            this.topSplitContainer.Panel1.SuspendLayout();
            this.topSplitContainer.Panel2.SuspendLayout();
            this.topSplitContainer.SuspendLayout();
            this.MenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // timeColumnHeader
            // 
            timeColumnHeader.Text = "Time";
            timeColumnHeader.Width = 37;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // nameColumnHeader
            // 
            nameColumnHeader.Text = "Name";
            nameColumnHeader.Width = 41;
            // 
            // processColumnHeader
            // 
            processColumnHeader.Text = "Process";
            processColumnHeader.Width = 53;
            // 
            // statusColumnHeader
            // 
            statusColumnHeader.Text = "Status";
            statusColumnHeader.Width = 151;
            // 
            // detailTabControl
            // 
            detailTabControl.Controls.Add(attributesTabPage);
            detailTabControl.Controls.Add(strippedBytesTabPage);
            detailTabControl.Controls.Add(rawBytesTabPage);
            detailTabControl.Controls.Add(cdlTabPage);
            detailTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            detailTabControl.Location = new System.Drawing.Point(3, 49);
            detailTabControl.Name = "detailTabControl";
            detailTabControl.SelectedIndex = 0;
            detailTabControl.Size = new System.Drawing.Size(430, 446);
            detailTabControl.TabIndex = 0;
            // 
            // attributesTabPage
            // 
            attributesTabPage.Controls.Add(this.attributesListView);
            attributesTabPage.Location = new System.Drawing.Point(4, 22);
            attributesTabPage.Name = "attributesTabPage";
            attributesTabPage.Size = new System.Drawing.Size(422, 420);
            attributesTabPage.TabIndex = 0;
            attributesTabPage.Text = "Attributes";
            attributesTabPage.UseVisualStyleBackColor = true;
            // 
            // attributesListView
            // 
            this.attributesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            attributeNameColumnHeader,
            attributeTypeColumnHeader,
            attributeSizeColumnHeader,
            attributeParsedValueColumnHeader,
            attributeRawValueColumnHeader});
            this.attributesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attributesListView.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.attributesListView.FullRowSelect = true;
            attributesReqListViewGroup.Header = "Request";
            attributesReqListViewGroup.Name = "attributesReqListViewGroup";
            attributesRspListViewGroup.Header = "Reponse";
            attributesRspListViewGroup.Name = "attributesRspListViewGroup";
            this.attributesListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            attributesReqListViewGroup,
            attributesRspListViewGroup});
            this.attributesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.attributesListView.HideSelection = false;
            this.attributesListView.Location = new System.Drawing.Point(0, 0);
            this.attributesListView.MultiSelect = false;
            this.attributesListView.Name = "attributesListView";
            this.attributesListView.Size = new System.Drawing.Size(422, 420);
            this.attributesListView.TabIndex = 0;
            this.attributesListView.UseCompatibleStateImageBehavior = false;
            this.attributesListView.View = System.Windows.Forms.View.Details;
            this.attributesListView.SelectedIndexChanged += new System.EventHandler(this.anyListView_SelectedIndexChanged);
            // 
            // attribute column headers
            // 
            attributeNameColumnHeader.Text = "Name";
            attributeNameColumnHeader.Width = 41;
            attributeTypeColumnHeader.Text = "Type";
            attributeTypeColumnHeader.Width = 37;
            attributeSizeColumnHeader.Text = "Size";
            attributeSizeColumnHeader.Width = 33;
            attributeParsedValueColumnHeader.Text = "Parsed Value";
            attributeParsedValueColumnHeader.Width = 80;
            attributeRawValueColumnHeader.Text = "Raw Value";
            attributeRawValueColumnHeader.Width = 241;
            // 
            // strippedBytesTabPage
            // 
            strippedBytesTabPage.Controls.Add(this.strippedBytesListView);
            strippedBytesTabPage.Location = new System.Drawing.Point(4, 22);
            strippedBytesTabPage.Name = "strippedBytesTabPage";
            strippedBytesTabPage.Size = new System.Drawing.Size(422, 420);
            strippedBytesTabPage.TabIndex = 1;
            strippedBytesTabPage.Text = "Stripped Bytes";
            strippedBytesTabPage.UseVisualStyleBackColor = true;
            // 
            // strippedBytesListView
            // 
            this.strippedBytesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            strippedOffsetColumnHeader,
            strippedX0ColumnHeader,
            strippedX1ColumnHeader,
            strippedX2ColumnHeader,
            strippedX3ColumnHeader,
            strippedX4ColumnHeader,
            strippedX5ColumnHeader,
            strippedX6ColumnHeader,
            strippedX7ColumnHeader,
            strippedX8ColumnHeader,
            strippedX9ColumnHeader,
            strippedXAColumnHeader,
            strippedXBColumnHeader,
            strippedXCColumnHeader,
            strippedXDColumnHeader,
            strippedXEColumnHeader,
            strippedXFColumnHeader,
            strippedAsciiColumnHeader});
            this.strippedBytesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.strippedBytesListView.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.strippedBytesListView.FullRowSelect = true;
            strippedBytesReqListViewGroup.Header = "Request";
            strippedBytesReqListViewGroup.Name = "bytesReqListViewGroup";
            strippedBytesRspListViewGroup.Header = "Response";
            strippedBytesRspListViewGroup.Name = "bytesRspListViewGroup";
            this.strippedBytesListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            strippedBytesReqListViewGroup,
            strippedBytesRspListViewGroup});
            this.strippedBytesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.strippedBytesListView.HideSelection = false;
            this.strippedBytesListView.Location = new System.Drawing.Point(0, 0);
            this.strippedBytesListView.MultiSelect = false;
            this.strippedBytesListView.Name = "strippedBytesListView";
            this.strippedBytesListView.Size = new System.Drawing.Size(422, 423);
            this.strippedBytesListView.TabIndex = 1;
            this.strippedBytesListView.Tag = "Bytes";
            this.strippedBytesListView.UseCompatibleStateImageBehavior = false;
            this.strippedBytesListView.View = System.Windows.Forms.View.Details;
            // 
            // stripped bytes column headers
            // 
            strippedOffsetColumnHeader.Text = "Offset";
            strippedOffsetColumnHeader.Width = 48;
            strippedX0ColumnHeader.Text = "x0";
            strippedX0ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX0ColumnHeader.Width = 24;
            strippedX1ColumnHeader.Text = "x1";
            strippedX1ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX1ColumnHeader.Width = 24;
            strippedX2ColumnHeader.Text = "x2";
            strippedX2ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX2ColumnHeader.Width = 24;
            strippedX3ColumnHeader.Text = "x3";
            strippedX3ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX3ColumnHeader.Width = 24;
            strippedX4ColumnHeader.Text = "x4";
            strippedX4ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX4ColumnHeader.Width = 24;
            strippedX5ColumnHeader.Text = "x5";
            strippedX5ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX5ColumnHeader.Width = 24;
            strippedX6ColumnHeader.Text = "x6";
            strippedX6ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX6ColumnHeader.Width = 24;
            strippedX7ColumnHeader.Text = "x7";
            strippedX7ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX7ColumnHeader.Width = 24;
            strippedX8ColumnHeader.Text = "x8";
            strippedX8ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX8ColumnHeader.Width = 24;
            strippedX9ColumnHeader.Text = "x9";
            strippedX9ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedX9ColumnHeader.Width = 24;
            strippedXAColumnHeader.Text = "xA";
            strippedXAColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXAColumnHeader.Width = 26;
            strippedXBColumnHeader.Text = "xB";
            strippedXBColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXBColumnHeader.Width = 26;
            strippedXCColumnHeader.Text = "xC";
            strippedXCColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXCColumnHeader.Width = 26;
            strippedXDColumnHeader.Text = "xD";
            strippedXDColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXDColumnHeader.Width = 26;
            strippedXEColumnHeader.Text = "xE";
            strippedXEColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXEColumnHeader.Width = 25;
            strippedXFColumnHeader.Text = "xF";
            strippedXFColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            strippedXFColumnHeader.Width = 25;
            strippedAsciiColumnHeader.Text = "ASCII";
            strippedAsciiColumnHeader.Width = 100;
            // 
            // rawBytesTabPage
            // 
            rawBytesTabPage.Controls.Add(this.rawBytesListView);
            rawBytesTabPage.Location = new System.Drawing.Point(4, 22);
            rawBytesTabPage.Name = "rawBytesTabPage";
            rawBytesTabPage.Size = new System.Drawing.Size(422, 420);
            rawBytesTabPage.TabIndex = 0;
            rawBytesTabPage.Text = "Raw Bytes";
            rawBytesTabPage.UseVisualStyleBackColor = true;
            // 
            // rawBytesListView
            // 
            this.rawBytesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            rawOffsetColumnHeader,
            rawX0ColumnHeader,
            rawX1ColumnHeader,
            rawX2ColumnHeader,
            rawX3ColumnHeader,
            rawX4ColumnHeader,
            rawX5ColumnHeader,
            rawX6ColumnHeader,
            rawX7ColumnHeader,
            rawX8ColumnHeader,
            rawX9ColumnHeader,
            rawXAColumnHeader,
            rawXBColumnHeader,
            rawXCColumnHeader,
            rawXDColumnHeader,
            rawXEColumnHeader,
            rawXFColumnHeader,
            rawAsciiColumnHeader});
            this.rawBytesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rawBytesListView.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.rawBytesListView.FullRowSelect = true;
            rawBytesReqListViewGroup.Header = "Request";
            rawBytesReqListViewGroup.Name = "bytesReqListViewGroup";
            rawBytesRspListViewGroup.Header = "Response";
            rawBytesRspListViewGroup.Name = "bytesRspListViewGroup";
            this.rawBytesListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            rawBytesReqListViewGroup,
            rawBytesRspListViewGroup});
            this.rawBytesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.rawBytesListView.HideSelection = false;
            this.rawBytesListView.Location = new System.Drawing.Point(0, 0);
            this.rawBytesListView.MultiSelect = false;
            this.rawBytesListView.Name = "rawBytesListView";
            this.rawBytesListView.Size = new System.Drawing.Size(422, 420);
            this.rawBytesListView.TabIndex = 0;
            this.rawBytesListView.Tag = "Bytes";
            this.rawBytesListView.UseCompatibleStateImageBehavior = false;
            this.rawBytesListView.View = System.Windows.Forms.View.Details;
            this.rawBytesListView.SelectedIndexChanged += new System.EventHandler(this.anyListView_SelectedIndexChanged);
            // 
            // raw bytes column headers
            // 
            rawOffsetColumnHeader.Text = "Offset";
            rawOffsetColumnHeader.Width = 48;
            rawX0ColumnHeader.Text = "x0";
            rawX0ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX0ColumnHeader.Width = 24;
            rawX1ColumnHeader.Text = "x1";
            rawX1ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX1ColumnHeader.Width = 24;
            rawX2ColumnHeader.Text = "x2";
            rawX2ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX2ColumnHeader.Width = 24;
            rawX3ColumnHeader.Text = "x3";
            rawX3ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX3ColumnHeader.Width = 24;
            rawX4ColumnHeader.Text = "x4";
            rawX4ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX4ColumnHeader.Width = 24;
            rawX5ColumnHeader.Text = "x5";
            rawX5ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX5ColumnHeader.Width = 24;
            rawX6ColumnHeader.Text = "x6";
            rawX6ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX6ColumnHeader.Width = 24;
            rawX7ColumnHeader.Text = "x7";
            rawX7ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX7ColumnHeader.Width = 24;
            rawX8ColumnHeader.Text = "x8";
            rawX8ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX8ColumnHeader.Width = 24;
            rawX9ColumnHeader.Text = "x9";
            rawX9ColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawX9ColumnHeader.Width = 24;
            rawXAColumnHeader.Text = "xA";
            rawXAColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXAColumnHeader.Width = 26;
            rawXBColumnHeader.Text = "xB";
            rawXBColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXBColumnHeader.Width = 26;
            rawXCColumnHeader.Text = "xC";
            rawXCColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXCColumnHeader.Width = 26;
            rawXDColumnHeader.Text = "xD";
            rawXDColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXDColumnHeader.Width = 26;
            rawXEColumnHeader.Text = "xE";
            rawXEColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXEColumnHeader.Width = 25;
            rawXFColumnHeader.Text = "xF";
            rawXFColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            rawXFColumnHeader.Width = 25;
            rawAsciiColumnHeader.Text = "ASCII";
            rawAsciiColumnHeader.Width = 100;
            // 
            // cdlTabPage
            // 
            cdlTabPage.Controls.Add(this.cdlListView);
            cdlTabPage.Controls.Add(this.adoptedFidLabel);
            cdlTabPage.Location = new System.Drawing.Point(4, 22);
            cdlTabPage.Name = "cdlTabPage";
            cdlTabPage.Size = new System.Drawing.Size(422, 420);
            cdlTabPage.TabIndex = 0;
            cdlTabPage.Text = "CDL";
            cdlTabPage.UseVisualStyleBackColor = true;
            // 
            // cdlListView
            // 
            this.cdlListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            cdlRecordColumnHeader});
            this.cdlListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cdlListView.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cdlListView.FullRowSelect = true;
            cdlReqListViewGroup.Header = "Request";
            cdlReqListViewGroup.Name = "cdlReqListViewGroup";
            cdlRspListViewGroup.Header = "Response";
            cdlRspListViewGroup.Name = "cdlRspListViewGroup";
            this.cdlListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            cdlReqListViewGroup,
            cdlRspListViewGroup});
            this.cdlListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.cdlListView.HideSelection = false;
            this.cdlListView.Location = new System.Drawing.Point(0, 22);
            this.cdlListView.MultiSelect = false;
            this.cdlListView.Name = "cdlListView";
            this.cdlListView.Size = new System.Drawing.Size(422, 398);
            this.cdlListView.TabIndex = 0;
            this.cdlListView.UseCompatibleStateImageBehavior = false;
            this.cdlListView.View = System.Windows.Forms.View.Details;
            this.cdlListView.SelectedIndexChanged += new System.EventHandler(this.anyListView_SelectedIndexChanged);
            // 
            // cdlRecordColumnHeader
            // 
            cdlRecordColumnHeader.Text = "record";
            cdlRecordColumnHeader.Width = 91;
            // 
            // adoptedFidLabel
            // 
            this.adoptedFidLabel.AutoSize = true;
            this.adoptedFidLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.adoptedFidLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.adoptedFidLabel.Location = new System.Drawing.Point(0, 0);
            this.adoptedFidLabel.Name = "adoptedFidLabel";
            this.adoptedFidLabel.Padding = new System.Windows.Forms.Padding(5);
            this.adoptedFidLabel.Size = new System.Drawing.Size(142, 22);
            this.adoptedFidLabel.TabIndex = 0;
            this.adoptedFidLabel.Text = "Adopted Format ID : ";
            // 
            // detailTableLayoutPanel
            // 
            detailTableLayoutPanel.AutoSize = true;
            detailTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            detailTableLayoutPanel.ColumnCount = 1;
            detailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            detailTableLayoutPanel.Controls.Add(this.messageTextBox, 0, 0);
            detailTableLayoutPanel.Controls.Add(detailTabControl, 0, 1);
            detailTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            detailTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            detailTableLayoutPanel.Name = "detailTableLayoutPanel";
            detailTableLayoutPanel.RowCount = 2;
            detailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            detailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            detailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            detailTableLayoutPanel.Size = new System.Drawing.Size(436, 498);
            detailTableLayoutPanel.TabIndex = 0;
            // 
            // messageTextBox
            // 
            this.messageTextBox.BackColor = System.Drawing.Color.LightYellow;
            this.messageTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageTextBox.Location = new System.Drawing.Point(3, 3);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.messageTextBox.Size = new System.Drawing.Size(430, 40);
            this.messageTextBox.TabIndex = 0;
            // 
            // clearStripButton
            // 
            clearStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            clearStripButton.Image = ((System.Drawing.Image)(resources.GetObject("clearStripButton.Image")));
            clearStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            clearStripButton.Name = "clearStripButton";
            clearStripButton.Size = new System.Drawing.Size(42, 22);
            clearStripButton.Text = "Clear";
            clearStripButton.Click += new System.EventHandler(this.clearStripButton_Click);
            // 
            // resizeColumnsStripButton
            // 
            resizeColumnsStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resizeColumnsStripButton.Image = ((System.Drawing.Image)(resources.GetObject("resizeColumnsStripButton.Image")));
            resizeColumnsStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            resizeColumnsStripButton.Name = "resizeColumnsStripButton";
            resizeColumnsStripButton.Size = new System.Drawing.Size(99, 22);
            resizeColumnsStripButton.Text = "ResizeColumns";
            resizeColumnsStripButton.Click += new System.EventHandler(this.resizeColumnsStripButton_Click);
            // 
            // headToolStripButton
            // 
            headToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            headToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("headToolStripButton.Image")));
            headToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            headToolStripButton.Name = "headToolStripButton";
            headToolStripButton.Size = new System.Drawing.Size(42, 22);
            headToolStripButton.Text = "Head";
            headToolStripButton.Click += new System.EventHandler(this.headToolStripButton_Click);
            // 
            // searchToolStripLabel
            // 
            searchToolStripLabel.Name = "toolStripLabel1";
            searchToolStripLabel.Size = new System.Drawing.Size(48, 22);
            searchToolStripLabel.Text = "Search";
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.BottomToolStripPanel
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.toolStrip);
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.topSplitContainer);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(792, 500);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.RightToolStripPanelVisible = false;
            this.toolStripContainer.Size = new System.Drawing.Size(792, 573);
            this.toolStripContainer.TabIndex = 0;
            this.toolStripContainer.Text = "toolStripContainer1";
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.MenuStrip);
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            clearStripButton,
            resizeColumnsStripButton,
            toolStripSeparator1,
            headToolStripButton,
            this.tailStripButton,
            toolStripSeparator2,
            searchToolStripLabel,
            this.searchToolStripTextBox,
            this.previousToolStripButton,
            this.nextToolStripButton});
            this.toolStrip.Location = new System.Drawing.Point(3, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(481, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // tailStripButton
            // 
            this.tailStripButton.CheckOnClick = true;
            this.tailStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tailStripButton.Image = ((System.Drawing.Image)(resources.GetObject("tailStripButton.Image")));
            this.tailStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tailStripButton.Name = "tailStripButton";
            this.tailStripButton.Size = new System.Drawing.Size(32, 22);
            this.tailStripButton.Text = "Tail";
            this.tailStripButton.CheckedChanged += new System.EventHandler(this.tailStripButton_CheckedChanged);
            // 
            // searchToolStripTextBox
            // 
            this.searchToolStripTextBox.Name = "searchToolStripTextBox";
            this.searchToolStripTextBox.Size = new System.Drawing.Size(100, 25);
            this.searchToolStripTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchTextToolStripTextBox_KeyDown);
            // 
            // previousToolStripButton
            // 
            this.previousToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.previousToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("previousToolStripButton.Image")));
            this.previousToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.previousToolStripButton.Name = "previousToolStripButton";
            this.previousToolStripButton.Size = new System.Drawing.Size(61, 22);
            this.previousToolStripButton.Text = "Previous";
            this.previousToolStripButton.Click += new System.EventHandler(this.searchPreviousToolStripMenuItem_Click);
            // 
            // nextToolStripButton
            // 
            this.nextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.nextToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("nextToolStripButton.Image")));
            this.nextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.nextToolStripButton.Name = "nextToolStripButton";
            this.nextToolStripButton.Size = new System.Drawing.Size(40, 22);
            this.nextToolStripButton.Text = "Next";
            this.nextToolStripButton.Click += new System.EventHandler(this.searchNextToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logFileToolStripStatusLabel,
            this.selectedItemsElapsedTimeToolStripStatusLabel,
            this.totalElapsedTimeToolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 25);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(792, 22);
            this.statusStrip.TabIndex = 0;
            // 
            // logFileToolStripStatusLabel
            // 
            this.logFileToolStripStatusLabel.Name = "logFileToolStripStatusLabel";
            this.logFileToolStripStatusLabel.Size = new System.Drawing.Size(777, 17);
            this.logFileToolStripStatusLabel.Spring = true;
            this.logFileToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // selectedItemsElapsedTimeToolStripStatusLabel
            // 
            this.selectedItemsElapsedTimeToolStripStatusLabel.Name = "selectedItemsElapsedTimeToolStripStatusLabel";
            this.selectedItemsElapsedTimeToolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // totalElapsedTimeToolStripStatusLabel
            // 
            this.totalElapsedTimeToolStripStatusLabel.Name = "totalElapsedTimeToolStripStatusLabel";
            this.totalElapsedTimeToolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // topSplitContainer
            // 
            this.topSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.topSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.topSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.topSplitContainer.Name = "topSplitContainer";
            // 
            // topSplitContainer.Panel1
            // 
            this.topSplitContainer.Panel1.Controls.Add(this.recordsListView);
            this.topSplitContainer.Panel1MinSize = 100;
            // 
            // topSplitContainer.Panel2
            // 
            this.topSplitContainer.Panel2.Controls.Add(detailTableLayoutPanel);
            this.topSplitContainer.Panel2MinSize = 100;
            this.topSplitContainer.Size = new System.Drawing.Size(792, 500);
            this.topSplitContainer.SplitterDistance = 350;
            this.topSplitContainer.TabIndex = 0;
            // 
            // recordsListView
            // 
            this.recordsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            timeColumnHeader,
            nameColumnHeader,
            processColumnHeader,
            statusColumnHeader});
            this.recordsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recordsListView.FullRowSelect = true;
            this.recordsListView.GridLines = true;
            this.recordsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.recordsListView.HideSelection = false;
            this.recordsListView.Location = new System.Drawing.Point(0, 0);
            this.recordsListView.MultiSelect = false;
            this.recordsListView.Name = "recordsListView";
            this.recordsListView.Size = new System.Drawing.Size(348, 498);
            this.recordsListView.TabIndex = 0;
            this.recordsListView.UseCompatibleStateImageBehavior = false;
            this.recordsListView.View = System.Windows.Forms.View.Details;
            this.recordsListView.SelectedIndexChanged += new System.EventHandler(this.recordsListView_SelectedIndexChanged);
            // 
            // MenuStrip
            // 
            this.MenuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.dumpToolStripMenuItem});
            this.MenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Size = new System.Drawing.Size(792, 26);
            this.MenuStrip.TabIndex = 0;
            this.MenuStrip.Text = "MenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.openWithEditorToolStripMenuItem,
            this.openCDLToolStripMenuItem,
            this.toolStripSeparator3,
            this.exportSummaryToolStripMenuItem,
            this.toolStripSeparator4,
            this.quitToolStripMenuItem1});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(40, 22);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // openWithEditorToolStripMenuItem
            // 
            this.openWithEditorToolStripMenuItem.Name = "openWithEditorToolStripMenuItem";
            this.openWithEditorToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.openWithEditorToolStripMenuItem.Text = "Open with Editor";
            this.openWithEditorToolStripMenuItem.Click += new System.EventHandler(this.openWithEditorToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(173, 6);
            // 
            // exportSummaryToolStripMenuItem
            // 
            this.exportSummaryToolStripMenuItem.Name = "exportSummaryToolStripMenuItem";
            this.exportSummaryToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.exportSummaryToolStripMenuItem.Text = "&Export Summary";
            this.exportSummaryToolStripMenuItem.Click += new System.EventHandler(this.exportSummaryToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(173, 6);
            // 
            // quitToolStripMenuItem1
            // 
            this.quitToolStripMenuItem1.Name = "quitToolStripMenuItem1";
            this.quitToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.quitToolStripMenuItem1.Size = new System.Drawing.Size(176, 22);
            this.quitToolStripMenuItem1.Text = "&Quit";
            this.quitToolStripMenuItem1.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copyForSimatToolStripMenuItem,
            this.copyForSimatSeparatedToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(42, 22);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(319, 22);
            this.copyToolStripMenuItem.Text = "&Copy from detail ListView";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // copyForSimatToolStripMenuItem
            // 
            this.copyForSimatToolStripMenuItem.Name = "copyForSimatToolStripMenuItem";
            this.copyForSimatToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)
            | System.Windows.Forms.Keys.C)));
            this.copyForSimatToolStripMenuItem.Size = new System.Drawing.Size(319, 22);
            this.copyForSimatToolStripMenuItem.Text = "Copy for SiMAT";
            this.copyForSimatToolStripMenuItem.Click += new System.EventHandler(this.copyForSimatToolStripMenuItem_Click);
            // 
            // copyForSimatSeparatedToolStripMenuItem
            // 
            this.copyForSimatSeparatedToolStripMenuItem.Name = "copyForSimatSeparatedToolStripMenuItem";
            this.copyForSimatSeparatedToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
            | System.Windows.Forms.Keys.C)));
            this.copyForSimatSeparatedToolStripMenuItem.Size = new System.Drawing.Size(319, 22);
            this.copyForSimatSeparatedToolStripMenuItem.Text = "Copy for SiMAT(Separated)";
            this.copyForSimatSeparatedToolStripMenuItem.Click += new System.EventHandler(this.copyForSimatToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showTimeColumnToolStripMenuItem,
            this.showCommonAttributesToolStripMenuItem,
            this.showVoidAttributesToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(48, 22);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // showTimeColumnToolStripMenuItem
            // 
            this.showTimeColumnToolStripMenuItem.Checked = true;
            this.showTimeColumnToolStripMenuItem.CheckOnClick = true;
            this.showTimeColumnToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showTimeColumnToolStripMenuItem.Name = "showTimeColumnToolStripMenuItem";
            this.showTimeColumnToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.showTimeColumnToolStripMenuItem.Text = "Show Time Column";
            this.showTimeColumnToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showTimeColumnToolStripMenuItem_CheckedChanged);
            // 
            // showCommonAttributesToolStripMenuItem
            // 
            this.showCommonAttributesToolStripMenuItem.Checked = true;
            this.showCommonAttributesToolStripMenuItem.CheckOnClick = true;
            this.showCommonAttributesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showCommonAttributesToolStripMenuItem.Name = "showCommonAttributesToolStripMenuItem";
            this.showCommonAttributesToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.showCommonAttributesToolStripMenuItem.Text = "Show &Common Attributes";
            this.showCommonAttributesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showCommonAttributesToolStripMenuItem_CheckedChanged);
            // 
            // showVoidAttributesToolStripMenuItem
            // 
            this.showVoidAttributesToolStripMenuItem.Checked = true;
            this.showVoidAttributesToolStripMenuItem.CheckOnClick = true;
            this.showVoidAttributesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showVoidAttributesToolStripMenuItem.Name = "showVoidAttributesToolStripMenuItem";
            this.showVoidAttributesToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.showVoidAttributesToolStripMenuItem.Text = "Show Void Attributes";
            this.showVoidAttributesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.showVoidAttributesToolStripMenuItem_CheckedChanged);
            // 
            // dumpToolStripMenuItem
            // 
            this.dumpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dumpUnseparatedMenuItem,
            this.dumpSeparatedMenuItem});
            this.dumpToolStripMenuItem.Name = "dumpToolStripMenuItem";
            this.dumpToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.dumpToolStripMenuItem.Text = "Begin/End &Dump";
            // 
            // dumpUnseparatedMenuItem
            // 
            this.dumpUnseparatedMenuItem.CheckOnClick = true;
            this.dumpUnseparatedMenuItem.Name = "dumpUnseparatedMenuItem";
            this.dumpUnseparatedMenuItem.Size = new System.Drawing.Size(200, 22);
            this.dumpUnseparatedMenuItem.Text = "for SiMAT";
            this.dumpUnseparatedMenuItem.CheckedChanged += new System.EventHandler(this.dumpUnseparatedMenuItem_CheckedChanged);
            // 
            // dumpSeparatedMenuItem
            // 
            this.dumpSeparatedMenuItem.CheckOnClick = true;
            this.dumpSeparatedMenuItem.Name = "dumpSeparatedMenuItem";
            this.dumpSeparatedMenuItem.Size = new System.Drawing.Size(200, 22);
            this.dumpSeparatedMenuItem.Text = "for SiMAT(separated)";
            this.dumpSeparatedMenuItem.CheckedChanged += new System.EventHandler(this.dumpSeparatedMenuItem_CheckedChanged);
            // 
            // columnHeader24
            // 
            this.columnHeader24.Text = "record";
            this.columnHeader24.Width = 91;
            // 
            // openLogFileDialog
            // 
            this.openLogFileDialog.DefaultExt = "txt";
            this.openLogFileDialog.Filter = "Command Log File(*.txt)|*.txt";
            this.openLogFileDialog.ReadOnlyChecked = true;
            this.openLogFileDialog.Title = "Choose a command log file.";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // dumpSaveFileDialog
            // 
            this.dumpSaveFileDialog.DefaultExt = "xml";
            this.dumpSaveFileDialog.Filter = "SiMAT Signal Definition File(*.xml)|*.xml";
            this.dumpSaveFileDialog.Title = "Set a file to dump.";
            // 
            // openCDLToolStripMenuItem
            // 
            this.openCDLToolStripMenuItem.Name = "openCDLToolStripMenuItem";
            this.openCDLToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.openCDLToolStripMenuItem.Text = "Open CDL";
            this.openCDLToolStripMenuItem.Click += new System.EventHandler(this.openCDLToolStripMenuItem_Click);
            // 
            // CommandLogViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = global::CommandLogViewer.Properties.Settings.Default.ClientSize;
            this.Controls.Add(this.toolStripContainer);
            this.DataBindings.Add(new System.Windows.Forms.Binding("ClientSize", global::CommandLogViewer.Properties.Settings.Default, "ClientSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.MainMenuStrip = this.MenuStrip;
            this.Name = "CommandLogViewerForm";
            this.Text = "Command Log Viewer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            detailTabControl.ResumeLayout(false);
            attributesTabPage.ResumeLayout(false);
            strippedBytesTabPage.ResumeLayout(false);
            rawBytesTabPage.ResumeLayout(false);
            cdlTabPage.ResumeLayout(false);
            cdlTabPage.PerformLayout();
            detailTableLayoutPanel.ResumeLayout(false);
            detailTableLayoutPanel.PerformLayout();
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.topSplitContainer.Panel1.ResumeLayout(false);
            this.topSplitContainer.Panel2.ResumeLayout(false);
            this.topSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topSplitContainer)).EndInit();
            this.topSplitContainer.ResumeLayout(false);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openLogFileDialog;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.SplitContainer topSplitContainer;
        private System.Windows.Forms.ListView attributesListView;
        private System.Windows.Forms.ListView cdlListView;
        private System.Windows.Forms.ColumnHeader columnHeader24;
        private System.Windows.Forms.ListView rawBytesListView;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox messageTextBox;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripTextBox searchToolStripTextBox;
        private System.Windows.Forms.ToolStripButton previousToolStripButton;
        private System.Windows.Forms.ToolStripButton nextToolStripButton;
        private System.Windows.Forms.ToolStripButton tailStripButton;
        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.ListView recordsListView;
        private System.Windows.Forms.ToolStripStatusLabel logFileToolStripStatusLabel;
        private System.Windows.Forms.SaveFileDialog dumpSaveFileDialog;
        private System.Windows.Forms.MenuStrip MenuStrip;
        private System.Windows.Forms.ToolStripStatusLabel selectedItemsElapsedTimeToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel totalElapsedTimeToolStripStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem dumpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dumpUnseparatedMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dumpSeparatedMenuItem;
        private System.Windows.Forms.Label adoptedFidLabel;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showCommonAttributesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openWithEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exportSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem copyForSimatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyForSimatSeparatedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showVoidAttributesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showTimeColumnToolStripMenuItem;
        private System.Windows.Forms.ListView strippedBytesListView;
        private System.Windows.Forms.ToolStripMenuItem openCDLToolStripMenuItem;
    }
}
