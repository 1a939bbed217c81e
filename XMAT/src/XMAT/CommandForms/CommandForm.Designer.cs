namespace XMAT.CommandForms {

    partial class CommandForm {

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.Windows.Forms.TableLayoutPanel helpTlp;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandForm));
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.PreventUnintendedChangeOfThisDataStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.messageStatusStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.dataAssignmentStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.notifyFileUpdationToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ControlsAndHelpSc = new System.Windows.Forms.SplitContainer();
            this.CommonButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.errnTextBox = new System.Windows.Forms.TextBox();
            this.progressTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.totalProgressBar = new System.Windows.Forms.ProgressBar();
            this.partProgressPercentageLabel = new System.Windows.Forms.Label();
            this.partProgressBar = new System.Windows.Forms.ProgressBar();
            this.progressItemNumbersLabel = new System.Windows.Forms.Label();
            this.progressPercentageLabel = new System.Windows.Forms.Label();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PreventIncorectChangeOfThisDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowPlacementMenuStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandNameInputMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandLaunchHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setNodeValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebootThisCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuToolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.openDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openUiXmlWithAssociatedApplicationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openUiXmlWithXPathTestFormMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openResourceXmlWithAssociatedApplicationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openResourceXmlWithXPathTestFormMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpContentTextBox = new XRichTextBox();
            this.helpKeywordComboBox = new XComboBox();
            this.helpNextButton = new XButton();
            this.helpPrevButton = new XButton();
            helpTlp = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel descriptionFlp = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem saveValuesToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem copyValuesToClipBoardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem ToolTipMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem switchDisplayFormMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem adjustFormSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator windowToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem openDirectoryForDetailedLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem helpSearchNextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem helpSearchPreviousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem openValuesXmlWithAssociatedApplicationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem openValuesXmlWithXPathTestFormMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.FlowLayoutPanel helpOperationControlsPanel = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.Label findLabel = new System.Windows.Forms.Label();
            helpTlp.SuspendLayout();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.StatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ControlsAndHelpSc)).BeginInit();
            this.ControlsAndHelpSc.Panel1.SuspendLayout();
            this.ControlsAndHelpSc.Panel2.SuspendLayout();
            this.ControlsAndHelpSc.SuspendLayout();
            descriptionFlp.SuspendLayout();
            this.progressTableLayoutPanel.SuspendLayout();
            this.menuStrip.SuspendLayout();
            helpOperationControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // helpTlp
            // 
            resources.ApplyResources(helpTlp, "helpTlp");
            helpTlp.Controls.Add(this.helpContentTextBox, 0, 1);
            helpTlp.Controls.Add(helpOperationControlsPanel, 0, 0);
            helpTlp.Name = "helpTlp";
            // 
            // toolStripContainer
            // 
            resources.ApplyResources(this.toolStripContainer, "toolStripContainer");
            // 
            // toolStripContainer.BottomToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer.BottomToolStripPanel, "toolStripContainer.BottomToolStripPanel");
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.StatusStrip);
            // 
            // toolStripContainer.ContentPanel
            // 
            resources.ApplyResources(this.toolStripContainer.ContentPanel, "toolStripContainer.ContentPanel");
            this.toolStripContainer.ContentPanel.Controls.Add(this.ControlsAndHelpSc);
            this.toolStripContainer.ContentPanel.Controls.Add(descriptionFlp);
            this.toolStripContainer.ContentPanel.Controls.Add(this.errnTextBox);
            this.toolStripContainer.ContentPanel.Controls.Add(this.progressTableLayoutPanel);
            this.toolStripContainer.ContentPanel.SizeChanged += new System.EventHandler(this.toolStripContainer_ContentPanel_SizeChanged);
            // 
            // toolStripContainer.LeftToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer.LeftToolStripPanel, "toolStripContainer.LeftToolStripPanel");
            this.toolStripContainer.LeftToolStripPanelVisible = false;
            this.toolStripContainer.Name = "toolStripContainer";
            // 
            // toolStripContainer.RightToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer.RightToolStripPanel, "toolStripContainer.RightToolStripPanel");
            this.toolStripContainer.RightToolStripPanelVisible = false;
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer.TopToolStripPanel, "toolStripContainer.TopToolStripPanel");
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
            // 
            // StatusStrip
            // 
            resources.ApplyResources(this.StatusStrip, "StatusStrip");
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PreventUnintendedChangeOfThisDataStripStatusLabel,
            this.messageStatusStrip,
            this.dataAssignmentStatusLabel,
            this.notifyFileUpdationToolStripStatusLabel});
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.ShowItemToolTips = true;
            // 
            // PreventUnintendedChangeOfThisDataStripStatusLabel
            // 
            resources.ApplyResources(this.PreventUnintendedChangeOfThisDataStripStatusLabel, "PreventUnintendedChangeOfThisDataStripStatusLabel");
            this.PreventUnintendedChangeOfThisDataStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PreventUnintendedChangeOfThisDataStripStatusLabel.Image = Properties.Resources.ImagePreventUnintendedDataChange;
            this.PreventUnintendedChangeOfThisDataStripStatusLabel.Name = "PreventUnintendedChangeOfThisDataStripStatusLabel";
            // 
            // messageStatusStrip
            // 
            resources.ApplyResources(this.messageStatusStrip, "messageStatusStrip");
            this.messageStatusStrip.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.messageStatusStrip.Name = "messageStatusStrip";
            this.messageStatusStrip.Spring = true;
            // 
            // dataAssignmentStatusLabel
            // 
            resources.ApplyResources(this.dataAssignmentStatusLabel, "dataAssignmentStatusLabel");
            this.dataAssignmentStatusLabel.Name = "dataAssignmentStatusLabel";
            // 
            // notifyFileUpdationToolStripStatusLabel
            // 
            resources.ApplyResources(this.notifyFileUpdationToolStripStatusLabel, "notifyFileUpdationToolStripStatusLabel");
            this.notifyFileUpdationToolStripStatusLabel.ForeColor = System.Drawing.Color.Crimson;
            this.notifyFileUpdationToolStripStatusLabel.Image = Properties.Resources.AppWindowInfoAnnotation;
            this.notifyFileUpdationToolStripStatusLabel.Name = "notifyFileUpdationToolStripStatusLabel";
            // 
            // ControlsAndHelpSc
            // 
            resources.ApplyResources(this.ControlsAndHelpSc, "ControlsAndHelpSc");
            this.ControlsAndHelpSc.Name = "ControlsAndHelpSc";
            // 
            // ControlsAndHelpSc.Panel1
            // 
            resources.ApplyResources(this.ControlsAndHelpSc.Panel1, "ControlsAndHelpSc.Panel1");
            this.ControlsAndHelpSc.Panel1.Controls.Add(this.CommonButtonsPanel);
            // 
            // ControlsAndHelpSc.Panel2
            // 
            resources.ApplyResources(this.ControlsAndHelpSc.Panel2, "ControlsAndHelpSc.Panel2");
            this.ControlsAndHelpSc.Panel2.Controls.Add(helpTlp);
            this.ControlsAndHelpSc.TabStop = false;
            // 
            // CommonButtonsPanel
            // 
            resources.ApplyResources(this.CommonButtonsPanel, "CommonButtonsPanel");
            this.CommonButtonsPanel.Name = "CommonButtonsPanel";
            // 
            // descriptionFlp
            // 
            resources.ApplyResources(descriptionFlp, "descriptionFlp");
            descriptionFlp.Controls.Add(this.descriptionLabel);
            descriptionFlp.Name = "descriptionFlp";
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.AutoEllipsis = true;
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.UseMnemonic = false;
            // 
            // errnTextBox
            // 
            resources.ApplyResources(this.errnTextBox, "errnTextBox");
            this.errnTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.errnTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errnTextBox.Name = "errnTextBox";
            this.errnTextBox.ReadOnly = true;
            this.errnTextBox.TabStop = false;
            this.errnTextBox.VisibleChanged += new System.EventHandler(this.errnTextBox_VisibleChanged);
            // 
            // progressTableLayoutPanel
            // 
            resources.ApplyResources(this.progressTableLayoutPanel, "progressTableLayoutPanel");
            this.progressTableLayoutPanel.Controls.Add(this.totalProgressBar, 1, 1);
            this.progressTableLayoutPanel.Controls.Add(this.partProgressPercentageLabel, 2, 0);
            this.progressTableLayoutPanel.Controls.Add(this.partProgressBar, 1, 0);
            this.progressTableLayoutPanel.Controls.Add(this.progressItemNumbersLabel, 0, 0);
            this.progressTableLayoutPanel.Controls.Add(this.progressPercentageLabel, 2, 1);
            this.progressTableLayoutPanel.Name = "progressTableLayoutPanel";
            // 
            // totalProgressBar
            // 
            resources.ApplyResources(this.totalProgressBar, "totalProgressBar");
            this.totalProgressBar.Name = "totalProgressBar";
            this.totalProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.totalProgressBar.Value = 66;
            // 
            // partProgressPercentageLabel
            // 
            resources.ApplyResources(this.partProgressPercentageLabel, "partProgressPercentageLabel");
            this.partProgressPercentageLabel.Name = "partProgressPercentageLabel";
            // 
            // partProgressBar
            // 
            resources.ApplyResources(this.partProgressBar, "partProgressBar");
            this.partProgressBar.Name = "partProgressBar";
            this.partProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.partProgressBar.Value = 33;
            // 
            // progressItemNumbersLabel
            // 
            resources.ApplyResources(this.progressItemNumbersLabel, "progressItemNumbersLabel");
            this.progressItemNumbersLabel.Name = "progressItemNumbersLabel";
            this.progressTableLayoutPanel.SetRowSpan(this.progressItemNumbersLabel, 2);
            // 
            // progressPercentageLabel
            // 
            resources.ApplyResources(this.progressPercentageLabel, "progressPercentageLabel");
            this.progressPercentageLabel.Name = "progressPercentageLabel";
            // 
            // menuStrip
            // 
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileToolStripMenuItem,
            editToolStripMenuItem,
            viewToolStripMenuItem,
            windowToolStripMenuItem,
            logToolStripMenuItem,
            helpToolStripMenuItem,
            this.debugToolStripMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            resources.ApplyResources(fileToolStripMenuItem, "fileToolStripMenuItem");
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            saveValuesToFileToolStripMenuItem,
            this.closeToolStripMenuItem});
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            // 
            // saveValuesToFileToolStripMenuItem
            // 
            resources.ApplyResources(saveValuesToFileToolStripMenuItem, "saveValuesToFileToolStripMenuItem");
            saveValuesToFileToolStripMenuItem.Image = Properties.Resources.Save;
            saveValuesToFileToolStripMenuItem.Name = "saveValuesToFileToolStripMenuItem";
            saveValuesToFileToolStripMenuItem.Click += new System.EventHandler(this.SaveValuesToFileToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            resources.ApplyResources(editToolStripMenuItem, "editToolStripMenuItem");
            editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PreventIncorectChangeOfThisDataToolStripMenuItem,
            copyValuesToClipBoardToolStripMenuItem});
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            // 
            // PreventIncorectChangeOfThisDataToolStripMenuItem
            // 
            resources.ApplyResources(this.PreventIncorectChangeOfThisDataToolStripMenuItem, "PreventIncorectChangeOfThisDataToolStripMenuItem");
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.Checked = true;
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.CheckOnClick = true;
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.Image = Properties.Resources.ImagePreventUnintendedDataChange;
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.Name = "PreventIncorectChangeOfThisDataToolStripMenuItem";
            // 
            // copyValuesToClipBoardToolStripMenuItem
            // 
            resources.ApplyResources(copyValuesToClipBoardToolStripMenuItem, "copyValuesToClipBoardToolStripMenuItem");
            copyValuesToClipBoardToolStripMenuItem.Image = Properties.Resources.Copy;
            copyValuesToClipBoardToolStripMenuItem.Name = "copyValuesToClipBoardToolStripMenuItem";
            copyValuesToClipBoardToolStripMenuItem.Click += new System.EventHandler(this.CopyValuesToClipBoardToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            resources.ApplyResources(viewToolStripMenuItem, "viewToolStripMenuItem");
            viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            ToolTipMenuItem,
            switchDisplayFormMenuItem});
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            // 
            // ToolTipMenuItem
            // 
            resources.ApplyResources(ToolTipMenuItem, "ToolTipMenuItem");
            ToolTipMenuItem.CheckOnClick = true;
            ToolTipMenuItem.Image = Properties.Resources.ToolTip;
            ToolTipMenuItem.Name = "ToolTipMenuItem";
            ToolTipMenuItem.Click += new System.EventHandler(this.ToolTipMenuItem_Click);
            // 
            // switchDisplayFormMenuItem
            // 
            resources.ApplyResources(switchDisplayFormMenuItem, "switchDisplayFormMenuItem");
            switchDisplayFormMenuItem.Name = "switchDisplayFormMenuItem";
            switchDisplayFormMenuItem.Click += new System.EventHandler(this.switchDisplayFormMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            resources.ApplyResources(windowToolStripMenuItem, "windowToolStripMenuItem");
            windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.windowPlacementMenuStripItem,
            adjustFormSizeToolStripMenuItem,
            windowToolStripSeparator,
            this.commandNameInputMenuItem,
            this.commandLaunchHistoryMenuItem});
            windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            // 
            // windowPlacementMenuStripItem
            // 
            resources.ApplyResources(this.windowPlacementMenuStripItem, "windowPlacementMenuStripItem");
            this.windowPlacementMenuStripItem.Image = Properties.Resources.ArrangeWindows;
            this.windowPlacementMenuStripItem.Name = "windowPlacementMenuStripItem";
            // 
            // adjustFormSizeToolStripMenuItem
            // 
            resources.ApplyResources(adjustFormSizeToolStripMenuItem, "adjustFormSizeToolStripMenuItem");
            adjustFormSizeToolStripMenuItem.Image = Properties.Resources.AdjustWindowSizeImage;
            adjustFormSizeToolStripMenuItem.Name = "adjustFormSizeToolStripMenuItem";
            adjustFormSizeToolStripMenuItem.Click += new System.EventHandler(this.adjustFormSizeToolStripMenuItem_Click);
            // 
            // windowToolStripSeparator
            // 
            resources.ApplyResources(windowToolStripSeparator, "windowToolStripSeparator");
            windowToolStripSeparator.Name = "windowToolStripSeparator";
            // 
            // commandNameInputMenuItem
            // 
            resources.ApplyResources(this.commandNameInputMenuItem, "commandNameInputMenuItem");
            this.commandNameInputMenuItem.Image = Properties.Resources.TextBox;
            this.commandNameInputMenuItem.Name = "commandNameInputMenuItem";
            this.commandNameInputMenuItem.Click += new System.EventHandler(this.commandNameInputMenuItem_Click);
            // 
            // commandLaunchHistoryMenuItem
            // 
            resources.ApplyResources(this.commandLaunchHistoryMenuItem, "commandLaunchHistoryMenuItem");
            this.commandLaunchHistoryMenuItem.Image = Properties.Resources.ImageHistory;
            this.commandLaunchHistoryMenuItem.Name = "commandLaunchHistoryMenuItem";
            this.commandLaunchHistoryMenuItem.Click += new System.EventHandler(this.commandLaunchHistoryMenuItem_Click);
            // 
            // logToolStripMenuItem
            // 
            resources.ApplyResources(logToolStripMenuItem, "logToolStripMenuItem");
            logToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpLogMenuItem,
            openDirectoryForDetailedLogToolStripMenuItem});
            logToolStripMenuItem.Name = "logToolStripMenuItem";
            // 
            // OpLogMenuItem
            // 
            resources.ApplyResources(this.OpLogMenuItem, "OpLogMenuItem");
            this.OpLogMenuItem.Image = Properties.Resources.OpenFile;
            this.OpLogMenuItem.Name = "OpLogMenuItem";
            this.OpLogMenuItem.Click += new System.EventHandler(this.OpLogMenuItem_Click);
            // 
            // openDirectoryForDetailedLogToolStripMenuItem
            // 
            resources.ApplyResources(openDirectoryForDetailedLogToolStripMenuItem, "openDirectoryForDetailedLogToolStripMenuItem");
            openDirectoryForDetailedLogToolStripMenuItem.Image = Properties.Resources.OpenFolder;
            openDirectoryForDetailedLogToolStripMenuItem.Name = "openDirectoryForDetailedLogToolStripMenuItem";
            openDirectoryForDetailedLogToolStripMenuItem.Click += new System.EventHandler(this.openDirectoryForDetailedLogToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            resources.ApplyResources(helpToolStripMenuItem, "helpToolStripMenuItem");
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpMenuItem,
            helpSearchNextToolStripMenuItem,
            helpSearchPreviousToolStripMenuItem});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            // 
            // helpMenuItem
            // 
            resources.ApplyResources(this.helpMenuItem, "helpMenuItem");
            this.helpMenuItem.CheckOnClick = true;
            this.helpMenuItem.Image = Properties.Resources.Help;
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Click += new System.EventHandler(this.CmdHelpMenuItem_Click);
            // 
            // helpSearchNextToolStripMenuItem
            // 
            resources.ApplyResources(helpSearchNextToolStripMenuItem, "helpSearchNextToolStripMenuItem");
            helpSearchNextToolStripMenuItem.Image = Properties.Resources.FindNext;
            helpSearchNextToolStripMenuItem.Name = "helpSearchNextToolStripMenuItem";
            helpSearchNextToolStripMenuItem.Click += new System.EventHandler(this.helpSearchMenuItem_Click);
            // 
            // helpSearchPreviousToolStripMenuItem
            // 
            resources.ApplyResources(helpSearchPreviousToolStripMenuItem, "helpSearchPreviousToolStripMenuItem");
            helpSearchPreviousToolStripMenuItem.Image = Properties.Resources.FindPrevious;
            helpSearchPreviousToolStripMenuItem.Name = "helpSearchPreviousToolStripMenuItem";
            helpSearchPreviousToolStripMenuItem.Click += new System.EventHandler(this.helpSearchMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            resources.ApplyResources(this.debugToolStripMenuItem, "debugToolStripMenuItem");
            this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setNodeValueToolStripMenuItem,
            this.rebootThisCommandToolStripMenuItem,
            this.contextMenuToolStripSeparator5,
            openValuesXmlWithAssociatedApplicationMenuItem,
            openValuesXmlWithXPathTestFormMenuItem,
            this.contextMenuToolStripSeparator6,
            this.openDirectoryToolStripMenuItem,
            this.openUiXmlWithAssociatedApplicationMenuItem,
            this.openUiXmlWithXPathTestFormMenuItem,
            this.openResourceXmlWithAssociatedApplicationMenuItem,
            this.openResourceXmlWithXPathTestFormMenuItem});
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            // 
            // setNodeValueToolStripMenuItem
            // 
            resources.ApplyResources(this.setNodeValueToolStripMenuItem, "setNodeValueToolStripMenuItem");
            this.setNodeValueToolStripMenuItem.Name = "setNodeValueToolStripMenuItem";
            this.setNodeValueToolStripMenuItem.Click += new System.EventHandler(this.setNodeValueToolStripMenuItem_Click);
            // 
            // rebootThisCommandToolStripMenuItem
            // 
            resources.ApplyResources(this.rebootThisCommandToolStripMenuItem, "rebootThisCommandToolStripMenuItem");
            this.rebootThisCommandToolStripMenuItem.Name = "rebootThisCommandToolStripMenuItem";
            this.rebootThisCommandToolStripMenuItem.Click += new System.EventHandler(this.rebootThisCommandToolStripMenuItem_Click);
            // 
            // contextMenuToolStripSeparator5
            // 
            resources.ApplyResources(this.contextMenuToolStripSeparator5, "contextMenuToolStripSeparator5");
            this.contextMenuToolStripSeparator5.Name = "contextMenuToolStripSeparator5";
            // 
            // openValuesXmlWithAssociatedApplicationMenuItem
            // 
            resources.ApplyResources(openValuesXmlWithAssociatedApplicationMenuItem, "openValuesXmlWithAssociatedApplicationMenuItem");
            openValuesXmlWithAssociatedApplicationMenuItem.Name = "openValuesXmlWithAssociatedApplicationMenuItem";
            openValuesXmlWithAssociatedApplicationMenuItem.Click += new System.EventHandler(this.openValuesXmlWithAssociatedApplicationMenuItem_Click);
            // 
            // openValuesXmlWithXPathTestFormMenuItem
            // 
            resources.ApplyResources(openValuesXmlWithXPathTestFormMenuItem, "openValuesXmlWithXPathTestFormMenuItem");
            openValuesXmlWithXPathTestFormMenuItem.Name = "openValuesXmlWithXPathTestFormMenuItem";
            openValuesXmlWithXPathTestFormMenuItem.Click += new System.EventHandler(this.openValuesXmlWithXPathTestFormMenuItem_Click);
            // 
            // contextMenuToolStripSeparator6
            // 
            resources.ApplyResources(this.contextMenuToolStripSeparator6, "contextMenuToolStripSeparator6");
            this.contextMenuToolStripSeparator6.Name = "contextMenuToolStripSeparator6";
            // 
            // openDirectoryToolStripMenuItem
            // 
            resources.ApplyResources(this.openDirectoryToolStripMenuItem, "openDirectoryToolStripMenuItem");
            this.openDirectoryToolStripMenuItem.Name = "openDirectoryToolStripMenuItem";
            this.openDirectoryToolStripMenuItem.Click += new System.EventHandler(this.openDirectoryToolStripMenuItem_Click);
            // 
            // openUiXmlWithAssociatedApplicationMenuItem
            // 
            resources.ApplyResources(this.openUiXmlWithAssociatedApplicationMenuItem, "openUiXmlWithAssociatedApplicationMenuItem");
            this.openUiXmlWithAssociatedApplicationMenuItem.Name = "openUiXmlWithAssociatedApplicationMenuItem";
            this.openUiXmlWithAssociatedApplicationMenuItem.Click += new System.EventHandler(this.openUiXmlWithAssociatedApplicationMenuItem_Click);
            // 
            // openUiXmlWithXPathTestFormMenuItem
            // 
            resources.ApplyResources(this.openUiXmlWithXPathTestFormMenuItem, "openUiXmlWithXPathTestFormMenuItem");
            this.openUiXmlWithXPathTestFormMenuItem.Name = "openUiXmlWithXPathTestFormMenuItem";
            this.openUiXmlWithXPathTestFormMenuItem.Click += new System.EventHandler(this.openUiXmlWithXPathTestFormMenuItem_Click);
            // 
            // openResourceXmlWithAssociatedApplicationMenuItem
            // 
            resources.ApplyResources(this.openResourceXmlWithAssociatedApplicationMenuItem, "openResourceXmlWithAssociatedApplicationMenuItem");
            this.openResourceXmlWithAssociatedApplicationMenuItem.Name = "openResourceXmlWithAssociatedApplicationMenuItem";
            this.openResourceXmlWithAssociatedApplicationMenuItem.Click += new System.EventHandler(this.openResourceXmlWithAssociatedApplicationMenuItem_Click);
            // 
            // openResourceXmlWithXPathTestFormMenuItem
            // 
            resources.ApplyResources(this.openResourceXmlWithXPathTestFormMenuItem, "openResourceXmlWithXPathTestFormMenuItem");
            this.openResourceXmlWithXPathTestFormMenuItem.Name = "openResourceXmlWithXPathTestFormMenuItem";
            this.openResourceXmlWithXPathTestFormMenuItem.Click += new System.EventHandler(this.openResourceXmlWithXPathTestFormMenuItem_Click);
            // 
            // helpContentTextBox
            // 
            resources.ApplyResources(this.helpContentTextBox, "helpContentTextBox");
            this.helpContentTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.helpContentTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.helpContentTextBox.DetectUrls = false;
            this.helpContentTextBox.HideSelection = false;
            this.helpContentTextBox.Name = "helpContentTextBox";
            this.helpContentTextBox.ReadOnly = true;
            this.helpContentTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.helpContentTextBox_PreviewKeyDown);
            this.helpContentTextBox.Validated += new System.EventHandler(this.helpContentTextBox_Validated);
            // 
            // helpOperationControlsPanel
            // 
            resources.ApplyResources(helpOperationControlsPanel, "helpOperationControlsPanel");
            helpOperationControlsPanel.Controls.Add(findLabel);
            helpOperationControlsPanel.Controls.Add(this.helpKeywordComboBox);
            helpOperationControlsPanel.Controls.Add(this.helpNextButton);
            helpOperationControlsPanel.Controls.Add(this.helpPrevButton);
            helpOperationControlsPanel.Name = "helpOperationControlsPanel";
            // 
            // findLabel
            // 
            resources.ApplyResources(findLabel, "findLabel");
            findLabel.Name = "findLabel";
            // 
            // helpKeywordComboBox
            // 
            resources.ApplyResources(this.helpKeywordComboBox, "helpKeywordComboBox");
            this.helpKeywordComboBox.FormattingEnabled = true;
            this.helpKeywordComboBox.Name = "helpKeywordComboBox";
            this.helpKeywordComboBox.TextChanged += new System.EventHandler(this.helpKeywordComboBox_TextChanged);
            // 
            // helpNextButton
            // 
            resources.ApplyResources(this.helpNextButton, "helpNextButton");
            this.helpNextButton.BackColor = System.Drawing.SystemColors.Control;
            this.helpNextButton.Name = "helpNextButton";
            this.helpNextButton.UseVisualStyleBackColor = true;
            this.helpNextButton.Click += new System.EventHandler(this.helpNextBtn_Click);
            // 
            // helpPrevButton
            // 
            resources.ApplyResources(this.helpPrevButton, "helpPrevButton");
            this.helpPrevButton.BackColor = System.Drawing.SystemColors.Control;
            this.helpPrevButton.Name = "helpPrevButton";
            this.helpPrevButton.UseVisualStyleBackColor = true;
            this.helpPrevButton.Click += new System.EventHandler(this.helpPrevButton_Click);
            // 
            // CommandForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CausesValidation = false;
            this.Controls.Add(this.toolStripContainer);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "CommandForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CommandForm_FormClosed);
            this.Load += new System.EventHandler(this.CommandForm_Load);
            this.Shown += new System.EventHandler(this.CommandForm_Shown);
            this.LocationChanged += new System.EventHandler(this.CommandForm_LocationChanged);
            helpTlp.ResumeLayout(false);
            helpTlp.PerformLayout();
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ContentPanel.PerformLayout();
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.ControlsAndHelpSc.Panel1.ResumeLayout(false);
            this.ControlsAndHelpSc.Panel1.PerformLayout();
            this.ControlsAndHelpSc.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ControlsAndHelpSc)).EndInit();
            this.ControlsAndHelpSc.ResumeLayout(false);
            descriptionFlp.ResumeLayout(false);
            descriptionFlp.PerformLayout();
            this.progressTableLayoutPanel.ResumeLayout(false);
            this.progressTableLayoutPanel.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            helpOperationControlsPanel.ResumeLayout(false);
            helpOperationControlsPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.TextBox errnTextBox;
        protected System.Windows.Forms.Label descriptionLabel;
        private XButton helpPrevButton;
        private XButton helpNextButton;
        private XComboBox helpKeywordComboBox;
        private XRichTextBox helpContentTextBox;
        protected System.Windows.Forms.StatusStrip StatusStrip;
        protected System.Windows.Forms.SplitContainer ControlsAndHelpSc;
        protected System.Windows.Forms.ToolStripStatusLabel messageStatusStrip;
        protected System.Windows.Forms.ToolStripStatusLabel dataAssignmentStatusLabel;
        private System.Windows.Forms.TableLayoutPanel progressTableLayoutPanel;
        private System.Windows.Forms.Label progressPercentageLabel;
        private System.Windows.Forms.ProgressBar partProgressBar;
        private System.Windows.Forms.Label progressItemNumbersLabel;
        private System.Windows.Forms.Label partProgressPercentageLabel;
        private System.Windows.Forms.ProgressBar totalProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel notifyFileUpdationToolStripStatusLabel;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowPlacementMenuStripItem;
        private System.Windows.Forms.ToolStripMenuItem OpLogMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setNodeValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebootThisCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator contextMenuToolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator contextMenuToolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem openDirectoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openUiXmlWithAssociatedApplicationMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openUiXmlWithXPathTestFormMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openResourceXmlWithAssociatedApplicationMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openResourceXmlWithXPathTestFormMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commandNameInputMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commandLaunchHistoryMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem PreventIncorectChangeOfThisDataToolStripMenuItem;
        protected System.Windows.Forms.ToolStripStatusLabel PreventUnintendedChangeOfThisDataStripStatusLabel;
    }
}
