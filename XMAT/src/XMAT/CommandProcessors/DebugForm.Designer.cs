namespace XMAT.CommandProcessors
{
    partial class DebugForm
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.SplitContainer uiSplitContainer;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugForm));
            this.uiTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.uiContentsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.continueToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.stepToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.breakEnabledToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.breakConditionToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.breakEnabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            uiSplitContainer = new System.Windows.Forms.SplitContainer();
            System.Windows.Forms.ToolStrip uiToolStrip = new System.Windows.Forms.ToolStrip();
            System.Windows.Forms.ToolStripButton beforeBreakpointToolStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripButton currentBreakpointToolStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripButton nextBreakpointToolStripButton = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem continueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem stepToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(uiSplitContainer)).BeginInit();
            uiSplitContainer.Panel1.SuspendLayout();
            uiSplitContainer.Panel2.SuspendLayout();
            uiSplitContainer.SuspendLayout();
            uiToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiSplitContainer
            // 
            uiSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            uiSplitContainer.Location = new System.Drawing.Point(0, 0);
            uiSplitContainer.Name = "uiSplitContainer";
            uiSplitContainer.Panel1.Controls.Add(this.uiTreeView);
            uiSplitContainer.Panel2.Controls.Add(this.uiContentsRichTextBox);
            uiSplitContainer.Size = new System.Drawing.Size(792, 175);
            uiSplitContainer.SplitterDistance = 390;
            uiSplitContainer.TabIndex = 1;
            // 
            // uiTreeView
            // 
            this.uiTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTreeView.HideSelection = false;
            this.uiTreeView.ImageIndex = 0;
            this.uiTreeView.ImageList = this.imageList;
            this.uiTreeView.Location = new System.Drawing.Point(0, 0);
            this.uiTreeView.Name = "uiTreeView";
            this.uiTreeView.SelectedImageIndex = 0;
            this.uiTreeView.Size = new System.Drawing.Size(390, 175);
            this.uiTreeView.TabIndex = 0;
            this.uiTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.uiTreeView_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "BreakpointNone");
            this.imageList.Images.SetKeyName(1, "BreakpointEnabled");
            this.imageList.Images.SetKeyName(2, "BreakpointDisabled");
            this.imageList.Images.SetKeyName(3, "Run");
            this.imageList.Images.SetKeyName(4, "Pause");
            this.imageList.Images.SetKeyName(5, "Stop");
            this.imageList.Images.SetKeyName(6, "NavBack");
            this.imageList.Images.SetKeyName(7, "NavForward");
            // 
            // uiContentsRichTextBox
            // 
            this.uiContentsRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiContentsRichTextBox.Location = new System.Drawing.Point(0, 0);
            this.uiContentsRichTextBox.Name = "uiContentsRichTextBox";
            this.uiContentsRichTextBox.ReadOnly = true;
            this.uiContentsRichTextBox.Size = new System.Drawing.Size(398, 175);
            this.uiContentsRichTextBox.TabIndex = 0;
            this.uiContentsRichTextBox.Text = "";
            this.uiContentsRichTextBox.WordWrap = false;
            // 
            // uiToolStrip
            // 
            uiToolStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
            uiToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            uiToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.continueToolStripButton,
            this.stepToolStripButton,
            this.toolStripSeparator1,
            beforeBreakpointToolStripButton,
            currentBreakpointToolStripButton,
            nextBreakpointToolStripButton,
            this.toolStripSeparator2,
            this.breakEnabledToolStripButton,
            this.breakConditionToolStripTextBox});
            uiToolStrip.Location = new System.Drawing.Point(0, 175);
            uiToolStrip.Name = "uiToolStrip";
            uiToolStrip.Size = new System.Drawing.Size(792, 25);
            uiToolStrip.TabIndex = 5;
            // 
            // continueToolStripButton
            // 
            this.continueToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("continueToolStripButton.Image")));
            this.continueToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.continueToolStripButton.Name = "continueToolStripButton";
            this.continueToolStripButton.Size = new System.Drawing.Size(95, 22);
            this.continueToolStripButton.Text = "Continue (F5)";
            this.continueToolStripButton.Click += new System.EventHandler(this.continueToolStripButton_Click);
            // 
            // stepToolStripButton
            // 
            this.stepToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("stepToolStripButton.Image")));
            this.stepToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stepToolStripButton.Name = "stepToolStripButton";
            this.stepToolStripButton.Size = new System.Drawing.Size(79, 22);
            this.stepToolStripButton.Text = "Step (F10)";
            this.stepToolStripButton.Click += new System.EventHandler(this.stepToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // beforeBreakpointToolStripButton
            // 
            beforeBreakpointToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("beforeBreakpointToolStripButton.Image")));
            beforeBreakpointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            beforeBreakpointToolStripButton.Name = "beforeBreakpointToolStripButton";
            beforeBreakpointToolStripButton.Size = new System.Drawing.Size(48, 22);
            beforeBreakpointToolStripButton.Text = "Prev";
            beforeBreakpointToolStripButton.Click += new System.EventHandler(this.prevBreakpointToolStripButton_Click);
            // 
            // currentBreakpointToolStripButton
            // 
            currentBreakpointToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("currentBreakpointToolStripButton.Image")));
            currentBreakpointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            currentBreakpointToolStripButton.Name = "currentBreakpointToolStripButton";
            currentBreakpointToolStripButton.Size = new System.Drawing.Size(63, 22);
            currentBreakpointToolStripButton.Text = "Current";
            currentBreakpointToolStripButton.Click += new System.EventHandler(this.currentBreakpointToolStripButton_Click);
            // 
            // nextBreakpointToolStripButton
            // 
            nextBreakpointToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("nextBreakpointToolStripButton.Image")));
            nextBreakpointToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            nextBreakpointToolStripButton.Name = "nextBreakpointToolStripButton";
            nextBreakpointToolStripButton.Size = new System.Drawing.Size(49, 22);
            nextBreakpointToolStripButton.Text = "Next";
            nextBreakpointToolStripButton.Click += new System.EventHandler(this.nextBreakpointToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // breakEnabledToolStripButton
            // 
            this.breakEnabledToolStripButton.CheckOnClick = true;
            this.breakEnabledToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("breakEnabledToolStripButton.Image")));
            this.breakEnabledToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.breakEnabledToolStripButton.Name = "breakEnabledToolStripButton";
            this.breakEnabledToolStripButton.Size = new System.Drawing.Size(80, 22);
            this.breakEnabledToolStripButton.Text = "Break (F9)";
            this.breakEnabledToolStripButton.Visible = false;
            this.breakEnabledToolStripButton.Click += new System.EventHandler(this.breakEnabledToolStripButton_Click);
            // 
            // breakConditionToolStripTextBox
            // 
            this.breakConditionToolStripTextBox.Name = "breakConditionToolStripTextBox";
            this.breakConditionToolStripTextBox.Size = new System.Drawing.Size(300, 25);
            this.breakConditionToolStripTextBox.Visible = false;
            this.breakConditionToolStripTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.breakConditionToolStripTextBox_KeyDown);
            // 
            // debugToolStripMenuItem
            // 
            debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            continueToolStripMenuItem,
            stepToolStripMenuItem,
            this.breakEnabledToolStripMenuItem});
            debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            debugToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            debugToolStripMenuItem.Text = "&Debug";
            // 
            // continueToolStripMenuItem
            // 
            continueToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("continueToolStripMenuItem.Image")));
            continueToolStripMenuItem.Name = "continueToolStripMenuItem";
            continueToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            continueToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            continueToolStripMenuItem.Text = "&Continue";
            continueToolStripMenuItem.Click += new System.EventHandler(this.continueToolStripMenuItem_Click);
            // 
            // stepToolStripMenuItem
            // 
            stepToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("stepToolStripMenuItem.Image")));
            stepToolStripMenuItem.Name = "stepToolStripMenuItem";
            stepToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
            stepToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            stepToolStripMenuItem.Text = "&Step";
            stepToolStripMenuItem.Click += new System.EventHandler(this.stepToolStripMenuItem_Click);
            // 
            // breakEnabledToolStripMenuItem
            // 
            this.breakEnabledToolStripMenuItem.CheckOnClick = true;
            this.breakEnabledToolStripMenuItem.Enabled = false;
            this.breakEnabledToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("breakEnabledToolStripMenuItem.Image")));
            this.breakEnabledToolStripMenuItem.Name = "breakEnabledToolStripMenuItem";
            this.breakEnabledToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.breakEnabledToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.breakEnabledToolStripMenuItem.Text = "Break";
            this.breakEnabledToolStripMenuItem.Visible = false;
            this.breakEnabledToolStripMenuItem.Click += new System.EventHandler(this.breakEnabledToolStripMenuItem_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 24);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(uiSplitContainer);
            this.splitContainer.Panel1.Controls.Add(uiToolStrip);
            this.splitContainer.Size = new System.Drawing.Size(792, 549);
            this.splitContainer.SplitterDistance = 200;
            this.splitContainer.TabIndex = 1;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            debugToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(792, 24);
            this.menuStrip.TabIndex = 3;
            this.menuStrip.Text = "menuStrip1";
            // 
            // DebugForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "DebugForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DebugForm";
            this.Shown += new System.EventHandler(this.DebugForm_Shown);
            uiSplitContainer.Panel1.ResumeLayout(false);
            uiSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(uiSplitContainer)).EndInit();
            uiSplitContainer.ResumeLayout(false);
            uiToolStrip.ResumeLayout(false);
            uiToolStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TreeView uiTreeView;
        private System.Windows.Forms.RichTextBox uiContentsRichTextBox;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripButton continueToolStripButton;
        private System.Windows.Forms.ToolStripButton stepToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton breakEnabledToolStripButton;
        private System.Windows.Forms.ToolStripTextBox breakConditionToolStripTextBox;
        private System.Windows.Forms.ToolStripMenuItem breakEnabledToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer;
    }
}
