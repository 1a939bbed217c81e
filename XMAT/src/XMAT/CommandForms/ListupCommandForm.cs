/*
 * Runs a list-retrieval command from a form: the user fills key inputs, starts a run, and the
 * results open in report forms. Clicking execute validates the inputs, runs optional preprocess
 * steps and deletes earlier output files. It then marks the form as executing, disables every
 * control and runs the work on a background worker. The work is either one listup through the
 * processor or, from the debug-only execute-all button, a batch of listups. executionPostProcess
 * then sets the end status, saves and sorts the records, shows the report or an error and
 * re-enables the form. FormStatus drives which buttons are shown in ApplyFormStatus, and the
 * record-count label's Tag holds the last count, which the end-of-run checks read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Util;
using XMAT.CommandProcessors;
using XMAT.Properties;


namespace XMAT.CommandForms
{
    /// <summary>
    /// 「一覧取得処理」用のフォーム
    /// </summary>
    public class ListupCommandForm : CommandForm
    {
        /// <summary>
        /// Holds the execute button and, when debug functions are on, the execute-all button, so
        /// ApplyFormStatus shows or hides them together.
        /// </summary>
        private readonly FlowLayoutPanel executeButtonsPanel;
        private readonly XButton executeButton, cancelButton, redisplayButton;
        /// <summary>
        /// Worked out once in the constructor and passed to CreateListupDataXmlDocument on every
        /// individual run.
        /// </summary>
        private readonly bool isAssignCommandRegisteredForQuickPro;
        /// <summary>
        /// Its Tag holds the last count as a boxed int, which executionPostProcess unboxes, so the
        /// Tag must be set before a run ends; executeButton_Click does this by setting the count to
        /// 0.
        /// </summary>
        private readonly ToolStripStatusLabel recordCountToolStripStatusLabel = new ToolStripStatusLabel();
        /// <summary>
        /// Reset and restarted at the start of each run, and stopped at the end of a run only when
        /// regular records were found.
        /// </summary>
        private readonly Stopwatch elapsedStopwatch = new Stopwatch();

        /// <summary>
        /// Runs once, before the first form of this type is built, to remove report files left from
        /// earlier runs.
        /// </summary>
        static ListupCommandForm()
        {
            ListupCommandFormProcessor.DeleteReportFiles();
        }

        public ListupCommandForm(
            MainForm mainForm,
            PbxCommunicator.PBXConnection pbxConnection,
            DirectoryInfo directoryInfo,
            string commandName,
            string commandDescription,
            byte adoptiveFormatId,
            string lang,
            bool isShortName,
            PbxCommunicator.SignalProcessor.CDLProcessor cdlProcessor)
            : base(mainForm, new ListupCommandFormProcessor(pbxConnection, directoryInfo, commandName, commandDescription, adoptiveFormatId, lang, isShortName, cdlProcessor))
        {
            Size = new Size(300, 300);
            // Records the starting 300x300 size as the size to use for the normal window state.
            this.windowStateNormalSize = Size;

            var commandButtonPanel = new XCommonButtonsPanel();
            CommonButtonsPanel.Controls.Add(commandButtonPanel);
            // 「一覧取得処理」時はコントロールの取得を行いたくないので、背面に置いておく
            commandButtonPanel.SendToBack();

            executeButtonsPanel = new FlowLayoutPanel()
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
            };
            commandButtonPanel.Controls.Add(executeButtonsPanel);

            executeButton = new XButton()
            {
                Anchor = AnchorStyles.None,
                Text = Resources.Button_Excetute,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            executeButton.Click += executeButton_Click;
            executeButton.GotFocus += commonButton_GotFocus;
            executeButtonsPanel.Controls.Add(executeButton);

            if (MainForm.IsDebugFunctionEnabled)
            {
                var executeAllButton = new XButton()
                {
                    Anchor = AnchorStyles.None,
                    Text = Resources.Button_ExecuteAll,
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                };
                executeAllButton.Click += executeButton_Click;
                executeAllButton.GotFocus += commonButton_GotFocus;
                executeButtonsPanel.Controls.Add(executeAllButton);
            }

            cancelButton = new XButton();
            cancelButton.Anchor = AnchorStyles.None;
            cancelButton.Text = Resources.Button_Cancel;
            cancelButton.AutoSize = true;
            cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            cancelButton.Click += cancelButton_Click;
            cancelButton.GotFocus += commonButton_GotFocus;
            commandButtonPanel.Controls.Add(cancelButton);

            redisplayButton = new XButton();
            redisplayButton.Anchor = AnchorStyles.None;
            redisplayButton.Text = Resources.Button_Display;
            redisplayButton.AutoSize = true;
            redisplayButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            redisplayButton.Click += redisplayButton_Click;
            redisplayButton.GotFocus += commonButton_GotFocus;
            commandButtonPanel.Controls.Add(redisplayButton);

            recordCountToolStripStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            recordCountToolStripStatusLabel.Font = this.StatusStrip.Font;
            // Inserted at index 1, so the count appears right after the first status strip item.
            this.StatusStrip.Items.Insert(1, this.recordCountToolStripStatusLabel);

            // The lookup key is the first character of the directory name followed by the command
            // name without its first character, e.g. directory "Abc" and command "xYZ" give "AYZ";
            // an empty directory name or command name throws here.
            isAssignCommandRegisteredForQuickPro = mainForm.IsCommandRegisteredForQuickPro(directoryInfo.Name[0] + commandName.Substring(1));

            // The processor reports each count change through this method, which moves the update
            // onto the UI thread.
            listupCommandFormProcessor.RecordCountChanged += DisplayRecordCountToolStripText;
        }

        /// <summary>
        /// Typed view of the base processor; the constructor always passes a
        /// ListupCommandFormProcessor to the base, so the cast holds.
        /// </summary>
        private ListupCommandFormProcessor listupCommandFormProcessor
        {
            get
            {
                return (ListupCommandFormProcessor)CommandFormProcessor;
            }
        }

        #region イベントハンドラ

        private void commonButton_GotFocus(object sender, EventArgs e)
        {
            this.ShowToolTip((XButton)sender);
        }

        /// <summary>
        /// Shared by the execute and execute-all buttons; only the execute button counts as an
        /// individual run, and only individual runs validate inputs, run preprocess steps and build
        /// the listup document.
        /// </summary>
        private void executeButton_Click(object sender, EventArgs e)
        {
            var executeIndividually = sender == executeButton;

            // Also sets the label Tag to 0, so a run that finds nothing still ends with a valid
            // count for executionPostProcess to read.
            DisplayRecordCountToolStripText(recordCount: 0);
            SetStatusMessage(string.Empty);

            if (executeIndividually)
            {
                // 入力チェックで Max Exceeded が発生した場合は、離席抽出設定時の検索件数が加算されてしまうので、手動でクリアしておく。
                listupCommandFormProcessor.RegularRecordCount = 0;
                listupCommandFormProcessor.AltRecordCount = 0;

                IControl errorControl;
                // A true result means a control failed validation; the run stops before any files
                // are deleted or the form status changes.
                if (ValidateInputControls(false, out errorControl))
                {
                    System.Windows.Forms.MessageBox.Show(
                        Resources.InputErrorMessage,
                        Resources.ErrorTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    SetStatusMessage(Resources.InputErrorMessage);
                    FocusErrorControl(errorControl);
                    return;
                }
            }
            else
            {
                // 一覧取得（全実行）時は、一覧部分をすべて非表示状態にしておく
                TopControlsContainerPanel.Visible = false;
            }

            // 前回実行時の一覧データおよび一覧取得結果ファイルをクリアしておく
            foreach (var fileInfo in listupCommandFormProcessor.OutputDirectoryInfo.EnumerateFiles(string.Format("{0}.*", CommandFormProcessor.Name)).Union(
                    listupCommandFormProcessor.OutputDirectoryInfo.EnumerateFiles(string.Format("{0} alt.*", CommandFormProcessor.Name))).Union(
                    listupCommandFormProcessor.EnumeratePldFileInfo()))
            {
                // Removes files named "<command>.*" and "<command> alt.*" in the output directory,
                // plus the processor's .pld files, so results from the last run cannot mix with
                // the new ones.
                fileInfo.Delete();
            }

            // 個別データ取得処理からの実行時に限り前処理を行う。
            if (executeIndividually)
            {
                // The preprocess section is optional; without a listup/listupPreprocess node, an
                // individual run goes straight to the listup.
                var listupPreprocessNode = CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(
                        string.Format("{0}/{1}", "listup", "listupPreprocess")) as XmlElement;
                if (listupPreprocessNode != null)
                {
                    // Clears the additional result data from any earlier processing before the
                    // preprocess steps run.
                    CommandFormProcessor.ClearProcessResultAdditionalData();
                    var processResult = DoProcess(listupPreprocessNode.ChildNodes);
                    CommandFormProcessor.FocusControlObjectIfNeeded(processResult);
                    // Only a NORMAL_END without validation flags lets the run go on; every other
                    // outcome returns before the form is set to executing.
                    switch (processResult.Type)
                    {
                        case ProcessResultType.VALIDATING_ERROR:
                        case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                            SetStatusMessage(Resources.InputErrorMessage);
                            MessageBox.Show(
                                Resources.InputErrorMessage,
                                Resources.ErrorTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                            return;

                        case ProcessResultType.NORMAL_END:
                            var isAbnormallyValidationErrorOccured = CommandFormProcessor.IsAbnormallyValidationErrorOccured;
                            var isDynamicValidationErrorOccured = CommandFormProcessor.IsDynamicValidationErrorOccured;
                            if (isAbnormallyValidationErrorOccured || isDynamicValidationErrorOccured)
                            {
                                // When both flags are set, the abnormal-data message wins over the
                                // invalid-data message.
                                var message = isAbnormallyValidationErrorOccured ? Resources.AbnormallyDataWasDetected : Resources.InvalidDataWasDetected;
                                SetErrnTextBox(message, true);
                                if (CommandFormProcessor.ValidationErrorOccuredControlValueList.Count > 0)
                                {
                                    // Focuses the control for the first recorded validation error,
                                    // found in ControlDictionary by the full path of its XML node.
                                    FocusErrorControl(ControlDictionary[XmlUtil.GetNodeFullPath(CommandFormProcessor.ValidationErrorOccuredControlValueList[0])]);
                                }
                                MessageBox.Show(
                                    message,
                                    Resources.DialogTitleWarning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                return;
                            }
                            break;

                        // Any other result type ends the run without a message.
                        default:
                            return;
                    }
                }
            }

            SetStatusMessage(Resources.Listup_Process_Doing);

            FormStatus = FormStatusType.executing;
            elapsedStopwatch.Reset();
            elapsedStopwatch.Start();
            // The start time is stored on the processor only after all checks pass, so it marks
            // when the listup itself begins.
            listupCommandFormProcessor.StartDateTime = DateTime.Now;

            if (executeIndividually)
            {
                // Only individual runs build the listup document and record template here;
                // execute-all relies on BatchListupCommandProcessor to build its own documents.
                listupCommandFormProcessor.CreateListupDataXmlDocument(isAssignCommandRegisteredForQuickPro);

                listupCommandFormProcessor.CreateRecordTemplateElement();
            }

            ApplyFormStatus(FormStatusType.executing);
            // The execute buttons are hidden while executing, so focus moves to the cancel button,
            // which stays usable during the run.
            cancelButton.Focus();
            foreach (var control in ControlDictionary.Values)
            {
                CommandForm.SetControlEnabled(control, false);
            }

            // The first delegate runs on the worker thread and takes a CultureInfo from the worker
            // argument; the second delegate receives its ProcessResult when the work ends.
            DoEventHandlerProcessByBackgroundWorker(
                (_, e2) =>
                {
                    e2.Result = executeListupProcess(
                        e2.Argument as System.Globalization.CultureInfo,
                        () => executeIndividually ?
                            listupCommandFormProcessor.DoListupProcess(
                                () => DoProcess(CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(
                                    string.Format("{0}/{1}", "listup", "listupProcess")).ChildNodes)) :
                            executeListupAllProcess());
                },
                (_, e2) => executionPostProcess(e2.Result as ProcessResult, executeIndividually));
        }

        /// <summary>
        /// Runs every listup in a batch on the worker thread. It clears report files, loads the
        /// documents for the connected PBX, runs the init step and then ListupAll into a subfolder
        /// named after the PBX. Each step that does not end normally returns its own result type
        /// and message at once.
        /// </summary>
        private ProcessResult executeListupAllProcess()
        {
            ListupCommandFormProcessor.DeleteReportFiles();

            var batchListupCommandProcessor = new BatchListupCommandProcessor(listupCommandFormProcessor, DisplayRecordCountToolStripText);
            string loginfoFile, loginfoExceptionMessage;
            // A load failure turns into an EXCEPTION result that carries the load error message.
            if (!batchListupCommandProcessor.LoadAndCreateXmlDocuments(listupCommandFormProcessor.LoginedPbxConnection.ConnectedPbxInformation.SysData, out loginfoFile, out loginfoExceptionMessage))
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, loginfoExceptionMessage);
            }

            var processResult = batchListupCommandProcessor.DoInitProcessElement();
            if (processResult.ProcessResultType != ProcessResultType.NORMAL_END)
            {
                return new ProcessResult(processResult.ProcessResultType, processResult.Message);
            }

            processResult = batchListupCommandProcessor.ListupAll(
                new DirectoryInfo(Path.Combine(ListupCommandFormProcessor.ListupDataDirectoryInfo.FullName, listupCommandFormProcessor.LoginedPbxConnection.ConnectedPBX.PbxName)),
                null,
                () => this.CommandFormProcessor.FormStatus == FormStatusType.canceling,
                fileName =>
                {
                    // Called from the worker thread for each finished listup, so opening the
                    // "<fileName>.pld" package and showing its report are moved onto the UI
                    // thread; the package is closed as soon as the report form is built and shown.
                    this.Invoke(new MethodInvoker(
                        () =>
                        {
                            using (var package = Package.Open(fileName + ".pld", FileMode.Open))
                            {
                                showListupReportForm(new ListupReportForm(package));
                            }
                        }));
                });
            if (processResult.ProcessResultType != ProcessResultType.NORMAL_END)
            {
                return new ProcessResult(processResult.ProcessResultType, processResult.Message);
            }

            return new ProcessResult();
        }

        /// <summary>
        /// Runs on the worker thread, wraps either kind of run and returns its result for
        /// executionPostProcess.
        /// </summary>
        private ProcessResult executeListupProcess(System.Globalization.CultureInfo cultureInfo, Func<ProcessResult> action)
        {
            if (cultureInfo != null)
            {
                // BackgroundWorker 処理内では、カルチャを再設定しておくこと。
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }

            // Executes the chosen run only after the culture is set, so formatting and resource
            // lookups inside it use the UI's culture.
            var processResult = action.Invoke();

            // After a short pause, locks the main frame and the common buttons before the
            // completion handler runs; executionPostProcess unlocks them at its end.
            System.Threading.Thread.Sleep(100);
            this.Invoke(new MethodInvoker(
                () =>
                {
                    // メイン画面および共通ボタンを操作不可状態にしておく。
                    SetMainFrameState(this.Handle, false);
                    this.CommonButtonsPanel.Enabled = false;
                }));

            return processResult;
        }

        /// <summary>
        /// Runs on completion in three passes over the result type: it sets the end status, saves
        /// and sorts the records, and then shows the report or an error before re-enabling the
        /// form.
        /// </summary>
        private void executionPostProcess(ProcessResult processResult, bool executeIndividually)
        {
            switch (processResult.Type)
            {
                case ProcessResultType.NORMAL_END:
                    ApplyFormStatus(FormStatusType.normalEnd);
                    break;

                case ProcessResultType.CANCELLED:
                    ApplyFormStatus(FormStatusType.cancelEnd);
                    break;

                default:
                    ApplyFormStatus(FormStatusType.errorEnd);
                    break;
            }

            switch (processResult.Type)
            {
                case ProcessResultType.NORMAL_END:
                case ProcessResultType.CANCELLED:
                    // Cancelled runs keep and save any records found before the cancel; a run with
                    // no regular records skips saving and sorting.
                    if (listupCommandFormProcessor.RegularRecordCount > 0)
                    {
                        elapsedStopwatch.Stop();
                        if (executeIndividually)
                        {
                            // Saves with the status label text that the ApplyFormStatus override
                            // fills in from the end status; sorting and the positions file follow
                            // the save, in that order.
                            listupCommandFormProcessor.SaveListupXmlDocument(dataAssignmentStatusLabel.Text);
                            SetStatusMessage(Resources.Listup_Process_Sorting);
                            listupCommandFormProcessor.SortIfNeeded();
                            listupCommandFormProcessor.CreateRecordsPositionFile();
                        }
                    }
                    break;
            }

            // Refreshes buttons and status text once more after the save and sort, which can take
            // a while.
            ApplyFormStatus();
            SetStatusMessage(string.Empty);

            // 最後の一回分が確実に描画されているようにしたい
            this.Update();

            switch (processResult.Type)
            {
                case ProcessResultType.NORMAL_END:
                case ProcessResultType.CANCELLED:
                    // The Tag is always an int here because every run sets it to 0 at the start;
                    // e.g. a run cancelled before any record matched shows the no-data message.
                    if ((int)recordCountToolStripStatusLabel.Tag == 0)
                    {
                        SetStatusMessage(Resources.Listup_NoCorrespondingData);
                    }
                    else if (executeIndividually)
                    {
                        // Execute-all runs have already opened one report per finished listup
                        // during the run, so only individual runs open the report here.
                        displayReportForm();
                    }
                    break;

                default:
                    // An error from an individual run shows no dialog here; the error status still
                    // shows through ApplyFormStatus.
                    if (!executeIndividually)
                    {
                        MessageBox.Show(processResult.Message, dataAssignmentStatusLabel.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
            }

            foreach (var control in ControlDictionary.Values)
            {
                CommandForm.SetControlEnabled(control, true);
            }
            SetMainFrameState(this.Handle, true);
            this.CommonButtonsPanel.Enabled = true;
            // Undoes the hiding done at the start of an execute-all run; for individual runs the
            // panel is already visible.
            TopControlsContainerPanel.Visible = true;
            // A predicate that accepts every control, so every control's status is cleared.
            ClearControlsStatus(control => true);
            SelectFirstKeyInputControl();
        }

        /// <summary>
        /// Only changes the status; the execute-all path stops by polling for the canceling status.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            ApplyFormStatus(FormStatusType.canceling);
        }

        private void redisplayButton_Click(object sender, EventArgs e)
        {
            displayReportForm();
        }

        /// <summary>
        /// Deletes report files first, then opens one report per .pld file when any exist;
        /// otherwise it opens a single report from the processor's ListupReportFiles, titled with
        /// the main form's child-title format.
        /// </summary>
        private void displayReportForm()
        {
            ListupCommandFormProcessor.DeleteReportFiles();
            SetStatusMessage(Resources.Listup_Process_OpeninigReportForm);
            this.Update();
            var pldFileInfos = listupCommandFormProcessor.EnumeratePldFileInfo();
            if (pldFileInfos.Count() > 0)
            {
                foreach (var fileInfo in pldFileInfos)
                {
                    using (var package = Package.Open(fileInfo.FullName))
                    {
                        showListupReportForm(new ListupReportForm(package));
                    }
                }
            }
            else
            {
                var listupReportForm = new ListupReportForm(CommandFormProcessor.Name, listupCommandFormProcessor.ListupReportFiles);
                listupReportForm.Text = string.Format(MainForm.GetChildFormTitleTextFormat(), listupReportForm.Text);
                showListupReportForm(listupReportForm);
            }
            SetStatusMessage(string.Empty);
            this.Update();
        }

        /// <summary>
        /// Every report form goes through here so that the main form tracks it as a child and its
        /// command-name menu item can bring the main form forward.
        /// </summary>
        private void showListupReportForm(ListupReportForm listupReportForm)
        {
            listupReportForm.SetCommandNameInputMenuItemAction(() => MainForm.ActivateFromChildItem());
            listupReportForm.Show();
            MainForm.AppendChildItemToManage(listupReportForm, listupReportForm.Name);
        }
        #endregion イベントハンドラ

        #region public メソッド

        /// <summary>
        /// Builds the key controls from listup/keyControls and the value controls into the top
        /// panel; a ControlException is shown and makes initialization fail, and otherwise the
        /// result of UpdateLabelText is returned.
        /// </summary>
        public override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            try
            {
                CreateControls(
                    CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode(
                        string.Format("{0}/{1}", "listup", "keyControls")),
                    CommandFormProcessor.ValuesControlsNode,
                    TopControlsContainerPanel);
            }
            catch (ControlException exception)
            {
                ShowExceptionDialog(exception);
                return false;
            }

            // Shows the redisplay button at once when results from an earlier session are still on
            // disk.
            applyReportControlsVisible();

            return UpdateLabelText(true);
        }

        /// <summary>
        /// (ステータス表示用の) ボタン、テキストエリアの内容を編集する
        /// </summary>
        public override void ApplyFormStatus()
        {
            var dataStatusText = string.Empty;
            this.Invoke(new MethodInvoker(
                () =>
                {
                    switch (this.FormStatus)
                    {
                        case FormStatusType.notReadYet:
                            dataStatusText = Resources.DataStatusNotReadYet;
                            this.executeButtonsPanel.Visible = true;
                            this.cancelButton.Visible = false;

                            // The count stays visible in every end state, so the last run's count
                            // stays on screen until an input changes.
                            this.recordCountToolStripStatusLabel.Visible = false;

                            applyReportControlsVisible();
                            break;

                        case FormStatusType.executing:
                            dataStatusText = Resources.DataStatusExecuting;
                            this.executeButtonsPanel.Visible = false;
                            this.cancelButton.Visible = true;
                            this.cancelButton.Enabled = true;
                            this.redisplayButton.Visible = false;
                            this.recordCountToolStripStatusLabel.Visible = true;
                            break;

                        case FormStatusType.canceling:
                            dataStatusText = Resources.DataStatusCanceling;
                            this.executeButtonsPanel.Visible = false;
                            // The cancel button stays visible but disabled, so a second cancel
                            // cannot be sent while the first is being handled.
                            this.cancelButton.Enabled = false;
                            this.redisplayButton.Visible = false;
                            break;

                        case FormStatusType.cancelEnd:
                            dataStatusText = Resources.DataStatusCancelEnd;
                            this.executeButtonsPanel.Visible = true;
                            this.cancelButton.Visible = false;
                            applyReportControlsVisible();
                            break;

                        case FormStatusType.normalEnd:
                            dataStatusText = Resources.DataStatusNormalEnd;
                            this.executeButtonsPanel.Visible = true;
                            this.cancelButton.Visible = false;
                            applyReportControlsVisible();
                            break;

                        case FormStatusType.errorEnd:
                            dataStatusText = Resources.DataStatusErrorEnd;
                            this.executeButtonsPanel.Visible = true;
                            this.cancelButton.Visible = false;
                            applyReportControlsVisible();
                            break;

                        default:
                            throw new ApplicationException();
                    }
                    this.dataAssignmentStatusLabel.Text = dataStatusText;
                }));
        }

        /// <summary>
        /// Any change to an input makes the shown results stale, so the status drops back to
        /// not-read.
        /// </summary>
        public override void ReflectControlValueChanged(IControl control)
        {
            SetStatusMessage(string.Empty);
            ApplyFormStatus(FormStatusType.notReadYet);
        }

        private void applyReportControlsVisible()
        {
            var fileInfo = listupCommandFormProcessor.ListupReportFiles.ListupDataXmlFileInfo;
            // FileInfo caches Exists, so Refresh picks up files written or deleted since the
            // object was created.
            fileInfo.Refresh();
            // Redisplay is offered when the listup XML file exists or at least one .pld file is
            // found.
            redisplayButton.Visible = fileInfo.Exists || listupCommandFormProcessor.EnumeratePldFileInfo().Count() > 0;
        }

        /// <summary>
        /// Focusing the scroll panel and then moving to the next tab stop inside it selects the
        /// first key input control.
        /// </summary>
        public override void SelectFirstKeyInputControl()
        {
            this.Invoke(new MethodInvoker(
                () =>
                {
                    ScrollableContainerPanel.Focus();
                    this.SelectNextControl(ScrollableContainerPanel, true, true, true, true);
                }));
        }

        /// <summary>
        /// Invoke blocks the caller until the UI thread applies the change, so the Tag always holds
        /// the latest count by the time the run ends.
        /// </summary>
        public void DisplayRecordCountToolStripText(int recordCount)
        {
            this.Invoke(new MethodInvoker(
                () =>
                {
                    recordCountToolStripStatusLabel.Tag = recordCount;
                    recordCountToolStripStatusLabel.Text = string.Format(Resources.Listup_RecordCountFormat, recordCount);
                }));
        }
        #endregion public メソッド
    }
}
