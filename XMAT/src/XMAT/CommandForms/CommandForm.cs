/*
 * Base form for every command window. It builds its input controls from a UI XML document and a
 * values XML document supplied by a CommandFormProcessor, then runs the process lists that XML
 * defines. The constructor links form and processor. Initialize reads system data, loads the UI
 * and resource XML and recursively creates controls into ControlDictionary, keyed by value-node
 * path. Shown initializes those controls and runs the init process on a BackgroundWorker; its
 * completion applies the form status and may start a long-running background process.
 * DoProcessEntryCount and backgroundProcessWorkerCount together tell whether a foreground process
 * is running, which blocks closing and animates the icon. The rest covers validation, short/long
 * label switching, tooltips, help-pane sizing, progress display and debug menus.
 */
namespace XMAT.CommandForms {

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    using PbxCommunicator;
    using SignalProcessor = PbxCommunicator.SignalProcessor;

    using XMAT;
    using XMAT.CommandForms.BasicControls;
    using XMAT.CommandForms.GridControls;
    using XMAT.CommandForms.List;
    using XMAT.CommandForms.RangeControls;
    using XMAT.CommandForms.SequentialNumberGridControls;
    using XMAT.CommandProcessors;

    /// <summary>
    /// XMAT.CommandForms シリーズのコマンド実行フォームの基底クラスです。
    /// </summary>
    public abstract partial class CommandForm : Form, IFormSettingsStorable {

        #region Fields

        /// <summary>
        /// Static, so one lock is shared by all CommandForm instances.
        /// AdjustSizeBasedOnPreferredSize is therefore serialized across every open command window,
        /// not just this one.
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// ラベルフォントスタイルです。
        /// </summary>
        public static readonly FontStyle LabelFontStyle = FontStyle.Bold;

        /// <summary>
        /// Animation frames cycled by the icon timer created in CommandForm_Shown. The index
        /// advances once per 100 ms tick while IsAnyProcessDoing is true and wraps to 0 after the
        /// eighth entry, so a full cycle takes 800 ms.
        /// </summary>
        private static readonly List<Icon> indicatorIconList = new List<Icon> {
            Properties.Resources.indicator_arrows_1,
            Properties.Resources.indicator_arrows_2,
            Properties.Resources.indicator_arrows_3,
            Properties.Resources.indicator_arrows_4,
            Properties.Resources.indicator_arrows_5,
            Properties.Resources.indicator_arrows_6,
            Properties.Resources.indicator_arrows_7,
            Properties.Resources.indicator_arrows_8,
        };

        /// <summary>
        /// 既定のコントロールフォントです。
        /// </summary>
        public static readonly Font ControlDefaultBaseFont = new Font(
            Properties.Resources.CommandFormBaseFont,
            9f,
            FontStyle.Regular);

        /// <summary>
        /// コントロールフォントです。
        /// </summary>
        public static Font ControlBaseFont = ControlDefaultBaseFont;
        /// <summary>
        /// Set true by WM_CLOSE in WndProc, by the init-failure branches and by DoProcess when the
        /// exit command ran. DoProcess checks it and returns an empty result at once instead of
        /// running anything. CommandForm_FormClosing sets it back to false when it cancels a close.
        /// </summary>
        public bool IsClosing = false;

        /// <summary>
        /// This Command's Controls container
        /// </summary>
        protected XScrollableContainerPanel ScrollableContainerPanel;

        /// <summary>
        /// This Command's common button container panel.
        /// </summary>
        protected TableLayoutPanel CommonButtonsPanel;

        /// <summary>
        /// Top Controls の入った Panel
        /// </summary>
        protected XContainerPanel TopControlsContainerPanel;

        /// <summary>
        /// Mainフォームのインスタンスです。
        /// </summary>
        public readonly MainForm MainForm;

        /// <summary>
        /// Created in Initialize only when the UI XML contains at least one "tab" element, and
        /// never shown. It is added to TopControlsContainerPanel and exposed read-only through
        /// TabControlFormInvisiblePage.
        /// </summary>
        private TabControl tabControlForInsiviblePage;

        /// <summary>
        /// This Command's form processor.
        /// </summary>
        public readonly CommandFormProcessor CommandFormProcessor;

        /// <summary>
        /// This Command's UI controls dictionary.
        /// </summary>
        public readonly Dictionary<string, IControl> ControlDictionary = new Dictionary<string, IControl>();

        /// <summary>
        /// This Commnad's common button dictionay.
        /// </summary>
        protected Dictionary<string, ButtonControl> CommonButtonDictionary = new Dictionary<string, ButtonControl>();

        /// <summary>
        /// exceptionが画面起動中に出た場合のcatch用
        /// </summary>
        private bool doExitProcess;

        /// <summary>
        /// This Command's Exception tool tip.
        /// </summary>
        private XToolTip controlToolTip = new XToolTip();

        /// <summary>
        /// This Commnad's background Process Managed ThreadId.
        /// </summary>
        private int backgroundProcessManagedThreadId = -1;

        /// <summary>
        /// This Commnad's background Process Worker Count.
        /// </summary>
        private int backgroundProcessWorkerCount = 0;

        /// <summary>
        /// Exists only when debug functions are enabled. It polls the UI and resource XML files for
        /// writes and is cancelled in CommandForm_FormClosed.
        /// </summary>
        private BackgroundWorker fileUpdateWatcherBackgroundWorker;

        /// <summary>
        /// Written only by UpdateIsBackgroundProcessDoing. It holds the result for whichever thread
        /// called that method last, not a per-thread value.
        /// </summary>
        public bool IsBackgroundProcessDoing = false;

        /// <summary>
        /// Captured on Deactivate as the first focused descendant of ControlsAndHelpSc, or null if
        /// none is focused. Activated focuses it again, so switching to another window and back
        /// returns the caret to the same field.
        /// </summary>
        protected Control lastFocusedControl;

        /// <summary>
        /// Created on the first debug "set node value" click and reused afterwards. A FormClosed
        /// handler added at creation disposes it.
        /// </summary>
        private SetNodeValueForDebugForm setNodeValueForDebugForm;

        /// <summary>
        /// Run by the debug "reboot this command" menu item. While it is null, that item does
        /// nothing.
        /// </summary>
        public Action RebootAction;

        /// <summary>
        /// The Normal-state size recorded in WndProc just before a minimize or maximize. SC_RESTORE
        /// puts it back, adjusted for any help-pane change made in the meantime.
        /// </summary>
        protected Size windowStateNormalSize;

        /// <summary>
        /// Whether the help pane was shown when windowStateNormalSize was recorded. On restore it
        /// is compared with the current help state to add or remove the 300-pixel help width.
        /// </summary>
        private bool isHelpShowedWhenWindowStateNormal;

        /// <summary>
        /// Incremented and decremented with Interlocked around every CommandFormProcessor.DoProcess
        /// call, including the long-running background process. IsAnyProcessDoing subtracts the
        /// background workers. With one background process and one foreground process, 2 &gt; 1
        /// gives true; with the background process alone, 1 &gt; 1 gives false. FormClosed waits
        /// for this count to reach 0.
        /// </summary>
        protected int DoProcessEntryCount;

        #endregion // Fields

        #region Methods - public static

        /// <summary>
        /// Shortcut for the Regular style; the result is a new Font built from ControlBaseFont.
        /// </summary>
        public static Font GetControlFont(Control control) {

            return GetControlFont(control, FontStyle.Regular);

        }

        /// <summary>
        /// Each call allocates a new Font from the static ControlBaseFont in the given style.
        /// Reassigning ControlBaseFont affects only fonts created after the change, not ones
        /// already assigned to controls.
        /// </summary>
        public static Font GetControlFont(Control control, FontStyle style) {

            return new Font(ControlBaseFont, style);

        }

        /// <summary>
        /// Builds one CSV line. Each token has its quotes doubled, is prefixed with a tab inside
        /// the quotes, and is wrapped in quotes; tokens are joined with commas. For example, tokens
        /// a and b"c give "&lt;tab&gt;a","&lt;tab&gt;b""c". An empty list gives an empty string.
        /// SaveValuesToFileToolStripMenuItem_Click feeds it tab-split lines when saving as CSV.
        /// </summary>
        public static string GetCsvLineString(List<string> tokenStringList) {

            List<string> tokenList = new List<string>();

            foreach (string tokenString in tokenStringList) {
                tokenList.Add(string.Format("\"\t{0}\"", tokenString.Replace("\"", "\"\"")));
            }

            return string.Join(",", tokenList.ToArray());

        }

        /// <summary>
        /// <para>PBXからの応答が ReturnError である時のエラー表示用の共通 <see cref="MessageBox"/> です。</para>
        /// <para>表示する <seealso cref="MessageBox.Icon"/> を変更する必要がある場合も考慮し、個別のメソッドとして定義しています。</para>
        /// </summary>
        /// <param name="cmdName">エラーが発生した時点でのコマンド名です。</param>
        /// <param name="processID">エラーが発生した時点でのプロセスIDです。</param>
        /// <param name="sts">エラーが発生した時点での PBX から返されたステータスコードです。</param>
        /// <param name="errn">エラーが発生した時点での PBX から返された ERRNプロトコルID です。</param>
        /// <param name="errorTitle">エラー内容のタイトルです。</param>
        /// <param name="errorMessage">エラー内容の詳細メッセージです。</param>
        /// <param name="sendResult">エラー内容の大分類を表す値です</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
            Justification = "Avoiding runtime error.")]
        public static void ShowCommandErrorMessageBox(
            string cmdName,
            SignalProcessor.ProcessIDs processID,
            byte sts,
            ushort errn,
            string errorTitle,
            string errorMessage,
            SendResultType sendResult) {

            // The message body has the title, a blank line, and the command name. The name gets
            // ".ProcessID" appended only for object signals, then " sts:errn" in upper-case hex
            // unless both are zero; for example, sts 0x12 with errn 0x34 prints 12:0034. Only
            // SuccessOnlyByNotIntensiveMode gets the warning title and icon; every other result
            // type is shown as an error.
            MessageBox.Show(
                string.Format(
                    "{0}\n\n{1}{2} {3}\n{4}",
                    errorTitle,
                    cmdName,
                    SignalProcessor.Signal.IsObjectSignal(processID) ? ("." + processID.ToString()) : string.Empty,
                    (sts == 0 && errn == 0) ? string.Empty : string.Format("{0:X2}:{1:X4}", sts, errn),
                    errorMessage),
                sendResult == SendResultType.SuccessOnlyByNotIntensiveMode
                    ? Properties.Resources.DialogTitleWarning
                    : Properties.Resources.ErrorTitle,
                MessageBoxButtons.OK,
                sendResult == SendResultType.SuccessOnlyByNotIntensiveMode
                    ? MessageBoxIcon.Warning
                    : MessageBoxIcon.Error);
        }

        #endregion // Methods - public static

        #region Methods - protected

        /// <summary>
        /// Implemented by subclasses. ApplyFormStatus() runs after a successful init process and
        /// from ApplyFormStatus(FormStatusType), after the processor's status has been updated.
        /// </summary>
        public abstract void ApplyFormStatus();
        public abstract void ReflectControlValueChanged(IControl control);

        /// <summary>
        /// Called twice: in CommandForm_Shown before the init process starts, and again after it
        /// completes normally.
        /// </summary>
        public abstract void SelectFirstKeyInputControl();

        #endregion // Methods - protected

        #region Methods - public

        /// <summary>
        /// バックグラウンドワーカーでイベントハンドラの処理を実行します。
        /// </summary>
        public void DoEventHandlerProcessByBackgroundWorker(DoWorkEventHandler doWorkEventHandler, RunWorkerCompletedEventHandler runWorkerCompletedEventHandler) {
            // Each call creates a fresh worker that is not stored anywhere. The caller's culture
            // is passed as the argument so DoWork handlers such as DoInitProcess_DoWork can copy
            // it onto the pool thread. The completion handler is optional; when the call is made
            // from the UI thread, BackgroundWorker raises RunWorkerCompleted back on that thread.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += doWorkEventHandler;
            if (runWorkerCompletedEventHandler != null) {
                backgroundWorker.RunWorkerCompleted += runWorkerCompletedEventHandler;
            }
            backgroundWorker.RunWorkerAsync(Thread.CurrentThread.CurrentCulture);
        }

        public void SetStatusMessage(string message) {
            messageStatusStrip.Text = message;
        }

        public string GetStatusMessage() {
            return messageStatusStrip.Text;
        }

        /// <summary>
        /// Sets IsBackgroundProcessDoing to whether the current thread is the Background Process Thread.
        /// </summary>
        public void UpdateIsBackgroundProcessDoing() {
            // Compares the calling thread with the id recorded when the background worker started.
            // Before any background process exists the id is -1, which never matches a managed
            // thread id, so the result is false.
            IsBackgroundProcessDoing = Thread.CurrentThread.ManagedThreadId == backgroundProcessManagedThreadId;
        }

        /// <summary>
        /// Another Process is now doing.
        /// </summary>
        public bool IsAnyProcessDoing {
            // Background workers are subtracted so that a running background process alone neither
            // blocks closing nor animates the icon; only extra, foreground entries count.
            get { return DoProcessEntryCount > backgroundProcessWorkerCount; }
        }

        /// <summary>
        /// Set only inside AdjustSizeBasedOnPreferredSize and used there as a re-entry guard. It is
        /// reset to false before the Size assignment, so resize handlers triggered by that
        /// assignment already see false.
        /// </summary>
        public bool IsFormSizingToPreferred { get; protected set; }

        public TabControl TabControlFormInvisiblePage {
            get { return tabControlForInsiviblePage; }
        }

        /// <summary>
        /// <para>"Initialize"アクションのスレッド内で使われるパブリック変数。外部スレッドから操作可能に設定する</para>
        /// </summary>
        public System.DateTime StartDateTimeForOpLog;

        /// <summary>
        /// The constructor sets Name to the processor's name, so stored form settings are keyed per
        /// command rather than per form class.
        /// </summary>
        public string FormSettingsID {
            get { return this.Name; }
        }

        /// <summary>
        /// The setter goes through PerformClick so that CmdHelpMenuItem_Click runs and resizes the
        /// window and the split pane. CheckOnClick toggles the check before that handler runs. The
        /// equality test keeps a redundant assignment from toggling the state.
        /// </summary>
        public bool ShowHelp {
            get { return helpMenuItem.Checked; }
            set {
                if (helpMenuItem.Checked != value) {
                    helpMenuItem.PerformClick();
                }
            }
        }

        /// <summary>
        /// True only while FocusControlObject's Invoke is running; other code can use it to tell
        /// programmatic focus moves from user ones.
        /// </summary>
        public bool IsFocusChanging { get; protected set; }

        #endregion // Methods - public

        #region Constructors

        /// <summary>
        /// XMAT.CommandForms.CommandForm クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="mainForm">Mainフォーム</param>
        /// <param name="commandFormProcessor">コマンドフォームのプロセッサ</param>
        public CommandForm(MainForm mainForm, CommandFormProcessor commandFormProcessor) {

            // Must run first, because every designer field used below, such as ControlsAndHelpSc
            // and StatusStrip, is created there.
            InitializeComponent();

            this.MainForm = mainForm;
            this.CommandFormProcessor = commandFormProcessor;
            // The back-reference is set before any other setup so that the processor can reach
            // this form from the first call onward.
            this.CommandFormProcessor.CommandForm = this;

            // ControlsContainerPanel_SplitContainerのPanel1にControlsPanelを追加
            ScrollableContainerPanel = new XScrollableContainerPanel() { Name = "ScrollableContainerPanel", BorderStyle = BorderStyle.Fixed3D, Margin = Padding.Empty };
            // Scroll, size and mouse-wheel changes each re-show the last tooltip, so it stays
            // attached to its control while the panel content moves.
            ScrollableContainerPanel.Scroll += ScrollableContainerPanel_Scroll;
            ScrollableContainerPanel.SizeChanged += ScrollableContainerPanel_SizeChanged;
            ScrollableContainerPanel.MouseWheel += ScrollableContainerPanel_MouseWheel;
            // BringToFront moves the scrollable panel to the front of Panel1's z-order, ahead of
            // the designer-created CommonButtonsPanel; the z-order also decides docking order.
            this.ControlsAndHelpSc.Panel1.Controls.Add(ScrollableContainerPanel);
            ScrollableContainerPanel.BringToFront();
            ScrollableContainerPanel.TabIndex = 0;

            // A nested container inside the scrollable panel. The hidden TabControl created in
            // Initialize is added here.
            TopControlsContainerPanel = new XContainerPanel() { Name = "TopControlsContainerPanel" };
            ScrollableContainerPanel.Controls.Add(TopControlsContainerPanel);

            // The fonts are taken from ControlBaseFont as it stands at construction; the
            // description label uses the bold variant.
            this.Font = GetControlFont(this);
            StatusStrip.Font = GetControlFont(StatusStrip);
            this.StatusStrip.MinimumSize = new Size(0, 24);
            this.descriptionLabel.Font = GetControlFont(this.descriptionLabel, FontStyle.Bold);

            // Name and title both come from the processor. MainForm supplies the title format
            // string, with the command name filling its {0}.
            this.Name = CommandFormProcessor.Name;
            this.Text = string.Format(this.MainForm.GetChildFormTitleTextFormat(), CommandFormProcessor.Name);
            this.descriptionLabel.Text =
                !string.IsNullOrEmpty(CommandFormProcessor.Description)
                ? CommandFormProcessor.Description
                : "Command Description";

            // Start at 300x500 with a 150x150 minimum. Help toggling and
            // AdjustSizeBasedOnPreferredSize change the size later.
            this.Size = new Size(300, 500);
            this.MinimumSize = new Size(150, 150);

            // The help pane starts collapsed with the splitter at 0; CmdHelpMenuItem_Click expands
            // it and puts the splitter at half the width.
            ControlsAndHelpSc.Panel2Collapsed = true;
            ControlsAndHelpSc.SplitterDistance = 0;

            this.PreventUnintendedChangeOfThisDataStripStatusLabel.ToolTipText = Properties.Resources.DataChangeIsPrevented;

            // Hidden until needed. The file-update label is shown by the debug watcher, and the
            // error box by SetErrnTextBox and DoProcess.
            notifyFileUpdationToolStripStatusLabel.Visible = false;
            errnTextBox.Visible = false;
            PreventUnintendedChangeOfThisDataStripStatusLabel.Visible = false;
        }

        #endregion // Constructors

        #region Methods - private

        /// <summary>
        /// <para>Controlオブジェクトの生成を行います。</para>
        /// </summary>
        public virtual bool Initialize() {

            // Returns false after showing a message box or exception dialog on any failure, and
            // true once the controls exist. The order matters: system data is read first, then the
            // UI and resource XML, then the debug menus and help text, then the values document
            // built from the system data, and finally the controls. Controls need both XML
            // documents and the values document in place.
            string readFileMessage;
            SysData sysData = new SysData();
            byte sts;
            ushort errn;
            SendResultType sendResult = sysData.ReadByCurrentThread(out readFileMessage, out sts, out errn);

            // Only normalEnd continues. Every other result, including
            // SuccessOnlyByNotIntensiveMode (shown with the warning variant), stops
            // initialization.
            if (sendResult != SendResultType.normalEnd) {
                ShowCommandErrorMessageBox(
                    SignalProcessor.ProcessIDs.SYS_DATA.ToString(),
                    SignalProcessor.ProcessIDs.SYS_DATA,
                    sts,
                    errn,
                    Properties.Resources.InitProcessFailed,
                    readFileMessage,
                    sendResult);
                return false;
            }

            try {

                // Load Form XML Files Report Error if fails
                string errorTitle;
                string errorMessage;

                // The && short-circuits. If loading the UI XML fails, the resource XML is never
                // loaded, and the UI error's title and message are the ones shown. If UI loading
                // succeeds, the resource loader's outputs overwrite them.
                if (!(CommandFormProcessor.LoadUIXmlDocument(out errorTitle, out errorMessage) && CommandFormProcessor.LoadResourceXmlDocument(out errorTitle, out errorMessage))) {
                    MessageBox.Show(errorMessage, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The static debug flag enables the file watcher, the debug menu and the
                // window-placement menu. Without it, the placement item is just hidden.
                if (XMAT.MainForm.IsDebugFunctionEnabled) {
                    setDebugFunctionEnabled();
                    WindowPlacementHandler.AddMenuItemForWindowPlacement(this, windowPlacementMenuStripItem, windowPlacementMenuStripItem);
                } else {
                    windowPlacementMenuStripItem.Visible = false;
                }


                // The help text is loaded even while the help pane is collapsed, so showing help
                // or searching it needs no further loading.
                helpContentTextBox.Lines = CommandFormProcessor.GetHelpText();

                // Create Controls

                if(CommandFormProcessor.UiXml.GetElementsByTagName("tab").Count > 0) {
                    // Checks for "tab" elements anywhere in the UI XML, not only at top level.
                    tabControlForInsiviblePage = new TabControl() { Visible = false };
                    TopControlsContainerPanel.Controls.Add(tabControlForInsiviblePage);
                }
                // Must come before CreateControls: every builder looks up its value element by id
                // under ValuesVariablesNode, which this call creates.
                CommandFormProcessor.CreateValuesXmlDocument(sysData);

                // Built from the UI document's "variables" element; if that element is absent,
                // CreateControls receives null and creates nothing. Only ControlException is
                // caught here; any other exception propagates to the caller.
                CreateControls(
                        CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode("variables"),
                        CommandFormProcessor.ValuesVariablesNode,
                        null);

            } catch (ControlException ex) {
                ShowExceptionDialog(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets up the debug features: a polling watcher for the two XML files, menu texts naming
        /// the files and directory, and a visible, enabled debug menu.
        /// </summary>
        private void setDebugFunctionEnabled() {
            FileInfo uiXmlFileInfo = new FileInfo(new Uri(this.CommandFormProcessor.UiXml.BaseURI).LocalPath);
            FileInfo resourceXmlFileInfo = new FileInfo(new Uri(this.CommandFormProcessor.ResourceXml.BaseURI).LocalPath);
            // Both baselines are the current time, not the files' last-write times, so only writes
            // made after the form opens raise the notice.
            Dictionary<FileInfo, DateTime> watchingFileInfoAndLastWriteTimeDictionary = new Dictionary<FileInfo, DateTime>() {
                { uiXmlFileInfo, DateTime.Now },
                { resourceXmlFileInfo, DateTime.Now },
            };
            fileUpdateWatcherBackgroundWorker = new BackgroundWorker() { WorkerSupportsCancellation = true };
            fileUpdateWatcherBackgroundWorker.DoWork += (sender, e) => {
                // Polls every 500 ms until the form is disposed or cancellation is requested. On
                // the first file found newer than its baseline, it fills the label's {0} with that
                // file's name on the UI thread, shows the label, and ends the worker. Later
                // changes are not reported.
                while (!IsDisposed && !fileUpdateWatcherBackgroundWorker.CancellationPending) {
                    foreach (KeyValuePair<FileInfo, DateTime> kvp in watchingFileInfoAndLastWriteTimeDictionary) {
                        kvp.Key.Refresh();
                        if (kvp.Key.LastWriteTime > kvp.Value) {
                            // Invoke blocks until the UI thread has updated the label.
                            Invoke(
                                new MethodInvoker(() => {
                                    notifyFileUpdationToolStripStatusLabel.Text = string.Format(
                                        notifyFileUpdationToolStripStatusLabel.Text, kvp.Key.Name);
                                    notifyFileUpdationToolStripStatusLabel.Visible = true;
                                }));
                            // Returns from DoWork itself, not just the foreach, so polling stops
                            // for good.
                            return;
                        }
                    }
                    Thread.Sleep(500);
                };
            };
            fileUpdateWatcherBackgroundWorker.RunWorkerAsync();

            // The designer texts are used as format strings, with {0} replaced by the command
            // directory's full path or by the XML file names.
            this.openDirectoryToolStripMenuItem.Text = string.Format(this.openDirectoryToolStripMenuItem.Text, CommandFormProcessor.DirectoryInfo.FullName);
            string uiXmlFileName = uiXmlFileInfo.Name;
            this.openUiXmlWithAssociatedApplicationMenuItem.Text = string.Format(this.openUiXmlWithAssociatedApplicationMenuItem.Text, uiXmlFileName);
            this.openUiXmlWithXPathTestFormMenuItem.Text = string.Format(this.openUiXmlWithXPathTestFormMenuItem.Text, uiXmlFileName);

            string resourceXmlFileName = resourceXmlFileInfo.Name;
            this.openResourceXmlWithAssociatedApplicationMenuItem.Text = string.Format(this.openResourceXmlWithAssociatedApplicationMenuItem.Text, resourceXmlFileName);
            this.openResourceXmlWithXPathTestFormMenuItem.Text = string.Format(this.openResourceXmlWithXPathTestFormMenuItem.Text, resourceXmlFileName);
            // Shows and enables the given item and its direct drop-down items, one level deep
            // only.
            Action<ToolStripItem> makeVisible = (toolStripItem) => {
                toolStripItem.Visible = true;
                toolStripItem.Enabled = true;
                ToolStripDropDownItem toolStripDropDownItem = toolStripItem as ToolStripDropDownItem;
                if (toolStripDropDownItem != null) {
                    foreach (ToolStripItem subItem in toolStripDropDownItem.DropDownItems) {
                        subItem.Visible = true;
                        subItem.Enabled = true;
                    }
                }
            };
            makeVisible(this.debugToolStripMenuItem);
            this.debugToolStripMenuItem.Enabled = true;
            this.debugToolStripMenuItem.Visible = true;
        }

        // --- Events ---
        private void CommandForm_Load(object sender, EventArgs e) {

            // Clears the status text. The Activated, Deactivate and FormClosing handlers are
            // attached here at Load instead of in the designer, so none of them fires during
            // construction.
            this.messageStatusStrip.Text = string.Empty;

            this.Activated += this.CommandForm_Activated;
            this.Deactivate += CommandForm_Deactivate;

            this.FormClosing += this.CommandForm_FormClosing;
        }

        private void CommandForm_FormClosing(object sender, FormClosingEventArgs e) {

            // A close is refused while a foreground process runs. IsClosing is reset so that
            // DoProcess calls still in flight keep running instead of returning early. A
            // background process alone does not block the close.
            if (this.IsAnyProcessDoing) {
                e.Cancel = true;
                this.IsClosing = false;
                return;
            }

        }

        /// <summary>
        /// Runs the exit process only when doExitProcess was set, either after init completion or
        /// when the form has no init process. Before that it greys the system Close item, disables
        /// the form and waits for every DoProcess call, background included, to leave. The
        /// processor is disposed last, after the exit process has used it.
        /// </summary>
        private void CommandForm_FormClosed(object sender, FormClosedEventArgs e) {

            if (fileUpdateWatcherBackgroundWorker != null) {
                fileUpdateWatcherBackgroundWorker.CancelAsync();
            }

            if (this.doExitProcess) {

                this.SetMainFrameState(this.Handle, false);
                this.Enabled = false;

                // Sleep plus DoEvents keeps the UI message queue pumping. DoProcess calls
                // this.Invoke from worker threads, and without pumping those workers would block
                // and the count would never reach 0.
                while (this.DoProcessEntryCount > 0) {

                    Thread.Sleep(100);
                    Application.DoEvents();
                }

                if (this.CommandFormProcessor.UiExitProcessElement != null) {
                    // IsClosing is cleared around the exit process because DoProcess returns an
                    // empty result immediately while it is true.
                    this.IsClosing = false;
                    this.CommandFormProcessor.DoProcess(this.CommandFormProcessor.UiExitProcessElement.ChildNodes);
                    this.IsClosing = true;
                }
            }

            if (CommandFormProcessor != null) { CommandFormProcessor.Dispose(); }
        }

        /// <summary>
        /// Hides the tooltip and remembers which descendant of ControlsAndHelpSc had focus; this
        /// includes the help pane's controls.
        /// </summary>
        private void CommandForm_Deactivate(object sender, EventArgs e) {
            this.HideToolTip();
            this.lastFocusedControl = null;

            foreach (Control childControl in ControlUtil.GetAllDescendantControls(ControlsAndHelpSc)) {
                if (childControl.Focused) {
                    lastFocusedControl = childControl;
                    break;
                }
            }
        }

        /// <summary>
        /// Re-shows the tooltip hidden on Deactivate and restores the remembered focus, if any.
        /// </summary>
        private void CommandForm_Activated(object sender, EventArgs e) {
            controlToolTip.ShowLastToolTip();
            if (this.lastFocusedControl != null) {
                this.lastFocusedControl.Focus();
            }
        }

        /// <summary>
        /// <para>フォームが初めてユーザーに見えるようになるときの Shown イベントです。</para>
        /// <para>ここでは Initialize イベントを非同期で実行します。</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandForm_Shown(object sender, EventArgs e) {

            // Initialize Controls
            foreach (IControl control in ControlDictionary.Values) {
                // Variable controls are initialized in a pass of their own, before any other
                // control, so their values are set up before the visible controls initialize.
                if (control is VariableControl) {
                    control.Initialize();
                }
            }

            // A ControlException from any non-variable control closes the form with IsClosing set.
            // The return also skips the icon timer and the init process.
            foreach (IControl control in ControlDictionary.Values) {
                if (!(control is VariableControl)) {
                    try {
                        control.Initialize();
                        control.SetAttribute("enabled", control.GetAttribute("enabled")); // SelectGroupControl だと他のControlのInitializeの後でないとevaluatorのstatusが初期化できない
                        control.SetAttribute("visible", control.GetAttribute("visible")); // Panel にセットしても子コントロールの評価が走らない。
                    } catch (ControlException ex) {
                        this.ShowExceptionDialog(ex);
                        this.IsClosing = true;
                        this.Close();
                        return;
                    }
                }
            }

            // Runs only after every control has initialized, so each select group decides its
            // child panels' visibility from initialized values.
            foreach (IControl control in ControlDictionary.Values) {
                if (control is SelectGroupControl) {
                    ((SelectGroupControl)control).UpdateChildPanelVisible();
                }
            }

            this.SelectFirstKeyInputControl();

            // The timer ticks on the UI thread every 100 ms. An index of -1 means the normal icon
            // is showing; when processing stops, the normal Command icon is put back once and the
            // index returns to -1. The timer is disposed with the form.
            var iconUpdateTimer = new System.Windows.Forms.Timer() { Interval = 100 };
            iconUpdateTimer.Tick += (sender2, e2) => {
                if (IsAnyProcessDoing) {
                    currentIndicatorIconIndex++;
                    if (currentIndicatorIconIndex >= indicatorIconList.Count) {
                        currentIndicatorIconIndex = 0;
                    }
                    this.Icon = indicatorIconList[currentIndicatorIconIndex];
                } else {
                    if (currentIndicatorIconIndex != -1) {
                        currentIndicatorIconIndex = -1;
                        this.Icon = Properties.Resources.Command;
                    }
                }
            };
            this.Disposed += (sender2, e2) => { iconUpdateTimer.Dispose(); };
            iconUpdateTimer.Start();

            // Started last, after the controls are initialized and the timer is running.
            // Completion comes back to DoInitProcess_RunWorkerCompleted on the UI thread.
            this.DoEventHandlerProcessByBackgroundWorker(DoInitProcess_DoWork, DoInitProcess_RunWorkerCompleted);

        }
        /// <summary>
        /// -1 while the normal icon is shown; 0 to 7 while the icon is animating.
        /// </summary>
        private int currentIndicatorIconIndex = -1;

        /// <summary>
        /// Runs on a pool thread and first copies the culture passed by
        /// DoEventHandlerProcessByBackgroundWorker, so resource lookups use the UI thread's
        /// culture.
        /// </summary>
        private void DoInitProcess_DoWork(object sender, DoWorkEventArgs e) {

            CultureInfo culture = e.Argument as CultureInfo;
            if (culture != null) {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            if (CommandFormProcessor.UiInitProcessElement == null || !CommandFormProcessor.UiInitProcessElement.HasChildNodes) {
                // With no init element, or an empty one, the exit process is still armed and a
                // default result is returned, so completion proceeds to apply the form status.
                this.doExitProcess = true;
                e.Result = new ProcessResult();
                return;
            }

            Thread.Sleep(100); // Give time for command window show.
            // If the form began closing during the 100 ms wait, the init process is skipped, and
            // completion stops at the IsClosing check.
            e.Result = this.IsClosing ? new ProcessResult() : DoProcess(CommandFormProcessor.UiInitProcessElement.ChildNodes);

        }

        /// <summary>
        /// Runs on the UI thread. CONDITION_ERROR and CANCELLED close the form silently after
        /// op-logging. Any other abnormal end is logged, shown in an error box and closes the form.
        /// A form already closing stops here. Otherwise the form becomes usable, and the optional
        /// background process starts.
        /// </summary>
        private void DoInitProcess_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

            ProcessResult initProcessResult = (ProcessResult)e.Result;

            ProcessResultType initProcessResultType = initProcessResult.Type;
            if (initProcessResultType == ProcessResultType.CONDITION_ERROR
                || initProcessResultType == ProcessResultType.CANCELLED) {
                this.IsClosing = true;
                // The log footer uses the condition error's message, or just the type name when
                // the process was cancelled.
                this.CommandFormProcessor.WriteOpLog(Properties.Resources.Action_Initialize, this.StartDateTimeForOpLog, new List<String>(),
                                    LogMaker.MakeOpLogFooter(false, (initProcessResult.Type == ProcessResultType.CONDITION_ERROR) ? initProcessResult.Message : initProcessResultType.ToString()));
                this.Close();
                return;
            } else if (initProcessResult.IsNotNormalEnd) {

                string message = Properties.Resources.InitProcessFailed;
                string caption = Properties.Resources.ErrorTitle;
                if (initProcessResult.IsException) {
                    caption = Properties.Resources.Exception;
                }

                // Transaction errors log the result of the sent signal. Other failures log the
                // result's ToString text.
                TransactionErrorProcessResult transactionErrorProcessResult = initProcessResult as TransactionErrorProcessResult;
                this.CommandFormProcessor.WriteOpLog(Properties.Resources.Action_Initialize, this.StartDateTimeForOpLog, new List<String>(),
                    (transactionErrorProcessResult == null) ? LogMaker.MakeOpLogFooter(false, initProcessResult.ToString()) : LogMaker.MakeOpLogFooter(transactionErrorProcessResult.SendSignalResult));

                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.IsClosing = true;
                this.Close();
                return;

            } else if (this.IsClosing) {
                return;
            }

            // The form status is applied before the content panel is made visible, so the first
            // visible frame already shows the right state.
            ApplyFormStatus();
            this.toolStripContainer.Visible = true;

            this.SelectFirstKeyInputControl();
            // Runs after the default first-field selection, so a focus target named by the init
            // result takes precedence.
            this.CommandFormProcessor.FocusControlObjectIfNeeded(initProcessResult);
            // Attached only now, so focus-based help highlighting starts after initialization.
            helpContentTextBox.GotFocus += new EventHandler(helpContentTextBox_GotFocus);

            // start background process

            if (this.CommandFormProcessor.UiBackgroundProcessElement != null) {

                // Started once per form. The worker records its managed thread id for
                // UpdateIsBackgroundProcessDoing and copies the culture before running the
                // background process list.
                var backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork +=
                    (sender2, e2) => {

                        this.backgroundProcessManagedThreadId = Thread.CurrentThread.ManagedThreadId;

                        CultureInfo culture = e2.Argument as CultureInfo;
                        if (culture != null) {
                            Thread.CurrentThread.CurrentCulture = culture;
                            Thread.CurrentThread.CurrentUICulture = culture;
                        }

                        // Incremented before DoProcess. On entry DoProcessEntryCount is 0 and the
                        // worker count is 1, so DoProcess's equality checks fail and the
                        // background run neither clears the error box nor locks or unlocks the
                        // close menu. The decrement happens only in RunWorkerCompleted.
                        Interlocked.Increment(ref backgroundProcessWorkerCount);
                        DoProcess(CommandFormProcessor.UiBackgroundProcessElement.ChildNodes);

                    };
                backgroundWorker.RunWorkerCompleted += (sender2, e2) => { Interlocked.Decrement(ref backgroundProcessWorkerCount); };
                backgroundWorker.RunWorkerAsync(Thread.CurrentThread.CurrentCulture);
            }

            // Sleeps 100 ms on the UI thread before arming the exit process that FormClosed runs.
            Thread.Sleep(100); // Give time for command window show.
            this.doExitProcess = true;
        }

        /// <summary>
        /// Moving the form re-shows the tooltip at the new position.
        /// </summary>
        private void CommandForm_LocationChanged(object sender, EventArgs e) {
            this.controlToolTip.ShowLastToolTip();
        }

        /// <summary>
        /// 内部で保持しているControlDictionaryにControlを追加する
        /// </summary>
        protected void AddControlToDictionary(IControl control) {

            // The key is the full XML path of the control's value element, so two controls bound
            // to the same value node throw ControlException. CreateTableGridControl reads
            // Values.Last() to get the control added most recently, relying on the dictionary
            // enumerating in insertion order when nothing has been removed.
            string keyPath = XmlUtil.GetNodeFullPath(control.ValueElement);

            if (ControlDictionary.ContainsKey(keyPath)) {
                throw new ControlException(control.ControlElement, XMAT.Properties.Resources.SamePathControlDuplicated);
            } else {
                ControlDictionary.Add(keyPath, control);
            }

        }

        /// <summary>
        /// containerPanelの子として、グループ入力コントロールを生成します。
        /// </summary>
        protected void CreateControls(XmlNode node, XmlNode valueParentNode, XContainerPanel containerPanel) {

            // A null node yields nothing, which covers a missing "variables" element or extra tab
            // pages. Non-element children and onChangeProcess are skipped. Group, tab and
            // imagePanel builders call back into this method, so nesting is handled by recursion.
            // Any unknown element name throws ControlException.
            if (node == null) { return; }

            foreach (XmlNode currentNode in node.ChildNodes) {

                if (currentNode.NodeType != XmlNodeType.Element) { continue; }
                if (currentNode.Name == "onChangeProcess") { continue; }

                switch (currentNode.Name) {
                    case "input":
                        // Each "input" row gets its own container, with Wrap set only for
                        // wrap="always". Layout is suspended while its basic controls are added
                        // and resumed once afterwards.
                        XContainerPanel inputRowPanel = new XContainerPanel() {
                            Margin = Padding.Empty,
                            Wrap = ((XmlElement)currentNode).GetAttribute("wrap") == "always",
                        };
                        inputRowPanel.SuspendLayout();
                        containerPanel.Controls.Add(inputRowPanel);
                        CreateBasicControls(currentNode, valueParentNode, inputRowPanel);
                        inputRowPanel.ResumeLayout();

                        break;

                    case "group":
                    case "checkBoxGroup":
                    case "selectGroup":
                        CreateGroupControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "grid":
                        CreateGridControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "horizontalGrid":
                        CreateHorizontalGridControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "list":
                        this.CreateListControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "tab":
                        this.CreateTabControl(currentNode, valueParentNode, containerPanel);
                        break;

                    // commonButtons and variable take no container: the common-button hook is
                    // virtual and empty here, and variables have no visible control.
                    case "commonButtons":
                        this.CreateCommonButtonControl(currentNode, valueParentNode);
                        break;

                    case "variable":
                        this.CreateVariableControl(currentNode, valueParentNode);
                        break;

                    case "cdnGrid":
                        this.CreateCdnGridControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "sequentialNumberGrid":
                        this.CreateSequentialNumberGridControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "bitArray":
                        this.CreateBitArrayControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "tableGrid":
                        this.CreateTableGridControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "readonlyTextArea":
                        this.CreateReadonlyTextAreaControl(currentNode, valueParentNode, containerPanel);
                        break;

                    case "imagePanel":
                        this.createImagePanelControl(currentNode, valueParentNode, containerPanel);
                        break;

                    default:
                        throw new ControlException((XmlElement)currentNode, XMAT.Properties.Resources.UnsupportedControlElement);
                }
            }
        }

        /// <summary>
        /// <para>inputNode の子要素ごとに基本入力コントロールを生成し、containerPanel に追加します。</para>
        /// </summary>
        public void CreateBasicControls(XmlNode inputNode, XmlNode valueParentNode, Control containerPanel) {

            // Value elements are looked up by id relative to valueParentNode, so the same UI
            // column builds a separate control for each row value node in table grids. Each child
            // element becomes one control chosen by element name, with "style" selecting among
            // variants. The control is registered in ControlDictionary and then its outer WinForms
            // control is added to the container.
            foreach (XmlNode currentNode in inputNode.ChildNodes) {

                if (currentNode.NodeType != XmlNodeType.Element) { continue; }

                XmlElement controlSettingElement = (XmlElement)currentNode;
                // For "range" the id comes from the range's first child element. For example,
                // <range><dec id="from"/>...</range> binds to the value child "from".
                XmlElement controlValueElement = (XmlElement)valueParentNode.SelectSingleNode(currentNode.Name == "range" ? ((XmlElement)controlSettingElement.SelectSingleNode("*")).GetAttribute("id") : controlSettingElement.GetAttribute("id"));
                IControl control = null;

                switch (currentNode.Name) {

                    case "dec":

                        switch (controlSettingElement.GetAttribute("style")) {
                            case "textBox":
                                control = new DecInputControl(controlSettingElement, controlValueElement, controlValueElement);
                                break;

                            case "dropDown":
                                control = new DecDropDownSelectControl(controlSettingElement, controlValueElement, controlValueElement);
                                break;
                        }

                        break;

                    case "lgrt":
                        control = new LgrtInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "fpc":
                        control = new FpcInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "ugn":
                        control = new UgnInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "pc":
                        control = new PcInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "hex":
                        control = new HexInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "rt":
                        control = new RtInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "tn":
                        control = new TnInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "maid":
                        control = new MaidInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "dc":
                        control = new DcInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "stn":
                        control = new StnInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "teln":
                        control = new TelnInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "lens":
                        control = new LensInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "text":

                        // password="true" exactly selects the masked input; any other value gives
                        // the plain text input.
                        control = controlSettingElement.GetAttribute("password") == "true"
                            ? (BasicControl)new PasswordInputControl(controlSettingElement, controlValueElement, controlValueElement)
                            : new TextInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "checkBox":
                        control = new CheckBoxControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "select":

                        switch (controlSettingElement.GetAttribute("style")) {
                            case "dropDown":
                                control = new SelectDropDownControl(controlSettingElement, controlValueElement, controlValueElement);
                                break;

                            case "radioButton":
                                control = new SelectRadioButtonControl(controlSettingElement, controlValueElement, controlValueElement);
                                break;

                            case "readonlyText":
                                control = new SelectReadOnlyTextControl(controlSettingElement, controlValueElement, controlValueElement);
                                break;

                            default:
                                // A select element with any style other than the three listed
                                // throws ApplicationException.
                                throw new ApplicationException();
                        }

                        break;

                    case "button":
                        control = new InputButtonControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "ipAddress":
                        control = new IpAddressInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "ipV6Address":
                        control = new IpV6AddressInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "subnetMask":
                        control = new SubnetMaskSelectControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "ipV6SubnetMask":
                        control = new IpV6SubnetMaskSelectControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "macAddress":
                        control = new MacAddressInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "date":
                        control = new DateInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "time":
                        control = new TimeInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "note":
                        // 値保持のない注釈
                        control = new NoteControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "colorBox":
                        control = new ColorBoxControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "readonlyText":
                        control = new ReadOnlyTextControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;


                    case "connectionRt":
                        control = new ConnectionRtInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "internalRt":
                        control = new InternalRtInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "mixedRt":
                        control = new MixedRtInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "attn":
                        control = new AttnInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "lp":
                        control = new LpInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "tk":
                        control = new TkInputControl(controlSettingElement, controlValueElement, controlValueElement);
                        break;

                    case "range":
                        // RangeControl is built from the range element and the first child's value
                        // element only.
                        control = new RangeControl(controlSettingElement, controlValueElement);
                        break;

                    default:
                        throw new ControlException(controlSettingElement, XMAT.Properties.Resources.UnsupportedControlElement);
                }

                // Registered before being placed, so a duplicate value path throws before anything
                // is added to the panel.
                this.AddControlToDictionary(control);

                Control outerControl = null;

                // A button is itself the WinForms control; basic and range controls are placed
                // through their OuterControl wrapper.
                if (controlSettingElement.Name == "button") {
                    outerControl = (ButtonControl)control;
                } else if (control is BasicControl) {
                    outerControl = ((BasicControl)control).OuterControl;
                } else if (control is RangeControl) {
                    outerControl = ((RangeControl)control).OuterControl;
                }

                containerPanel.Controls.Add(outerControl);
            }
        }

        /// <summary>
        /// <para>groupControlSettingElement の name に応じて GroupControl か CheckBoxGroupControl を生成し、containerPanelに追加します。</para>
        /// </summary>
        private void CreateGroupControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            // The group's value element becomes the value parent for all its children. Children
            // are built first and the group is registered afterwards, so in ControlDictionary they
            // come before it; validation and initialization visit them in that order.
            XmlElement controlElement = (XmlElement)controlNode;
            XmlNode groupValueElement = valueParentNode.SelectSingleNode(((XmlElement)controlNode).GetAttribute("id"));

            IControl groupControl;
            XContainerPanel controlsPanel;
            switch (controlNode.Name) {
                case "group":
                    groupControl = new GroupControl(controlNode, groupValueElement, GetLabelText(controlElement)) { };
                    controlsPanel = ((GroupControl)groupControl).ControlsPanel;
                    break;

                case "checkBoxGroup":
                    groupControl = new CheckBoxGroupControl(controlNode, groupValueElement, GetLabelText(controlElement)) { };
                    controlsPanel = ((CheckBoxGroupControl)groupControl).ControlsPanel;
                    break;

                case "selectGroup":
                    groupControl = new SelectGroupControl(controlNode, groupValueElement, GetLabelText(controlElement)) { };
                    controlsPanel = ((SelectGroupControl)groupControl).ControlsPanel;
                    break;

                default:
                    throw new ApplicationException();
            }

            switch (controlNode.Name) {
                case "selectGroup":
                    // Each "case" gets its own container panel inside ControlsPanel, in document
                    // order. All cases share the group's value element as their value parent.
                    foreach (XmlNode caseNode in controlNode.SelectNodes("case")) {
                        XContainerPanel casePanel = new XContainerPanel() { };
                        controlsPanel.Controls.Add(casePanel);
                        casePanel.Wrap = ((XmlElement)caseNode).GetAttribute("wrap") == "always";
                        CreateControls(caseNode, groupValueElement, casePanel);
                    }
                    break;

                case "checkBoxGroup":
                case "group":
                    CreateControls(controlNode, groupValueElement, controlsPanel);
                    break;
            }

            containerPanel.Controls.Add((Control)groupControl);
            AddControlToDictionary(groupControl);
        }


        private void CreateGridControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement controlElement = (XmlElement)controlNode;
            // The value element must carry controlType="grid". For id "g1" the XPath is
            // g1[@controlType='grid'].
            XmlNode gridValueElement = valueParentNode.SelectSingleNode(string.Format(@"{0}[@{1}='{2}']", controlElement.GetAttribute("id"), "controlType", "grid"));

            GridControl gridControl = new GridControl(controlElement, (XmlElement)gridValueElement, this);
            containerPanel.Controls.Add(gridControl);
            AddControlToDictionary(gridControl);
        }


        private void CreateListControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {
            XmlElement controlElement = (XmlElement)controlNode;
            XmlNode listValueElement = valueParentNode.SelectSingleNode(controlElement.GetAttribute("id"));

            ListViewControl listControl = new ListViewControl(controlElement, (XmlElement)listValueElement, this);
            containerPanel.Controls.Add(listControl);
            AddControlToDictionary(listControl);
        }


        private void CreateCdnGridControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement controlElement = (XmlElement)controlNode;
            XmlNode valueElement = valueParentNode.SelectSingleNode(controlElement.GetAttribute("id"));

            CdnGridControl cdnGridControl = new CdnGridControl(controlElement, (XmlElement)valueElement, this);
            containerPanel.Controls.Add(cdnGridControl);

            AddControlToDictionary(cdnGridControl);
            // Each CDN row is also registered, so rows have their own dictionary keys and
            // FocusErrorControl can focus a row directly.
            foreach (CdnDataGridViewRow cdnRow in cdnGridControl.CdnRowList) {
                AddControlToDictionary(cdnRow);
            }
        }


        private void CreateSequentialNumberGridControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement controlElement = (XmlElement)controlNode;
            XmlNode valueElement = valueParentNode.SelectSingleNode(controlElement.GetAttribute("id"));

            SequentialNumberGridControl sequentialNumberGridControl = new SequentialNumberGridControl(controlElement, (XmlElement)valueElement, this);
            containerPanel.Controls.Add(sequentialNumberGridControl);
            AddControlToDictionary(sequentialNumberGridControl);
        }

        private void CreateBitArrayControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement controlElement = (XmlElement)controlNode;
            XmlNode valueElement = valueParentNode.SelectSingleNode(controlElement.GetAttribute("id"));

            BitArrayControl bitArrayControl = new BitArrayControl(controlElement, (XmlElement)valueElement, this);
            containerPanel.Controls.Add(bitArrayControl);
            AddControlToDictionary(bitArrayControl);
        }


        /// <summary>
        /// Lays the table out as a grid of cells. Cell (0,0) is the top-left header. Row 0 holds
        /// the column headers from column 1 onward, and column 0 holds the row headers from row 1
        /// onward. Data cells fill (1..columns, 1..value rows), one row per child of the table's
        /// value element.
        /// </summary>
        private void CreateTableGridControl(XmlNode tableControlNode, XmlNode tableValueParentNode, XContainerPanel containerPanel) {

            XmlElement tableElement = (XmlElement)tableControlNode;
            XmlElement tableValueParentElement = (XmlElement)tableValueParentNode.SelectSingleNode(tableElement.GetAttribute("id"));

            TableGridControl tableGridControl = new TableGridControl(tableElement, tableValueParentElement);

            // Orientation only changes header alignment: with vertical rows, column headers are
            // centred and row headers right-aligned; with horizontal rows it is the other way
            // round.
            Orientation rowOrientation = tableElement.GetAttribute("rowOrientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            int nextColumn, nextRow;

            // Headerセルを生成

            // 左上のヘッダを生成
            tableGridControl.AppendChildItem(new XHeaderLabel(), tableElement.GetAttribute("topLeftHeaderCellLabel"), 0, 0, "right", "center");

            XmlNodeList valueLinesNodeList = tableValueParentElement.ChildNodes;
            nextColumn = 1;
            nextRow = 0;
            XmlNodeList columnNodeList = tableElement.SelectNodes(string.Format("{0}/{1}", "columns", "column"));
            foreach (XmlNode columnNode in columnNodeList) {
                // Each column header shows the column's first child element's label attribute, or
                // its id when the label is empty.
                XmlElement columnSettingChildElement = (XmlElement)columnNode.SelectSingleNode("*");
                string headerCellId = columnSettingChildElement.GetAttribute("id");
                string headerCellLabel = columnSettingChildElement.GetAttribute("label");
                tableGridControl.AppendChildItem(new XHeaderLabel(), (headerCellLabel.Length > 0 ? headerCellLabel : headerCellId), nextColumn, nextRow,
                    rowOrientation == Orientation.Vertical ? "center" : "right", "center");
                nextColumn++;
            }

            nextColumn = 0;
            nextRow = 1;
            string horizontalAlignment = rowOrientation == Orientation.Vertical ? "right" : "center";
            XmlNodeList labelList = tableControlNode.SelectNodes(string.Format("{0}/{1}", "labelingRows", "labelingRow"));

            int rowCountTop;
            // labelingRows take precedence, each giving a row header from its id. Otherwise
            // repeatingRows supplies a count, and showRowIndex "from0" or "from1" numbers the
            // rows; for example, rowCount 3 with from1 gives [1], [2], [3] in rows 1 to 3. Any
            // other showRowIndex value gives no row headers.
            if ((rowCountTop = labelList.Count) > 0) {
                for (int rowindex = 0; rowindex < rowCountTop; rowindex++) {
                    XmlElement rowElement = (XmlElement)labelList[rowindex];
                    tableGridControl.AppendChildItem(new XHeaderLabel(), rowElement.GetAttribute("id"), nextColumn, nextRow, horizontalAlignment, "center");
                    nextRow++;
                }
            } else {
                XmlElement repeatingRowsElement = (XmlElement)tableControlNode.SelectSingleNode("repeatingRows");
                rowCountTop = int.Parse(repeatingRowsElement.GetAttribute("rowCount"));
                int firstIndex = -1;
                switch (repeatingRowsElement.GetAttribute("showRowIndex")) {
                    case "from0":
                        firstIndex = 0;
                        break;

                    case "from1":
                        firstIndex = 1;
                        break;
                }
                if (firstIndex != -1) {
                    for (int rowindex = 0; rowindex < rowCountTop; rowindex++) {
                        XHeaderLabel headerLabel = new XHeaderLabel() { Text = string.Format("[{0}]", firstIndex + rowindex) };
                        tableGridControl.AppendChildItem(headerLabel, null, nextColumn, nextRow, horizontalAlignment, "center");
                        nextRow++;
                    }
                }
            }

            nextRow = 1;
            // The data rows are driven by the value children, not by rowCount. Each column node is
            // passed to CreateBasicControls as an input node with the row's value node as parent.
            foreach (XmlNode rowValueNode in valueLinesNodeList) {
                nextColumn = 1;
                foreach (XmlNode columnNode in columnNodeList) {
                    this.CreateBasicControls(columnNode, rowValueNode, tableGridControl);

                    // Takes the control registered most recently by CreateBasicControls as the one
                    // to place in this cell.
                    IControl addedControl = ControlDictionary.Values.Last();

                    BasicControl basicControl = addedControl as BasicControl;
                    // Table cells show only the editing part of a basic control, without its
                    // label.
                    if (basicControl != null) { basicControl.ShowEditingControlOnly(); }

                    XmlElement columnElement = (XmlElement)columnNode;

                    tableGridControl.AppendChildItem(addedControl, null, nextColumn, nextRow,
                        columnElement.GetAttribute("horizontalAlignment"),
                        columnElement.GetAttribute("verticalAlignment"));

                    nextColumn++;
                }
                nextRow++;
            }

            containerPanel.Controls.Add(tableGridControl);
            AddControlToDictionary(tableGridControl);
        }


        /// <summary>
        /// The page count follows the value element's children, paired by index with the UI "page"
        /// elements. Each page's controls go into the first control of the appended tab page. If
        /// there are more value children than pages, pageNodeList[i] is null, and CreateControls
        /// returns at once for that page.
        /// </summary>
        private void CreateTabControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement tabControlElement = (XmlElement)controlNode;
            XmlNode tabValueElement = valueParentNode.SelectSingleNode(tabControlElement.GetAttribute("id"));

            XTabControl xTabControl = new XTabControl(tabControlElement, (XmlElement)tabValueElement);

            XmlNodeList pageNodeList = controlNode.SelectNodes("page");
            XmlNodeList tabPageValueElementList = tabValueElement.SelectNodes("*");

            for (int i = 0; i < tabPageValueElementList.Count; i++) {
                CreateControls(pageNodeList[i], tabPageValueElementList[i], xTabControl.AppendTabPage().Controls[0] as XContainerPanel);
            }

            containerPanel.Controls.Add(xTabControl);
            AddControlToDictionary(xTabControl);
        }

        private void CreateReadonlyTextAreaControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {
            XmlElement controlElement = (XmlElement)controlNode;
            XmlElement valueElement = (XmlElement)valueParentNode.SelectSingleNode(controlElement.GetAttribute("id"));

            ReadonlyTextAreaControl readonlyTextAreaControl = new ReadonlyTextAreaControl(controlElement, valueElement, this);

            containerPanel.Controls.Add(readonlyTextAreaControl);
            AddControlToDictionary(readonlyTextAreaControl);
        }


        private void CreateHorizontalGridControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {

            XmlElement controlElement = (XmlElement)controlNode;
            XmlElement gridValueElement = valueParentNode.SelectSingleNode(string.Format(@"{0}[@{1}='{2}']", controlElement.GetAttribute("id"), "controlType", "horizontalGrid")) as XmlElement;

            HorizontalGridControl horizontalGridControl = new HorizontalGridControl(controlElement, gridValueElement, this);
            containerPanel.Controls.Add(horizontalGridControl);
            AddControlToDictionary(horizontalGridControl);
        }

        /// <summary>
        /// Each "control" child is passed to CreateControls as a container node, so its children
        /// are built straight into the image panel. The most recently added child is then placed at
        /// the element's x and y coordinates and brought to the front. Finally every descendant
        /// Panel gets a transparent background so the image shows through.
        /// </summary>
        private void createImagePanelControl(XmlNode controlNode, XmlNode valueParentNode, XContainerPanel containerPanel) {
            ImagePanelControl imagePanelControl = new ImagePanelControl(controlNode as XmlElement, valueParentNode.SelectSingleNode(controlNode.Attributes["id"].Value) as XmlElement);
            containerPanel.Controls.Add(imagePanelControl);
            AddControlToDictionary(imagePanelControl);

            foreach (XmlElement childControlElement in controlNode.SelectNodes("control")) {
                CreateControls(childControlElement, imagePanelControl.ValueElement, imagePanelControl);
                Control placedControl = imagePanelControl.Controls[imagePanelControl.Controls.Count - 1];
                placedControl.Location = new Point(int.Parse(childControlElement.GetAttribute("x")), int.Parse(childControlElement.GetAttribute("y")));
                placedControl.BringToFront();
            }
            foreach (Control childControl in ControlUtil.GetAllDescendantControls(imagePanelControl)) {
                if (childControl is Panel) {
                    childControl.BackColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// <para>Content in the form "commonButtons" of UI XML.</para>
        /// </summary>
        protected virtual void CreateCommonButtonControl(XmlNode controlNode, XmlNode valueParentNode) { }

        /// <summary>
        /// Variables hold a value but have no visible control; they are only registered.
        /// </summary>
        private void CreateVariableControl(XmlNode controlNode, XmlNode valueParentNode) {

            XmlElement variableElement = (XmlElement)controlNode;
            XmlElement variableValueElement = (XmlElement)valueParentNode.SelectSingleNode(variableElement.GetAttribute("id"));

            VariableControl variableControl = new VariableControl(variableElement, variableValueElement);

            AddControlToDictionary(variableControl);
        }


        /// <summary>
        /// フォームの状態を変更します。このメソッドを呼ぶと、ApplyFormStatusメソッドを呼び出します。
        /// </summary>
        /// <param name="formStatusType">フォームの画面状態</param>
        protected void ApplyFormStatus(FormStatusType formStatusType) {

            // The processor's status is updated first so that the subclass's ApplyFormStatus reads
            // the new value.
            this.CommandFormProcessor.FormStatus = formStatusType;
            this.ApplyFormStatus();
        }

        /// <summary>
        /// Controlの入力制御を行います。
        /// </summary>
        protected static void SetControlEnabled(IControl control, bool enabled) {

            // In C#, | binds tighter than &&, so this is noDisabledAncestor &&
            // (enabledInProgress=="true" | enabled). For example, enabled=false with
            // enabledInProgress="true" and no disabled ancestor gives true, so the control stays
            // enabled during processing. Any ancestor-or-self value node with enabled="false"
            // gives false whatever is passed.
            control.SetEnabled(
                control.ValueElement.SelectSingleNode(
                        string.Format(
                                "ancestor-or-self::*[@{0}='false']",
                                "enabled")) == null
                     && control.ValueElement.GetAttribute("enabledInProgress") == "true"
                    | enabled);
        }

        /// <summary>
        /// Controlごとの入力チェックを行います。
        /// </summary>
        /// <param name="firstErrorControl">出力パラメータ。エラーが表示されているなかでフォーカスされるべきIControlの先頭のもの</param>
        /// <returns>入力にエラーがあればtrue、なければfalseを返します。</returns>
        public bool ValidateInputControls(bool isNonKeyCheck, out IControl firstErrorControl) {

            // Checks every registered control.
            return ValidateInputControls(ControlDictionary.Values, isNonKeyCheck, out firstErrorControl);
        }

        /// <summary>
        /// Controlごとの入力チェックを行います。
        /// </summary>
        /// <param name="firstErrorControl">出力パラメータ。エラーが表示されているなかでフォーカスされるべきIControlの先頭のもの</param>
        /// <returns>入力にエラーがあればtrue、なければfalseを返します。</returns>
        protected bool ValidateInputControls(IEnumerable<IControl> controls, bool isNonKeyCheck, out IControl firstErrorControl) {

            // Returns true when an error exists and stops after the first control that fails, so
            // one call reports at most one error source. Variables, key-less controls (unless
            // isNonKeyCheck), disabled or hidden controls, and controls inside a tab page are
            // skipped; tab pages are checked through their XTabControl instead.
            bool hasError = false;
            firstErrorControl = null;

            foreach (IControl control in controls) {

                if (control is VariableControl) { continue; }
                if (!isNonKeyCheck && control.ControlClass == ControlType.NonKeyControl) { continue; }
                if (!bool.Parse(control.GetAttribute("enabled"))) { continue; }
                if (!control.IsVisibleToAncestorContainer) { continue; }
                if (XmlUtil.HasAncestorNode(control.ControlElement, "page")) { continue; }

                if (control is BasicControl) {
                    if (((BasicControl)control).DoValidateProcess().IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) { firstErrorControl = control; }
                    }

                } else if (control is GridControl) {
                    if (((GridControl)control).DoValidateProcess().IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) { firstErrorControl = control; }
                    }

                } else if (control is RangeControl) {
                    IControl firstInputErrorControl;
                    // For a range, the part that failed is reported rather than the range itself,
                    // so focus goes to the faulty field.
                    if (((RangeControl)control).DoValidateProcess(out firstInputErrorControl).IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) {
                            firstErrorControl = firstInputErrorControl;
                        }
                    }

                } else if (control is CdnGridControl) {
                    if (((CdnGridControl)control).DoValidateAllCdns().IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) { firstErrorControl = control; }
                    }

                } else if (control is XTabControl) {
                    // The tab branch takes the control returned by validateInputControl, which has
                    // already selected the page holding the error.
                    XTabControl xTabControl = (XTabControl)control;
                    IControl controlToFocus = validateInputControl(xTabControl);
                    if (controlToFocus != null) {
                        hasError = true;
                        firstErrorControl = controlToFocus;
                    }

                } else if (control is BitArrayControl) {
                    if (((BitArrayControl)control).DoValidateProcess().IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) { firstErrorControl = control; }
                    }

                } else if (control is HorizontalGridControl) {
                    if (((HorizontalGridControl)control).DoValidateProcess().IsNotNormalEnd) {
                        hasError = true;
                        if (firstErrorControl == null) { firstErrorControl = control; }
                    }
                }

                if (hasError) {
                    // A focus target the processor set during validation overrides the detected
                    // control, but only when it maps to a registered control.
                    if (CommandFormProcessor.ControlValueElementToFocus != null) {
                        IControl controlToFocus = CommandFormProcessor.GetControl(CommandFormProcessor.ControlValueElementToFocus);
                        if (controlToFocus != null) {
                            firstErrorControl = controlToFocus;
                        }
                    }
                    break;
                }
            }

            return hasError;
        }

        /// <summary>
        /// A per-control version of the checks above that returns the control to focus, or null. It
        /// recurses into tab pages, and unlike the list version it does not skip key-less controls
        /// or controls under a page.
        /// </summary>
        private IControl validateInputControl(IControl control) {

            if (control == null) { return null; }
            if (control is VariableControl) { return null; }
            if (!bool.Parse(control.GetAttribute("enabled"))) { return null; }
            if (!control.IsVisibleToAncestorContainer) { return null; }

            if (control is BasicControl) {
                BasicControl basicControl = (BasicControl)control;
                if (basicControl.DoValidateProcess().IsNotNormalEnd) {
                    return basicControl;
                }

            } else if (control is GridControl) {
                GridControl gridControl = (GridControl)control;
                if (gridControl.DoValidateProcess().IsNotNormalEnd) {
                    return gridControl;
                }

            } else if (control is RangeControl) {
                RangeControl rangeControl = (RangeControl)control;
                IControl firstInputErrorControl;
                if (rangeControl.DoValidateProcess(out firstInputErrorControl).IsNotNormalEnd) {
                    return firstInputErrorControl;
                }

            } else if (control is CdnGridControl) {
                CdnGridControl cdnGridControl = (CdnGridControl)control;
                if (cdnGridControl.DoValidateAllCdns().IsNotNormalEnd) {
                    return control;
                }

            } else if (control is BitArrayControl) {
                BitArrayControl bitArrayControl = (BitArrayControl)control;
                if (bitArrayControl.DoValidateProcess().IsNotNormalEnd) {
                    return control;
                }

            } else if (control is HorizontalGridControl) {
                HorizontalGridControl horizontalGridControl = (HorizontalGridControl)control;
                if (horizontalGridControl.DoValidateProcess().IsNotNormalEnd) {
                    return control;
                }

            } else if (control is XTabControl) {
                XTabControl xTabControl = (XTabControl)control;

                xTabControl.SkipPageSelectedChangedProcess = true; // 全ページ表示のためにいちいち PageSelectedChanged 呼んでるとたまらんので
                // The original page is remembered; it is restored when no error is found.
                TabPage currentTabPage = xTabControl.SelectedTab;
                bool isValidateAllPages = xTabControl.IsValidateAllPages;

                foreach (TabPage tabPage in xTabControl.TabPages) {
                    if (!isValidateAllPages && tabPage != xTabControl.SelectedTab) {
                        continue; // TabPageSelectedChange by user operation.
                    }

                    // Each checked page is selected before its controls are validated. On an error
                    // that page stays selected, and the page-changed process runs once if it
                    // differs from the original page.
                    xTabControl.SelectedTab = tabPage;
                    foreach (IControl tabCurrentPageControl in xTabControl.TabPageControlsDictionary[tabPage]) {
                        IControl controlToFocus = validateInputControl(tabCurrentPageControl);
                        if (controlToFocus != null) {
                            xTabControl.SkipPageSelectedChangedProcess = false;
                            if (xTabControl.SelectedTab != currentTabPage) {
                                xTabControl.DoPageSelectedChangedProcessCore();
                            }
                            return controlToFocus;
                        }
                    }
                }
                xTabControl.SelectedTab = currentTabPage;
                xTabControl.SkipPageSelectedChangedProcess = false;


            }

            return null;
        }

        /// <summary>
        /// CommonButtonの可視性を変更します。
        /// </summary>
        protected void SetCommonButtonVisible(string name, bool visible) {

            // Unknown names are ignored. A button is visible only when the caller asks for it and
            // its value element's visible attribute is exactly "true".
            ButtonControl buttonControl;
            if (this.CommonButtonDictionary.TryGetValue(name, out buttonControl)) {
                buttonControl.Visible = visible
                    & buttonControl.ValueElement.GetAttribute("visible") == "true";
            }
        }



        /// <summary>
        /// ラベルテキストを切り替えます。
        /// </summary>
        /// <param name="isShortName">短い名前を表示する場合はtrue、長い名前を表示する場合false</param>
        /// <returns>表示切替が成功したらtrueを返します。</returns>
        protected bool UpdateLabelText(bool isShortName) {

            // Switches every label between short and long names. IsShortName and the value strings
            // change before the loop, so a ControlException midway leaves the new mode set,
            // resumes layout, shows the error and returns false.
            this.CommandFormProcessor.IsShortName = isShortName;

            this.SuspendLayout();
            try {
                this.CommandFormProcessor.updateValuesStringElements();

                foreach (IControl control in this.ControlDictionary.Values) {

                    XmlElement controlElement = control.ControlElement;

                    if (control is VariableControl || control is ImagePanelControl) { continue; }
                    // A range takes its label from its first child element. Variables and image
                    // panels have no label and are skipped.
                    control.LabelText = this.GetLabelText(control is RangeControl ? (XmlElement)controlElement.SelectSingleNode("*") : controlElement);

                    if (control is GridControl) {

                        GridControl gridControl = (GridControl)control;

                        foreach (XmlNode columnControlNode in gridControl.GetColumnControlElementList()) {
                            if (columnControlNode.NodeType == XmlNodeType.Element) {
                                XmlElement columnControlElement = (XmlElement)columnControlNode;
                                gridControl.SetColumnHeaderText(columnControlElement.GetAttribute("id"), this.GetLabelText(columnControlElement));
                            }
                        }

                        // The top-left header label key is stored on the grid's value element. It
                        // is resolved through the processor and applied only when the lookup
                        // succeeds.
                        string topLeftHeaderCellLabel = gridControl.ValueElement.GetAttribute("topLeftHeaderCellLabel");
                        string returnedLabelText;
                        if (this.CommandFormProcessor.GetLabelText(topLeftHeaderCellLabel, out returnedLabelText)) { gridControl.SetTopLeftColumnHeaderText(returnedLabelText); }

                        gridControl.AdjustAllColumnsWidth();

                    } else if (control is ListViewControl) {

                        ListViewControl listViewControl = (ListViewControl)control;

                        foreach (XmlNode columnControlNode in listViewControl.ControlElement.SelectSingleNode("columns").ChildNodes) {
                            if (columnControlNode.NodeType == XmlNodeType.Element) {
                                XmlElement columnControlElement = (XmlElement)columnControlNode;
                                listViewControl.SetColumnText(columnControlElement.GetAttribute("id"), this.GetLabelText(columnControlElement));
                            }
                        }

                        listViewControl.ResizeColumnsByCharWidthAsNeeded();

                    } else if (control is HorizontalGridControl) {
                        ((HorizontalGridControl)control).SetDescendantLabelText(this.CommandFormProcessor);

                    } else if (control is NoteControl) {
                        ((NoteControl)control).UpdateNoteText();

                    } else if (control is TableGridControl) {
                        ((TableGridControl)control).UpdateChildLabelText();
                    }

                }
            } catch (ControlException ex) {
                this.ResumeLayout();
                this.ShowExceptionDialog(ex);
                return false;
            }


            foreach (IControl control in ControlDictionary.Values) { // 上のloop処理が終わってからでないといけない

                // CDN post-processing and relayout of the parents of visible tab controls run
                // here, once all labels have changed size.
                CdnGridControl cdnGridControl = control as CdnGridControl;
                if (cdnGridControl != null) {
                    cdnGridControl.DoUpdateLabelTextPostProcess();
                }

                XTabControl xTabControl = control as XTabControl;
                if (xTabControl != null && xTabControl.Visible) {
                    xTabControl.Parent.PerformLayout();
                }
            }

            // If focus is inside a grid, its current cell is scrolled back into view after the
            // column widths changed.
            XDataGridView currentGridViewControl = ControlUtil.GetDeepActiveControl(this) as XDataGridView;
            if (currentGridViewControl != null) {
                currentGridViewControl.DisplayCurrentCell();
            }

            this.ResumeLayout(true);
            this.ScrollableContainerPanel.PerformLayout();
            refreshToolTip();

            return true;
        }

        /// <summary>
        /// このFormの全InputControlを指定した可用性に変更します
        /// </summary>
        public void SetAllInputControlsEnabled(bool enabled) {
            // Applies SetControlEnabled's rule to every control. When enabling, focus goes to the
            // split container.
            foreach (IControl control in ControlDictionary.Values) {
                SetControlEnabled(control, enabled);
            }

            if (enabled) {
                this.ControlsAndHelpSc.Focus();
            }
        }

        /// <summary>
        /// このFormの全InputControlのModified属性を解除します
        /// </summary>
        public void ClearAllInputControlsModified() {
            // Only basic controls carry a modified flag.
            foreach (IControl control in ControlDictionary.Values) {
                if (control is BasicControl) {
                    ((BasicControl)control).ClearModified();
                }
            }
        }

        /// <summary>
        /// tooltip
        /// </summary>
        private void ToolTipMenuItem_Click(object sender, EventArgs e) {
            // The menu check decides whether descriptions show even when there is no error; the
            // tooltip is redrawn at once.
            controlToolTip.IsShowDescriptionWithoutError = ((ToolStripMenuItem)sender).Checked;
            refreshToolTip();
        }

        /// <summary>
        /// Grid-type controls redraw their own cell tooltip; every other control uses the shared
        /// tooltip.
        /// </summary>
        private void refreshToolTip() {
            if (controlToolTip.LastControl is GridControl) {
                ((GridControl)controlToolTip.LastControl).ShowLastToolTip();
            } else if (controlToolTip.LastControl is CdnGridControl) {
                ((CdnGridControl)controlToolTip.LastControl).ShowLastToolTip();
            } else if (controlToolTip.LastControl is HorizontalGridControl) {
                ((HorizontalGridControl)controlToolTip.LastControl).ShowLastToolTip();
            } else {
                controlToolTip.ShowLastToolTip();
            }
        }

        #region 単に controlToolTip.ShowToolTip を呼び出しているだけ

        /// <summary>
        /// Without an evaluator the tooltip is cleared to empty text. With one, the resource XML
        /// tooltip is preferred over the evaluator's own text. getResourceToolTipText throws
        /// ControlException when the label is missing from the resource XML.
        /// </summary>
        public void ShowToolTip(Control control, Evaluator evaluator = null, Point? point = null) {

            string description;
            string errorMessage = string.Empty;

            if (evaluator == null) {
                description = string.Empty;
                errorMessage = string.Empty;

            } else {
                if (getResourceToolTipText(evaluator.DynamicLimitationElement, out description)) {
                    ;
                } else {
                    description = evaluator.GetToolTipText(false);
                }

                errorMessage = evaluator.ErrorMessage;
            }

            controlToolTip.ShowToolTip(control, description, errorMessage, point);
        }

        public void ShowToolTip(Control control, string description, string errorMessage, Point? point = null) {
            controlToolTip.ShowToolTip(control, description, errorMessage, point);
        }

        public void HideToolTip() {
            controlToolTip.HideToolTip();
        }

        public void ClearToolTip() {
            controlToolTip.ClearToolTip();
        }
        #endregion

        private bool getResourceToolTipText(XmlElement controlElement, out string text) {

            text = string.Empty;

            string key = controlElement.GetAttribute("label");

            if (string.IsNullOrEmpty(key)) {
                key = controlElement.Name;
            }

            XmlNode labelNode = this.CommandFormProcessor.ResourceXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@id='{2}']", "labels", "label", key));
            if (labelNode == null) {
                throw new ControlException(controlElement, XMAT.Properties.Resources.LabelElementNotFound);
            }

            XmlNode toolTipElement = labelNode.SelectSingleNode(string.Format("{0}/{1}", "toolTip", this.CommandFormProcessor.Lang));

            if (toolTipElement == null) { return false; }

            var strings = new List<string>();
            XmlNodeList caseList = toolTipElement.SelectNodes(string.Format(".//{0}", "case"));

            if (caseList.Count == 0) {
                strings.AddRange(getResourceToolTipUnit(toolTipElement.FirstChild, string.Empty));

            } else {
                foreach (XmlNode caseElement in caseList) {
                    // Each case starts with "[value]", then its units indented by two spaces.
                    strings.Add(string.Format("[{0}]", this.getToolTipLabelMixedText(caseElement.SelectSingleNode("value"))));
                    strings.AddRange(getResourceToolTipUnit(caseElement, "  "));

                    // Appending "\n" to the case's last line leaves a blank line between cases
                    // after the join. If a case has no units, the newline lands on its "[value]"
                    // line.
                    strings[strings.Count - 1] += "\n";
                }
            }

            strings.AddRange(getResourceToolTipUnit(toolTipElement, string.Empty));

            // TrimEnd drops the trailing blank line left by the last case.
            text = string.Join("\n", strings.ToArray()).TrimEnd('\n');
            return true;
        }

        /// <summary>
        /// Only direct element children count. ranges, validChars and effectiveDigits add their
        /// inner text as is; note adds "* " plus its mixed text; anything else is ignored.
        /// </summary>
        private List<string> getResourceToolTipUnit(XmlNode currentNode, string nestString) {

            List<string> result = new List<string>();

            foreach (XmlNode childNode in currentNode.ChildNodes) {

                if (childNode.NodeType != XmlNodeType.Element) {
                    continue;
                }

                switch (childNode.Name) {

                    case "ranges":
                    case "validChars":
                    case "effectiveDigits":
                        result.Add(nestString + childNode.InnerText);
                        break;

                    case "note":
                        result.Add(nestString + string.Format("* {0}", this.getToolTipLabelMixedText(childNode)));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Inline label elements become their shortName in short-name mode when that attribute
        /// exists, otherwise the attribute named by the current language. Text and other nodes add
        /// their inner text, and the whole result is trimmed.
        /// </summary>
        private string getToolTipLabelMixedText(XmlNode node) {

            var builder = new System.Text.StringBuilder();

            foreach (XmlNode child in node.SelectNodes("./node()")) {

                if (child.NodeType == XmlNodeType.Element && child.Name == "label") {
                    var childElement = (XmlElement)child;
                    if (this.CommandFormProcessor.IsShortName && childElement.HasAttribute("shortName")) {
                        builder.Append(childElement.GetAttribute("shortName"));

                    } else {
                        builder.Append(childElement.GetAttribute(this.CommandFormProcessor.Lang));
                    }

                } else {
                    builder.Append(child.InnerText);
                }
            }

            return builder.ToString().Trim();
        }

        #endregion

        protected override void WndProc(ref Message m) {

            const int WM_CLOSE = 0x10;
            const int WM_WINDOWPOSCHANGING = 0x46;
            const int WM_SYSCOMMAND = 0x112;
            const int SC_MINIMIZE = 0xF020;
            const int SC_MAXIMIZE = 0xF030;
            const int SC_RESTORE = 0xF120;

            switch (m.Msg) {

                // Set before base handling, because FormClosing and FormClosed run inside
                // base.WndProc and need to see it.
                case WM_CLOSE: // 終了処理を変更させるためのWM_CLOSE検出
                    this.IsClosing = true;
                    base.WndProc(ref m);
                    break;

                case WM_WINDOWPOSCHANGING:
                    WindowMessage.WindowPos wpos = (WindowMessage.WindowPos)Marshal.PtrToStructure(m.LParam, typeof(WindowMessage.WindowPos));
                    // The Normal size and help state are recorded only when the window was in
                    // Normal state, so minimizing from maximized keeps the earlier record.
                    if (wpos.x == -32000 && wpos.y == -32000) { // 最小化時のポジション
                        if (WindowState == FormWindowState.Normal) {
                            this.windowStateNormalSize = new Size(Size.Width, Size.Height);
                        }
                        isHelpShowedWhenWindowStateNormal = this.helpMenuItem.Checked;
                    }
                    base.WndProc(ref m);
                    break;

                case WM_SYSCOMMAND:
                    // 最大化して Help 表示した時に、元のWindow幅に戻すには Restore ボタンだけです。

                    int wParmInt = m.WParam.ToInt32() & 0xFFF0;
                    switch (wParmInt) {
                        case SC_MINIMIZE:
                        case SC_MAXIMIZE:
                            if (WindowState == FormWindowState.Normal) {
                                this.windowStateNormalSize = new Size(Size.Width, Size.Height);
                                isHelpShowedWhenWindowStateNormal = this.helpMenuItem.Checked;
                            }
                            break;

                        case SC_RESTORE:
                            // The size is set before base handling. If help was toggled since
                            // recording, 300 pixels are added or removed; for example, a record of
                            // 600 wide without help, then help shown while maximized, restores at
                            // 900.
                            this.Size = windowStateNormalSize;

                            // size Adjustment
                            if (this.helpMenuItem.Checked) {
                                if (!isHelpShowedWhenWindowStateNormal) {
                                    this.Size = new Size(windowStateNormalSize.Width + 300, windowStateNormalSize.Height);
                                }
                            } else {
                                if (isHelpShowedWhenWindowStateNormal) {
                                    this.Size = new Size(windowStateNormalSize.Width - 300, windowStateNormalSize.Height);
                                }
                            }
                            break;
                    }

                    base.WndProc(ref m);

                    // After the state change, the tooltip is re-shown for restore and maximize and
                    // hidden for minimize.
                    switch (wParmInt) {
                        case SC_RESTORE:
                        case SC_MAXIMIZE:
                            controlToolTip.ShowLastToolTip();
                            break;

                        case SC_MINIMIZE:
                            this.HideToolTip();
                            break;
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// A container-type outer control selects its first tab-stop child (forward, nested, no
        /// wrap); a simple one is focused directly. Grid types focus their first error cell, and
        /// CDN rows focus their data cell. Other control types are left as they are.
        /// </summary>
        public void FocusErrorControl(IControl control) {

            if (control is BasicControl) {
                Control outerControl = ((BasicControl)control).OuterControl;
                if (outerControl.HasChildren) {
                    outerControl.SelectNextControl(outerControl, true, true, true, false);
                } else {
                    outerControl.Focus();
                }

            } else if (control is GridControl) {
                ((GridControl)control).FocusFirstErrorCell();

            } else if (control is CdnGridControl) {
                ((CdnGridControl)control).FocusFirstErrorCell();

            } else if (control is CdnDataGridViewRow) {
                ((CdnDataGridViewRow)control).FocusDataCell();

            } else if (control is BitArrayControl) {
                ((BitArrayControl)control).FocusFirstErrorCell();

            } else if (control is HorizontalGridControl) {
                ((HorizontalGridControl)control).FocusFirstErrorCell();
            }
        }

        /// <summary>
        /// For matching controls, error messages are cleared and evaluators are marked Changed; a
        /// range marks both of its parts. Control types not listed are skipped even when the
        /// predicate matches.
        /// </summary>
        public void ClearControlsStatus(Predicate<IControl> isTargetControl) {
            foreach (IControl control in ControlDictionary.Values) {
                if (isTargetControl.Invoke(control)) {
                    if (control is BasicControl) {
                        BasicControl basicControl = (BasicControl)control;
                        basicControl.ClearErrorMessage();
                        basicControl.Evaluator.Status = ControlStatus.Changed;
                    } else if (control is GridControl) {
                        ((GridControl)control).ClearErrorStatus();
                    } else if (control is CdnGridControl) {
                        ((CdnGridControl)control).ClearAllCdnStatus();
                    } else if (control is HorizontalGridControl) {
                        ((HorizontalGridControl)control).ClearErrorStatus();
                    } else if (control is RangeControl) {
                        RangeControl rangeControl = (RangeControl)control;
                        rangeControl.ClearErrorMessage();
                        rangeControl.StartPartControl.Evaluator.Status = ControlStatus.Changed;
                        rangeControl.EndPartControl.Evaluator.Status = ControlStatus.Changed;
                    }
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクト（Control、DataGridViewCell、ListViewItem）にフォーカスを移します。
        /// </summary>
        public void FocusControlObject(object controlObject) {

            // Accepts a Control, DataGridViewCell or ListViewItem; any other object does nothing.
            // For a Panel or XGroupPanel, focus goes to the first descendant that can focus and
            // select, skipping unchecked radio buttons. If no descendant qualifies, nothing is
            // focused.
            MethodInvoker focusMethod = null;

            Control control = controlObject as Control;
            if (control != null) {
                focusMethod = () => {
                    if (control is Panel || control is XGroupPanel) {
                        foreach (Control descendantControl in ControlUtil.GetAllDescendantControls(control)) {
                            if (descendantControl.CanFocus && descendantControl.CanSelect) {
                                RadioButton radioButton = descendantControl as RadioButton;
                                if (radioButton == null || radioButton.Checked) {
                                    descendantControl.Focus();
                                    return;
                                }
                            }
                        }
                    } else {
                        control.Focus();
                    }
                };
            }

            DataGridViewCell dataGridViewCell = controlObject as DataGridViewCell;
            if (dataGridViewCell != null) {
                focusMethod = () => {
                    dataGridViewCell.DataGridView.Focus();
                    // The grid is focused before CurrentCell is set, then the cell is selected,
                    // and XDataGridView also restyles it as active.
                    dataGridViewCell.DataGridView.CurrentCell = dataGridViewCell;
                    dataGridViewCell.Selected = true;
                    XDataGridView xDataGridView = dataGridViewCell.DataGridView as XDataGridView;
                    if (xDataGridView != null) {
                        xDataGridView.SetCellStyle(dataGridViewCell.ColumnIndex, dataGridViewCell.RowIndex, true);
                    }
                };
            }

            ListViewItem listViewItem = controlObject as ListViewItem;
            if (listViewItem != null) {
                focusMethod = () => {
                    listViewItem.ListView.Focus();
                    // The selection is cleared first so that only the target item ends up
                    // selected.
                    listViewItem.ListView.SelectedItems.Clear();
                    listViewItem.ListView.FocusedItem = listViewItem;
                    listViewItem.Selected = true;
                };
            }

            if (focusMethod != null) {
                // Invoke is synchronous, and runs inline on the UI thread, so IsFocusChanging is
                // true exactly while the focus change runs.
                IsFocusChanging = true;
                this.Invoke(focusMethod);
                IsFocusChanging = false;
            }
        }

        /// <summary>
        /// 処理の進捗を表示します。partPercentage が負の場合、部分の進捗は表示しません。
        /// </summary>
        public void ShowProcessProgress(bool visible, int processingItemIndex, int itemCount, int partPercentage, int totalPercentage) {

            // Item numbers are padded to the width of the count, so 7 of 120 shows "  7 / 120".
            // The bars are clamped to their range, but the labels show the raw value padded to
            // three characters, so 150 shows "150 %" on a full bar. A negative partPercentage
            // hides the part bar and its label.
            progressTableLayoutPanel.Visible = visible;
            progressItemNumbersLabel.Text = string.Format("{0} / {1}", processingItemIndex.ToString().PadLeft(itemCount.ToString().Length, ' '), itemCount);

            if (partPercentage >= 0) {
                partProgressBar.Visible = true;
                partProgressBar.Value = Math.Max(partProgressBar.Minimum, Math.Min(partProgressBar.Maximum, partPercentage));
                partProgressPercentageLabel.Visible = true;
                partProgressPercentageLabel.Text = string.Format("{0} %", partPercentage.ToString().PadLeft(3));
            } else {
                partProgressBar.Visible = false;
                partProgressPercentageLabel.Visible = false;
            }

            totalProgressBar.Value = Math.Max(totalProgressBar.Minimum, Math.Min(totalProgressBar.Maximum, totalPercentage));
            progressPercentageLabel.Text = string.Format("{0} %", totalPercentage.ToString().PadLeft(3));
        }

        #region IMPORTS

        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYCOMMAND = 0x00000000;
        private const uint MF_ENABLED = 0x00000000;
        private const uint MF_GRAYED = 0x00000001;
        private const uint MF_DISABLED = 0x00000002;

        [DllImport("user32.dll", EntryPoint = "EnableMenuItem", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll", EntryPoint = "GetSystemMenu", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, uint bRevert);

        /// <summary>
        /// Greys or enables the Close item of the window's system menu, which also controls the
        /// title-bar close button. bRevert 0 returns the current menu for changing. Any exception
        /// is swallowed.
        /// </summary>
        public static void EnabledCloseMenu(IntPtr hWnd, bool enabled) {
            try {
                IntPtr hSysMenu = GetSystemMenu(hWnd, 0);
                uint uEnable = enabled ? MF_ENABLED : MF_GRAYED;
                EnableMenuItem(hSysMenu, SC_CLOSE, MF_BYCOMMAND | uEnable);
            } catch { }
        }
        #endregion

        /// <summary>
        /// The close menu and the "prevent change" menu item are always switched together.
        /// DoProcess locks both at the first foreground entry and unlocks them at the last exit.
        /// </summary>
        public void SetMainFrameState(IntPtr hWnd, bool enabled) {
            CommandForm.EnabledCloseMenu(hWnd, enabled);
            this.PreventIncorectChangeOfThisDataToolStripMenuItem.Enabled = enabled;
        }

        private void OpLogMenuItem_Click(object sender, EventArgs e) {
            NativeMethods.NativeMethodWrapper.ViewOpLog();
        }

        private void openDirectoryForDetailedLogToolStripMenuItem_Click(object sender, EventArgs e) {
            // Opens the log directory for the PBX name of the current login connection.
            Util.FileHandler.ShowFileOrDirectoryInRelatedApplication(
            MainForm.GetLogDirectoryInfo(
                this.CommandFormProcessor.LoginedPbxConnection.ConnectedPBX.PbxName));
        }

        /// <summary>
        /// errnTextBoxの伸張処理
        /// </summary>
        private void errnTextBox_VisibleChanged(object sender, EventArgs e) {
            adjustErrnTextBoxHeight();
        }

        private void toolStripContainer_ContentPanel_SizeChanged(object sender, EventArgs e) {
            adjustErrnTextBoxHeight();
        }

        /// <summary>
        /// errnTextBoxの高さ伸張処理
        /// </summary>
        private void adjustErrnTextBoxHeight() {

            // Only while visible, the box is resized to the height its text prefers at the current
            // client width, on both visibility and size changes.
            if (errnTextBox.Visible) {

                errnTextBox.Height = errnTextBox.GetPreferredSize(new Size(errnTextBox.ClientSize.Width, 0)).Height;

            }
        }

        /// <summary>
        /// The text is rehighlighted with the unfocused background and the first match is selected;
        /// with no matches the selection stays cleared.
        /// </summary>
        private void helpKeywordComboBox_TextChanged(object sender, EventArgs e) {
            helpContentTextBox.DeselectAll();
            MatchCollection matches = highlightHelpMatchesText(false);
            if (matches != null && matches.Count > 0) { selectHelpMatchingText(matches[0]); }
        }

        private void helpPrevButton_Click(object sender, EventArgs e) {
            MatchCollection matches = getHelpMatches();
            if (matches == null || matches.Count == 0) { return; }

            // Picks the last match that starts before the current selection; with none, nothing
            // changes, since there is no wrap-around. For matches at 10, 40 and 75 with the
            // selection at 40, Previous gives 10.
            for (int i = matches.Count - 1; i >= 0; i--) { //find previous match
                Match m = matches[i];
                if (m.Index < helpContentTextBox.SelectionStart) {
                    selectHelpMatchingText(m);
                    return;
                }
            }
        }

        private void helpNextBtn_Click(object sender, EventArgs e) {
            MatchCollection matches = getHelpMatches();
            if (matches == null || matches.Count == 0) { return; }

            foreach (Match m in matches) { //find next match
                // The comparison is strict, so the match currently selected is skipped. For
                // matches at 10, 40 and 75 with the selection at 40, Next gives 75, and from 75
                // nothing changes.
                if (m.Index > helpContentTextBox.SelectionStart) {
                    selectHelpMatchingText(m);
                    return;
                }
            }
        }

        /// <summary>
        /// Leaving the help text restores the window background while keeping the yellow match
        /// highlights; GotFocus sets the active background instead.
        /// </summary>
        private void helpContentTextBox_Validated(object sender, EventArgs e) {
            highlightHelpMatchesText(false);
        }

        private void helpContentTextBox_GotFocus(object sender, EventArgs e) {
            highlightHelpMatchesText(true);
        }

        private void SaveValuesToFileToolStripMenuItem_Click(object sender, EventArgs e) {

            SaveFileDialog dialog = new SaveFileDialog();
            // The dialog title is the menu text with its periods removed, so "Save..." becomes
            // "Save".
            dialog.Title = ((ToolStripMenuItem)sender).Text.Replace(".", string.Empty);
            dialog.DefaultExt = "txt";
            dialog.Filter = string.Format("{0}|*.txt|{1}|*.csv", Properties.Resources.FileFormat_TSV, Properties.Resources.FileFormat_CSV);
            dialog.FileName = this.Name;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK) {

                // Overwrites the file as UTF-8. Only an extension of exactly ".txt" writes the
                // lines as they are; every other name converts each tab-separated line to CSV with
                // GetCsvLineString.
                using (var sw = new System.IO.StreamWriter(dialog.FileName, /* append: */ false, System.Text.Encoding.UTF8)) {

                    Action<string> write;
                    if (System.IO.Path.GetExtension(dialog.FileName) == ".txt") {
                        write = (writeLineString) => { sw.WriteLine(writeLineString); };
                    } else {
                        write = (writeLineString) => {
                            sw.WriteLine(GetCsvLineString(new List<string>(writeLineString.Split('\t')))); };
                    }

                    foreach (string writeLineString in GetControlsLabelsAndValuesForSave()) {
                        write(writeLineString);
                    }

                }
            }
        }

        private void CopyValuesToClipBoardToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                // Lines are joined with CRLF. ExternalException, for example when the clipboard is
                // busy, is shown in a message box instead of propagating.
                Clipboard.SetText(string.Join("\r\n", GetControlsLabelsAndValuesForSave().ToArray()));
            } catch (System.Runtime.InteropServices.ExternalException ex) {
                MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private List<string> GetControlsLabelsAndValuesForSave() {

            // The first line holds the form name, the current time and the PBX name, separated by
            // tabs. It is followed by the processor's label and value lines for every control
            // type.
            var linesToSave = new List<string> {
                this.Name + "\t" + DateTime.Now.ToString() + "\t" + this.CommandFormProcessor.LoginedPbxConnection.ConnectedPBX.PbxName
            };

            linesToSave.AddRange(this.CommandFormProcessor.GetControlsLabelAndValue(CommandFormProcessor.WriteOpLogControlType.All));

            return linesToSave;
        }

        private void setNodeValueToolStripMenuItem_Click(object sender, EventArgs e) {

            // Created once and reused; the FormClosed handler disposes it. The XPath and value
            // from the dialog are applied from the values document root. An abnormal result or any
            // exception is shown in a message box.
            if (setNodeValueForDebugForm == null) {
                setNodeValueForDebugForm = new SetNodeValueForDebugForm(this.CommandFormProcessor.ValuesXml);
                this.FormClosed += (sender2, e2) => {
                    setNodeValueForDebugForm.Dispose();
                };
            }

            if (setNodeValueForDebugForm.ShowDialog() == DialogResult.OK) {
                try {
                    ProcessResult result = this.CommandFormProcessor.PerformDoSetNodeValueProcess(
                        setNodeValueForDebugForm.SelectString,
                        setNodeValueForDebugForm.ValueString,
                        this.CommandFormProcessor.ValuesXml.DocumentElement,
                        null
                    );
                    if (result.IsNotNormalEnd) {
                        MessageBox.Show(
                            result.Message,
                            result.Type.ToString(),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }

                } catch (Exception ex) {
                    MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public static void ViewXmlDocumentByRelatedApplication(string filePath) {
            Util.FileHandler.ShowFileOrDirectoryInRelatedApplication(new FileInfo(filePath));
        }

        public static void PerformParentLayout(Control childControl) {
            // Does nothing for hidden or parentless controls.
            if (childControl.Visible) {
                if (childControl.Parent != null) {
                    childControl.Parent.PerformLayout();
                }
            }
        }

        /// <summary>
        /// LayoutEventArgs に PreferredSize, Visible の変更が含まれているかチェック、含まれているものであれば、親Controlに PerformLayout します
        /// </summary>
        /// <param name="childControl">子コントロール</param>
        /// <param name="e">レイアウトイベントパラメータ</param>
        public static void PerformParentLayout(Control childControl, LayoutEventArgs e) {
            string p = e.AffectedProperty;
            // Only PreferredSize or Visible changes are passed up, so other layout events do not
            // relayout the parent.
            if ((p == "PreferredSize") || (p == "Visible")) {
                PerformParentLayout(childControl);
            }
        }

        private void showXPathTestForm(XmlDocument xmlDocument) {

            XPathTest.XPathTestForm _xpathTestForm = new XPathTest.XPathTestForm(xmlDocument);

            // The title holds the command name and the document's root element name, and it
            // doubles as the form name under which MainForm manages the window. The test form is
            // closed together with this form.
            _xpathTestForm.Text = string.Format(@"{0} <{1}> XPathTestForm", this.CommandFormProcessor.Name, xmlDocument.DocumentElement.Name);
            _xpathTestForm.Name = _xpathTestForm.Text;

            this.FormClosed += (sender, e) => {
                if (!_xpathTestForm.IsDisposed) {
                    _xpathTestForm.Close();
                }
            };

            _xpathTestForm.Show();
            this.MainForm.AppendChildItemToManage(_xpathTestForm, _xpathTestForm.Name);
        }

        private void openValuesXmlWithAssociatedApplicationMenuItem_Click(object sender, EventArgs e) {
            // The values document exists only in memory, so it is saved to a new temp file first.
            // The UI and resource XML are opened from the files in their BaseURI instead.
            string tempFilePath = Util.FileHandler.CreateRandomTempFile(".xml");
            this.CommandFormProcessor.ValuesXml.Save(tempFilePath);
            ViewXmlDocumentByRelatedApplication(tempFilePath);
        }

        private void openValuesXmlWithXPathTestFormMenuItem_Click(object sender, EventArgs e) {
            showXPathTestForm(CommandFormProcessor.ValuesXml);
        }

        private void openUiXmlWithAssociatedApplicationMenuItem_Click(object sender, EventArgs e) {
            ViewXmlDocumentByRelatedApplication(new Uri(this.CommandFormProcessor.UiXml.BaseURI).LocalPath);
        }

        private void openUiXmlWithXPathTestFormMenuItem_Click(object sender, EventArgs e) {
            showXPathTestForm(CommandFormProcessor.UiXml);
        }

        private void openResourceXmlWithAssociatedApplicationMenuItem_Click(object sender, EventArgs e) {
            ViewXmlDocumentByRelatedApplication(new Uri(this.CommandFormProcessor.ResourceXml.BaseURI).LocalPath);
        }

        private void openResourceXmlWithXPathTestFormMenuItem_Click(object sender, EventArgs e) {
            showXPathTestForm(CommandFormProcessor.ResourceXml);
        }

        void ScrollableContainerPanel_SizeChanged(object sender, EventArgs e) {
            controlToolTip.ShowLastToolTip();
        }

        private void ScrollableContainerPanel_Scroll(object sender, ScrollEventArgs e) {
            controlToolTip.ShowLastToolTip();
        }

        private void ScrollableContainerPanel_MouseWheel(object sender, MouseEventArgs e) {
            controlToolTip.ShowLastToolTip();
        }

        private void helpContentTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            // Ctrl+L inside the help text opens the operation log, the same as the menu item.
            if (e.KeyData == (Keys.L | Keys.Control)) {
                OpLogMenuItem.PerformClick();
            }
        }

        private void rebootThisCommandToolStripMenuItem_Click(object sender, EventArgs e) {
            if (RebootAction != null) {
                RebootAction();
            }
        }

        private void openDirectoryToolStripMenuItem_Click(object sender, EventArgs e) {
            Util.FileHandler.ShowFileOrDirectoryInRelatedApplication(this.CommandFormProcessor.DirectoryInfo);
        }

        private void adjustFormSizeToolStripMenuItem_Click(object sender, EventArgs e) {
            // GrowAndShrink lets the form shrink as well as grow to fit its content.
            AdjustSizeBasedOnPreferredSize(AutoSizeMode.GrowAndShrink);
        }

        /// <summary>
        /// コントロールの推奨サイズに基づき、作業領域に収まる範囲でフォームのサイズを調整します。
        /// </summary>
        protected void AdjustSizeBasedOnPreferredSize(AutoSizeMode autoSizeMode) {

            // A call already in progress returns at once, and a minimized or maximized form is
            // restored to Normal first. The width limit is the panel width plus the space between
            // the form's right edge and the screen's working area; for example, a 400-pixel panel
            // with 200 pixels free gives 600. The preferred width is at least the menu bar's
            // width, and the height is measured at that width. Modes other than GrowAndShrink only
            // grow.
            if (IsFormSizingToPreferred) { return; }

            if (WindowState != FormWindowState.Normal) {
                WindowState = FormWindowState.Normal;
            }

            int widthIncrement = 0;
            int heightIncrement = 0;

            lock (syncObject) {
                IsFormSizingToPreferred = true;

                Rectangle workingArea = Screen.GetWorkingArea(this);
                int maxWidth = ScrollableContainerPanel.Width + (workingArea.Right - this.Right);
                int preferredWidth = Math.Min(Math.Max(ScrollableContainerPanel.GetPreferredSize(new Size(maxWidth, 0)).Width, menuStrip.PreferredSize.Width), maxWidth);
                int maxHeight = ScrollableContainerPanel.Height + (workingArea.Bottom - this.Bottom);
                int preferredHeight = Math.Min(ScrollableContainerPanel.GetPreferredSize(new Size(preferredWidth, 0)).Height, maxHeight);

                if (autoSizeMode == AutoSizeMode.GrowAndShrink || preferredWidth > ScrollableContainerPanel.Width) {
                    widthIncrement = preferredWidth - ScrollableContainerPanel.Width;
                }
                if (autoSizeMode == AutoSizeMode.GrowAndShrink || preferredHeight > ScrollableContainerPanel.Height) {
                    heightIncrement = preferredHeight - ScrollableContainerPanel.Height;
                }

                IsFormSizingToPreferred = false;

                // Fixing Panel2 during the resize keeps the help pane's width, so the whole change
                // goes to the controls pane.
                ControlsAndHelpSc.FixedPanel = FixedPanel.Panel2;
                this.Size = new Size(this.Width + widthIncrement, this.Height + heightIncrement);
                ControlsAndHelpSc.FixedPanel = FixedPanel.None;
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e) {
            this.Close();
        }

        private void commandNameInputMenuItem_Click(object sender, EventArgs e) {
            this.MainForm.ActivateFromChildItem();
        }

        private void commandLaunchHistoryMenuItem_Click(object sender, EventArgs e) {
            this.MainForm.ShowCommandLaunchHistoryContextMenuStrip();
        }
    }
}
