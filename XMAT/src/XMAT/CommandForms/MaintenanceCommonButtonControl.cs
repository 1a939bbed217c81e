/*
 * Provides the button panel for a maintenance command. The main button runs the control element's
 * child nodes; pause, resume and abort buttons are added when the value element marks the command
 * pausable or abortable. A main-button click checks the inputs, disables other form controls and
 * runs the work on the host form's BackgroundWorker. The completion handler restores the buttons,
 * shows messages, may write an operation log and moves focus. Pause, resume and abort change only
 * the buttons and Status, which is kept in the value element's status attribute. Initialize must
 * run once the panel sits on a MaintenanceCommandForm, since every handler uses that form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using PbxCommunicator;
using XMAT.CommandProcessors;
using XMAT.CommandForms.GridControls;

namespace XMAT.CommandForms
{
    //メンテナンスコマンド用の工番ボタン群及びログボタンのコントロール
    internal class MaintenanceCommonButtonControl : FlowLayoutPanel, IControl
    {

        protected XmlElement controlElement;
        protected XmlElement valueElement;
        #region コントロール用属性
        public Statuses Status
        {
            get
            {
                // Status is parsed from the value element's status attribute on every read. The
                // constructor writes notExecuting first, so there is always a name to parse.
                return (Statuses)Enum.Parse(typeof(Statuses), valueElement.GetAttribute("status"));
            }

            protected set
            {
                valueElement.SetAttribute("status", value.ToString());
            }
        }

        /// <summary>
        /// Holds the status text saved when pausing. Resume writes it back, and a completed run
        /// clears it.
        /// </summary>
        public string BeforePauseStatusMessage { get; protected set; }
        #endregion

        //コントロール
        protected readonly MaintenanceXButton mainButton;
        protected readonly MaintenanceXButton abortButton;
        protected readonly MaintenanceXButton pauseButton;
        protected readonly MaintenanceXButton resumeButton;
        //オペレーションログ用変数
        protected readonly bool IsGetButton;
        protected readonly bool IsSetButton;
        protected readonly bool IsDelButton;
        /// <summary>
        /// Label and value lines for one run. Set and delete buttons add the input values before
        /// the run; get buttons add them after the run.
        /// </summary>
        protected readonly List<string> ControlOpLogList;
        /// <summary>
        /// Set on each click and passed to WriteOpLog as the run's start time.
        /// </summary>
        protected DateTime StartDateTime;
        //コントロールのホストフォーム
        protected MaintenanceCommandForm MaintenanceCommandForm;
        /// <summary>
        /// Read once from the control element; only the exact text "true" turns automatic operation
        /// logging on.
        /// </summary>
        private readonly bool autoOutoputOpLog;

        //Protected class MaintenanceXButton
        //コンストラクタがpublicでは無い為 XButton を継承した該当コントロールが作れない
        //その為コンストラクタだけを public にしたクラス
        protected class MaintenanceXButton : XButton
        {
            /// <summary>
            /// Buttons grow and shrink with their text but stay at least 60 pixels wide.
            /// </summary>
            public MaintenanceXButton()
            {
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                MinimumSize = new Size(60, 0);
            }
        }

        public MaintenanceCommonButtonControl(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.Status = Statuses.notExecuting;
            controlClass = ControlType.NonKeyCommonButton;
            // The button kind comes from the XML element name: getButton, setButton or delButton.
            // Any other name sets none of the three flags, so no operation log is ever written for
            // it.
            string typeGetSetDel = controlElement.Name;
            IsGetButton = typeGetSetDel == "getButton";
            IsSetButton = typeGetSetDel == "setButton";
            IsDelButton = typeGetSetDel == "delButton";

            autoOutoputOpLog = this.controlElement.GetAttribute("autoOutoputOpLog") == "true";
            this.ControlOpLogList = new List<string>();

            this.Margin = Padding.Empty;
            this.Padding = new Padding(5, 0, 5, 0);
            this.WrapContents = false;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            mainButton = new MaintenanceXButton();
            mainButton.Click += mainButton_Click;
            Controls.Add(mainButton);

            // Pause and resume are created together or not at all, so later code checks only
            // pauseButton before touching resumeButton. Both start disabled until a run begins.
            if (this.valueElement.GetAttribute("pausable") == "true")
            {
                pauseButton = new MaintenanceXButton();
                pauseButton.Text = Properties.Resources.Button_Pause;
                pauseButton.Enabled = false;
                pauseButton.Click += pauseButton_Click;
                Controls.Add(pauseButton);

                resumeButton = new MaintenanceXButton();
                resumeButton.Text = Properties.Resources.Button_Resume;
                resumeButton.Enabled = false;
                resumeButton.Click += resumeButton_Click;
                Controls.Add(resumeButton);
            }
            else
            {
                pauseButton = null;
                resumeButton = null;
            }

            // The abort button exists only when abortable is exactly "true"; it too starts
            // disabled.
            if (this.valueElement.GetAttribute("abortable") == "true")
            {
                abortButton = new MaintenanceXButton();
                abortButton.Text = Properties.Resources.Button_Abort;
                abortButton.Enabled = false;
                abortButton.Click += abortButton_Click;
                Controls.Add(abortButton);
            }
            else
            {
                abortButton = null;
            }


        }

        //通常ボタン処理
        private void mainButton_Click(object sender, EventArgs e)
        {
            //OpLog準備
            ControlOpLogList.Clear();
            // Clears data left by the previous run before anything else happens.
            MaintenanceCommandForm.CommandFormProcessor.ClearProcessResultAdditionalData();
            StartDateTime = DateTime.Now;

            //コントロールへの入力妥当性チェック
            MaintenanceCommandForm.ReflectControlValueChanged(this);
            IControl errorControl;
            // A true return means some input failed. The run is not started, and the failing
            // control gets focus.
            if (MaintenanceCommandForm.ValidateInputControls(this, true, out errorControl))
            {
                MessageBox.Show(Properties.Resources.InputErrorMessage,
                    Properties.Resources.InputErrorTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MaintenanceCommandForm.SetStatusMessage(Properties.Resources.InputErrorMessage);
                MaintenanceCommandForm.FocusErrorControl(errorControl);
                return;
            }

            //操作ログ用に入力値取得
            if (this.autoOutoputOpLog)
            {
                // Set and delete buttons log the non-key inputs as they stand before the run. Get
                // buttons log them after the run, in the completion handler.
                if (this.IsDelButton || this.IsSetButton)
                {
                    this.ControlOpLogList.AddRange(this.MaintenanceCommandForm.CommandFormProcessor.GetControlsLabelAndValue(CommandFormProcessor.WriteOpLogControlType.NonKey));
                }
            }

            #region 工番Process 開始処理
            // Other form controls stay disabled during the run; the completion handler re-enables
            // them.
            this.MaintenanceCommandForm.SetControlsEnabledInCommonButtonProcess(false, this);
            this.MaintenanceCommandForm.IndicateCommonButtonProcessingStart(this.mainButton.Text);

            Status = Statuses.executing;
            mainButton.Enabled = false;

            if (abortButton != null)
            {
                abortButton.Enabled = true;
                abortButton.Focus();
            }

            // When both buttons exist, abort is focused first and pause second, so pause ends up
            // with focus.
            if (pauseButton != null)
            {
                pauseButton.Enabled = true;
                pauseButton.Focus();
            }
            #endregion

            //処理の実行はBackgroundWorkerで行う
            this.MaintenanceCommandForm.DoEventHandlerProcessByBackgroundWorker(new DoWorkEventHandler(mainButton_Click_DoWork),
                                                                                  new RunWorkerCompletedEventHandler(mainButtonClick_RunWorkerCompleted));

        }

        //ワーカースレッドでのProcess実行処理
        private void mainButton_Click_DoWork(object sender, DoWorkEventArgs e)
        {

            // If the argument is a CultureInfo, the worker thread takes it as both culture and UI
            // culture, so text made during the run uses it; otherwise the thread keeps its own.
            CultureInfo currentCulture = e.Argument as CultureInfo;
            if (currentCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
            }

            // The form's ProcessResult becomes e.Result, which the completion handler casts back
            // to ProcessResult.
            e.Result = this.MaintenanceCommandForm.DoProcess(this.controlElement.ChildNodes);
        }

        //通常ボタンのワーカースレッドの終了処理
        protected void mainButtonClick_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProcessResult result = (ProcessResult)e.Result;

            // Restores the idle button state: main button enabled; pause, resume and abort
            // disabled.
            mainButton.Enabled = true;
            if (abortButton != null)
            {
                abortButton.Enabled = false;
            }

            if (pauseButton != null)
            {
                pauseButton.Enabled = false;
                resumeButton.Enabled = false;
            }

            this.MaintenanceCommandForm.IndicateCommonButtonProcessingDone(result, this);
            this.BeforePauseStatusMessage = string.Empty;

            // 終了処理に伴うメッセージ表示等
            switch (result.Type)
            {
                // The first pass shows messages. Both validation error kinds open a warning dialog
                // and set the status text. Cancel or BROAK clears the status text unless the user
                // aborted. Normal end, transaction and condition errors leave the status text
                // untouched.
                case ProcessResultType.VALIDATING_ERROR:
                    MessageBox.Show(string.Format("{0}\n\n{1}", Properties.Resources.InputErrorMessage, result.Message),
                                Properties.Resources.InputErrorTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.MaintenanceCommandForm.SetStatusMessage(Properties.Resources.InputErrorMessage);
                    break;
                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    MessageBox.Show(Properties.Resources.InputErrorMessage,
                        Properties.Resources.InputErrorTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.MaintenanceCommandForm.SetStatusMessage(Properties.Resources.InputErrorMessage);
                    break;
                case ProcessResultType.CANCELLED:
                case ProcessResultType.BROAK:
                    if (this.Status == Statuses.aborting)
                    { ; }
                    else
                    {
                        MaintenanceCommandForm.SetStatusMessage(string.Empty);
                    }
                    break;
                case ProcessResultType.NORMAL_END:
                case ProcessResultType.TRANSACTION_ERROR:
                case ProcessResultType.CONDITION_ERROR:
                    break;
                default:
                    MaintenanceCommandForm.SetStatusMessage(string.Empty);
                    break;
            }

            #region 終了処理 
            // Controls are re-enabled only while this panel is not disposed.
            if (!this.IsDisposed)
            {
                MaintenanceCommandForm.SetControlsEnabledInCommonButtonProcess(true, this);
            }

            // 終了処理に伴うフォーカス設定等
            switch (result.Type)
            {
                // The second pass handles validation errors. It resets Status, focuses the
                // offending control and returns, so no operation log is written and the focus
                // steps below are skipped.
                case ProcessResultType.VALIDATING_ERROR:
                    this.Focus();
                    Status = Statuses.notExecuting;
                    MaintenanceCommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(result);
                    return;
                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    MaintenanceCommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(result);
                    Status = Statuses.notExecuting;
                    return;
                case ProcessResultType.NORMAL_END:
                case ProcessResultType.TRANSACTION_ERROR:
                case ProcessResultType.CONDITION_ERROR:
                case ProcessResultType.CANCELLED:
                case ProcessResultType.BROAK:
                default:
                    break;
            }
            #endregion

            #region オペレーションログ出力
            // The operation log is written only when autoOutoputOpLog is on, and only for get, set
            // or delete buttons.
            if (this.autoOutoputOpLog)
            {
                // 入力OP系処理
                if (this.IsGetButton)
                {
                    this.ControlOpLogList.AddRange(this.MaintenanceCommandForm.CommandFormProcessor.GetControlsLabelAndValue(CommandFormProcessor.WriteOpLogControlType.NonKey));
                }

                // 入力OP及び出力OP系処理
                if (this.IsGetButton || this.IsDelButton || this.IsSetButton)
                {
                    switch (result.Type)
                    {
                        case ProcessResultType.NORMAL_END:
                        case ProcessResultType.TRANSACTION_ERROR:
                        case ProcessResultType.CONDITION_ERROR:
                        case ProcessResultType.CANCELLED:
                        case ProcessResultType.BROAK:
                            //中断系処理の場合はオペレーションログを出さない
                            if (this.Status == Statuses.aborting || (!(result.Type == ProcessResultType.CANCELLED || result.Type == ProcessResultType.BROAK)))
                            {
                                string footerMessage = string.Empty;
                                // The footer depends on the result. A transaction error uses its
                                // SendSignalResult when it is a TransactionErrorProcessResult, and
                                // stays empty otherwise. A condition error carries its message.
                                // Other results get the abort label when aborting; otherwise the
                                // normal-end flag, with the message only on failure.
                                switch (result.Type)
                                {
                                        // SendSignalメソッド実行系処理のエラーはSendSignalメソッド実行結果によって記述
                                    case ProcessResultType.TRANSACTION_ERROR:
                                        TransactionErrorProcessResult transactionErrorProcessResult = result as TransactionErrorProcessResult;
                                        if (transactionErrorProcessResult != null)
                                        {
                                            footerMessage = LogMaker.MakeOpLogFooter(transactionErrorProcessResult.SendSignalResult);
                                        }
                                        break;
                                        // 条件エラーは条件エラーメッセージによって記述
                                    case ProcessResultType.CONDITION_ERROR:
                                        footerMessage = LogMaker.MakeOpLogFooter(false, result.Message);
                                        break;
                                    default:
                                        // 終了処理中に中断処理となった場合は中断判定で記述
                                        if (this.Status == Statuses.aborting)
                                        {
                                            footerMessage = LogMaker.GetAccessKeyRemovedString(Properties.Resources.Button_Abort);
                                        }
                                        // 通常終了及び工番Genericの場合はIsNormalEndフラグによる記述
                                        else
                                        {
                                            footerMessage = LogMaker.MakeOpLogFooter(result.IsNormalEnd, result.IsNormalEnd ? string.Empty : result.Message);
                                        }
                                        break;
                                }
                                // The main button's raw text names the log entry, together with
                                // the start time and the lines gathered before and after the run.
                                MaintenanceCommandForm.CommandFormProcessor.WriteOpLog(this.mainButton.Text, this.StartDateTime, this.ControlOpLogList, footerMessage);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion
            
            #region フォーカス設定や状態設定
            // Status is reset only after logging, because the logging steps above read aborting
            // from it.
            Status = Statuses.notExecuting;
            MaintenanceCommandForm.Focus();

            // A normal end moves on to the next controls panel. Otherwise SelectNextControl is
            // started from this panel itself.
            if (!IsDisposed)
            {
                //正常終了時は次に進む
                if (result.IsNormalEnd) MaintenanceCommandForm.SelectNextControlsPanel(this);
                //異常終了時は通常ボタンを再度選択状態とする
                else SelectNextControl(this, true, true, true, true);
            }
            #endregion

            #region 異常終了を検出していた場合はメッセージボックス表示
            // Either flag from the processor triggers the warning; the abnormal-data message wins
            // when both are set.
            bool isAbnormallyValidationErrorOccured = MaintenanceCommandForm.CommandFormProcessor.IsAbnormallyValidationErrorOccured;
            bool isDynamicValidationErrorOccured = MaintenanceCommandForm.CommandFormProcessor.IsDynamicValidationErrorOccured;
            if (isAbnormallyValidationErrorOccured || isDynamicValidationErrorOccured)
            {
                string message = isAbnormallyValidationErrorOccured ?
                                        Properties.Resources.AbnormallyDataWasDetected :
                                        Properties.Resources.InvalidDataWasDetected;

                MaintenanceCommandForm.SetErrnTextBox(message, true);

                // Only the first listed control is focused. It is found in ControlDictionary by
                // the full XML path of its node.
                if (MaintenanceCommandForm.CommandFormProcessor.ValidationErrorOccuredControlValueList.Count > 0)
                {
                    MaintenanceCommandForm.FocusErrorControl(MaintenanceCommandForm.ControlDictionary[XmlUtil.GetNodeFullPath(MaintenanceCommandForm.CommandFormProcessor.ValidationErrorOccuredControlValueList[0])]);
                }

                MessageBox.Show(message,
                    Properties.Resources.DialogTitleWarning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            }
            #endregion

            // Runs after every dialog above, for every result that reaches this point.
            MaintenanceCommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(result);
            MaintenanceCommandForm.CommandFormProcessor.ActivateFormIfNeeded();
        }

        //中断ボタン処理
        private void abortButton_Click(object sender, EventArgs e)
        {
            // Abort only disables every button and sets Status to aborting; the run itself is not
            // touched here. The completion handler later re-enables the main button.
            abortButton.Enabled = false;
            mainButton.Enabled = false;

            if (pauseButton != null)
            {
                pauseButton.Enabled = false;
                resumeButton.Enabled = false;
            }

            Status = Statuses.aborting;
        }

        //一時シナリオの一時停止処理
        private void pauseButton_Click(object sender, EventArgs e)
        {
            // Saves the current status text so resume can restore it. It then shows the pausing
            // message with the main button's access key removed.
            pauseButton.Enabled = false;
            resumeButton.Enabled = true;
            resumeButton.Focus();

            BeforePauseStatusMessage = MaintenanceCommandForm.GetStatusMessage();
            MaintenanceCommandForm.SetStatusMessage(string.Format(Properties.Resources.Button_ProcessPausingMessageFormat, LogMaker.GetAccessKeyRemovedString(mainButton.Text)));

            Status = Statuses.pausing;
        }

        //一時シナリオの再開処理
        private void resumeButton_Click(object sender, EventArgs e)
        {
            resumeButton.Enabled = false;
            pauseButton.Enabled = true;
            pauseButton.Focus();
            
            // Puts back the text saved by pause before Status returns to executing.
            MaintenanceCommandForm.SetStatusMessage(BeforePauseStatusMessage);

            Status = Statuses.executing;
        }

        /// <summary>
        /// PerformClick では Form.Visible が False の場合処理されない為
        /// MaintenanceCommonButtonControl.mainButton.ForcedPerformClick を行うメソッドを設ける
        /// </summary>
        public void PerformMainButtonClick()
        {
            this.mainButton.ForcedPerformClick();
        }

        #region IControl メンバ
        protected ControlType controlClass = ControlType.NonKeyCommonButton;
        public ControlType ControlClass
        {
            get
            {
                return controlClass;
            }
        }

        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!Visible) return false;
                // Checks the visibility of each ancestor above the direct parent, up to and
                // including the topmost one. A panel with no parent counts as visible whenever it
                // is Visible itself.
                for (Control ctl = Parent; ctl != null; ctl = ctl.Parent)
                {
                    if (ctl.Parent == null) break;
                    if (!ctl.Parent.Visible) return false;
                }
                return true;
            }
        }

        public ValidateResult SetAttribute(string name, string value)
        {
            bool b;
            // The value must parse as a Boolean ("true" or "false" in any case) before the name is
            // checked, so a bad value is reported even for an unknown name. Only visible and
            // enabled are applied, and then written back to the value element.
            if (!Boolean.TryParse(value, out b))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }


            switch (name)
            {
                case "visible":
                    Visible = b;
                    break;
                case "enabled":
                    Enabled = b;
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }
            ValueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        public string GetAttribute(string name)
        {
            return ValueElement.GetAttribute(name);
        }

        public XmlElement ControlElement
        {
            get
            {
                return controlElement;
            }
        }

        public XmlElement ValueElement
        {
            get
            {
                return valueElement;
            }
        }

        public virtual void SetEnabled(bool value)
        {
            Enabled = value;
        }

        public string LabelText
        {
            get
            {
                // Reads return the text with the access key removed, but writes set the raw text,
                // so a value read back can differ from the one written.
                return CommandProcessor.GetAccessKeyRemovedString(mainButton.Text);
            }

            set
            {
                mainButton.Text = value;
            }
        }

        public string MainButtonText
        {
            get
            {
                // Uses LogMaker to remove the access key, the same form the pause message uses.
                return LogMaker.GetAccessKeyRemovedString(mainButton.Text);
            }
        }

        public bool IsFocused
        {
            get
            {
                return false;
            }
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            //何もしない
        }

        public void Initialize()
        {
            // Must run before any button is clicked, because it binds the host form that every
            // handler uses. The result is null when the panel is not on a MaintenanceCommandForm.
            MaintenanceCommandForm = FindForm() as MaintenanceCommandForm;
        }

        public void FocusControlObject(XmlElement valueElement)
        {
            // The valueElement argument is ignored; selection moves starting from this panel.
            SelectNextControl(this, true, true, true, true);
        }

        public void SetErrorMessage(System.Xml.XmlElement valueElement, string message)
        {
            //何もしない
        }
        #endregion

        //工番制御用列挙型
        public enum Statuses : int
        {
            /// <summary>
            /// Stored by name in the value element's status attribute. executing, pausing and
            /// aborting are set only by the button handlers, and the completion handler sets
            /// notExecuting again.
            /// </summary>
            notExecuting,       //非実行中
            executing,          //実行中
            aborting,           //中断中
            pausing             //一時停止中
        }
    }
}
