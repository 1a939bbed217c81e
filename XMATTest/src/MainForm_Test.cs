/*
 * Extends the main application window with test-only features: a debug menu of tools and a TEST
 * tab for running UI XML commands, batch processors, raw command strings and CDL signals against
 * the connected PBX. The constructor builds the debug menu and hooks the form events. Load builds
 * the tab and wires its controls, Shown triggers a login, a successful Login enables the menu
 * items that need a connection, and Logout disables them again. Recently used UI folders and the
 * last executed command name and type live in the application settings, which are saved when the
 * form closes. Combo box handlers cascade: a command name rebuilds the type list, and a CDL name
 * fills the FID list, which fills the process list, which shows the description and timeout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using CommandLogViewer;
using LogBrowser;
using MenuNodeLib;
using NativeMethods;
using Util;
using XMAT;
using XMAT.CommandForms;
using XMAT.CommandProcessors;

namespace XMAT_Test {
	/// <summary>
	/// Overrides the base window's title, login, logout and child-form hooks, and adds its own tab
	/// and debug menu on top of the base layout.
	/// </summary>
	public class MainForm_Test : MainForm {
		/// <summary>
		/// Member names double as the strings shown in the command type combo box (via ToString)
		/// and are parsed back with Enum.Parse on execute, so renaming one changes both the shown
		/// text and the parse; the "Batch" prefix is also what enables the batch group box.
		/// </summary>
		private enum uiCommandTypeLabels {
			Assign,
			Listup,
			Batch_Offline,
			Batch_Online,
			Maintenance,
		}

		/// <summary>
		/// First line of the "version" file next to the executable, read once in the constructor
		/// and shown as the title prefix; a missing file or an empty one makes the constructor
		/// throw.
		/// </summary>
		private readonly string pcproVersion;

		/// <summary>
		/// Stays null until the first successful Login sets it; the menu items that read it stay
		/// disabled until then.
		/// </summary>
		private string commandLogFilePath;
		private ToolStripMenuItem commandLogToolStripMenuItem;
		private ToolStripMenuItem commandLogViewerToolStripMenuItem;
		private ToolStripMenuItem opLogWatcherToolStripMenuItem;
		private ToolStripMenuItem pbxInformationMenuItem;

		/// <summary>
		/// Holds at most one viewer instance; it is null while no viewer is open and is reset by
		/// the viewer's FormClosed handler.
		/// </summary>
		private CommandLogViewerForm commandLogViewerForm;
		/// <summary>
		/// Same single-instance pattern as the viewer: set when the watcher opens, cleared again in
		/// its FormClosed lambda.
		/// </summary>
		private OpLogWatcherForm opLogWatcherForm;

		private TabPage testTabPage;
		private TestTabPageContents testTabPageContent;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// base(args) runs first, so base members such as DebugToolStripMenuItem already exist when
		/// the debug menu is built here.
		/// </summary>
		public MainForm_Test(string[] args)
			: base(args) {
			pcproVersion = File.ReadLines(Path.Combine(Application.StartupPath, "version")).First();

			InitializeComponent();
			setDebugToolStripMenuItem();

			base.Load += this.MainForm_Test_Load;
			base.Shown += this.MainForm_Test_Shown;
			base.FormClosing += this.MainForm_Test_FormClosing;
			base.FormClosed += this.MainForm_Test_FormClosed;

			// KeyPreview lets the form's KeyDown handler see keys before the focused child control
			// does, which the Enter-to-Tab handling relies on.
			base.KeyPreview = true;
			base.KeyDown += this.MainForm_Test_KeyDown;

			PbxConnection.IsLoginAcceptSystemManagerOnly = true;
		}

		/// <summary>
		/// Builds the debug menu; items that need a logged-in PBX start disabled and are switched
		/// on in Login and off again in Logout.
		/// </summary>
		private void setDebugToolStripMenuItem() {
			DebugToolStripMenuItem.Visible = true;

			pbxInformationMenuItem = new ToolStripMenuItem("PBX Information");
			pbxInformationMenuItem.Enabled = false;
			pbxInformationMenuItem.Click += this.pbxInformationMenuItem_Click;
			DebugToolStripMenuItem.DropDownItems.Add(pbxInformationMenuItem);

			DebugToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

			commandLogToolStripMenuItem = new ToolStripMenuItem("Command Log");
			commandLogToolStripMenuItem.Enabled = false;

			commandLogViewerToolStripMenuItem = new ToolStripMenuItem("Viewer");
			// Ctrl+Shift+L here, Ctrl+Alt+L for the OpLog watcher and Ctrl+Shift+Alt+L for the log
			// browser keep the three shortcuts distinct.
			commandLogViewerToolStripMenuItem.ShortcutKeys = (
				Keys.L |
				Keys.Control |
				Keys.Shift);
			commandLogViewerToolStripMenuItem.Enabled = false;
			commandLogViewerToolStripMenuItem.Click += (sender, e) => {
				this.ShowCommandLogViewerForm();
			};

			var openInRelatedApplicationToolStripMenuItem = new ToolStripMenuItem("Open in related application");
			openInRelatedApplicationToolStripMenuItem.Click += this.openInRelatedApplicationToolStripMenuItem_Click;

			commandLogToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				commandLogViewerToolStripMenuItem,
				openInRelatedApplicationToolStripMenuItem});

			DebugToolStripMenuItem.DropDownItems.Add(commandLogToolStripMenuItem);

			opLogWatcherToolStripMenuItem = new ToolStripMenuItem("OpLog Watcher");
			opLogWatcherToolStripMenuItem.Click += (sender, e) => {
				this.ShowOpLogWatcherForm();
			};
			opLogWatcherToolStripMenuItem.ShortcutKeys = (
				Keys.L |
				Keys.Control |
				Keys.Alt);
			opLogWatcherToolStripMenuItem.Enabled = false;
			DebugToolStripMenuItem.DropDownItems.Add(opLogWatcherToolStripMenuItem);

			// The log browser and export items are only added when their executables sit in the
			// startup folder, so the menu differs between installs.
			if (File.Exists(Path.Combine(Application.StartupPath, "LogBrowser.exe"))) {
				var logBrowserMenuItem = new ToolStripMenuItem("Log Browser");
				logBrowserMenuItem.Click += (sender, e) => {
					this.ShowLogBrowserForm();
				};
				logBrowserMenuItem.ShortcutKeys = (
					Keys.Control | Keys.Shift | Keys.Alt | Keys.L);

				DebugToolStripMenuItem.DropDownItems.Add(logBrowserMenuItem);
			}

			if (File.Exists(Path.Combine(Application.StartupPath, "ExportDataForAnalysis.exe"))) {
				ToolStripMenuItem exportDataForAnalysisMenuItem = new ToolStripMenuItem("Export Data for Analysis");
				exportDataForAnalysisMenuItem.Click += (sender, e) => {
					new ExportDataForAnalysis.ExportDataForAnalysisForm().Show();
				};
				exportDataForAnalysisMenuItem.ShortcutKeys = (
					Keys.E |
					Keys.Control);

				DebugToolStripMenuItem.DropDownItems.Add(exportDataForAnalysisMenuItem);
			}

			DebugToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

			ToolStripMenuItem debugMenuItem = new ToolStripMenuItem("UI XML Command");
			DebugToolStripMenuItem.DropDownItems.Add(debugMenuItem);

			var breakpointToolStripMenuItem = new ToolStripMenuItem("Debug Enabled");
			breakpointToolStripMenuItem.CheckOnClick = true;
			// Toggles a flag on CommandProcessor from the item's checked state; CheckOnClick flips
			// that state on each click or shortcut.
			breakpointToolStripMenuItem.CheckedChanged += (sender, e) => {
				CommandProcessor.BreakpointEnabled = breakpointToolStripMenuItem.Checked;
			};
			breakpointToolStripMenuItem.ShortcutKeys = (
				Keys.F9 |
				Keys.Control |
				Keys.Alt);
			debugMenuItem.DropDownItems.Add(breakpointToolStripMenuItem);

			ToolStripMenuItem fontMenuItem = new ToolStripMenuItem("Font");
			debugMenuItem.DropDownItems.Add(fontMenuItem);

			ToolStripMenuItem fontChangeMenuItem = new ToolStripMenuItem("Change...");
			fontChangeMenuItem.Click += this.fontChangeMenuItem_Click;
			fontMenuItem.DropDownItems.Add(fontChangeMenuItem);

			ToolStripMenuItem fontResetMenuItem = new ToolStripMenuItem("Reset");
			fontResetMenuItem.Click += this.fontResetMenuItem_Click;
			fontMenuItem.DropDownItems.Add(fontResetMenuItem);

			DebugToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

			ToolStripMenuItem killPbxConProcessMenuItem = new ToolStripMenuItem("kill PBXCON~1");
			killPbxConProcessMenuItem.Click += this.killPbxConProcessMenuItem_Click;
			DebugToolStripMenuItem.DropDownItems.Add(killPbxConProcessMenuItem);

			ToolStripMenuItem pgcMenuItem = new ToolStripMenuItem("Periodic GC.Collect()") { CheckOnClick = true };
			// The worker starts at construction and keeps looping until the form closes or is
			// disposed; the menu item's check only decides whether each pass does any work.
			var workerGc = new BackgroundWorker();
			workerGc.DoWork += (sender, e) => { this.periodicGcCollectionDoWork(pgcMenuItem); };
			workerGc.RunWorkerAsync();
			base.Disposed += (sender, e) => { workerGc.Dispose(); };
			DebugToolStripMenuItem.DropDownItems.Add(pgcMenuItem);

			ToolStripMenuItem forcedCloseAllMenuItem = new ToolStripMenuItem("Forced Close All Child Items");
			forcedCloseAllMenuItem.Click += this.forcedCloseAllMenuItem_Click;
			forcedCloseAllMenuItem.ShortcutKeys = (
				Keys.F4 |
				Keys.Control |
				Keys.Shift |
				Keys.Alt);
			DebugToolStripMenuItem.DropDownItems.Add(forcedCloseAllMenuItem);

			// With a debugger attached, the kill item is clicked at startup, so a confirmation
			// prompt appears for each listed process that is running.
			if (Debugger.IsAttached) {
				killPbxConProcessMenuItem.PerformClick();
			}
		}

		/// <summary>
		/// Runs on the worker thread. Minimum and maximum start at opposite extremes so the first
		/// sample sets both: samples of 50,000 K then 48,000 K give a range of 48,000-50,000.
		/// </summary>
		private void periodicGcCollectionDoWork(ToolStripMenuItem pgcMenuItem) {
			long minWorkingSet = long.MaxValue;
			long maxWorkingSet = long.MinValue;
			uint minGdiObjectCount = uint.MaxValue;
			uint maxGdiObjectCount = 0;

			bool isFormClosed = false;

			// Registered here so the loop sees the close through the captured local and stops on
			// its next pass.
			base.FormClosed += (sender, e) => {
				isFormClosed = true;
			};

			var process = Process.GetCurrentProcess();

			bool isPeriodicGcChecked = false;
			while (!base.IsDisposed && !isFormClosed) {
				// Sampling and, when checked, a forced collection happen about once a second.
				Thread.Sleep(1000);

				MethodInvoker mi = null;
				if (pgcMenuItem.Checked) {
					GC.Collect();

					process.Refresh();
					// WorkingSet64 is in bytes; dividing by 1024 gives the K value shown in the
					// status label.
					var workingSet = process.WorkingSet64 / 1024;
					minWorkingSet = Math.Min(minWorkingSet, workingSet);
					maxWorkingSet = Math.Max(maxWorkingSet, workingSet);

					// The 0 flag asks GetGuiResources for the GDI object count rather than USER
					// objects.
					// user32 is not there under Mono: the count stays 0 and the worker goes on.
					uint gdiObjectCount = 0;
					try { gdiObjectCount = WindowsAPI.GetGuiResources(process.Handle, 0); } catch (EntryPointNotFoundException) { } catch (DllNotFoundException) { }
					minGdiObjectCount = Math.Min(minGdiObjectCount, gdiObjectCount);
					maxGdiObjectCount = Math.Max(maxGdiObjectCount, gdiObjectCount);

					// The status label belongs to the UI thread, so the update is built as a
					// delegate and run there through Invoke. With the "#,#" format a value of 0
					// prints as empty text, so a GDI count of 0 leaves that field blank.
					mi = () => {
						base.EmptyStatusLabel.Text = string.Format(
							"WorkingSet : {0:#,#}({1:#,#}-{2:#,#})K; GDI Objects : {3:#,#}({4:#,#}-{5:#,#})",
							workingSet,
							minWorkingSet,
							maxWorkingSet,
							gdiObjectCount,
							minGdiObjectCount,
							maxGdiObjectCount);
					};

					isPeriodicGcChecked = true;
				}
				else if (isPeriodicGcChecked) {
					minWorkingSet = long.MaxValue;
					maxWorkingSet = long.MinValue;
					minGdiObjectCount = uint.MaxValue;
					maxGdiObjectCount = 0u;

					mi = () => {
						base.EmptyStatusLabel.Text = string.Empty;
					};
					isPeriodicGcChecked = false;
				}

				// mi stays null while the item is unchecked and the label is already cleared, so
				// no cross-thread call is made then.
				if (mi != null) {
					// Invoke throws when the window handle is already gone, as it can be during
					// shutdown; the empty catch lets the loop end on its exit condition instead.
					try {
						base.Invoke(mi);
					} catch {
					}
				}
			}
		}

		/// <summary>
		/// Passes the connected PBX name, or an empty name when not logged in.
		/// </summary>
		protected override void ShowLogBrowserForm() {
			new LogBrowserForm(PbxConnection.Logined ? PbxConnection.ConnectedPBX.PbxName : string.Empty).Show();
		}

		private void forcedCloseAllMenuItem_Click(object sender, EventArgs e) {
			base.ForcedCloseAllChildItems();
		}

		private void fontChangeMenuItem_Click(object sender, EventArgs e) {
			// The dialog always opens on the default base font, not the one currently applied;
			// choosing OK replaces the shared base font used by command forms.
			var fd = new FontDialog();
			fd.Font = CommandForm.ControlDefaultBaseFont;
			if (fd.ShowDialog() == DialogResult.OK) {
				CommandForm.ControlBaseFont = fd.Font;
			}
		}

		private void fontResetMenuItem_Click(object sender, EventArgs e) {
			CommandForm.ControlBaseFont = CommandForm.ControlDefaultBaseFont;
		}

		/// <summary>
		/// Persists the recent UI folders and the last executed command name and type.
		/// </summary>
		private void MainForm_Test_FormClosing(object sender, FormClosingEventArgs e) {
			// 設定値保存
			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Pairs with BeginKeyboardHook in the Shown handler.
		/// </summary>
		private void MainForm_Test_FormClosed(object sender, FormClosedEventArgs e) {
			EndKeyboardHook();
		}

		/// <summary>
		/// Returns true when a new viewer is created and registered, or false when an existing one
		/// is only restored from minimized and brought to the front.
		/// </summary>
		protected override bool ShowCommandLogViewerForm() {
			if (commandLogViewerForm == null) {
				commandLogViewerForm = new CommandLogViewerForm(commandLogFilePath);
				commandLogViewerForm.Text = "Command Log Viewer";
				commandLogViewerForm.FormClosed += this.CommandLogViewerUpdateAsNeededForm_FormClosed;
				commandLogViewerForm.Show();

				base.AppendChildItemToManage(commandLogViewerForm, commandLogViewerForm.Text);
				return true;
			} else {
				if (commandLogViewerForm.WindowState == FormWindowState.Minimized) {
					commandLogViewerForm.WindowState = FormWindowState.Normal;
				}
				commandLogViewerForm.BringToFront();
				return false;
			}
		}

		private void CommandLogViewerUpdateAsNeededForm_FormClosed(object sender, FormClosedEventArgs e) {
			commandLogViewerForm = null;
		}

		private void openInRelatedApplicationToolStripMenuItem_Click(object sender, EventArgs e) {
			// Reads the path set at login; the parent menu item stays disabled until then.
			FileHandler.ShowFileOrDirectoryInRelatedApplication(new FileInfo(commandLogFilePath));
		}

		protected override bool ShowOpLogWatcherForm() {
			if (opLogWatcherForm == null) {
				// Reads the connected PBX name, so this relies on the menu item being enabled only
				// after login.
				opLogWatcherForm = new OpLogWatcherForm(PbxConnection.ConnectedPBX.PbxName);
				opLogWatcherForm.FormClosed += (sender, e) => {
					opLogWatcherForm = null;
				};
				opLogWatcherForm.Show();

				base.AppendChildItemToManage(opLogWatcherForm, opLogWatcherForm.Text);
				return true;
			} else {
				if (opLogWatcherForm.WindowState == FormWindowState.Minimized) {
					opLogWatcherForm.WindowState = FormWindowState.Normal;
				}
				opLogWatcherForm.BringToFront();
				return false;
			}
		}

		/// <summary>
		/// Each listed process name is handled in turn; the prompt defaults to No, and Yes kills
		/// every running process with that name as found by a fresh lookup.
		/// </summary>
		private void killPbxConProcessMenuItem_Click(object sender, EventArgs e) {
			foreach (var name in new List<string>(new[] { "PBXCON~1", "PbxConnSrvr", })) {
				if (Process.GetProcessesByName(name).Length != 0) {
					if (MessageBox.Show(
						string.Format("'{0}' process is found.\nWant to kill this process?", name),
						"Question",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
						foreach (var proc in Process.GetProcessesByName(name)) {
							proc.Kill();
						}
					}
				}
			}
		}


		private void MainForm_Test_Load(object sender, EventArgs e) {
			this.createTestTabPage();
		}

		/// <summary>
		/// The base title is computed first and then prefixed, e.g. version "1.2" and base title
		/// "Main" give "[TEST:1.2]Main".
		/// </summary>
		protected override void SetTitle() {
			base.SetTitle();

			Text = string.Format("[TEST:{0}]{1}", pcproVersion, base.Text);
		}

		/// <summary>
		/// Builds the TEST tab and wires it up. Recent folders are pruned before the lists are
		/// filled, and the selection handlers are attached only after the first fill, so that fill
		/// relies on the explicit type-list rebuild inside refreshUiXmlCommandNameComboBox.
		/// </summary>
		private void createTestTabPage() {
			// タブページ
			this.testTabPage = new TabPage();
			this.testTabPage.Name = "tabTest";
			this.testTabPage.Text = "TEST";

			// タブページ内容部品
			this.testTabPageContent = new TestTabPageContents();
			this.testTabPageContent.Dock = DockStyle.Fill;

			// タブページ内容部品をタブに追加
			this.testTabPage.Controls.Add(this.testTabPageContent);

			// タブページをメインフォームに追加
			this.TabControl.Controls.Add(this.testTabPage);

			/** UI XML Command*/
			// 最近使用したフォルダのコレクションが無ければ初期化
			if (Properties.Settings.Default.CustomUIRecentlyUsedFolders == null) {
				Properties.Settings.Default.CustomUIRecentlyUsedFolders = new StringCollection();
			}
			// 最近使用したフォルダのコレクションからフォルダが存在しないものを除く
			StringCollection sc = new StringCollection();
			foreach (string path in Properties.Settings.Default.CustomUIRecentlyUsedFolders) {
				if (Directory.Exists(path)) {
					sc.Add(path);
				}
			}
			Properties.Settings.Default.CustomUIRecentlyUsedFolders = sc;
			this.updateUiRecentlyUsedFolderContextMenu();

			// 言語設定
			if (Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
				this.testTabPageContent.langJpRadioButton.Checked = true;
			} else {
				this.testTabPageContent.langEnRadioButton.Checked = true;
			}
			this.testTabPageContent.langJpRadioButton.Click += this.jpRadioButton_Click;
			this.testTabPageContent.langEnRadioButton.Click += this.enRadioButton_Click;
			this.testTabPageContent.adoptiveFidNumericUpDown.GotFocus += this.adoptiveFidNumericUpDown_GotFocus;
			// The command type depends on the adoptive FID, so changing the number rebuilds the
			// type list through the same handler as a name change.
			this.testTabPageContent.adoptiveFidNumericUpDown.ValueChanged += this.uiCommandNameComboBox_SelectedIndexChanged;

			// "../UI" is resolved against the current working directory, not the startup folder;
			// if it is missing, the built-in list stays empty.
			this.refreshUiXmlCommandNameComboBox(
				this.testTabPageContent.UiCommandNameComboBox,
				new DirectoryInfo("../UI"));
			this.uiXmlCommandListRefreshButton_Click(null, null);

			this.testTabPageContent.UiCommandNameComboBox.SelectedIndexChanged += this.uiCommandNameComboBox_SelectedIndexChanged;
			this.testTabPageContent.UiCustomCommandNameComboBox.SelectedIndexChanged += this.uiCommandNameComboBox_SelectedIndexChanged;
			this.testTabPageContent.UiCustomCommandCheckBox.CheckedChanged += this.UiCustomCommandCheckBox_CheckedChanged;
			// UI XML Command Folderチェック状態に応じてコンボボックスの有効状態を制御
			this.UiCustomCommandCheckBox_CheckedChanged(testTabPageContent.UiCustomCommandCheckBox, null);

			// The last executed command and type are restored only when the freshly built lists
			// contain them.
			if (this.testTabPageContent.UiCustomCommandNameComboBox.Items.Contains(Properties.Settings.Default.CustomUILatestExecutedCommandName)) {
				this.testTabPageContent.UiCustomCommandNameComboBox.SelectedItem = Properties.Settings.Default.CustomUILatestExecutedCommandName;
			}

			if (this.testTabPageContent.UiCommandTypeComboBox.Items.Contains(Properties.Settings.Default.CustomUILatestExecutedType)) {
				this.testTabPageContent.UiCommandTypeComboBox.SelectedItem = Properties.Settings.Default.CustomUILatestExecutedType;
			}

			this.testTabPageContent.UiChooseFolderButton.Click += this.UiChooseFolderButton_Click;
			this.testTabPageContent.UiNameListRefreshButton.Click += this.uiXmlCommandListRefreshButton_Click;
			this.testTabPageContent.UiCommandTypeComboBox.SelectedIndexChanged += this.UiCommandTypeComboBox_SelectedIndexChanged;
			this.testTabPageContent.UiCommandExecuteButton.Click += this.UiCommandExecuteButton_Click;

			/** WIN-MAT Command */
			this.testTabPageContent.winMatExecuteButton.Click += this.winMatCommandExecuteButton_Click;

			/** CDL signal */
			foreach (var key in Signal.DefaultCdlProcessor.CDLSignalIndexDictionary.Keys) {
				// Signal names starting with "*" are left out of the selectable list.
				if (!key.StartsWith("*")) {
					this.testTabPageContent.cdlCommandNameComboBox.Items.Add(key);
				}
			}

			this.testTabPageContent.cdlCommandNameComboBox.SelectedIndexChanged += this.cdlCommandNameComboBox_SelectedIndexChanged;
			this.testTabPageContent.cdlFidComboBox.SelectedIndexChanged += this.cdlFidComboBox_SelectedIndexChanged;
			this.testTabPageContent.cdlProcessComboBox.SelectedIndexChanged += this.cdlProcessComboBox_SelectedIndexChanged;
			// Execution Button click
			this.testTabPageContent.cdlExecuteButton.Click += this.cdlCommandExecuteButton_Click;

			// Selecting the first name starts the cascade that fills the FID list, the process
			// list and the info labels.
			this.testTabPageContent.cdlCommandNameComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// The window is restored first, then login is started through the toolbar button, and the
		/// keyboard hook begins only after that.
		/// </summary>
		private void MainForm_Test_Shown(object sender, EventArgs e) {
			if (this.WindowState == FormWindowState.Minimized) {
				this.WindowState = FormWindowState.Normal;
			}

			LoginToolItem.PerformClick();

			BeginKeyboardHook();
		}

		private void adoptiveFidNumericUpDown_GotFocus(object sender, EventArgs e) {
			// Selecting the whole text on focus makes typed digits replace the value instead of
			// being inserted into it.
			this.testTabPageContent.adoptiveFidNumericUpDown.Select(0, this.testTabPageContent.adoptiveFidNumericUpDown.Text.Length);
		}

		private void UiChooseFolderButton_Click(object sender, EventArgs e) {
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.Description = "Choose a UI Folder.";
			// The dialog opens on the most recently used folder, when there is one.
			if (Properties.Settings.Default.CustomUIRecentlyUsedFolders.Count > 0) {
				fbd.SelectedPath = Properties.Settings.Default.CustomUIRecentlyUsedFolders[0];
			}
			if (fbd.ShowDialog() == DialogResult.OK) {
				if (Directory.Exists(fbd.SelectedPath)) {
					// 最近使用したフォルダから、パスを更新
					if (Properties.Settings.Default.CustomUIRecentlyUsedFolders.Contains(fbd.SelectedPath)) {
						Properties.Settings.Default.CustomUIRecentlyUsedFolders.Remove(fbd.SelectedPath);
					}
					Properties.Settings.Default.CustomUIRecentlyUsedFolders.Insert(0, fbd.SelectedPath);
					this.updateUiRecentlyUsedFolderContextMenu();
					this.testTabPageContent.UiNameListRefreshButton.PerformClick();
				}
			}
		}

		/// <summary>
		/// Only one name source is visible at a time, so the type list is rebuilt from whichever
		/// one is now active.
		/// </summary>
		private void UiCustomCommandCheckBox_CheckedChanged(object sender, EventArgs e) {
			CheckBox cb = (CheckBox)sender;
			this.testTabPageContent.UiCommandNameComboBox.Visible = !cb.Checked;
			this.testTabPageContent.UiCustomCommandFlowLayoutPanel.Visible = cb.Checked;

			this.uiCommandNameComboBox_SelectedIndexChanged(null, null);
		}

		/// <summary>
		/// Clears and rebuilds the type choices for the selected command. If nothing is selected,
		/// the list stays empty; otherwise the choices come from the command type for the current
		/// adoptive FID.
		/// </summary>
		private void uiCommandNameComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			ComboBox cb = this.testTabPageContent.UiCommandTypeComboBox;
			cb.Items.Clear();
			UiXmlCommandData selectedNodeTag = (UiXmlCommandData)(this.testTabPageContent.UiCustomCommandCheckBox.Checked
				? this.testTabPageContent.UiCustomCommandNameComboBox
				: this.testTabPageContent.UiCommandNameComboBox).SelectedItem;

			if (selectedNodeTag == null) { return; }
			switch (selectedNodeTag.GetCommandType((byte)this.testTabPageContent.adoptiveFidNumericUpDown.Value)) {
				case UiXmlCommandData.CommandType.AssignAndListup:
					cb.Items.AddRange(new object[] {
						uiCommandTypeLabels.Assign.ToString(),
						uiCommandTypeLabels.Listup.ToString(),
						uiCommandTypeLabels.Batch_Offline.ToString(),
						uiCommandTypeLabels.Batch_Online.ToString(),
					});
					break;
				case UiXmlCommandData.CommandType.AssignOnly:
					cb.Items.AddRange(new object[] {
						uiCommandTypeLabels.Assign.ToString(),
						uiCommandTypeLabels.Batch_Offline.ToString(),
						uiCommandTypeLabels.Batch_Online.ToString(),
					});
					break;
				case UiXmlCommandData.CommandType.Maintenance:
					// Added as the enum value rather than a string; its ToString gives the same
					// text the other handlers compare and parse.
					cb.Items.Add(uiCommandTypeLabels.Maintenance);
					break;
				default:
					// no operate
					break;
			}
			// Selecting the first type fires UiCommandTypeComboBox_SelectedIndexChanged, which
			// updates the batch group box.
			if (cb.Items.Count > 0) {
				cb.SelectedIndex = 0;
			}
		}

		private void UiCommandTypeComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			object selectedType = this.testTabPageContent.UiCommandTypeComboBox.SelectedItem;
			// Only Batch_Offline and Batch_Online start with "Batch", so the batch options are
			// enabled for those two alone.
			this.testTabPageContent.UiExecuteBatchGroupBox.Enabled = (selectedType != null && selectedType.ToString().StartsWith("Batch"));
		}

		/// <summary>
		/// Looks up the signal table for the selected name, FID and process and shows its
		/// description and timeout.
		/// </summary>
		private void cdlProcessComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			string cdlName = testTabPageContent.cdlCommandNameComboBox.Text;
			// The FID list holds byte values written out as strings, so parsing them back always
			// matches a dictionary key.
			byte fid = byte.Parse(testTabPageContent.cdlFidComboBox.Text);
			ProcessIDs pid = (ProcessIDs)Enum.Parse(typeof(ProcessIDs), testTabPageContent.cdlProcessComboBox.Text);

			Dictionary<byte, Dictionary<ProcessIDs, CDLProcessor.CDLSignalTable>> fidPidSignalTableDictionary = this.getFidPidSignalTableDictionary(cdlName);
			CDLProcessor.CDLSignalTable cdlSignalTable = null;
			foreach (byte f in fidPidSignalTableDictionary.Keys) {
				if (f == fid) {
					cdlSignalTable = fidPidSignalTableDictionary[f][pid];
					break;
				}
			}
			if (cdlSignalTable == null) {
				throw new ApplicationException();
			}

			testTabPageContent.cdlDescDisplayLabel.Text = cdlSignalTable.Description;
			testTabPageContent.cdlTimeoutDisplayLabel.Text = cdlSignalTable.Timeout.ToString();
		}

		/// <summary>
		/// Clears the dependent labels and refills the process list for the chosen FID; selecting
		/// the first process then fires the process handler to fill the labels.
		/// </summary>
		private void cdlFidComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			byte fid = byte.Parse(testTabPageContent.cdlFidComboBox.Text);

			testTabPageContent.cdlDescDisplayLabel.Text = string.Empty;
			testTabPageContent.cdlTimeoutDisplayLabel.Text = string.Empty;
			testTabPageContent.cdlProcessComboBox.Items.Clear();

			Dictionary<byte, Dictionary<ProcessIDs, CDLProcessor.CDLSignalTable>> fidPidSignalTableDictionary = this.getFidPidSignalTableDictionary(testTabPageContent.cdlCommandNameComboBox.Text);
			foreach (ProcessIDs pid in fidPidSignalTableDictionary[fid].Keys) {
				testTabPageContent.cdlProcessComboBox.Items.Add(pid.ToString());
			}

			if (testTabPageContent.cdlProcessComboBox.Items.Count == 0) {
				throw new ApplicationException("No data found.");
			}

			testTabPageContent.cdlProcessComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Resets every dependent control, fills the FID list and shows the signal's object ID,
		/// then selects the first FID to continue the cascade.
		/// </summary>
		private void cdlCommandNameComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			testTabPageContent.cdlFidComboBox.Items.Clear();
			testTabPageContent.cdlProcessComboBox.Items.Clear();
			testTabPageContent.cdlOidDisplayLabel.Text = string.Empty;
			testTabPageContent.cdlDescDisplayLabel.Text = string.Empty;
			testTabPageContent.cdlTimeoutDisplayLabel.Text = string.Empty;

			Dictionary<byte, Dictionary<ProcessIDs, CDLProcessor.CDLSignalTable>> fidPidSignalTableDictionary = this.getFidPidSignalTableDictionary(testTabPageContent.cdlCommandNameComboBox.Text);
			foreach (byte fid in fidPidSignalTableDictionary.Keys) {
				string fidStr = fid.ToString();
				// The Contains check keeps each FID string in the list only once.
				if (!testTabPageContent.cdlFidComboBox.Items.Contains(fidStr)) {
					testTabPageContent.cdlFidComboBox.Items.Add(fidStr);
				}
			}

			if (testTabPageContent.cdlFidComboBox.Items.Count == 0) {
				throw new ApplicationException("No data found.");
			}

			// The object ID is written as four uppercase hex digits, e.g. 26 becomes "001A".
			testTabPageContent.cdlOidDisplayLabel.Text =
				Signal.DefaultCdlProcessor.CDLSignalIndexDictionary[testTabPageContent.cdlCommandNameComboBox.Text].ObjectID.ToString("X4");
			testTabPageContent.cdlFidComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// The signal table dictionary is rebuilt from the default CDL processor on each call, so
		/// each handler works from a fresh lookup.
		/// </summary>
		private Dictionary<byte, Dictionary<ProcessIDs, CDLProcessor.CDLSignalTable>> getFidPidSignalTableDictionary(string name) {
			return Signal.DefaultCdlProcessor.CDLSignalIndexDictionary[name].GetCdlSignalTableDictionary(Signal.DefaultCdlProcessor);
		}

		/// <summary>
		/// Opens a CDL command window for the current name, FID and process selections and
		/// registers it with the child item management.
		/// </summary>
		private void cdlCommandExecuteButton_Click(object sender, EventArgs e) {
			var commandForm = new CdlCommandForm(
				base.PbxConnection,
				this.testTabPageContent.cdlCommandNameComboBox.Text,
				byte.Parse(this.testTabPageContent.cdlFidComboBox.Text),
				(ProcessIDs)Enum.Parse(typeof(ProcessIDs), this.testTabPageContent.cdlProcessComboBox.Text));

			// The window's own title is wrapped in the child title format.
			commandForm.Text = string.Format(this.GetChildFormTitleTextFormat(), commandForm.Text);
			commandForm.Disposed += this.ChildItem_DisposedOrExited;
			commandForm.Show();

			base.AppendChildItemToManage(commandForm, commandForm.Name);

			// Focus returns to the name combo so the next signal can be picked from the keyboard.
			this.testTabPageContent.cdlCommandNameComboBox.Focus();
		}

		private void UiCommandExecuteButton_Click(object sender, EventArgs e) {
			object selectedType = this.testTabPageContent.UiCommandTypeComboBox.SelectedItem;
			if (selectedType == null) {
				return;
			}
			// The last command name and type go into the settings, which are written to disk when
			// the form closes.
			object latestExCmdName = this.testTabPageContent.UiCustomCommandNameComboBox.SelectedItem;
			if (latestExCmdName != null) {
				Properties.Settings.Default.CustomUILatestExecutedCommandName = latestExCmdName.ToString();
			}
			object latestExCmdType = this.testTabPageContent.UiCommandTypeComboBox.SelectedItem;
			if (latestExCmdName != null) {
				Properties.Settings.Default.CustomUILatestExecutedType = latestExCmdType.ToString();
			}
			ExecuteType executeType;
			// The label text is parsed back to the enum; the two batch labels leave early through
			// executeBatchCommand, and the other labels map to an execute type.
			switch ((uiCommandTypeLabels)Enum.Parse(typeof(uiCommandTypeLabels), selectedType.ToString())) {
				case uiCommandTypeLabels.Assign: executeType = ExecuteType.XML_Assign; break;
				case uiCommandTypeLabels.Listup: executeType = ExecuteType.XML_Listup; break;
				case uiCommandTypeLabels.Batch_Offline: { this.executeBatchCommand(false); return; }
				case uiCommandTypeLabels.Batch_Online: { this.executeBatchCommand(true); return; }
				case uiCommandTypeLabels.Maintenance: executeType = ExecuteType.XML_Maintenance; break;
				default: return;
			}
			UiXmlCommandData uiXmlCommandData = this.getSelectedUiXmlCommandData();
			if (uiXmlCommandData != null) {
				this.executeUiXmlCommand(
					uiXmlCommandData,
					getCdlProcessor(uiXmlCommandData),
					executeType);
			}
		}

		/// <summary>
		/// Uses the default CDL processor unless the command folder holds an IMX_PBX.DAT file or an
		/// ErrorMessages subfolder. The part that is missing falls back to the Signal default; e.g.
		/// a folder with only IMX_PBX.DAT pairs that file with the default error messages
		/// directory.
		/// </summary>
		private static CDLProcessor getCdlProcessor(UiXmlCommandData uiXmlCommandData) {
			CDLProcessor cdlProcessor = Signal.DefaultCdlProcessor;
			FileInfo[] fileInfoArray = uiXmlCommandData.DirectoryInfo.GetFiles("IMX_PBX.DAT");
			DirectoryInfo[] directoryInfoArray = uiXmlCommandData.DirectoryInfo.GetDirectories("ErrorMessages");
			if (fileInfoArray.Length > 0 || directoryInfoArray.Length > 0) {
				var imatPbxDatPath = fileInfoArray.Length > 0
					? fileInfoArray[0].FullName
					: Signal.ImxPbxDatFilePath;
				var errorMessagesDirPath = directoryInfoArray.Length > 0
					? directoryInfoArray[0].FullName + "/"
					: Signal.ErrorMessagesDirectoryPath;
				cdlProcessor = new CDLProcessor(imatPbxDatPath, errorMessagesDirPath);
			}
			return cdlProcessor;
		}

		/// <summary>
		/// 選択されているUI XML Commandを取得する。
		/// </summary>
		/// <returns></returns>
		private UiXmlCommandData getSelectedUiXmlCommandData() {
			// Reads from whichever name combo is active for the custom-folder checkbox; the "as"
			// cast returns null when nothing is selected.
			object selectedNodeTag = this.testTabPageContent.UiCustomCommandCheckBox.Checked
				? this.testTabPageContent.UiCustomCommandNameComboBox.SelectedItem
				: this.testTabPageContent.UiCommandNameComboBox.SelectedItem;

			return selectedNodeTag as UiXmlCommandData;
		}

		/// <summary>
		/// Opens a batch window for the selected command, online or offline, as an editor or a test
		/// runner.
		/// </summary>
		private void executeBatchCommand(bool isOnline) {
			bool isBatchEditor = this.testTabPageContent.UiBatchCommandEditorCheckBox.Checked;
			// The window key joins the editor prefix, the mode and the command name, e.g. editor
			// checked, online, command "ABC" gives "Editor:ON_ABC".
			string executeBatchFormText = string.Format(
				"{0}{1}_{2}",
				isBatchEditor ? "Editor:" : string.Empty,
				isOnline ? "ON" : "OFF",
				this.getSelectedUiXmlCommandData().CommandName);
			// A batch child of either form type whose Text equals this key is restored and focused
			// instead of a second one being opened.
			foreach (Form childForm in base.MdiChildren) {
				if (childForm is BatchCommandProcessorTestForm || childForm is BatchEditorForm) {
					if (childForm.Text == executeBatchFormText) {
						if (childForm.WindowState == FormWindowState.Minimized) {
							childForm.WindowState = FormWindowState.Normal;
						}
						childForm.Focus();
						return;
					}
				}
			}

			var bcp = this.createBatchCommandProcessor(isOnline);
			// A null processor means the node read or the XML loading failed and a message has
			// already been shown.
			if (bcp == null) { return; }

			Form execFromBcp;
			if (isBatchEditor) {
				execFromBcp = new BatchEditorForm(bcp);
			}
			else {
				execFromBcp = new BatchCommandProcessorTestForm(bcp, this);
			}
			// Name keeps the bare key, while Text gets the child title format.
			execFromBcp.Name = executeBatchFormText;
			 
			execFromBcp.Text = string.Format(this.GetChildFormTitleTextFormat(), executeBatchFormText);
			 
			base.AppendChildItemToManage(execFromBcp, execFromBcp.Name);

			execFromBcp.Show();
		}

		/// <returns>バッチ執行で使用するBatchCommandProcessor</returns>
		private BatchCommandProcessor createBatchCommandProcessor(bool isOnline) {
			UiXmlCommandData uiXmlCommandData = this.getSelectedUiXmlCommandData();
			if (uiXmlCommandData == null) {
				return null;
			}
			// Only the ja-JP culture selects "jp"; every other culture selects "en".
			string language = Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? "jp" : "en";

			byte destFpcNo = (byte)this.testTabPageContent.DestFpcNumericUpDown.Value;

			PBXConnection pbxConn;
			PBXInformation pbxInfo;
			string errMsg;
			if (isOnline) {
				pbxConn = base.PbxConnection;
				pbxInfo = new PBXInformation(destFpcNo, true);
				if (pbxInfo.Read(base.PbxConnection, out errMsg, true) != SendResultType.normalEnd) {
					MessageBox.Show(string.Format("Faild in Read Target Node Information.\n{0}", errMsg));
					return null;
				}
			} else {
				pbxConn = new SubstitutivePBXConnection(
				destFpcNo,
				base.PbxConnection.ConnectedPbxInformation.PbxType,
				base.PbxConnection.ConnectedPbxInformation.PbxSubType,
				base.PbxConnection.ConnectedPbxInformation.ReleaseType,
				base.PbxConnection.ConnectedPbxInformation.PbxPlatform,
				base.PbxConnection.ConnectedPbxInformation.SuperMcMgMode,
				base.PbxConnection.ConnectedPbxInformation.ImatIssueHigh,
				base.PbxConnection.ConnectedPbxInformation.ImatIssueLow,
				base.PbxConnection.ConnectedPBX.FormatID,
				31,
				255,
				255,
				63,
				SysData.MAX_EXT_RT_LIMIT,
				base.PbxConnection.ConnectedPbxInformation.SysData.IsHotelMotel);
				pbxInfo = pbxConn.ConnectedPbxInformation;
			}

			// The format ID comes from the connected PBX, the command name and the adoptive FID
			// rather than from the connection alone.
			byte convertedFormatId = MainForm.GetConvertedFormatIdByEclipseMenu(
							base.PbxConnection,
							base.PbxConnection.ConnectedPbxInformation,
							uiXmlCommandData.CommandName,
							(byte)this.testTabPageContent.adoptiveFidNumericUpDown.Value);

			var procIds = "";
			var bcp = new BatchCommandProcessor(
				pbxConn,
				pbxInfo,
				uiXmlCommandData.DirectoryInfo,
				uiXmlCommandData.CommandName,
				procIds,
				convertedFormatId,
				language,
				true,
				getCdlProcessor(uiXmlCommandData),
				isOnline);

			string uiXmlDataFormErrorCaption = null;
			string uiXmlDataFormErrorText = null;
			// The XML documents are loaded against the target's system data; on failure the
			// caption and text returned through the out parameters are shown in an error box.
			if (!bcp.LoadAndCreateXmlDocuments(
				pbxInfo.SysData,
				out uiXmlDataFormErrorCaption,
				out uiXmlDataFormErrorText)) {
				MessageBox.Show(
					uiXmlDataFormErrorText,
					uiXmlDataFormErrorCaption,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return null;
			}

			return bcp;
		}

		/// <summary>
		/// UI XML Commandを選択されているタイプに応じて実行する。
		/// </summary>
		/// <param name="uiXmlCommandData"></param>
		private void executeUiXmlCommand(UiXmlCommandData uiXmlCommandData, CDLProcessor cdlProcessor, ExecuteType executeType) {
			string exCmdName = uiXmlCommandData.CommandName;
			switch (executeType) {
				case ExecuteType.XML_Assign:
					break;
				case ExecuteType.XML_Listup:
					// A listup swaps the first character of the command name for "L", e.g. "AXYZ"
					// becomes "LXYZ"; the name must have at least one character for Substring(1).
					exCmdName = "L" + exCmdName.Substring(1);
					break;
				case ExecuteType.XML_Maintenance:
					break;
				default:
					return;
			}
			this.ExecuteXmlCommand(
				new MenuNode(
					new MenuNodeTag(NodeType.Command, executeType, uiXmlCommandData.DirectoryInfo.FullName, string.Empty),
					string.Empty,
					exCmdName),
				cdlProcessor,
				(byte)this.testTabPageContent.adoptiveFidNumericUpDown.Value);

			// 専用数Fidから、コマンドFidに戻す。
			this.recoverFormatIdFromAdoptive();
		}

		/// <summary>
		/// Reapplies the menu filter using the connected PBX's format ID, type and issue; this
		/// undoes the filter that an adoptive FID command applied.
		/// </summary>
		private void recoverFormatIdFromAdoptive() {
			NativeMethodWrapper.FilterMenu(
				(int)base.PbxConnection.ConnectedPBX.FormatID,
				(uint)base.PbxConnection.ConnectedPbxInformation.UsedPbxType,
				base.PbxConnection.ConnectedPbxInformation.ImatIssue);
		}

		/// <summary>
		/// Applies the menu filter for the adoptive FID, runs the typed command and then restores
		/// the connected PBX's own filter; if the filter call returns false, nothing runs.
		/// </summary>
		private void winMatCommandExecuteButton_Click(object sender, EventArgs e) {
			// Fidの返還に失敗したら終わり
			if(NativeMethodWrapper.FilterMenu(
				(int)this.testTabPageContent.adoptiveFidNumericUpDown.Value,
				(uint)base.PbxConnection.ConnectedPbxInformation.UsedPbxType,
				base.PbxConnection.ConnectedPbxInformation.ImatIssue) == false) {
				return;
			}

			// 変換した専用Fidの情報でコマンドを実行
			base.ExecuteMatCommand(
				new MenuNode(
					new MenuNodeTag(NodeType.Command, ExecuteType.None, string.Empty, string.Empty),
					this.testTabPageContent.winMatCommandNameTextBox.Text,
					this.testTabPageContent.winMatCommandNameTextBox.Text));

			// Refocusing and selecting the whole text lets the next command be typed straight over
			// the old one.
			this.testTabPageContent.winMatCommandNameTextBox.Focus();
			this.testTabPageContent.winMatCommandNameTextBox.SelectAll();

			this.recoverFormatIdFromAdoptive();
		}

		/// <summary>
		/// Switches the base language code and both cultures of the UI thread to US English.
		/// </summary>
		private void enRadioButton_Click(object sender, EventArgs e) {
			base.Language = "en";
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", true);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US", true);
		}

		/// <summary>
		/// Same as enRadioButton_Click, but for Japanese.
		/// </summary>
		private void jpRadioButton_Click(object sender, EventArgs e) {
			base.Language = "jp";
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP", true);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP", true);
		}

		/// <summary>
		/// Lists the commands in the most recently used folder. With no folders, or when the first
		/// folder is gone, it returns without clearing the current list.
		/// </summary>
		private void uiXmlCommandListRefreshButton_Click(object sender, EventArgs e) {
			StringCollection folders = Properties.Settings.Default.CustomUIRecentlyUsedFolders;
			if (folders.Count == 0 || !Directory.Exists(folders[0])) {
				return;
			}
			DirectoryInfo uiDirectory = new DirectoryInfo(folders[0]);
			// The selection is captured before the refresh clears the list, then found again
			// through UiXmlCommandData.Equals among the new items.
			UiXmlCommandData selectedItem = (UiXmlCommandData)this.testTabPageContent.UiCustomCommandNameComboBox.SelectedItem;
			this.refreshUiXmlCommandNameComboBox(
				this.testTabPageContent.UiCustomCommandNameComboBox,
				uiDirectory);
			// A folder without any command folder in it is reported; nothing can be executed from it.
			if (this.testTabPageContent.UiCustomCommandNameComboBox.Items.Count == 0) {
				MessageBox.Show(string.Format("No UI XML command is found in '{0}'.", uiDirectory.FullName), "UI XML Command", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if (selectedItem != null) {
				foreach (UiXmlCommandData cmdData in this.testTabPageContent.UiCustomCommandNameComboBox.Items) {
					if (cmdData.Equals(selectedItem)) {
						this.testTabPageContent.UiCustomCommandNameComboBox.SelectedItem = cmdData;
						break;
					}
				}
			}
			this.testTabPageContent.UiCustomCommandNameComboBox.Focus();
		}
		/// <summary>
		/// UI XML Command Nameコンボボックスを更新する。
		/// </summary>
		/// <param name="comboBox">更新対象コンボボックス</param>
		private void refreshUiXmlCommandNameComboBox(ComboBox comboBox, DirectoryInfo uiDirectoryInfo) {
			comboBox.Items.Clear();
			if (uiDirectoryInfo == null || !uiDirectoryInfo.Exists) {
				return;
			}
			List<UiXmlCommandData> cmdList = new List<UiXmlCommandData>();
			foreach (DirectoryInfo di in uiDirectoryInfo.GetDirectories()) {
				foreach (string cmdName in this.getCommandNameList(di)) {
					cmdList.Add(new UiXmlCommandData(di, cmdName));
				}
			}
			cmdList.Sort();
			comboBox.Items.AddRange(cmdList.ToArray());
			if (comboBox.Items.Count > 0) {
				comboBox.SelectedIndex = 0;
			}
			// Called directly because the selection handlers may not be attached yet, which is the
			// case during the first fill at Load.
			this.uiCommandNameComboBox_SelectedIndexChanged(null, null);
		}
		/// <summary>
		/// 指定フォルダ内のxmlファイルから、xmlコマンドリストのノード名リストを作成し返す。
		/// </summary>
		/// <param name="directoryInfo">capabilityxmlが置いてあるディレクトリ情報</param>
		/// <returns>ノード名リスト</returns>
		private List<string> getCommandNameList(DirectoryInfo directoryInfo) {
			List<string> exCommandNameList = new List<string>();

			try {
				foreach (FileInfo fi in directoryInfo.GetFiles("*.xml")) {
					Match m = Regex.Match(fi.Name, @"(.+)_(\d+).xml");
					if (m.Success) {
						string cmdName = m.Groups[1].Value;
						if (cmdName != "resource" && exCommandNameList.IndexOf(cmdName) < 0) {
							exCommandNameList.Add(cmdName);
						}
					}
				}
			} catch (UnauthorizedAccessException) {
				// アクセス権限の無いフォルダは触れない
			}
			return exCommandNameList;
		}

		/// <summary>
		/// On a successful base login, scanning is started through its toolbar button, the TEST tab
		/// is selected, and the command log path is set to the SystemX86 folder plus the PBX name
		/// and ".txt". The debug items that need a connection are then enabled. The null check
		/// skips these steps if login happens before Load has created the tab.
		/// </summary>
		protected override bool Login() {
			if (base.Login()) {
				this.ScanStartToolItem.PerformClick();
				if (this.testTabPage != null) {
					this.TabControl.SelectedTab = this.testTabPage;
					this.testTabPageContent.FocusLastFocusedControl();

					this.commandLogFilePath = Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.SystemX86),
						base.PbxConnection.ConnectedPBX.PbxName + ".txt");

					this.commandLogToolStripMenuItem.Enabled = true;
					this.commandLogViewerToolStripMenuItem.Enabled = true;
					this.opLogWatcherToolStripMenuItem.Enabled = true;
					this.pbxInformationMenuItem.Enabled = true;
				}
				base.FocusTextBoxCommand();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Enter pressed while the tab content or the tab control itself is active is sent on as
		/// Tab, which moves focus to the next control.
		/// </summary>
		private void MainForm_Test_KeyDown(object sender, KeyEventArgs e) {
			switch (e.KeyCode) {
				case Keys.Return: {
						if (base.ActiveControl == this.testTabPageContent
							|| base.ActiveControl == this.TabControl) {
							SendKeys.SendWait("{TAB}");
						}
						break;
					}
			}
		}

		/// <summary>
		/// Only a successful logout disables the connection-dependent debug items and closes an
		/// open command log viewer.
		/// </summary>
		protected override MainForm.LogoutResult Logout() {
			var result = base.Logout();
			if (result == MainForm.LogoutResult.Success) {
				this.commandLogToolStripMenuItem.Enabled = false;
				this.commandLogViewerToolStripMenuItem.Enabled = false;
				this.opLogWatcherToolStripMenuItem.Enabled = false;
				this.pbxInformationMenuItem.Enabled = false;

				if (this.commandLogViewerForm != null) {
					this.commandLogViewerForm.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Shows PBX information in a modal dialog, using the current connection.
		/// </summary>
		private void pbxInformationMenuItem_Click(object sender, EventArgs e) {
			new PbxInformationForm(base.PbxConnection).ShowDialog();
		}

		/// <summary>
		/// 最近使用したフォルダ用コンテキストメニューを更新する。
		/// </summary>
		private void updateUiRecentlyUsedFolderContextMenu() {
			// 最近使用したフォルダは10件まで
			while (Properties.Settings.Default.CustomUIRecentlyUsedFolders.Count > 10) {
				Properties.Settings.Default.CustomUIRecentlyUsedFolders.RemoveAt(10);
			}
			this.testTabPageContent.UiCustomCommandFolderContextMenu.Items.Clear();
			foreach (string path in Properties.Settings.Default.CustomUIRecentlyUsedFolders) {
				ToolStripMenuItem ti = new ToolStripMenuItem();
				ti.Text = path;
				ti.Click += new EventHandler(
					(sender, e) => {
						// Clicking a path moves it to the front, refreshes the command list from
						// it and rebuilds this menu, so the menu order always follows the list
						// order.
						string path_ = ((ToolStripMenuItem)sender).Text;
						// UiRecentlyUsedFoldersを更新
						if (Properties.Settings.Default.CustomUIRecentlyUsedFolders.Contains(path_)) {
							Properties.Settings.Default.CustomUIRecentlyUsedFolders.Remove(path_);
						}
						Properties.Settings.Default.CustomUIRecentlyUsedFolders.Insert(0, path_);
						// 更新ボタン押下
						this.testTabPageContent.UiNameListRefreshButton.PerformClick();
						// UiRecentlyUsedFolderコンテキストメニューを更新
						this.updateUiRecentlyUsedFolderContextMenu();
					});
				// コンテキストメニューに追加
				this.testTabPageContent.UiCustomCommandFolderContextMenu.Items.Add(ti);
			}
		}

		#region forms desginer ----------------------------------------------

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing) {
			// Disposes the designer container before the base form's own cleanup.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "Form1";
		}

		#endregion

		#endregion
	}
}
