/*
 * Connects to a PBX chosen from the account list and runs one of two commands, AACT or AONE,
 * through the main form, then disconnects once neither is still running. The Execute button leads
 * to biginConnect when no connection exists, and to executeCommand otherwise. biginConnect saves
 * the chosen account and takes the account's login mutex. ReadPbxProfile then checks connection
 * and login state on a temporary worker, and bgWorker connects and filters the menus. When
 * bgWorker completes, the menu nodes are built and executeCommand runs. The worker results pass
 * back through BackgroundResult, BackgroundResultMessageType and ConnectPbxName, which both
 * workers' handlers share. Both waits pump UI messages in a sleep loop, so every step before and
 * after runs on the UI thread.
 */
using MenuNodeLib;
using MessageBoxGenerator;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using XMAT.Properties;

namespace XMAT
{
    public partial class ActivateForm : Form
    {
        /// <summary>
        /// Both command names are used to look up their command data for the radio labels, and to
        /// find their menu nodes and running state in the main form.
        /// </summary>
        const string AACT = "AACT";
        const string AONE = "AONE";

        private readonly MainForm mainForm;
        private readonly PBXConnection pbxConnection;
        private PbxDataController pbxDataController;
        /// <summary>
        /// Filled through the ref parameter of MakeActivateMenuNodes and passed with menuNodes to
        /// GetTargetCommandNode; both are rebuilt on each successful connection.
        /// </summary>
        private MenuNode hiddenMenuNode;
        private MenuNode[] menuNodes;

        /// <summary>
        /// Chooses which controls setDisplayState enables and shows; the numbering is not read
        /// anywhere else in this class.
        /// </summary>
        private enum DisplayState
        {
            Idle = 0,           // アイドル状態
            Connecting = 1,     // 接続中
            ConnectedFailed = 2,// 接続失敗
            CommandRunning = 3, // コマンド実行中

        }
        /// <summary>
        /// Holds both command names, so that closing the form and deciding when to disconnect take
        /// both commands into account.
        /// </summary>
        private List<string> activateCommandList = new List<string>();

        private string ConnectPbxName;
        /// <summary>
        /// Filled by ReadPbxProfile_DoWork and ReadPbxProfile_RunWorkerCompleted and read by
        /// biginConnect after the wait loop; ReadPbxProfile resets it before each use.
        /// </summary>
        BackgroundWorkerResult BackgroundResult;
        MessageBoxIcon BackgroundResultMessageType;

        public ActivateForm( MainForm mainForm, PBXConnection pbxConnection, PbxDataController pbxDataController)
        {
            InitializeComponent();

            this.mainForm = mainForm;
            this.pbxConnection = pbxConnection;
            this.pbxDataController = pbxDataController;
            // The list view gets the data controller here, before ActivateForm_Load calls
            // Initialize on it.
            listViewPbx.SetPbxDataController(this.pbxDataController);

            activateCommandList.Add(AACT);
            activateCommandList.Add(AONE);

            setCommandLabel(MainForm.MenuDataController);

        }

        /// <summary>
        /// Each radio label is built from the command's name plus the content of its command data,
        /// which is found by first looking up the command's id by name.
        /// </summary>
        private void setCommandLabel(MenuDataController menuDataController)
        {
            string aactId        = menuDataController.AllCommandDatas.GetIdByName(AACT);
            CommandData aactCommandData = menuDataController.AllCommandDatas.Find(aactId);
            radioButtonAACT.Text  = MenuController.GetNodeLabelText(AACT, aactCommandData.Content);

            string aoneId        = menuDataController.AllCommandDatas.GetIdByName(AONE);
            CommandData aoneCommandData = menuDataController.AllCommandDatas.Find(aoneId);
            radioButtonAONE.Text  = MenuController.GetNodeLabelText(AONE, aoneCommandData.Content);
        }

        private void ActivateForm_Load(object sender, EventArgs e)
        {
            listViewPbx.Initialize();
            listViewPbx.SelectLastLoginAccount();
        }

        /// <summary>
        /// Closing is refused while the connect worker runs. It is also refused, with a warning,
        /// while child items of either command stay open or a command process exists. Otherwise
        /// PostProcessExitCommand disconnects if no activate command is running.
        /// </summary>
        private void ActivateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bgWorker.IsBusy)
            {
                e.Cancel = true;
                return;
            }

            if (!CloseActivateItems() || mainForm.MatCommandManager.ProcessExists())
            {
                MessageDialog.ShowWarning(this, string.Format("{0}\n{1}", Resources.MessageExecutingCommandExist, Resources.MessageCloseRunningCommand));
                e.Cancel = true;
                return;
            }

            PostProcessExitCommand();
        }

        public bool CloseActivateItems()
        {
            return mainForm.CloseChildFormItems(activateCommandList);
        }

        /// <summary>
        /// ConnectedFailed keeps every input disabled while an error box shows, with the busy
        /// indicator hidden; callers then go to Idle. CommandRunning locks only the account panel,
        /// so the connected PBX cannot change while the other command or Close stays available.
        /// </summary>
        private void setDisplayState(DisplayState state)
        {
            switch (state){
            case DisplayState.Idle:
                Cursor = Cursors.Default;
                NativeMethodWrapper.EnabledCloseMenu(this.Handle, true);
                panelConnectionAccount.Enabled = true;
                groupBoxCommand.Enabled = true;
                panelButton.Enabled = true;
                labelConnect.Visible = false;
                progressBarConnect.Visible = false;
                break;
            case DisplayState.Connecting:
                Cursor = Cursors.WaitCursor;
                NativeMethodWrapper.EnabledCloseMenu(this.Handle, false);
                panelConnectionAccount.Enabled = false;
                groupBoxCommand.Enabled = false;
                panelButton.Enabled = false;
                labelConnect.Visible = true;
                progressBarConnect.Visible = true;
                break;
            case DisplayState.ConnectedFailed:
                Cursor = Cursors.WaitCursor;
                NativeMethodWrapper.EnabledCloseMenu(this.Handle, false);
                panelConnectionAccount.Enabled = false;
                groupBoxCommand.Enabled = false;
                panelButton.Enabled = false;
                labelConnect.Visible = false;
                progressBarConnect.Visible = false;
                break;
            case DisplayState.CommandRunning:
                Cursor = Cursors.Default;
                NativeMethodWrapper.EnabledCloseMenu(this.Handle, true);
                panelConnectionAccount.Enabled = false;
                groupBoxCommand.Enabled = true;
                panelButton.Enabled = true;
                labelConnect.Visible = false;
                progressBarConnect.Visible = false;
                break;
            }
        }

        /// <summary>
        /// An existing connection is reused, so a second click while connected runs the newly
        /// selected command without reconnecting.
        /// </summary>
        private void buttonExecute_Click(object sender, EventArgs e)
        {
            if (!pbxConnection.Connected)
                biginConnect();
            else
                executeCommand();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The chosen account is saved as the last login before any checks run, so a failed attempt
        /// is also preselected the next time the form loads.
        /// </summary>
        private void biginConnect()
        {
            setDisplayState(DisplayState.Connecting);

            string PbxName = listViewPbx.SelectedItems[0].Text;

            Settings.Default.LastLoginAcount = PbxName;
            Settings.Default.Save();

            PbxData PbxData = pbxDataController.GetPbxData(PbxName);

            if ((PbxData == null) || (PbxData.IsEmpty)) {
                setDisplayState(DisplayState.ConnectedFailed);

                MessageDialog.ShowError(this, Resources.MessageReadPbxProfileFailed);
                setDisplayState(DisplayState.Idle);
                return;
            }

            // PBX切換え完了まで常に接続情報の優先タイマーが走るようにMutexでロックする。
            var PbxMutex = PbxData.CreateMutexForLogin();
            // WaitOne(0) returns at once instead of blocking. A false result means another holder
            // owns this account's login mutex, so the attempt stops with a warning.
            if (!PbxMutex.WaitOne(0)) {
                // 既にPBXロック中
                setDisplayState(DisplayState.ConnectedFailed);

                MessageDialog.ShowWarning(this, Resources.MessageHasLogin);
                setDisplayState(DisplayState.Idle);
                return;
            }
            // The finally block releases the mutex on every exit path, including the early
            // returns. Because the wait loop keeps the whole sequence on the UI thread, the
            // release runs on the same thread that acquired the mutex.
            try {

                if (!ReadPbxProfile(PbxData.PbxName)) {
                    setDisplayState(DisplayState.ConnectedFailed);

                    if (BackgroundResultMessageType == MessageBoxIcon.Warning)
                        MessageDialog.ShowWarning(this, BackgroundResult.message);
                    else if (BackgroundResultMessageType == MessageBoxIcon.Error)
                        MessageDialog.ShowError(this, BackgroundResult.message);

                    setDisplayState(DisplayState.Idle);
                    return;
                }

                pbxConnection.SetLoginPBX(PbxData);
                // The information object is built from the login PBX set on the line above, so
                // these two steps must stay in this order.
                pbxConnection.ConnectedPbxInformation = new PBXInformation(pbxConnection.ConnectedPBX.Fpc, true);

                DoWorkArgs args = new DoWorkArgs();
                bgWorker.RunWorkerAsync(args);
                // IsBusy clears on the UI thread in the same callback that raises
                // RunWorkerCompleted, so by the time this loop ends, bgWorker_RunWorkerCompleted
                // has already connected or failed.
                while (bgWorker.IsBusy)
                {
                    System.Threading.Thread.Sleep(1);
                    Application.DoEvents();
                }
            } finally {
                PbxMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Runs in two steps. The connection check runs in the background, and the native profile
        /// read runs in the completed handler on the UI thread. The final value of
        /// BackgroundResult.value is returned once both have finished.
        /// </summary>
        private bool ReadPbxProfile(string PbxName)
        {
            ConnectPbxName = PbxName;
            // The shared result is reset first, so a message or icon from an earlier attempt
            // cannot show for this one.
            BackgroundResultMessageType = MessageBoxIcon.None;
            BackgroundResult.value = false;
            BackgroundResult.message = string.Empty;

            DoWorkArgs args = new DoWorkArgs();
            BackgroundWorker bgW = new BackgroundWorker();
            bgW.DoWork += new DoWorkEventHandler(ReadPbxProfile_DoWork);
            bgW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ReadPbxProfile_RunWorkerCompleted);
            bgW.RunWorkerAsync(args);
            while (bgW.IsBusy)
            {
                System.Threading.Thread.Sleep(1);
                Application.DoEvents();
            }
            return BackgroundResult.value;
        }

        private void ReadPbxProfile_DoWork(object sender, DoWorkEventArgs e)
        {
            DoWorkArgs args = (DoWorkArgs)e.Argument;
            // The worker thread takes the culture carried in args, so resource messages set here
            // match the form's language.
            System.Threading.Thread.CurrentThread.CurrentCulture = args.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = args.CurrentUICulture;

            bool isLoggedInPbx = false;
            // Two outcomes fail here. A failed check sets an Error message, and a PBX that is
            // already logged in sets a Warning message. biginConnect picks the dialog type from
            // BackgroundResultMessageType.
            if (!NativeMethodWrapper.IsConnected(ConnectPbxName, ref isLoggedInPbx))
            {
                BackgroundResult.value = false;
                BackgroundResult.message = Resources.MessageConnectFailed;
                BackgroundResultMessageType = MessageBoxIcon.Error;
                return;     //失敗
            }
            if (isLoggedInPbx)
            {
                BackgroundResult.value = false;
                BackgroundResult.message = Resources.MessageHasLogin;
                BackgroundResultMessageType = MessageBoxIcon.Warning;
                return;     //失敗
            }
            BackgroundResult.value = true;

        }
        private void ReadPbxProfile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The profile is read only when the background check succeeded; a failed read turns
            // the result into an Error.
            if (BackgroundResult.value)
            {
                if (!NativeMethodWrapper.ReadPbxProfile(ConnectPbxName))
                {
                    BackgroundResult.value = false;
                    BackgroundResult.message = Resources.MessageReadPbxProfileFailed;
                    BackgroundResultMessageType = MessageBoxIcon.Error;
                }
            }
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DoWorkArgs args = (DoWorkArgs)e.Argument;
            System.Threading.Thread.CurrentThread.CurrentCulture = args.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = args.CurrentUICulture;

            e.Result = connect();
        }

        /// <summary>
        /// Returns value false with a message unless both the connection and the menu filter
        /// succeed. sendResult stays sendNotYet in every case.
        /// </summary>
        private BackgroundWorkerResult connect()
        {
            BackgroundWorkerResult result;

            result.value = false;
            result.message = string.Empty;
            result.sendResult = SendResultType.sendNotYet;

            if (!pbxConnection.ConnectWithoutLogin(out result.message))
                return result;

            // If filtering fails, the connection is closed here, so the completed handler finds it
            // disconnected and returns the form to Idle.
            if (!NativeMethodWrapper.FilterMenu((int) pbxConnection.ConnectedPbxInformation.SysData.FormatId, (uint) pbxConnection.ConnectedPbxInformation.UsedPbxType, pbxConnection.ConnectedPbxInformation.ImatIssue))
            {
                pbxConnection.Disconnect();
                result.message = Resources.MessageFilterMenuFailed;

                return result;
            }

            result.value = true;

            return result;
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorkerResult result = (BackgroundWorkerResult)e.Result;

            if (!result.value) {
                setDisplayState(DisplayState.ConnectedFailed);
                MessageDialog.ShowError(this, result.message);
            } else {
                // On an unsupported system the user is asked whether to continue, with No as the
                // default button. Any answer other than Yes disconnects.
                if ( !SystemInformationManager.IsSupportedSystem(pbxConnection) 
                    && MessageBox.Show(this, Resources.MessageConfirmContinueProcess, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
                    // 続行しない場合
                    pbxConnection.Disconnect();
                }
            }

            // The branch tests the live connection rather than result.value, so a failed
            // connection and a declined continuation both end in Idle.
            if (pbxConnection.Connected)
            {
                // Starts the main form's watch timer at once and then every 1000 ms;
                // PostProcessExitCommand stops it with Timeout.Infinite.
                mainForm.WatchTimer.Change(0, 1000);
                setDisplayState(DisplayState.CommandRunning);
                hiddenMenuNode = null;
                // The menu nodes are built only after a successful connection, because they depend
                // on the connected PBX type, its format and the login account.
                menuNodes = MakeActivateMenuNodes(pbxConnection, pbxConnection.ConnectedPbxInformation, ref hiddenMenuNode);
                executeCommand();
            }
            else
            {
                setDisplayState(DisplayState.Idle);
                listViewPbx.Focus();
            }
        }

        /// <summary>
        /// A warning from GetTargetCommandNode means the command has no target menu, so the session
        /// is ended. After ExecuteCommand, a command that is not reported as running has already
        /// ended or did not start, so the session is also ended.
        /// </summary>
        private void executeCommand()
        {
            string commandName = getSelectedCommandName();
            string warning;
            MenuNode targetMenuNode = mainForm.GetTargetCommandNode(menuNodes, hiddenMenuNode, commandName, out warning);
            if (!string.IsNullOrEmpty(warning))
            {
                MessageDialog.ShowWarning(this, warning);

                // 作業対象メニューが無いので対象外
                PostProcessExitCommand();
                return;
            }

            if (targetMenuNode != null)
            {
                mainForm.ExecuteCommand(targetMenuNode);
                if (!mainForm.IsCommandRunning(getSelectedCommandName()))
                {
                    // アクティベート系の終了
                    PostProcessExitCommand();
                }
            }
        }

        /// <summary>
        /// AONE is returned whenever AACT is not checked.
        /// </summary>
        private string getSelectedCommandName()
        {
            string name = string.Empty;
            if (radioButtonAACT.Checked)
                name = AACT;
            else
                name = AONE;

            return name;
        }

        /// <summary>
        /// Disconnects only when neither command is running. For example, if AONE still runs when
        /// AACT ends, the timer and connection stay active until AONE also ends.
        /// </summary>
        public void PostProcessExitCommand()
        {
            if (!(isRunningActivateCommand()))
            {
                mainForm.WatchTimer.Change(Timeout.Infinite, 1000);
                pbxConnection.Disconnect();
                setDisplayState(DisplayState.Idle);
            }
        }

        private bool isRunningActivateCommand()
        {
            foreach(var item in activateCommandList)
            {
                if (mainForm.IsCommandRunning(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Manager accounts get a filter without a command bitmap. Other accounts add their
        /// CommandBitmap to the filter, which limits the commands they receive. At the call site in
        /// this form, pbxInformation is pbxConnection.ConnectedPbxInformation.
        /// </summary>
        public static MenuNode[] MakeActivateMenuNodes(PBXConnection pbxConnection, PBXInformation pbxInformation, ref MenuNode hiddenMenuNode)
        {
            FilterCondition filterCondition;
            if (pbxConnection.loginAccount.IsManager)
            {
                filterCondition = new FilterCondition(FilterCondition.ApplicationKind.Windows, pbxInformation.UsedPbxType, (uint)pbxConnection.ConnectedPBX.FormatID);
            }
            else
            {
                filterCondition = new FilterCondition(FilterCondition.ApplicationKind.Windows, pbxConnection.ConnectedPbxInformation.UsedPbxType, (uint)pbxConnection.ConnectedPBX.FormatID, pbxConnection.loginAccount.CommandBitmap);
            }

            MenuController menuController = new MenuController(MainForm.MenuDataController, MainForm.PrereleaseMenuDataController, filterCondition);
            MenuNode[] menuNodes = menuController.MakeMenuNodes(ref hiddenMenuNode);

            return menuNodes;
        }

    }
}
