/*
 * Implements the get, set and delete buttons, and other common buttons, of a command form, running
 * their XML-defined processing on a background worker. A click clears the previous run's log and
 * result data, shows a progress message, optionally validates inputs, disables the inputs, records
 * key or non-key values for the operation log and hands DoProcess to the worker. The completion
 * handler, which assumes the form is an AssignCommandForm, updates form status and messages,
 * re-enables inputs, writes the operation log and decides where focus goes next. Flags read once
 * from the definition element in the constructor steer each of these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using PbxCommunicator;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    /// <summary>
    /// ローダ、コマンドのためのボタンクラス
    /// </summary>
    class CommonButtonControl : ButtonControl
    {
        /// <summary>
        /// Set at click time and passed to WriteOpLog as the operation's start time.
        /// </summary>
        protected DateTime StartDateTime;
        /// <summary>
        /// Collects label/value lines for the operation log. It is cleared on each click, filled
        /// before processing, and, for a get that finds assigned data, extended after it.
        /// </summary>
        protected readonly List<string> ControlOpLogList;

        readonly bool isGetButton;
        readonly bool isSetButton;
        readonly bool isDelButton;
        /// <summary>
        /// Taken from the enabledInProgress attribute. When true, a click runs processing
        /// synchronously and skips the usual status, validation and completion steps.
        /// </summary>
        readonly bool enabledInProgress;
        readonly bool autoFormStatusSetting;
        readonly bool autoOutoputOpLog;
        readonly bool validateKeyControls;
        readonly bool validateNonKeyControls;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="controlNode">FUNCコマンドの制御定義要素に含まれる"control"ノード</param>
        public CommonButtonControl(XmlNode controlNode, XmlNode valueNode)
            :
            base(controlNode, valueNode)
        {
            // Replaces the base key/non-key class with the common-button class, which
            // AssignCommandForm uses to choose the half of the button row.
            controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyCommonButton : ControlType.NonKeyCommonButton;

            string elementName = controlNode.Name;
            // The button's role comes from its element name, so only getButton, setButton and
            // delButton elements get the built-in messages, validation and log handling.
            isGetButton = (elementName == "getButton");
            isSetButton = (elementName == "setButton");
            isDelButton = (elementName == "delButton");

            MinimumSize = new Size(60, 0);
            ControlOpLogList = new List<string>();
            // Each attribute flag is on only for the exact string "true"; a missing or differently
            // cased value leaves it off.
            enabledInProgress = (controlElement.GetAttribute("enabledInProgress") == "true");
            autoFormStatusSetting = (controlElement.GetAttribute("autoFormStatusSetting") == "true");
            autoOutoputOpLog = (controlElement.GetAttribute("autoOutoputOpLog") == "true");

            // Worked cases: a key getButton validates with validateNonKeyControls false, and a key
            // button without validateKeyControls='true' skips validation entirely. Every non-key
            // button validates, with non-key checks on for setButton, off for delButton, and
            // otherwise taken from validateNonKeyControls='true'.
            validateKeyControls = true;
            validateNonKeyControls = false;
            switch (ControlClass)
            {
                case ControlType.KeyCommonButton:
                    validateKeyControls = isGetButton || (controlElement.GetAttribute("validateKeyControls") == "true");
                    break;

                case ControlType.NonKeyCommonButton:
                    if (isSetButton)
                    {
                        validateNonKeyControls = true;
                    }
                    else if(isDelButton)
                    {
                        // Do nothing
                    }
                    else
                    { 
                        validateNonKeyControls = (controlElement.GetAttribute("validateNonKeyControls") == "true");
                    }
                    break;
            }
        }

        /// <summary>
        /// The button is enabled only when prevention is off and the value element's enabled
        /// attribute is exactly "true". For example, prevent=false with no enabled attribute still
        /// disables the button.
        /// </summary>
        public void SetDataChangePrevention(bool prevent)
        {
            Enabled = !prevent && (GetAttribute("enabled") == "true");
        }

        /// <summary>
        /// ボタンのクリックイベントをハンドリングしてEntryメソッドを実行する
        /// </summary>
        protected override void ButtonControl_Click(object sender, EventArgs e)
        {
            // An in-progress button bypasses the worker: DoWork runs directly on the UI thread.
            // The log, status message, validation, input disabling and completion handler are all
            // skipped, so e.Result is discarded.
            if (enabledInProgress)
            {
                ButtonControl_Click_DoWork(this, new DoWorkEventArgs(Thread.CurrentThread.CurrentCulture));
                return;
            }

            // Per-click state left over from the previous run is reset before anything else.
            ControlOpLogList.Clear();
            CommandForm.CommandFormProcessor.ClearProcessResultAdditionalData();

            StartDateTime = DateTime.Now;

            string statusMessage = string.Empty;
            if (isGetButton)
            {
                statusMessage = Resources.GetDoingMessage;
            }
            else if (isSetButton)
            {
                statusMessage = Resources.SetDoingMessage;
            }
            else if (isDelButton)
            {
                statusMessage = Resources.DelDoingMessage;
            }
            CommandForm.SetStatusMessage(statusMessage);

            // A get discards the non-key values shown before and hides the non-key side before
            // validating. A failed key validation therefore still leaves the form in notReadYet.
            if (isGetButton)
            {
                CommandForm.ClearControlsStatus(control => control.ControlClass == ControlType.NonKeyControl);
                CommandForm.FormStatus = FormStatusType.notReadYet;
                CommandForm.ApplyFormStatus();
            }

            IControl errorControl;
            // ValidateInputControls returns true when it finds an error. That aborts the click
            // with a warning and moves focus to the offending control, and the inputs stay
            // enabled.
            if (validateKeyControls && CommandForm.ValidateInputControls(validateNonKeyControls, out errorControl))
            {
                MessageBox.Show(Resources.InputErrorMessage, Resources.InputErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                CommandForm.SetStatusMessage(Resources.InputErrorMessage);
                CommandForm.FocusErrorControl(errorControl);
                return;
            }

            // Inputs stay disabled while the background run lasts and are re-enabled in the
            // completion handler. Focus moves to the parent container while this button is
            // disabled.
            CommandForm.SetAllInputControlsEnabled(false);
            Parent.Focus();

            // Before processing, a set logs the editable non-key values being written, while get
            // and delete log the key values that identify the record.
            if (autoOutoputOpLog)
            {
                if (isGetButton || isDelButton || isSetButton)
                {
                    ControlOpLogList.AddRange(
                        CommandForm.CommandFormProcessor.GetControlsLabelAndValue(isSetButton ? CommandFormProcessor.WriteOpLogControlType.NonKeyNotReadOnly : CommandFormProcessor.WriteOpLogControlType.Key));
                }
            }

            CommandForm.DoEventHandlerProcessByBackgroundWorker(ButtonControl_Click_DoWork, Button_Click_RunWorkerCompleted);
        }

        private void ButtonControl_Click_DoWork(object sender, DoWorkEventArgs e)
        {
            // The synchronous path passes the caller's CurrentCulture, which is copied to both
            // culture settings of the running thread; any other argument leaves them unchanged.
            CultureInfo culture = e.Argument as CultureInfo;
            if (culture != null)
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            // The processing result becomes e.Result, which the completion handler reads as a
            // ProcessResult.
            e.Result = CommandForm.DoProcess(controlElement.ChildNodes);
        }

        /// <summary>
        /// Runs after the worker finishes; the cast below throws if the form is not an
        /// AssignCommandForm.
        /// </summary>
        private void Button_Click_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProcessResult processResult = (ProcessResult)e.Result;

            AssignCommandForm commandForm = (AssignCommandForm)CommandForm;

            // With autoFormStatusSetting on, a set or delete that actually ran resets the form to
            // notReadYet, so the record must be read again. Validation failures and cancellation
            // keep the current status and values.
            if (autoFormStatusSetting)
            {
                if (isSetButton || isDelButton)
                {
                    switch (processResult.Type)
                    {
                        case ProcessResultType.VALIDATING_ERROR:
                        case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                        case ProcessResultType.CANCELLED:
                            break;
                        default:
                            commandForm.FormStatus = FormStatusType.notReadYet;
                            break;
                    }
                }
            }

            // On success the role's built-in message is used only if processing did not set its
            // own. Transaction and condition errors keep whatever message processing left, and
            // other results not listed clear the message.
            switch (processResult.Type)
            {
                case ProcessResultType.NORMAL_END:
                    string message = string.Empty;
                    if (!CommandForm.CommandFormProcessor.IsSetStatusMessageFromProcessElement)
                    {
                        if (isGetButton)
                        {
                            message = Resources.GetSucceedMessage;
                        }
                        else if (isSetButton)
                        {
                            message = Resources.SetSucceedMessage;
                        }
                        else if (isDelButton)
                        {
                            message = Resources.DelSucceedMessage;
                        }
                    }
                    if (!string.IsNullOrEmpty(message))
                    {
                        commandForm.SetStatusMessage(message);
                    }
                    break;

                case ProcessResultType.VALIDATING_ERROR:
                    {
                        MessageBox.Show(
                            string.Format("{0}\n\n{1}", Resources.InputErrorMessage, processResult.Message),
                            Resources.InputErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                        CommandForm.SetStatusMessage(Resources.InputErrorMessage);
                    }
                    break;

                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    {
                        MessageBox.Show(Resources.InputErrorMessage, Resources.InputErrorTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                        CommandForm.SetStatusMessage(Resources.InputErrorMessage);
                    }
                    break;

                case ProcessResultType.TRANSACTION_ERROR:
                case ProcessResultType.CONDITION_ERROR:
                    break;

                default:
                    CommandForm.SetStatusMessage(string.Empty);
                    break;
            }

            // The button may have been disposed while the worker ran, so form updates are guarded.
            // Modified flags are cleared after any result except cancellation, so a cancelled edit
            // stays marked as modified.
            if (!IsDisposed)
            {
                commandForm.SetAllInputControlsEnabled(true);
                if (processResult.Type != ProcessResultType.CANCELLED)
                {
                    commandForm.ClearAllInputControlsModified();
                }
            }

            // Validation errors only move focus to the failing control; every other result goes
            // through the full refresh below.
            switch (processResult.Type)
            {
                case ProcessResultType.VALIDATING_ERROR:
                    // Focus() can fail during validation, so it is called here, at the end.
                    Focus(); // validateの段階でFocus()できない場合があるので、必ず最後に実行されるこのタイミングで行う
                    CommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(processResult);
                    break;
                case ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR:
                    CommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(processResult);
                    break;
                default:
                    {
                        commandForm.Focus();

                        // Forms without key controls turn prevention back on after each completed
                        // operation, because they never pass through the notReadYet branch of
                        // ApplyFormStatus that does it.
                        if (!commandForm.CommandFormProcessor.HasAssignKeyControls)
                        {
                            commandForm.SetUnintendedDataChangePreventionEnabled();
                        }

                        if (!IsDisposed)
                        {
                            commandForm.ApplyFormStatus();
                        }

                        // The log is written after ApplyFormStatus, so a get uses the current
                        // FormStatus when it decides whether to log non-key values and which
                        // status text to report.
                        if (isGetButton || isDelButton || isSetButton)
                        {
                            writeOpLog(processResult);
                        }

                        if (!IsDisposed)
                        {
                            if (isGetButton || isSetButton || isDelButton)
                            {
                                {
                                    // Focus follows the record state. notReadYet goes to the first
                                    // key control and notAssigned to the first non-key control.
                                    // assigned goes to the first non-key control when the record
                                    // is modifiable, falling back to the key panel when no non-key
                                    // control can take focus.
                                    switch (commandForm.FormStatus)
                                    {
                                        case FormStatusType.notReadYet:
                                            commandForm.SelectFirstKeyInputControl();
                                            break;

                                        case FormStatusType.notAssigned:
                                            {
                                                if (commandForm == null)
                                                {
                                                    break;
                                                }

                                                commandForm.SelectFirstNonKeyInputControl();
                                            }
                                            break;

                                        case FormStatusType.assigned:
                                            {
                                                if (commandForm == null)
                                                {
                                                    break;
                                                }

                                                if (commandForm.IsModifiable)
                                                {
                                                    if (!commandForm.SelectFirstNonKeyInputControl())
                                                    {
                                                        commandForm.SelectFirstKeyInputControl();
                                                    }
                                                }
                                                else
                                                {
                                                    commandForm.SelectFirstKeyInputControl();
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Other buttons try to keep focus; if they cannot, focus moves to
                                // the next tab stop after this button.
                                if (!Focus())
                                {
                                    commandForm.SelectNextControl(this, true, true, true, true);
                                }
                            }
                        }

                        CommandFormProcessor commandFormProcessor = commandForm.CommandFormProcessor;
                        // Abnormal data takes precedence over dynamic validation errors when
                        // choosing the message. Focus goes to the control whose value node comes
                        // first in ValidationErrorOccuredControlValueList, looked up in
                        // ControlDictionary by that node's full XML path.
                        if (commandFormProcessor.IsAbnormallyValidationErrorOccured ||
                            commandFormProcessor.IsDynamicValidationErrorOccured)
                        {
                            string message = commandFormProcessor.IsAbnormallyValidationErrorOccured ?
                                Resources.AbnormallyDataWasDetected : Resources.InvalidDataWasDetected;
                            commandForm.SetErrnTextBox(message, true);
                            if (0 < commandFormProcessor.ValidationErrorOccuredControlValueList.Count)
                            {
                                commandForm.FocusErrorControl(commandForm.ControlDictionary
                                    [XmlUtil.GetNodeFullPath(commandForm.CommandFormProcessor.ValidationErrorOccuredControlValueList[0])]);
                            }
                            MessageBox.Show(message, Resources.DialogTitleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        CommandForm.CommandFormProcessor.FocusControlObjectIfNeeded(processResult);
                        CommandForm.CommandFormProcessor.ActivateFormIfNeeded();
                    }
                    break;
            }
        }

        /// <summary>
        /// Only NORMAL_END, TRANSACTION_ERROR and CONDITION_ERROR produce a log entry; other
        /// results drop the collected lines. A get that found assigned data first appends the
        /// non-key values it read.
        /// </summary>
        private void writeOpLog(ProcessResult processResult)
        {
            if (autoOutoputOpLog)
            {
                if (isGetButton && CommandForm.FormStatus == FormStatusType.assigned)
                {
                    ControlOpLogList.AddRange(CommandForm.CommandFormProcessor.GetControlsLabelAndValue(XMAT.CommandProcessors.CommandFormProcessor.WriteOpLogControlType.NonKey));
                }

                switch (processResult.Type)
                {
                    case ProcessResultType.NORMAL_END:
                    case ProcessResultType.TRANSACTION_ERROR:
                    case ProcessResultType.CONDITION_ERROR:

                        string opLogFooterText = string.Empty;
                        // A transaction error that carries a TransactionErrorProcessResult builds
                        // its footer from the send-signal result; any other transaction error
                        // falls through to the message-based footer.
                        if (processResult.Type == ProcessResultType.TRANSACTION_ERROR && processResult is TransactionErrorProcessResult)
                        {
                            opLogFooterText = LogMaker.MakeOpLogFooter(((TransactionErrorProcessResult)processResult).SendSignalResult);
                        }
                        else
                        {
                            string messageAndOrResult = string.Empty;
                            // Footer examples: a successful get on assigned data gives
                            // DataStatusLabel followed by DataStatusAssigned, a successful set or
                            // delete gives an empty message, and a condition error uses
                            // processResult.Message.
                            if (processResult.IsNormalEnd)
                            {
                                if (isGetButton)
                                {
                                    messageAndOrResult = Resources.DataStatusLabel;

                                    switch (CommandForm.FormStatus)
                                    {
                                        case FormStatusType.notAssigned:
                                            messageAndOrResult += Resources.DataStatusNotAssigned;
                                            break;

                                        case FormStatusType.assigned:
                                            messageAndOrResult += Resources.DataStatusAssigned;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                messageAndOrResult = processResult.Message;
                            }

                            opLogFooterText = LogMaker.MakeOpLogFooter(processResult.IsNormalEnd, messageAndOrResult);
                        }

                        // The raw button text, not LabelText, names the operation in the log.
                        CommandForm.CommandFormProcessor.WriteOpLog(base.Text, StartDateTime, ControlOpLogList, opLogFooterText);
                        break;
                }
            }
        }

        /// <summary>
        /// While an AssignCommandForm has prevention active, a non-key common button ignores
        /// requests to enable it. Requests to disable are always honoured. Before Initialize sets
        /// CommandForm, the check does not apply.
        /// </summary>
        public override void SetEnabled(bool value)
        {
            if ((CommandForm is AssignCommandForm && ControlClass == ControlType.NonKeyCommonButton &&
                ((AssignCommandForm)CommandForm).PreventUnintendedChangeThisDataEnabled) && value)
            {
                return;
            }
            base.Enabled = value;
        }
    }
}
