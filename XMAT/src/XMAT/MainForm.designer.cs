using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Security.Cryptography;
using PbxCommunicator;
using MenuNodeLib;
namespace XMAT
{
    public partial class MainForm : Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            ChildItemsListView = new System.Windows.Forms.ListView();
            this.ChildItemImageList = new System.Windows.Forms.ImageList(this.components);
            this.closeSelectedItemButton = new System.Windows.Forms.Button();
            this.activateSelectedItemButton = new System.Windows.Forms.Button();
            this.tableLayoutPanelRectangle = new System.Windows.Forms.TableLayoutPanel();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
            this.panelBackgroundImage = new System.Windows.Forms.Panel();
            this.panelBackgroundImageOuter = new System.Windows.Forms.Panel();
            this.LoginToolItem = new System.Windows.Forms.ToolStripButton();
            this.LogoutToolItem = new System.Windows.Forms.ToolStripButton();
            this.PbxSettingToolItem = new System.Windows.Forms.ToolStripButton();
            this.BatchProcToolItem = new System.Windows.Forms.ToolStripButton();
            this.MainToolStrip = new System.Windows.Forms.ToolStrip();
            this.CompactModeToolItem = new System.Windows.Forms.ToolStripButton();
            this.mainToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.preventUnintendedDataChangeToolItem = new System.Windows.Forms.ToolStripButton();
            this.MainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.EmptyStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.PbxStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.OfficeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.FpcStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.TreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.AppMenuStrip = new System.Windows.Forms.MenuStrip();
            this.FileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CompactModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PbxMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoginMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PbxSettingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ActivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UserSettingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasswordModifyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LoginGradeSettingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WindowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CommandNameInputMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandLaunchHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MinimizeAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RestoreAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CommandMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.LogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogManagementMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogLimitationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchProcMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sendCommandInterfacesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanStartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AlarmMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TrafficMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AbortCollectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanLogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchAlwaysTreatRecrodAsSingleLineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preventUnintendedDataChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtensionalCharactersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtensionalCharactorsComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.HelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpOpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.VersionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DebugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeViewCommandMenu = new System.Windows.Forms.TreeView();
            this.panelCmdMenu = new System.Windows.Forms.Panel();
            this.textBoxDummy = new System.Windows.Forms.TextBox();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.tabPageCommand = new System.Windows.Forms.TabPage();
            this.tlPanelCommand = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanelCommand = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCollapseAll = new System.Windows.Forms.Button();
            this.buttonExpandAll = new System.Windows.Forms.Button();
            this.tabPageSearch = new System.Windows.Forms.TabPage();
            this.tlPanelSearch = new System.Windows.Forms.TableLayoutPanel();
            this.flPanelSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.panelKey = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxKeyword = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.listViewResult = new System.Windows.Forms.ListView();
            this.columnCommand = new System.Windows.Forms.ColumnHeader();
            this.columnContents = new System.Windows.Forms.ColumnHeader();
            this.toolStripSearchSubMenu = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSearchSubMenu = new System.Windows.Forms.ToolStripButton();
            this.tabPageWindow = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ColumnHeader columnWindowItemName;
            System.Windows.Forms.ColumnHeader columnWindowItemValue;
            System.Windows.Forms.Panel windowListPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.FlowLayoutPanel selectedChildItemOperatePanel = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.Label labelX = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelY  = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelWidth = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelHeight = new System.Windows.Forms.Label();
            System.Windows.Forms.ToolStripSeparator mainToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator mainToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator windowToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator windowToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.Panel panelBackgroundImageLeft = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel panelBackgroundImageRight = new System.Windows.Forms.Panel();
            windowListPanel.SuspendLayout();
            selectedChildItemOperatePanel.SuspendLayout();
            this.tableLayoutPanelRectangle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
            panelBackgroundImageRight.SuspendLayout();
            this.panelBackgroundImageOuter.SuspendLayout();
            this.MainToolStrip.SuspendLayout();
            this.MainStatusStrip.SuspendLayout();
            this.AppMenuStrip.SuspendLayout();
            this.panelCmdMenu.SuspendLayout();
            this.TabControl.SuspendLayout();
            this.tabPageCommand.SuspendLayout();
            this.tlPanelCommand.SuspendLayout();
            this.flowLayoutPanelCommand.SuspendLayout();
            this.tabPageSearch.SuspendLayout();
            this.tlPanelSearch.SuspendLayout();
            this.flPanelSearch.SuspendLayout();
            this.panelKey.SuspendLayout();
            this.toolStripSearchSubMenu.SuspendLayout();
            this.tabPageWindow.SuspendLayout();
            this.contextMenuStripCommandLaunchHistory = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.toolStripCommandText = new System.Windows.Forms.ToolStrip();
            this.toolStripTextBoxCommand = new XMAT.MainForm.ToolStripTextBoxCommand();
            this.toolStripCommandLaunch = new System.Windows.Forms.ToolStrip();
            this.toolStripSplitButtonLaunch = new System.Windows.Forms.ToolStripSplitButton();
            this.flowLayoutPanelScan = new System.Windows.Forms.FlowLayoutPanel();
            this.toolStripScan = new System.Windows.Forms.ToolStrip();
            this.ScanStartToolItem = new System.Windows.Forms.ToolStripButton();
            this.AlarmToolItem = new System.Windows.Forms.ToolStripButton();
            this.TrafficToolItem = new System.Windows.Forms.ToolStripButton();
            this.AbortToolItem = new System.Windows.Forms.ToolStripButton();
            this.ScanLogToolItem = new System.Windows.Forms.ToolStripButton();
            this.LampPanel = new System.Windows.Forms.Panel();
            this.panelTraffic = new System.Windows.Forms.Panel();
            this.panelSupervisor = new System.Windows.Forms.Panel();
            this.panelMinor = new System.Windows.Forms.Panel();
            this.panelMajor = new System.Windows.Forms.Panel();
            this.labelTraffic = new System.Windows.Forms.Label();
            this.labelSupervisor = new System.Windows.Forms.Label();
            this.labelMinor = new System.Windows.Forms.Label();
            this.labelMajor = new System.Windows.Forms.Label();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.sendCommandInterfacesOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.sendCommandInterfacesSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.ToolStripsPanel.SuspendLayout();
            this.toolStripCommandText.SuspendLayout();
            this.toolStripCommandLaunch.SuspendLayout();
            this.flowLayoutPanelScan.SuspendLayout();
            this.toolStripScan.SuspendLayout();
            this.LampPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeaderWindowItemName
            // 
            columnWindowItemName = new System.Windows.Forms.ColumnHeader();
            resources.ApplyResources(columnWindowItemName, "childItemsColumnHeader1");
            // 
            // columnHeaderWindowItemValue
            // 
            columnWindowItemValue = new System.Windows.Forms.ColumnHeader();
            resources.ApplyResources(columnWindowItemValue, "childItemsColumnHeader2");
            // 
            // windowListPanel
            // 
            windowListPanel.Controls.Add(ChildItemsListView);
            windowListPanel.Controls.Add(selectedChildItemOperatePanel);
            resources.ApplyResources(windowListPanel, "windowListPanel");
            windowListPanel.Name = "windowListPanel";
            // 
            // ChildItemsListView
            // 
            ChildItemsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnWindowItemName,
            columnWindowItemValue});
            resources.ApplyResources(ChildItemsListView, "ChildItemsListView");
            ChildItemsListView.FullRowSelect = true;
            ChildItemsListView.HideSelection = false;
            ChildItemsListView.Name = "ChildItemsListView";
            ChildItemsListView.SmallImageList = this.ChildItemImageList;
            ChildItemsListView.UseCompatibleStateImageBehavior = false;
            ChildItemsListView.View = System.Windows.Forms.View.Details;
            ChildItemsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ChildItemsListView_ColumnClick);
            ChildItemsListView.SelectedIndexChanged += new System.EventHandler(this.ChildItemsListView_SelectedIndexChanged);
            ChildItemsListView.DoubleClick += new System.EventHandler(this.ChildItemsListView_DoubleClick);
            ChildItemsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChildItemsListView_KeyDown);
            // 
            // ChildItemImageList
            // 
            this.ChildItemImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.ChildItemImageList, "ChildItemImageList");
            this.ChildItemImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // selectedChildItemOperatePanel
            //
            resources.ApplyResources(selectedChildItemOperatePanel, "selectedChildItemOperatePanel");
            selectedChildItemOperatePanel.Controls.Add(this.closeSelectedItemButton);
            selectedChildItemOperatePanel.Controls.Add(this.activateSelectedItemButton);
            selectedChildItemOperatePanel.Controls.Add(this.tableLayoutPanelRectangle);
            selectedChildItemOperatePanel.Name = "selectedChildItemOperatePanel";
            // 
            // closeSelectedItemButton
            // 
            resources.ApplyResources(this.closeSelectedItemButton, "closeSelectedItemButton");
            this.closeSelectedItemButton.Name = "closeSelectedItemButton";
            this.closeSelectedItemButton.UseVisualStyleBackColor = true;
            this.closeSelectedItemButton.Click += new System.EventHandler(this.closeSelectedItemButton_Click);
            // 
            // activateSelectedItemButton
            // 
            resources.ApplyResources(this.activateSelectedItemButton, "activateSelectedItemButton");
            this.activateSelectedItemButton.Name = "activateSelectedItemButton";
            this.activateSelectedItemButton.UseVisualStyleBackColor = true;
            this.activateSelectedItemButton.Click += new System.EventHandler(this.activateSelectedMenuItem_Click);
            // 
            // tableLayoutPanelRectangle
            // 
            resources.ApplyResources(this.tableLayoutPanelRectangle, "tableLayoutPanelRectangle");
            this.tableLayoutPanelRectangle.Controls.Add(labelX, 0, 0);
            this.tableLayoutPanelRectangle.Controls.Add(labelY, 1, 0);
            this.tableLayoutPanelRectangle.Controls.Add(labelWidth, 2, 0);
            this.tableLayoutPanelRectangle.Controls.Add(labelHeight, 3, 0);
            this.tableLayoutPanelRectangle.Controls.Add(this.numericUpDownX, 0, 1);
            this.tableLayoutPanelRectangle.Controls.Add(this.numericUpDownY, 1, 1);
            this.tableLayoutPanelRectangle.Controls.Add(this.numericUpDownWidth, 2, 1);
            this.tableLayoutPanelRectangle.Controls.Add(this.numericUpDownHeight, 3, 1);
            this.tableLayoutPanelRectangle.Name = "tableLayoutPanelRectangle";
            // 
            // labelX
            // 
            resources.ApplyResources(labelX, "labelX");
            labelX.Name = "labelX";
            // 
            // labelY
            // 
            resources.ApplyResources(labelY, "labelY");
            labelY.Name = "labelY";
            // 
            // labelWidth
            // 
            resources.ApplyResources(labelWidth, "labelWidth");
            labelWidth.Name = "labelWidth";
            // 
            // labelHeight
            // 
            resources.ApplyResources(labelHeight, "labelHeight");
            labelHeight.Name = "labelHeight";
            // 
            // numericUpDownX
            // 
            resources.ApplyResources(this.numericUpDownX, "numericUpDownX");
            this.numericUpDownX.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownX.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.ValueChanged += new System.EventHandler(this.numericUpDownRectangle_ValueChanged);
            // 
            // numericUpDownY
            // 
            resources.ApplyResources(this.numericUpDownY, "numericUpDownY");
            this.numericUpDownY.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownY.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.ValueChanged += new System.EventHandler(this.numericUpDownRectangle_ValueChanged);
            // 
            // numericUpDownWidth
            // 
            resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
            this.numericUpDownWidth.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownWidth.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.numericUpDownRectangle_ValueChanged);
            // 
            // numericUpDownHeight
            // 
            resources.ApplyResources(this.numericUpDownHeight, "numericUpDownHeight");
            this.numericUpDownHeight.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numericUpDownHeight.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.numericUpDownHeight.Name = "numericUpDownHeight";
            this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.numericUpDownRectangle_ValueChanged);
            // 
            // mainToolStripSeparator1
            // 
            mainToolStripSeparator1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            mainToolStripSeparator1.Name = "mainToolStripSeparator1";
            resources.ApplyResources(mainToolStripSeparator1, "mainToolStripSeparator1");
            // 
            // LoginToolItem
            //
            this.LoginToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.LoginToolItem, "LoginToolItem");
            this.LoginToolItem.Name = "LoginToolItem";
            this.LoginToolItem.Click += new System.EventHandler(this.LoginMenuItem_Click);
            // 
            // LogoutToolItem
            // 
            this.LogoutToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.LogoutToolItem, "LogoutToolItem");
            this.LogoutToolItem.Name = "LogoutToolItem";
            this.LogoutToolItem.Click += new System.EventHandler(this.LogoutMenuItem_Click);
            // 
            // PbxSettingToolItem
            // 
            this.PbxSettingToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.PbxSettingToolItem, "PbxSettingToolItem");
            this.PbxSettingToolItem.Name = "PbxSettingToolItem";
            this.PbxSettingToolItem.Click += new System.EventHandler(this.PbxSettingMenuItem_Click);
            // 
            // BatchProcToolItem
            // 
            this.BatchProcToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.BatchProcToolItem, "BatchProcToolItem");
            this.BatchProcToolItem.Name = "BatchProcToolItem";
            this.BatchProcToolItem.Click += new System.EventHandler(this.BatchProcMenuItem_Click);
            // 
            // mainToolStripSeparator2
            // 
            mainToolStripSeparator2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            mainToolStripSeparator2.Name = "mainToolStripSeparator2";
            resources.ApplyResources(mainToolStripSeparator2, "mainToolStripSeparator2");
            // 
            // windowToolStripSeparator2
            // 
            windowToolStripSeparator2.Name = "windowToolStripSeparator2";
            resources.ApplyResources(windowToolStripSeparator2, "windowToolStripSeparator2");
            // 
            // windowToolStripSeparator1
            // 
            windowToolStripSeparator1.Name = "windowToolStripSeparator1";
            resources.ApplyResources(windowToolStripSeparator1, "windowToolStripSeparator1");
            // 
            // MainToolStrip
            // 
            resources.ApplyResources(this.MainToolStrip, "MainToolStrip");
            this.MainToolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.MainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.MainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CompactModeToolItem,
            mainToolStripSeparator1,
            this.LoginToolItem,
            this.LogoutToolItem,
            this.PbxSettingToolItem,
            mainToolStripSeparator2,
            this.BatchProcToolItem,
            this.mainToolStripSeparator3,
            this.preventUnintendedDataChangeToolItem});
            this.MainToolStrip.Name = "MainToolStrip";
            this.MainToolStrip.TabStop = true;
            // 
            // CompactModeToolItem
            //
            this.CompactModeToolItem.CheckOnClick = true;
            this.CompactModeToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.CompactModeToolItem, "CompactModeToolItem");
            this.CompactModeToolItem.Name = "CompactModeToolItem";
            this.CompactModeToolItem.CheckedChanged += new System.EventHandler(this.CompactModeToolItem_CheckedChanged);
            // 
            // mainToolStripSeparator3
            // 
            this.mainToolStripSeparator3.Name = "mainToolStripSeparator3";
            resources.ApplyResources(this.mainToolStripSeparator3, "mainToolStripSeparator3");
            // 
            // preventUnintendedDataChangeToolItem
            // 
            this.preventUnintendedDataChangeToolItem.Checked = true;
            this.preventUnintendedDataChangeToolItem.CheckOnClick = true;
            this.preventUnintendedDataChangeToolItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.preventUnintendedDataChangeToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.preventUnintendedDataChangeToolItem.Image = global::XMAT.Properties.Resources.ImagePreventUnintendedDataChange;
            this.preventUnintendedDataChangeToolItem.Name = "preventUnintendedDataChangeToolItem";
            resources.ApplyResources(this.preventUnintendedDataChangeToolItem, "preventUnintendedDataChangeToolItem");
            this.preventUnintendedDataChangeToolItem.CheckedChanged += new System.EventHandler(this.preventUnintendedDataChangeToolItem_CheckedChanged);
            // 
            // MainStatusStrip
            // 
            this.MainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EmptyStatusLabel,
            this.PbxStatusLabel,
            this.OfficeStatusLabel,
            this.FpcStatusLabel});
            resources.ApplyResources(this.MainStatusStrip, "MainStatusStrip");
            this.MainStatusStrip.Name = "MainStatusStrip";
            // 
            // EmptyStatusLabel
            // 
            this.EmptyStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.EmptyStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.EmptyStatusLabel, "EmptyStatusLabel");
            this.EmptyStatusLabel.Name = "EmptyStatusLabel";
            this.EmptyStatusLabel.Spring = true;
            // 
            // PbxStatusLabel
            // 
            this.PbxStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            this.PbxStatusLabel.Name = "PbxStatusLabel";
            this.PbxStatusLabel.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            resources.ApplyResources(this.PbxStatusLabel, "PbxStatusLabel");
            // 
            // OfficeStatusLabel
            // 
            this.OfficeStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            this.OfficeStatusLabel.Name = "OfficeStatusLabel";
            this.OfficeStatusLabel.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            resources.ApplyResources(this.OfficeStatusLabel, "OfficeStatusLabel");
            // 
            // FpcStatusLabel
            // 
            this.FpcStatusLabel.Name = "FpcStatusLabel";
            this.FpcStatusLabel.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            resources.ApplyResources(this.FpcStatusLabel, "FpcStatusLabel");
            // 
            // TreeImageList
            // 
            this.TreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeImageList.ImageStream")));
            this.TreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.TreeImageList.Images.SetKeyName(0, "Close");
            this.TreeImageList.Images.SetKeyName(1, "Open");
            this.TreeImageList.Images.SetKeyName(2, "Command");
            this.TreeImageList.Images.SetKeyName(3, "PrereleaseClose");
            this.TreeImageList.Images.SetKeyName(4, "PrereleaseOpen");
            // 
            // AppMenuStrip
            // 
            resources.ApplyResources(this.AppMenuStrip, "AppMenuStrip");
            this.AppMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMenuItem,
            this.ViewMenuItem,
            this.PbxMenuItem,
            this.UserMenuItem,
            this.WindowMenuItem,
            this.LogMenuItem,
            this.ToolMenuItem,
            this.ScanMenuItem,
            this.SettingsMenuItem,
            this.HelpMenuItem,
            this.DebugToolStripMenuItem});
            this.AppMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.AppMenuStrip.Name = "AppMenuStrip";
            // 
            // FileMenuItem
            // 
            this.FileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenMenuItem,
            this.ExitMenuItem});
            this.FileMenuItem.Name = "FileMenuItem";
            this.FileMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.FileMenuItem, "FileMenuItem");
            // 
            // OpenMenuItem
            // 
            this.OpenMenuItem.Image = global::XMAT.Properties.Resources.OpenFile;
            this.OpenMenuItem.Name = "OpenMenuItem";
            resources.ApplyResources(this.OpenMenuItem, "OpenMenuItem");
            this.OpenMenuItem.Click += new System.EventHandler(this.OpenMenuItem_Click);
            // 
            // ExitMenuItem
            // 
            resources.ApplyResources(this.ExitMenuItem, "ExitMenuItem");
            this.ExitMenuItem.Name = "ExitMenuItem";
            this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
            // 
            // ViewMenuItem
            // 
            this.ViewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CompactModeMenuItem});
            this.ViewMenuItem.Name = "ViewMenuItem";
            this.ViewMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.ViewMenuItem, "ViewMenuItem");
            // 
            // CompactModeMenuItem
            // 
            this.CompactModeMenuItem.CheckOnClick = true;
            resources.ApplyResources(this.CompactModeMenuItem, "CompactModeMenuItem");
            this.CompactModeMenuItem.Name = "CompactModeMenuItem";
            this.CompactModeMenuItem.Click += new System.EventHandler(this.CompactModeMenuItem_Click);
            // 
            // PbxMenuItem
            // 
            this.PbxMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoginMenuItem,
            this.LogoutMenuItem,
            this.PbxSettingMenuItem,
            this.ActivateMenuItem});
            this.PbxMenuItem.Name = "PbxMenuItem";
            this.PbxMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.PbxMenuItem, "PbxMenuItem");
            // 
            // LoginMenuItem
            // 
            resources.ApplyResources(this.LoginMenuItem, "LoginMenuItem");
            this.LoginMenuItem.Name = "LoginMenuItem";
            this.LoginMenuItem.Click += new System.EventHandler(this.LoginMenuItem_Click);
            // 
            // LogoutMenuItem
            // 
            resources.ApplyResources(this.LogoutMenuItem, "LogoutMenuItem");
            this.LogoutMenuItem.Name = "LogoutMenuItem";
            this.LogoutMenuItem.Click += new System.EventHandler(this.LogoutMenuItem_Click);
            // 
            // PbxSettingMenuItem
            // 
            resources.ApplyResources(this.PbxSettingMenuItem, "PbxSettingMenuItem");
            this.PbxSettingMenuItem.Name = "PbxSettingMenuItem";
            this.PbxSettingMenuItem.Click += new System.EventHandler(this.PbxSettingMenuItem_Click);
            // 
            // ActivateMenuItem
            // 
            resources.ApplyResources(this.ActivateMenuItem, "ActivateMenuItem");
            this.ActivateMenuItem.Name = "ActivateMenuItem";
            this.ActivateMenuItem.Click += new System.EventHandler(this.ActivateMenuItem_Click);
            // 
            // UserMenuItem
            // 
            this.UserMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UserSettingMenuItem,
            this.PasswordModifyMenuItem,
            this.LoginGradeSettingMenuItem});
            this.UserMenuItem.Name = "UserMenuItem";
            this.UserMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.UserMenuItem, "UserMenuItem");
            // 
            // UserSettingMenuItem
            // 
            resources.ApplyResources(this.UserSettingMenuItem, "UserSettingMenuItem");
            this.UserSettingMenuItem.Name = "UserSettingMenuItem";
            this.UserSettingMenuItem.Click += new System.EventHandler(this.UserSettingMenuItem_Click);
            // 
            // PasswordModifyMenuItem
            // 
            resources.ApplyResources(this.PasswordModifyMenuItem, "PasswordModifyMenuItem");
            this.PasswordModifyMenuItem.Name = "PasswordModifyMenuItem";
            this.PasswordModifyMenuItem.Click += new System.EventHandler(this.PasswordModifyMenuItem_Click);
            // 
            // LoginGradeSettingMenuItem
            // 
            resources.ApplyResources(this.LoginGradeSettingMenuItem, "LoginGradeSettingMenuItem");
            this.LoginGradeSettingMenuItem.Name = "LoginGradeSettingMenuItem";
            this.LoginGradeSettingMenuItem.Click += new System.EventHandler(this.LoginGradeSettingMenuItem_Click);
            // 
            // WindowMenuItem
            // 
            this.WindowMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CommandNameInputMenuItem,
            this.commandLaunchHistoryMenuItem,
            windowToolStripSeparator1,
            this.CloseAllMenuItem,
            windowToolStripSeparator2,
            this.MinimizeAllMenuItem,
            this.RestoreAllMenuItem,
            this.CommandMenuSeparator});
            this.WindowMenuItem.Name = "WindowMenuItem";
            this.WindowMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.WindowMenuItem, "WindowMenuItem");
            this.WindowMenuItem.DropDownOpening += new System.EventHandler(this.CommandMenuItem_DropDownOpening);
            // 
            // CommandNameInputMenuItem
            // 
            this.CommandNameInputMenuItem.Image = global::XMAT.Properties.Resources.TextBox;
            resources.ApplyResources(this.CommandNameInputMenuItem, "CommandNameInputMenuItem");
            this.CommandNameInputMenuItem.Name = "CommandNameInputMenuItem";
            this.CommandNameInputMenuItem.Click += new System.EventHandler(this.commandNameInputToolStripMenuItem_Click);
            // 
            // commandLaunchHistoryMenuItem
            // 
            this.commandLaunchHistoryMenuItem.Image = global::XMAT.Properties.Resources.ImageHistory;
            resources.ApplyResources(this.commandLaunchHistoryMenuItem, "commandLaunchHistoryMenuItem");
            this.commandLaunchHistoryMenuItem.Name = "commandLaunchHistoryMenuItem";
            this.commandLaunchHistoryMenuItem.Click += new System.EventHandler(this.commandLaunchHistoryMenuItem_Click);
            // 
            // CloseAllMenuItem
            // 
            this.CloseAllMenuItem.Name = "CloseAllMenuItem";
            resources.ApplyResources(this.CloseAllMenuItem, "CloseAllMenuItem");
            this.CloseAllMenuItem.Click += new System.EventHandler(this.closeAllMenuItem_Click);
            // 
            // MinimizeAllMenuItem
            // 
            this.MinimizeAllMenuItem.Name = "MinimizeAllMenuItem";
            resources.ApplyResources(this.MinimizeAllMenuItem, "MinimizeAllMenuItem");
            this.MinimizeAllMenuItem.Click += new System.EventHandler(this.minimizeAllMenuItem_Click);
            // 
            // RestoreAllMenuItem
            // 
            this.RestoreAllMenuItem.Name = "RestoreAllMenuItem";
            resources.ApplyResources(this.RestoreAllMenuItem, "RestoreAllMenuItem");
            this.RestoreAllMenuItem.Click += new System.EventHandler(this.restoreAllMenuItem_Click);
            // 
            // CommandMenuSeparator
            // 
            this.CommandMenuSeparator.Name = "CommandMenuSeparator";
            resources.ApplyResources(this.CommandMenuSeparator, "CommandMenuSeparator");
            // 
            // LogMenuItem
            // 
            this.LogMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LogManagementMenuItem,
            this.LogLimitationMenuItem});
            this.LogMenuItem.Name = "LogMenuItem";
            this.LogMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.LogMenuItem, "LogMenuItem");
            // 
            // LogManagementMenuItem
            // 
            resources.ApplyResources(this.LogManagementMenuItem, "LogManagementMenuItem");
            this.LogManagementMenuItem.Name = "LogManagementMenuItem";
            this.LogManagementMenuItem.Click += new System.EventHandler(this.LogManagementMenuItem_Click);
            // 
            // LogLimitationMenuItem
            // 
            resources.ApplyResources(this.LogLimitationMenuItem, "LogLimitationMenuItem");
            this.LogLimitationMenuItem.Name = "LogLimitationMenuItem";
            this.LogLimitationMenuItem.Click += new System.EventHandler(this.LogLimitationMenuItem_Click);
            // 
            // ToolMenuItem
            // 
            this.ToolMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BatchProcMenuItem,
            this.toolsToolStripSeparator1,
            this.sendCommandInterfacesToolStripMenuItem});
            this.ToolMenuItem.Name = "ToolMenuItem";
            this.ToolMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.ToolMenuItem, "ToolMenuItem");
            // 
            // BatchProcMenuItem
            // 
            resources.ApplyResources(this.BatchProcMenuItem, "BatchProcMenuItem");
            this.BatchProcMenuItem.Name = "BatchProcMenuItem";
            this.BatchProcMenuItem.Click += new System.EventHandler(this.BatchProcMenuItem_Click);
            // 
            // toolsToolStripSeparator1
            // 
            this.toolsToolStripSeparator1.Name = "toolsToolStripSeparator1";
            resources.ApplyResources(this.toolsToolStripSeparator1, "toolsToolStripSeparator1");
            // 
            // sendCommandInterfacesToolStripMenuItem
            // 
            this.sendCommandInterfacesToolStripMenuItem.Name = "sendCommandInterfacesToolStripMenuItem";
            resources.ApplyResources(this.sendCommandInterfacesToolStripMenuItem, "sendCommandInterfacesToolStripMenuItem");
            this.sendCommandInterfacesToolStripMenuItem.Click += new System.EventHandler(this.sendCommandInterfacesToolStripMenuItem_Click);
            // 
            // ScanMenuItem
            // 
            this.ScanMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScanStartMenuItem,
            this.AlarmMenuItem,
            this.TrafficMenuItem,
            this.AbortCollectMenuItem,
            this.ScanLogMenuItem});
            this.ScanMenuItem.Name = "ScanMenuItem";
            this.ScanMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.ScanMenuItem, "ScanMenuItem");
            // 
            // ScanStartMenuItem
            // 
            this.ScanStartMenuItem.Name = "ScanStartMenuItem";
            resources.ApplyResources(this.ScanStartMenuItem, "ScanStartMenuItem");
            this.ScanStartMenuItem.Click += new System.EventHandler(this.ScanStartMenuItem_Click);
            // 
            // AlarmMenuItem
            // 
            this.AlarmMenuItem.Name = "AlarmMenuItem";
            resources.ApplyResources(this.AlarmMenuItem, "AlarmMenuItem");
            this.AlarmMenuItem.Click += new System.EventHandler(this.AlarmMenuItem_Click);
            // 
            // TrafficMenuItem
            // 
            this.TrafficMenuItem.Name = "TrafficMenuItem";
            resources.ApplyResources(this.TrafficMenuItem, "TrafficMenuItem");
            this.TrafficMenuItem.Click += new System.EventHandler(this.TrafficMenuItem_Click);
            // 
            // AbortCollectMenuItem
            // 
            this.AbortCollectMenuItem.Name = "AbortCollectMenuItem";
            resources.ApplyResources(this.AbortCollectMenuItem, "AbortCollectMenuItem");
            this.AbortCollectMenuItem.Click += new System.EventHandler(this.AbortCollectMenuItem_Click);
            // 
            // ScanLogMenuItem
            // 
            this.ScanLogMenuItem.Name = "ScanLogMenuItem";
            resources.ApplyResources(this.ScanLogMenuItem, "ScanLogMenuItem");
            this.ScanLogMenuItem.Click += new System.EventHandler(this.ScanLogMenuItem_Click);
            // 
            // SettingsMenuItem
            // 
            this.SettingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BatchConfigMenuItem,
            this.preventUnintendedDataChangeMenuItem,
            this.ExtensionalCharactersMenuItem});
            this.SettingsMenuItem.Name = "SettingsMenuItem";
            resources.ApplyResources(this.SettingsMenuItem, "SettingsMenuItem");
            // 
            // BatchConfigMenuItem
            // 
            this.BatchConfigMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchAlwaysTreatRecrodAsSingleLineMenuItem});
            this.BatchConfigMenuItem.Name = "BatchConfigMenuItem";
            resources.ApplyResources(this.BatchConfigMenuItem, "BatchConfigMenuItem");
            // 
            // batchAlwaysTreatRecrodAsSingleLineMenuItem
            // 
            this.batchAlwaysTreatRecrodAsSingleLineMenuItem.CheckOnClick = true;
            this.batchAlwaysTreatRecrodAsSingleLineMenuItem.Name = "batchAlwaysTreatRecrodAsSingleLineMenuItem";
            resources.ApplyResources(this.batchAlwaysTreatRecrodAsSingleLineMenuItem, "batchAlwaysTreatRecrodAsSingleLineMenuItem");
            this.batchAlwaysTreatRecrodAsSingleLineMenuItem.Click += new System.EventHandler(this.batchAlwaysTreatRecrodAsSingleLineMenuItem_Click);
            // 
            // preventUnintendedDataChangeMenuItem
            // 
            this.preventUnintendedDataChangeMenuItem.Checked = true;
            this.preventUnintendedDataChangeMenuItem.CheckOnClick = true;
            this.preventUnintendedDataChangeMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.preventUnintendedDataChangeMenuItem.Image = global::XMAT.Properties.Resources.ImagePreventUnintendedDataChange;            
            this.preventUnintendedDataChangeMenuItem.Name = "preventUnintendedDataChangeMenuItem";
            resources.ApplyResources(this.preventUnintendedDataChangeMenuItem, "preventUnintendedDataChangeMenuItem");
            this.preventUnintendedDataChangeMenuItem.CheckedChanged += new System.EventHandler(this.preventUnintendedDataChangeMenuItem_CheckedChanged);
            // 
            // ExtensionalCharactersMenuItem
            // 
            this.ExtensionalCharactersMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExtensionalCharactorsComboBox});
            this.ExtensionalCharactersMenuItem.Name = "ExtensionalCharactersMenuItem";
            resources.ApplyResources(this.ExtensionalCharactersMenuItem, "ExtensionalCharactersMenuItem");
            this.ExtensionalCharactersMenuItem.DropDownClosed += new System.EventHandler(this.ExtensionalCharactersMenuItem_DropDownClosed);
            // 
            // ExtensionalCharactorsComboBox
            // 
            this.ExtensionalCharactorsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ExtensionalCharactorsComboBox, "ExtensionalCharactorsComboBox");
            this.ExtensionalCharactorsComboBox.Name = "ExtensionalCharactorsComboBox";
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HelpOpenMenuItem,
            this.toolStripSeparator1,
            this.VersionMenuItem});
            this.HelpMenuItem.Name = "HelpMenuItem";
            this.HelpMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.HelpMenuItem, "HelpMenuItem");
            // 
            // HelpOpenMenuItem
            // 
            resources.ApplyResources(this.HelpOpenMenuItem, "HelpOpenMenuItem");
            this.HelpOpenMenuItem.Name = "HelpOpenMenuItem";
            this.HelpOpenMenuItem.Click += new System.EventHandler(this.HelpOpenMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // VersionMenuItem
            // 
            this.VersionMenuItem.Name = "VersionMenuItem";
            resources.ApplyResources(this.VersionMenuItem, "VersionMenuItem");
            this.VersionMenuItem.Click += new System.EventHandler(this.VersionMenuItem_Click);
            // 
            // DebugToolStripMenuItem
            // 
            this.DebugToolStripMenuItem.Name = "DebugToolStripMenuItem";
            this.DebugToolStripMenuItem.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.DebugToolStripMenuItem, "DebugToolStripMenuItem");
            // 
            // treeViewCommandMenu
            // 
            this.treeViewCommandMenu.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeViewCommandMenu, "treeViewCommandMenu");
            this.treeViewCommandMenu.ImageList = this.TreeImageList;
            this.treeViewCommandMenu.Name = "treeViewCommandMenu";
            this.treeViewCommandMenu.ShowNodeToolTips = true;
            this.treeViewCommandMenu.ShowPlusMinus = false;
            this.treeViewCommandMenu.ShowRootLines = false;
            this.treeViewCommandMenu.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCommandMenu_AfterCollapse);
            this.treeViewCommandMenu.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCommandMenu_AfterExpand);
            this.treeViewCommandMenu.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewCommandMenu_NodeMouseClick);
            this.treeViewCommandMenu.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewCommandMenu_NodeMouseDoubleClick);
            this.treeViewCommandMenu.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewCommandMenu_KeyDown);
            // 
            // panelCmdMenu
            // 
            this.panelCmdMenu.Controls.Add(this.textBoxDummy);
            this.panelCmdMenu.Controls.Add(this.TabControl);
            resources.ApplyResources(this.panelCmdMenu, "panelCmdMenu");
            this.panelCmdMenu.Name = "panelCmdMenu";
            // 
            // textBoxDummy
            // 
            resources.ApplyResources(this.textBoxDummy, "textBoxDummy");
            this.textBoxDummy.Name = "textBoxDummy";
            this.textBoxDummy.TabStop = false;
            // 
            // TabControl
            // 
            resources.ApplyResources(this.TabControl, "TabControl");
            this.TabControl.Controls.Add(this.tabPageCommand);
            this.TabControl.Controls.Add(this.tabPageSearch);
            this.TabControl.Controls.Add(this.tabPageWindow);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            // 
            // tabPageCommand
            // 
            this.tabPageCommand.Controls.Add(this.tlPanelCommand);
            resources.ApplyResources(this.tabPageCommand, "tabPageCommand");
            this.tabPageCommand.Name = "tabPageCommand";
            this.tabPageCommand.UseVisualStyleBackColor = true;
            // 
            // tlPanelCommand
            // 
            resources.ApplyResources(this.tlPanelCommand, "tlPanelCommand");
            // 
            // tlPanelCommand.Controls
            // 
            this.tlPanelCommand.Controls.Add(this.flowLayoutPanelCommand, 0, 2);
            this.tlPanelCommand.Controls.Add(this.treeViewCommandMenu, 0, 1);
            this.tlPanelCommand.Name = "tlPanelCommand";
            // 
            // flowLayoutPanelCommand
            // 
            resources.ApplyResources(this.flowLayoutPanelCommand, "flowLayoutPanelCommand");
            this.flowLayoutPanelCommand.Controls.Add(this.buttonCollapseAll);
            this.flowLayoutPanelCommand.Controls.Add(this.buttonExpandAll);
            this.flowLayoutPanelCommand.Name = "flowLayoutPanelCommand";
            // 
            // buttonCollapseAll
            // 
            resources.ApplyResources(this.buttonCollapseAll, "buttonCollapseAll");
            this.buttonCollapseAll.Name = "buttonCollapseAll";
            this.buttonCollapseAll.UseVisualStyleBackColor = true;
            this.buttonCollapseAll.Click += new System.EventHandler(this.buttonCollapseAll_Click);
            // 
            // buttonExpandAll
            // 
            resources.ApplyResources(this.buttonExpandAll, "buttonExpandAll");
            this.buttonExpandAll.Name = "buttonExpandAll";
            this.buttonExpandAll.UseVisualStyleBackColor = true;
            this.buttonExpandAll.Click += new System.EventHandler(this.buttonExpandAll_Click);
            // 
            // tabPageSearch
            // 
            this.tabPageSearch.Controls.Add(this.tlPanelSearch);
            this.tabPageSearch.Controls.Add(this.toolStripSearchSubMenu);
            resources.ApplyResources(this.tabPageSearch, "tabPageSearch");
            this.tabPageSearch.Name = "tabPageSearch";
            this.tabPageSearch.UseVisualStyleBackColor = true;
            // 
            // tlPanelSearch
            // 
            resources.ApplyResources(this.tlPanelSearch, "tlPanelSearch");
            // 
            // tlPanelSearch.Controls
            // 
            this.tlPanelSearch.Controls.Add(this.flPanelSearch, 0, 0);
            this.tlPanelSearch.Controls.Add(this.listViewResult, 0, 1);
            this.tlPanelSearch.Name = "tlPanelSearch";
            // 
            // flPanelSearch
            // 
            resources.ApplyResources(this.flPanelSearch, "flPanelSearch");
            this.flPanelSearch.Controls.Add(this.panelKey);
            this.flPanelSearch.Controls.Add(this.buttonSearch);
            this.flPanelSearch.Name = "flPanelSearch";
            // 
            // panelKey
            // 
            this.panelKey.Controls.Add(this.label6);
            this.panelKey.Controls.Add(this.textBoxKeyword);
            resources.ApplyResources(this.panelKey, "panelKey");
            this.panelKey.Name = "panelKey";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBoxKeyword
            // 
            resources.ApplyResources(this.textBoxKeyword, "textBoxKeyword");
            this.textBoxKeyword.Name = "textBoxKeyword";
            this.textBoxKeyword.Enter += new System.EventHandler(this.textBoxCommon_Enter);
            this.textBoxKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxKeyword_KeyDown);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // listViewResult
            // 
            this.listViewResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnCommand,
            this.columnContents});
            resources.ApplyResources(this.listViewResult, "listViewResult");
            this.listViewResult.FullRowSelect = true;
            this.listViewResult.MultiSelect = false;
            this.listViewResult.Name = "listViewResult";
            this.listViewResult.ShowItemToolTips = true;
            this.listViewResult.UseCompatibleStateImageBehavior = false;
            this.listViewResult.View = System.Windows.Forms.View.Details;
            this.listViewResult.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewResult_ColumnClick);
            this.listViewResult.DoubleClick += new System.EventHandler(this.listViewResult_DoubleClick);
            this.listViewResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewResult_KeyDown);
            this.listViewResult.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewResult_MouseUp);
            // 
            // columnCommand
            // 
            resources.ApplyResources(this.columnCommand, "columnCommand");
            // 
            // columnContents
            // 
            resources.ApplyResources(this.columnContents, "columnContents");
            // 
            // toolStripSearchSubMenu
            // 
            this.toolStripSearchSubMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSearchSubMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSearchSubMenu});
            resources.ApplyResources(this.toolStripSearchSubMenu, "toolStripSearchSubMenu");
            this.toolStripSearchSubMenu.Name = "toolStripSearchSubMenu";
            this.toolStripSearchSubMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripSearchSubMenu.TabStop = true;
            // 
            // toolStripButtonSearchSubMenu
            // 
            this.toolStripButtonSearchSubMenu.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSearchSubMenu.Checked = true;
            this.toolStripButtonSearchSubMenu.CheckOnClick = true;
            this.toolStripButtonSearchSubMenu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonSearchSubMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSearchSubMenu, "toolStripButtonSearchSubMenu");
            this.toolStripButtonSearchSubMenu.Name = "toolStripButtonSearchSubMenu";
            // 
            // tabPageWindow
            // 
            this.tabPageWindow.Controls.Add(windowListPanel);
            resources.ApplyResources(this.tabPageWindow, "tabPageWindow");
            this.tabPageWindow.Name = "tabPageWindow";
            this.tabPageWindow.UseVisualStyleBackColor = true;
            this.tabPageWindow.SizeChanged += new System.EventHandler(this.tabChildWindow_SizeChanged);
            // 
            // contextMenuStripCommandLaunchHistory
            // 
            this.contextMenuStripCommandLaunchHistory.Name = "contextMenuStripCommandHistory";
            this.contextMenuStripCommandLaunchHistory.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStripCommandLaunchHistory, "contextMenuStripCommandLaunchHistory");
            this.contextMenuStripCommandLaunchHistory.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripCommandLaunchHistory_Opening);
            // 
            // ToolStripsPanel
            // 
            resources.ApplyResources(this.ToolStripsPanel, "ToolStripsPanel");
            this.ToolStripsPanel.Controls.Add(this.MainToolStrip);
            this.ToolStripsPanel.Controls.Add(this.toolStripCommandText);
            this.ToolStripsPanel.Controls.Add(this.toolStripCommandLaunch);
            this.ToolStripsPanel.Controls.Add(this.flowLayoutPanelScan);
            this.ToolStripsPanel.Name = "ToolStripsPanel";
            // 
            // toolStripCommandText
            // 
            this.toolStripCommandText.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.toolStripCommandText, "toolStripCommandText");
            this.toolStripCommandText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBoxCommand});
            this.toolStripCommandText.Name = "toolStripCommandText";
            this.toolStripCommandText.TabStop = true;
            // 
            // toolStripTextBoxCommand
            //
            this.toolStripTextBoxCommand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.toolStripTextBoxCommand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.toolStripTextBoxCommand.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTextBoxCommand.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.toolStripTextBoxCommand, "toolStripTextBoxCommand");
            this.toolStripTextBoxCommand.Margin = new System.Windows.Forms.Padding(3, 0, 2, 0);
            this.toolStripTextBoxCommand.Name = "toolStripTextBoxCommand";
            this.toolStripTextBoxCommand.Enter += new System.EventHandler(this.toolStripTextBoxCommand_Enter);
            this.toolStripTextBoxCommand.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTextBoxCommand_KeyDown);
            // 
            // toolStripCommandLaunch
            //
            this.toolStripCommandLaunch.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripCommandLaunch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonLaunch});
            resources.ApplyResources(this.toolStripCommandLaunch, "toolStripCommandLaunch");
            this.toolStripCommandLaunch.Name = "toolStripCommandLaunch";
            this.toolStripCommandLaunch.TabStop = true;
            // 
            // toolStripSplitButtonLaunch
            // 
            this.toolStripSplitButtonLaunch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonLaunch.Image = global::XMAT.Properties.Resources.Execute;
            this.toolStripSplitButtonLaunch.Name = "toolStripSplitButtonLaunch";
            resources.ApplyResources(this.toolStripSplitButtonLaunch, "toolStripSplitButtonLaunch");
            this.toolStripSplitButtonLaunch.ButtonClick += new System.EventHandler(this.toolStripSplitButtonLaunch_ButtonClick);
            this.toolStripSplitButtonLaunch.DropDownOpening += new System.EventHandler(this.toolStripSplitButtonLaunch_DropDownOpening);
            // 
            // flowLayoutPanelScan
            // 
            resources.ApplyResources(this.flowLayoutPanelScan, "flowLayoutPanelScan");
            this.flowLayoutPanelScan.Controls.Add(this.toolStripScan);
            this.flowLayoutPanelScan.Controls.Add(this.LampPanel);
            this.flowLayoutPanelScan.Name = "flowLayoutPanelScan";

            //
            // toolStripScan
            // 
            this.toolStripScan.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.toolStripScan, "toolStripScan");
            this.toolStripScan.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScanStartToolItem,
            this.AlarmToolItem,
            this.TrafficToolItem,
            this.AbortToolItem,
            this.ScanLogToolItem});
            this.toolStripScan.Name = "toolStripScan";
            this.toolStripScan.TabStop = true;
            // 
            // ScanStartToolItem
            // 
            this.ScanStartToolItem.BackColor = System.Drawing.SystemColors.Control;
            this.ScanStartToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ScanStartToolItem, "ScanStartToolItem");
            this.ScanStartToolItem.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.ScanStartToolItem.Name = "ScanStartToolItem";
            this.ScanStartToolItem.Click += new System.EventHandler(this.ScanStartMenuItem_Click);
            // 
            // AlarmToolItem
            // 
            this.AlarmToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.AlarmToolItem, "AlarmToolItem");
            this.AlarmToolItem.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.AlarmToolItem.Name = "AlarmToolItem";
            this.AlarmToolItem.Click += new System.EventHandler(this.AlarmMenuItem_Click);
            // 
            // TrafficToolItem
            // 
            this.TrafficToolItem.BackColor = System.Drawing.SystemColors.Control;
            this.TrafficToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.TrafficToolItem, "TrafficToolItem");
            this.TrafficToolItem.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.TrafficToolItem.Name = "TrafficToolItem";
            this.TrafficToolItem.Click += new System.EventHandler(this.TrafficMenuItem_Click);
            // 
            // AbortToolItem
            // 
            this.AbortToolItem.BackColor = System.Drawing.SystemColors.Control;
            this.AbortToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.AbortToolItem, "AbortToolItem");
            this.AbortToolItem.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.AbortToolItem.Name = "AbortToolItem";
            this.AbortToolItem.Click += new System.EventHandler(this.AbortCollectMenuItem_Click);
            // 
            // ScanLogToolItem
            // 
            this.ScanLogToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ScanLogToolItem, "ScanLogToolItem");
            this.ScanLogToolItem.Margin = new System.Windows.Forms.Padding(0);
            this.ScanLogToolItem.Name = "ScanLogToolItem";
            this.ScanLogToolItem.Click += new System.EventHandler(this.ScanLogMenuItem_Click);
            //    
            // LampPanel
            // 
            this.LampPanel.Controls.Add(this.panelTraffic);
            this.LampPanel.Controls.Add(this.panelSupervisor);
            this.LampPanel.Controls.Add(this.panelMinor);
            this.LampPanel.Controls.Add(this.panelMajor);
            this.LampPanel.Controls.Add(this.labelTraffic);
            this.LampPanel.Controls.Add(this.labelSupervisor);
            this.LampPanel.Controls.Add(this.labelMinor);
            this.LampPanel.Controls.Add(this.labelMajor);
            resources.ApplyResources(this.LampPanel, "LampPanel");
            this.LampPanel.Name = "LampPanel";
            // 
            // panelTraffic
            // 
            this.panelTraffic.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelTraffic.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panelTraffic, "panelTraffic");
            this.panelTraffic.Name = "panelTraffic";
            // 
            // panelSupervisor
            // 
            this.panelSupervisor.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelSupervisor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panelSupervisor, "panelSupervisor");
            this.panelSupervisor.Name = "panelSupervisor";
            // 
            // panelMinor
            // 
            this.panelMinor.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelMinor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panelMinor, "panelMinor");
            this.panelMinor.Name = "panelMinor";
            // 
            // panelMajor
            // 
            this.panelMajor.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelMajor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panelMajor, "panelMajor");
            this.panelMajor.Name = "panelMajor";
            // 
            // labelTraffic
            // 
            resources.ApplyResources(this.labelTraffic, "labelTraffic");
            this.labelTraffic.Name = "labelTraffic";
            // 
            // labelSupervisor
            // 
            resources.ApplyResources(this.labelSupervisor, "labelSupervisor");
            this.labelSupervisor.Name = "labelSupervisor";
            // 
            // labelMinor
            // 
            resources.ApplyResources(this.labelMinor, "labelMinor");
            this.labelMinor.Name = "labelMinor";
            // 
            // labelMajor
            // 
            resources.ApplyResources(this.labelMajor, "labelMajor");
            this.labelMajor.Name = "labelMajor";
            // 
            // OpenFileDialog
            // 
            resources.ApplyResources(this.OpenFileDialog, "OpenFileDialog");
            this.OpenFileDialog.RestoreDirectory = true;
            // 
            // sendCommandInterfacesOpenFileDialog
            // 
            resources.ApplyResources(this.sendCommandInterfacesOpenFileDialog, "sendCommandInterfacesOpenFileDialog");
            // 
            // sendCommandInterfacesSaveFileDialog
            // 
            resources.ApplyResources(this.sendCommandInterfacesSaveFileDialog, "sendCommandInterfacesSaveFileDialog");
            // 
            // panelBackgroundImageLeft
            //
            panelBackgroundImageLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(panelBackgroundImageLeft, "panelBackgroundImageLeft");
            panelBackgroundImageLeft.Name = "panelBackgroundImageLeft";
            // 
            // panelBackgroundImageRight
            //
            panelBackgroundImageRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panelBackgroundImageRight.Controls.Add(this.panelBackgroundImage);
            resources.ApplyResources(panelBackgroundImageRight, "panelBackgroundImageRight");
            panelBackgroundImageRight.Name = "panelBackgroundImageRight";
            // 
            // panelBackgroundImage
            //
            resources.ApplyResources(this.panelBackgroundImage, "panelBackgroundImage");
            this.panelBackgroundImage.Name = "panelBackgroundImage";
            // 
            // panelBackgroundImageOuter
            //
            this.panelBackgroundImageOuter.Controls.Add(panelBackgroundImageRight);
            this.panelBackgroundImageOuter.Controls.Add(panelBackgroundImageLeft);
            resources.ApplyResources(this.panelBackgroundImageOuter, "panelBackgroundImageOuter");
            this.panelBackgroundImageOuter.Name = "panelBackgroundImageOuter";
            // 
            // この画面データ
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ContextMenuStrip = this.contextMenuStripCommandLaunchHistory;
            this.Controls.Add(this.panelCmdMenu);
            this.Controls.Add(this.panelBackgroundImageOuter);
            this.Controls.Add(this.ToolStripsPanel);
            this.Controls.Add(this.AppMenuStrip);
            this.Controls.Add(this.MainStatusStrip);
            this.KeyPreview = true;
            this.MainMenuStrip = this.AppMenuStrip;
            this.Name = "MainForm";
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(MainForm_Shown);
            windowListPanel.ResumeLayout(false);
            windowListPanel.PerformLayout();
            selectedChildItemOperatePanel.ResumeLayout(false);
            selectedChildItemOperatePanel.PerformLayout();
            this.tableLayoutPanelRectangle.ResumeLayout(false);
            this.tableLayoutPanelRectangle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
            panelBackgroundImageRight.ResumeLayout(false);
            this.panelBackgroundImageOuter.ResumeLayout(false);
            this.MainToolStrip.ResumeLayout(false);
            this.MainToolStrip.PerformLayout();
            this.MainStatusStrip.ResumeLayout(false);
            this.MainStatusStrip.PerformLayout();
            this.AppMenuStrip.ResumeLayout(false);
            this.AppMenuStrip.PerformLayout();
            this.panelCmdMenu.ResumeLayout(false);
            this.panelCmdMenu.PerformLayout();
            this.TabControl.ResumeLayout(false);
            this.tabPageCommand.ResumeLayout(false);
            this.tabPageCommand.PerformLayout();
            this.tlPanelCommand.ResumeLayout(false);
            this.tlPanelCommand.PerformLayout();
            this.flowLayoutPanelCommand.ResumeLayout(false);
            this.tabPageSearch.ResumeLayout(false);
            this.tabPageSearch.PerformLayout();
            this.tlPanelSearch.ResumeLayout(false);
            this.tlPanelSearch.PerformLayout();
            this.flPanelSearch.ResumeLayout(false);
            this.panelKey.ResumeLayout(false);
            this.panelKey.PerformLayout();
            this.toolStripSearchSubMenu.ResumeLayout(false);
            this.toolStripSearchSubMenu.PerformLayout();
            this.tabPageWindow.ResumeLayout(false);
            this.ToolStripsPanel.ResumeLayout(false);
            this.ToolStripsPanel.PerformLayout();
            this.toolStripCommandText.ResumeLayout(false);
            this.toolStripCommandText.PerformLayout();
            this.toolStripCommandLaunch.ResumeLayout(false);
            this.toolStripCommandLaunch.PerformLayout();
            this.flowLayoutPanelScan.ResumeLayout(false);
            this.flowLayoutPanelScan.PerformLayout();
            this.toolStripScan.ResumeLayout(false);
            this.toolStripScan.PerformLayout();
            this.LampPanel.ResumeLayout(false);
            this.LampPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
