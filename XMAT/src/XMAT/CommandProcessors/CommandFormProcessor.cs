/*
 * Runs the steps of a command form's process definition against a live Windows Forms form. Each
 * step picks its target with an XPath into the values document, and the processor turns the
 * selected value element into a control through the form's ControlDictionary, keyed by the
 * element's full path, or through the nearest ancestor that has a control. Steps that touch
 * controls go through InvokeToOperateControl, so they run on the form's thread while the process
 * may run on another. appendRowValues and setRowValues set operatingGridControl and
 * operatingRowIndex for their nested setCellValue steps and restore them afterwards. Op log steps
 * gather lines in CustomOpLogControlValueList, with opLogStartDateTime marking when the first line
 * arrived, until flushOpLog writes them and empties the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using XMAT.CommandForms;
using XMAT.CommandForms.BasicControls;
using XMAT.CommandForms.GridControls;
using XMAT.CommandForms.List;
using XMAT.CommandForms.RangeControls;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Processor of a command form (the assign form, and the base of the list-up and maintenance
    /// forms). The process steps that touch controls act on the controls of CommandForm, found by
    /// the full path of their value element; BatchCommandProcessor does the same steps on the
    /// values document alone.
    /// </summary>
    public class CommandFormProcessor : CommandProcessor
    {
        /// <summary>
        /// Which controls GetControlsLabelAndValue lists.
        /// </summary>
        public enum WriteOpLogControlType
        {
            /// <summary>
            /// Lists both key and non-key controls; controls of any other class are skipped in
            /// every mode.
            /// </summary>
            All,
            Key,
            NonKey,
            /// <summary>
            /// Non-key controls minus those isReadOnlyControl matches: readonlyText,
            /// readonlyTextArea, note, or style="readonlyText".
            /// </summary>
            NonKeyNotReadOnly
        }

        /// <summary>
        /// The form that shows this processor's controls; set by the form's constructor.
        /// </summary>
        public CommandForm CommandForm { get; set; }

        /// <summary>
        /// True once an exitCommand step has run; the form closes after the process.
        /// </summary>
        public bool IsExitCommandProcessed { get; protected set; }

        /// <summary>
        /// The grid (or list) and row that appendRowValues and setRowValues hand to the
        /// setCellValue steps inside them.
        /// </summary>
        private IControl operatingGridControl;
        /// <summary>
        /// Zero-based row index, and -1 while no row step is running; setRowValues converts its
        /// 1-based "row" attribute before storing it here.
        /// </summary>
        private int operatingRowIndex = -1;

        /// <summary>
        /// Start of the lines collected by appendControlValueToOpLog and appendLineToOpLog.
        /// </summary>
        private DateTime opLogStartDateTime = DateTime.Now;

        /// <summary>
        /// The connection is dereferenced for ConnectedPbxInformation before the base constructor
        /// runs, so it must not be null.
        /// </summary>
        public CommandFormProcessor(PBXConnection pbxConnection, DirectoryInfo directoryInfo, string name, string description, byte adoptiveFormatId, string lang, bool isShortName, CDLProcessor cdlProcessor)
            : base(pbxConnection, pbxConnection.ConnectedPbxInformation, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor)
        {
        }

        /// <summary>
        /// CreateValuesXmlDocument compares against this value, so a subclass that returns another
        /// mode skips the assign branch there.
        /// </summary>
        protected override string Mode
        {
            get { return "assign"; }
        }

        /// <summary>
        /// Pairs with Mode: the assign variant of the coverage attribute name that the base class
        /// asks for.
        /// </summary>
        protected override string ModeCoverageAttributeName
        {
            get { return "modeCoverageAssign"; }
        }

        #region UI.xml and Values.xml
        /// <summary>
        /// Adds the init process of the assign section once the base load has succeeded; a failed
        /// base load returns false with its error texts untouched.
        /// </summary>
        public override bool LoadUIXmlDocument(out string errorCaption, out string errorText)
        {
            if (!base.LoadUIXmlDocument(out errorCaption, out errorText))
            {
                return false;
            }

            // A missing assign/initProcess node, or one that is not an element, leaves
            // UiInitProcessElement null, and the load still succeeds.
            UiInitProcessElement = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "assign", "initProcess")) as XmlElement;
            return true;
        }

        /// <summary>
        /// The base call must come first: it creates ValuesXml and its document element, which the
        /// controls element is appended to.
        /// </summary>
        public override void CreateValuesXmlDocument(SysData sysData)
        {
            base.CreateValuesXmlDocument(sysData);

            // Only the assign form builds its controls from the assign section here; the list-up
            // and maintenance processors add their own controls element after this call.
            if (Mode != "assign" || UiXml.DocumentElement.SelectSingleNode("assign") == null)
            {
                return;
            }

            // ValuesControlsNode is also the node that getNestLevel counts up to when it indents
            // op log lines.
            ValuesControlsNode = ValuesXml.DocumentElement.AppendChild(ValuesXml.CreateElement("controls"));
            // Key controls are added before non-key controls, and both sets go into the same
            // controls element, so the value nodes keep that order.
            foreach (string controlsName in new string[] { "keyControls", "nonKeyControls" })
            {
                XmlNode controlsNode = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "assign", controlsName));
                if (controlsNode != null)
                {
                    AddValueNodes(controlsNode.ChildNodes, ValuesControlsNode);
                }
            }
        }
        #endregion

        #region Controls
        /// <summary>
        /// The control whose value element is valueElement, or null.
        /// </summary>
        public IControl GetControl(XmlElement valueElement)
        {
            // A control is found only when the element's full path is a key of the form's
            // dictionary; with no form attached yet, every lookup gives null.
            IControl control;
            if (valueElement == null || CommandForm == null ||
                !CommandForm.ControlDictionary.TryGetValue(XmlUtil.GetNodeFullPath(valueElement), out control))
            {
                return null;
            }
            return control;
        }

        /// <summary>
        /// The control of the value element that the XPath selects, or null.
        /// </summary>
        protected IControl EvaluateXPathAsIControl(XmlNode currentNode, string xpath)
        {
            // XmlUtil.GetNode picks one node from the iterator; when it is an attribute or text
            // node, the cast gives null and so does the result.
            return GetControl(XmlUtil.GetNode(EvaluateXPathAsNodeIterator(currentNode, xpath)) as XmlElement);
        }

        /// <summary>
        /// The control that holds node: the one of node itself or of its nearest ancestor, e.g. the
        /// grid of a cell or the range of its start part.
        /// </summary>
        private IControl getOwnerControl(XmlNode node)
        {
            // Walks up through element parents and stops at the document node, which is not an
            // XmlElement. An attribute passed in gives null at once because the first cast fails,
            // so callers pass its OwnerElement instead.
            for (XmlElement element = node as XmlElement; element != null; element = element.ParentNode as XmlElement)
            {
                IControl control = GetControl(element);
                if (control != null)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike getOwnerControl, this needs a control registered for exactly the selected node. A
        /// missing node and a node without a control raise two different errors.
        /// </summary>
        private IControl getSelectedControl(XmlElement processElement, XmlNode currentNode)
        {
            XmlNode selectedNode = EvaluateSelectAttributeValueAsNode(processElement, currentNode);
            if (selectedNode == null)
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }
            IControl control = GetControl(selectedNode as XmlElement);
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.XPath_EvaluateResultIsNotControl);
            }
            return control;
        }

        /// <summary>
        /// Narrows the selected control to a SelectControl for the option steps; any other control
        /// type raises an error.
        /// </summary>
        private SelectControl getSelectControl(XmlElement processElement, XmlNode currentNode)
        {
            SelectControl control = getSelectedControl(processElement, currentNode) as SelectControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_SelectTargetIsNotSelectControl);
            }
            return control;
        }

        /// <summary>
        /// Focuses the control that a focusControl or notifyInputError step asked for.
        /// </summary>
        public void FocusControlObjectIfNeeded(ProcessResult processResult)
        {
            // ControlValueElementToFocus is set by notifyInputError below; with nothing set,
            // nothing is focused.
            if (ControlValueElementToFocus == null)
            {
                return;
            }

            // The owner lookup lets a cell or range part focus through its grid or range, which
            // receives the element itself so it can pick the part.
            IControl control = getOwnerControl(ControlValueElementToFocus);
            if (control != null)
            {
                control.FocusControlObject(ControlValueElementToFocus);
            }
        }

        /// <summary>
        /// Brings the form back to the front after a process; the form may have lost the
        /// activation to a message box or another window while the process ran.
        /// </summary>
        public void ActivateFormIfNeeded()
        {
            // Skipped when no form is attached, when the form has already been disposed, or when
            // it is already the active form.
            if (CommandForm != null && !CommandForm.IsDisposed && Form.ActiveForm != CommandForm)
            {
                CommandForm.Activate();
            }
        }

        /// <summary>
        /// True only when a form exists and the current thread did not create its handle; with no
        /// form, actions always run inline.
        /// </summary>
        protected override bool InvokeRequired
        {
            get { return CommandForm != null && CommandForm.InvokeRequired; }
        }

        /// <summary>
        /// Control.Invoke blocks until the action has finished on the form's thread, so locals that
        /// the lambdas assign (dialogResult, rowIndex, result) hold their values when this returns.
        /// </summary>
        protected override void InvokeToOperateControl(Action controlOperationAction)
        {
            if (InvokeRequired)
            {
                try
                {
                    CommandForm.Invoke(controlOperationAction);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // Mono's Control.Invoke wraps what the action throws (.NET throws it as it is), so a
                    // ProcessException reaches the form's handler as itself.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            else
            {
                controlOperationAction();
            }
        }
        #endregion

        #region Process
        /// <summary>
        /// exitCommand only raises the flag and returns a normal result, so this handler does not
        /// stop the steps that follow it.
        /// </summary>
        protected override ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode)
        {
            switch (processElement.Name)
            {
                case "exitCommand":
                    IsExitCommandProcessed = true;
                    return new ProcessResult();
                default:
                    return base.DoRecursiveProcess(processElement, currentNode);
            }
        }

        /// <summary>
        /// Shows a message box and then runs the child whose name matches the button that was
        /// pressed.
        /// </summary>
        protected override ProcessResult DoShowMessageBoxProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"));
            // Without a title attribute, the command name is used as the caption.
            string title = processElement.HasAttribute("title") ? EvaluateXPathAsString(currentNode, processElement.GetAttribute("title")) : Name;

            // "ok", "okCancel", "yesNo", "yesNoCancel", ... name the MessageBoxButtons values.
            MessageBoxButtons buttons = processElement.HasAttribute("buttons") ?
                (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), processElement.GetAttribute("buttons"), true) : MessageBoxButtons.OK;
            // An icon value other than the four listed, including a missing attribute, leaves no
            // icon.
            MessageBoxIcon icon = MessageBoxIcon.None;
            switch (processElement.GetAttribute("icon"))
            {
                case "error": icon = MessageBoxIcon.Error; break;
                case "information": icon = MessageBoxIcon.Information; break;
                case "exclamation": icon = MessageBoxIcon.Exclamation; break;
                case "question": icon = MessageBoxIcon.Question; break;
            }
            // Any defaultButton value other than "2" or "3" leaves the first button as the
            // default.
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
            switch (processElement.GetAttribute("defaultButton"))
            {
                case "2": defaultButton = MessageBoxDefaultButton.Button2; break;
                case "3": defaultButton = MessageBoxDefaultButton.Button3; break;
            }

            // The message is recorded before the box is shown, so the list holds it even if
            // showing fails.
            ShownMessageList.Add(message);

            DialogResult dialogResult = DialogResult.None;
            // The box is owned by the form and shown on its thread; the captured dialogResult is
            // read only after Invoke returns.
            InvokeToOperateControl(() =>
            {
                dialogResult = MessageBox.Show(CommandForm, message, title, buttons, icon, defaultButton);
            });

            // The child named after the answer (ok, cancel, yes, no) holds its processes.
            string answer = dialogResult.ToString();
            // The first letter of the result name is lowered for the lookup, e.g. Yes gives "yes"
            // and Cancel gives "cancel"; the match on the child's name is exact.
            XmlNode answerNode = processElement.SelectSingleNode(string.Format("*[name()='{0}']", char.ToLower(answer[0]) + answer.Substring(1)));
            if (answerNode != null)
            {
                return DoRecursiveProcessList(answerNode.ChildNodes, currentNode);
            }
            // When no child matches the answer, the step ends normally.
            return new ProcessResult();
        }

        /// <summary>
        /// The type checks run in order and the first match handles the step. Basic controls use
        /// their forced validation, and a range control's error control output is dropped here.
        /// </summary>
        protected override ProcessResult DoPerformValidateProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            IControl control = getSelectedControl(processElement, currentNode);

            if (control is BasicControl)
            {
                return ((BasicControl)control).DoForcedValidateProcess();
            }
            if (control is GridControl)
            {
                return ((GridControl)control).DoValidateProcess();
            }
            if (control is HorizontalGridControl)
            {
                return ((HorizontalGridControl)control).DoValidateProcess();
            }
            if (control is RangeControl)
            {
                IControl errorControl;
                return ((RangeControl)control).DoValidateProcess(out errorControl);
            }
            if (control is BitArrayControl)
            {
                return ((BitArrayControl)control).DoValidateProcess();
            }
            if (control is TableGridControl)
            {
                return ((TableGridControl)control).DoValidateProcess();
            }
            throw new ProcessException(processElement, Resources.Process_TargetCannnotDoValidte);
        }

        /// <summary>
        /// Only basic controls have an onChange process to run; any other selected control raises
        /// an error.
        /// </summary>
        protected override ProcessResult DoPerformOnChangeProcessProcess(XmlElement processElement, XmlNode currentNode)
        {
            BasicControl control = getSelectedControl(processElement, currentNode) as BasicControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_SelectTargetIsNotInputControl);
            }
            return control.DoOnChangeProcess();
        }

        /// <summary>
        /// Only basic controls can be cleared; the step then ends normally.
        /// </summary>
        protected override ProcessResult DoClearControlValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            BasicControl control = getSelectedControl(processElement, currentNode) as BasicControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_SelectTargetCannotClear);
            }
            control.Clear();
            return new ProcessResult();
        }

        /// <summary>
        /// Raises a validation error with the evaluated message and, when select is given, marks
        /// the control that holds the selected element.
        /// </summary>
        protected override ProcessResult DoNotifyInputErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"));
            if (string.IsNullOrEmpty(message))
            {
                throw new ProcessException(processElement, "The evaluation result of @message is empty.");
            }

            // Without select, the error result is still returned, but no control shows the message
            // or gets the focus.
            if (!string.IsNullOrEmpty(processElement.GetAttribute("select")))
            {
                // A selection that is not an element casts to null, getOwnerControl gives null,
                // and the step raises the unsupported-selection error.
                XmlElement controlValueElement = EvaluateSelectAttributeValueAsNode(processElement, currentNode) as XmlElement;
                IControl control = getOwnerControl(controlValueElement);
                if (control == null)
                {
                    throw new ProcessException(processElement, Resources.Process_SelectedNodeDoesNotSupported);
                }

                // The control shows the message and gets the focus after the process.
                control.SetErrorMessage(controlValueElement, message);
                ControlValueElementToFocus = controlValueElement;
            }

            // The VALIDATING_ERROR type with the message is what tells the caller that input was
            // rejected.
            return new ProcessResult(ProcessResultType.VALIDATING_ERROR, message);
        }

        /// <summary>
        /// Formats the send-signal result as the message, e.g. command "X", object process "P", Sts
        /// 0x01, Errn 0x0023 and message "m" give "X.P 01:0023 : m". When Sts and Errn are both
        /// zero the code part is empty, and a process that is not an object signal adds no ".P".
        /// result.Process must name a ProcessIDs member, since Enum.Parse throws otherwise.
        /// </summary>
        protected override ProcessResult DoNotifyTransactionErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            SendSignalResult result = GetSendSignalResult(processElement, currentNode);
            string message = string.Format("{0}{1} {2} : {3}", result.Command, Signal.IsObjectSignal((ProcessIDs)Enum.Parse(typeof(ProcessIDs), result.Process)) ? "." + result.Process : string.Empty, result.Sts == 0x00 && result.Errn == 0x0000 ? string.Empty : string.Format("{0:X2}:{1:X4}", result.Sts, result.Errn), result.Message);

            // The message goes both to the error-number text box, flagged true, and to the status
            // bar.
            CommandForm.SetErrnTextBox(message, true);
            CommandForm.SetStatusMessage(message);
            IsSetStatusMessageFromProcessElement = true;

            // The result carries the original send-signal result along with the formatted message.
            return new TransactionErrorProcessResult(result, message);
        }

        /// <summary>
        /// Like notifyTransactionError but with a plain evaluated message; an empty message raises
        /// an error, and nothing goes to the error-number box.
        /// </summary>
        protected override ProcessResult DoNotifyConditionErrorProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"));
            if (string.IsNullOrEmpty(message))
            {
                throw new ProcessException(processElement, "The evaluation result of @message is empty.");
            }

            CommandForm.SetStatusMessage(message);
            IsSetStatusMessageFromProcessElement = true;

            return new ProcessResult(ProcessResultType.CONDITION_ERROR, message);
        }

        /// <summary>
        /// Only the first node that select finds is set, and it must be an element or an attribute.
        /// </summary>
        protected override ProcessResult DoSetNodeValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            XmlNode resultNode = XmlUtil.GetNode(EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("select")));
            if (resultNode == null)
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "select"));
            }
            if (resultNode.NodeType != XmlNodeType.Element && resultNode.NodeType != XmlNodeType.Attribute)
            {
                throw new ProcessException(processElement, Resources.Process_SelectTargetIsNotElementOrAttribute);
            }

            string valueString = EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));
            // When this debug XPath evaluates true, the evaluated value is evaluated once more as
            // an XPath, e.g. value "'1+1'" gives "1+1" first and then "2".
            string debug_evaluateValueTwice = processElement.GetAttribute("debug.evaluateValueTwice");
            if (!string.IsNullOrEmpty(debug_evaluateValueTwice) && EvaluateXPathAsBool(currentNode, debug_evaluateValueTwice))
            {
                valueString = EvaluateXPathAsString(currentNode, valueString);
            }

            // Only the first whenFailed child is used to handle a failed validation.
            return setNodeValue(resultNode, valueString, processElement, currentNode, processElement.SelectSingleNode("whenFailed") as XmlElement);
        }

        /// <summary>
        /// Sets a value or attribute: through the local evaluator, the control that holds the
        /// node, or directly for a variable. A failed validation is reported by the whenFailed
        /// child when there is one; otherwise the value is kept and the error is recorded for the
        /// form, which tells the user after the process.
        /// </summary>
        private ProcessResult setNodeValue(XmlNode resultNode, string valueString, XmlElement processElement, XmlNode currentNode, XmlElement whenFailedElement)
        {
            ProcessResult result = new ProcessResult();
            ValidateResult validateResult = new ValidateResult();

            // Element targets are tried in this order: a local evaluator, then the owning control,
            // then a plain variable.
            if (resultNode.NodeType == XmlNodeType.Element)
            {
                var valueElement = (XmlElement)resultNode;
                IControl control;
                // A registered evaluator takes precedence even when a control also owns the
                // element.
                if (EvaluatorDictionary.ContainsKey(valueElement))
                {
                    validateResult = EvaluatorDictionary[valueElement].SetValue(valueString);
                }
                else if ((control = getOwnerControl(valueElement)) != null)
                {
                    // A basic control handles the step only when the target is its own value
                    // element; any other element under it falls through to the checks below and,
                    // if none match, to the exception.
                    if (control is BasicControl && control.ValueElement == valueElement)
                    {
                        result = ((BasicControl)control).DoSetNodeValue(valueString);
                    }
                    else if (control is GridControl)
                    {
                        result = ((GridControl)control).DoSetNodeValue(valueElement, valueString);
                    }
                    else if (control is HorizontalGridControl)
                    {
                        result = ((HorizontalGridControl)control).DoSetCellValue(valueElement, valueString);
                    }
                    else if (control is RangeControl)
                    {
                        result = ((RangeControl)control).DoSetNodeValue(valueElement, valueString);
                    }
                    else if (control is BitArrayControl)
                    {
                        result = ((BitArrayControl)control).DoSetNodeValue(valueElement, valueString);
                    }
                    else if (control is ListViewControl)
                    {
                        result = ((ListViewControl)control).DoSetNodeValue(valueElement, valueString);
                    }
                    else if (control is VariableControl)
                    {
                        // Variable controls take the text directly, without validation.
                        valueElement.InnerText = valueString;
                    }
                    else
                    {
                        throw new ProcessException(processElement, Resources.Process_CannnotSetToSelectTarget);
                    }
                }
                else if (XmlUtil.HasAncestorNode(valueElement, "variables"))
                {
                    // Only an element with text children or none can be set, because assigning
                    // InnerText would replace any child elements.
                    foreach (XmlNode select in valueElement.ChildNodes)
                    {
                        if (select.NodeType != XmlNodeType.Text)
                        {
                            throw new ProcessException(processElement, Resources.Process_CannnotSetToSelectTarget);
                        }
                    }
                    valueElement.InnerText = valueString;
                }
                else
                {
                    throw new ProcessException(processElement, Resources.Process_CannnotSetToSelectTarget);
                }

                // A validation error result from a control becomes a ValidateResult, so it takes
                // the same path as evaluator errors, and the step result itself is reset to
                // normal.
                if (result.Type == ProcessResultType.VALIDATING_ERROR || result.Type == ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR)
                {
                    // The flag passed is true only for ASSOCIATED_DATA_VALIDATING_ERROR.
                    validateResult = new ValidateResult(new ValidateResult(result.Message), result.Type == ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR);
                    result = new ProcessResult();
                }

                // The flags are OR-ed, so once one is set it stays set for the later steps of the
                // process, while each failing element is added to the list.
                if (validateResult.IsError && whenFailedElement == null)
                {
                    IsDynamicValidationErrorOccured |= validateResult.IsDynamicValidationError;
                    IsAbnormallyValidationErrorOccured |= !validateResult.IsDynamicValidationError;
                    ValidationErrorOccuredControlValueList.Add(valueElement);
                }
            }
            else
            {
                // Attribute targets are tried in this order: an evaluator on the owner element,
                // the owner's own control, a list view above it, and otherwise a direct write.
                var attributeNode = (XmlAttribute)resultNode;
                IControl control;
                if (EvaluatorDictionary.ContainsKey(attributeNode.OwnerElement))
                {
                    validateResult = EvaluatorDictionary[attributeNode.OwnerElement].SetAttribute(attributeNode.Name, valueString);
                }
                else if ((control = GetControl(attributeNode.OwnerElement)) != null)
                {
                    // The owner element must have its own control here; an attribute on a cell or
                    // other descendant goes to the next checks.
                    validateResult = control.SetAttribute(attributeNode.Name, valueString);
                }
                else if (getOwnerControl(attributeNode.OwnerElement) is ListViewControl)
                {
                    // The list view validates an attribute of an element anywhere below its own
                    // value element.
                    validateResult = ((ListViewControl)getOwnerControl(attributeNode.OwnerElement)).SetDescendantAttribute(attributeNode, valueString);
                }
                else
                {
                    // Attributes that nothing owns are written directly, without validation.
                    attributeNode.Value = valueString;
                }

                // Unlike element errors, which are recorded and let the process go on, an
                // attribute error with no whenFailed child stops the process with an exception.
                if (validateResult.IsError && whenFailedElement == null)
                {
                    throw new ProcessException(processElement, validateResult.Message);
                }
            }

            // With whenFailed, the error text goes into the variable node chosen by
            // outputMessageVariableNode, and the result of the child steps becomes this step's
            // result.
            if (validateResult.IsError && whenFailedElement != null)
            {
                XmlNode outputMessageVariableNode = XmlUtil.GetNode(EvaluateXPathAsNodeIterator(currentNode, whenFailedElement.GetAttribute("outputMessageVariableNode")));
                if (outputMessageVariableNode == null)
                {
                    throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "outputMessageVariableNode"));
                }
                outputMessageVariableNode.InnerText = validateResult.Message;
                return DoRecursiveProcessList(whenFailedElement.ChildNodes, currentNode);
            }

            // Any non-normal result from a control that is not a validation error is passed back
            // unchanged.
            return result;
        }

        /// <summary>
        /// The value attribute is evaluated as the option's integer value; a non-normal result from
        /// the control becomes an exception.
        /// </summary>
        protected override void DoShowSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            ProcessResult result = getSelectControl(processElement, currentNode).ShowOption(EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")));
            if (result.IsNotNormalEnd)
            {
                throw new ProcessException(processElement, result.Message);
            }
        }

        protected override void DoHideSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            ProcessResult result = getSelectControl(processElement, currentNode).HideOption(EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")));
            if (result.IsNotNormalEnd)
            {
                throw new ProcessException(processElement, result.Message);
            }
        }

        /// <summary>
        /// changeStatusByValueChanged counts as true unless it is exactly "false"; the same rule
        /// holds for the remove and clear steps below.
        /// </summary>
        protected override void DoSetSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            getSelectControl(processElement, currentNode).SetOption(
                EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")),
                EvaluateXPathAsString(currentNode, processElement.GetAttribute("label")),
                processElement.GetAttribute("changeStatusByValueChanged") != "false");
        }

        protected override void DoRemoveSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            getSelectControl(processElement, currentNode).RemoveOption(
                EvaluateXPathAsInt(currentNode, processElement.GetAttribute("value")),
                processElement.GetAttribute("changeStatusByValueChanged") != "false");
        }

        protected override void DoClearSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            getSelectControl(processElement, currentNode).ClearOptions(processElement.GetAttribute("changeStatusByValueChanged") != "false");
        }

        /// <summary>
        /// Replaces nothing by itself: it hands the option elements of one source element to the
        /// select control.
        /// </summary>
        protected override void DoImportSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            SelectControl control = getSelectControl(processElement, currentNode);

            XPathNodeIterator optionNodes = EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("from"));
            // from must select at most one node; two or more raise an error before any option is
            // imported.
            if (optionNodes.Count > 1)
            {
                throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
            }
            XmlNode optionElement = XmlUtil.GetNode(optionNodes);
            if (optionElement == null)
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "from"));
            }
            if (optionElement.NodeType != XmlNodeType.Element)
            {
                throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "from"));
            }

            // Only direct children named option that have a value attribute are passed on; other
            // children are ignored.
            control.ImportOptions(optionElement.SelectNodes(string.Format("*[name()='{0}' and @{1}]", "option", "value")));
        }

        /// <summary>
        /// Appends a row to the selected grid or list, and runs the children (setCellValue steps)
        /// on that row.
        /// </summary>
        protected override ProcessResult DoAppendRowValuesProcess(XmlElement processElement, XmlNode currentNode)
        {
            // A selection that is not a control gives null, which matches neither branch and
            // raises the invalid-target error.
            IControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select"));

            ProcessResult result = new ProcessResult();
            int rowIndex = -1;
            if (control is GridControl)
            {
                // A grid reports the new row index through an out parameter and may refuse the row
                // with a non-normal result.
                InvokeToOperateControl(() => { result = ((GridControl)control).AppendRow(out rowIndex); });
            }
            else if (control is ListViewControl)
            {
                // A list view returns the new index directly, so result stays normal in this
                // branch.
                InvokeToOperateControl(() => { rowIndex = ((ListViewControl)control).AppendRow(); });
            }
            else
            {
                throw new ProcessException(processElement, Resources.Process_AppendRowTargetInvalid);
            }
            // When the grid refuses the row, the child steps are skipped and its result is
            // returned.
            if (result.IsNotNormalEnd)
            {
                return result;
            }

            return doRowProcess(processElement, currentNode, control, rowIndex);
        }

        /// <summary>
        /// Runs the children (setCellValue steps) on an existing row of the selected grid or list;
        /// "row" is the 1-based row number.
        /// </summary>
        protected override ProcessResult DoSetRowValuesProcess(XmlElement processElement, XmlNode currentNode)
        {
            IControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select"));
            if (!(control is GridControl || control is ListViewControl || control is HorizontalGridControl))
            {
                throw new ProcessException(processElement, Resources.Process_SetRowTargetInvalid);
            }

            // row is 1-based, e.g. "3" becomes index 2. Horizontal grids are accepted here but
            // cannot take an appended row.
            return doRowProcess(processElement, currentNode, control, EvaluateXPathAsInt(currentNode, processElement.GetAttribute("row")) - 1);
        }

        /// <summary>
        /// Saves the outer grid and row and restores them in finally, so a row step nested in the
        /// children, or an exception, leaves the outer setCellValue steps pointing at their own
        /// row.
        /// </summary>
        private ProcessResult doRowProcess(XmlElement processElement, XmlNode currentNode, IControl control, int rowIndex)
        {
            IControl currentControl = operatingGridControl;
            int currentRowIndex = operatingRowIndex;

            operatingGridControl = control;
            operatingRowIndex = rowIndex;
            try
            {
                return DoRecursiveProcessList(processElement.ChildNodes, currentNode);
            }
            finally
            {
                operatingGridControl = currentControl;
                operatingRowIndex = currentRowIndex;
            }
        }

        protected override ProcessResult DoSetCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Outside a row step there is no grid, and this is reported as an EXCEPTION result
            // rather than thrown.
            if (operatingGridControl == null)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Process_SetCellValueTargetNotFound);
            }

            string column = processElement.GetAttribute("column");
            // With evaluateColumn="true" the column attribute is an XPath that yields the column
            // name; otherwise it is the name itself.
            if (processElement.GetAttribute("evaluateColumn") == "true")
            {
                column = EvaluateXPathAsString(currentNode, column);
            }
            string value = EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));

            if (operatingGridControl is GridControl)
            {
                return ((GridControl)operatingGridControl).DoSetCellValue(column, operatingRowIndex, value);
            }
            if (operatingGridControl is HorizontalGridControl)
            {
                return ((HorizontalGridControl)operatingGridControl).DoSetCellValue(column, operatingRowIndex, value);
            }
            // A list view gives no result for a cell, so the step always ends normally for it.
            if (operatingGridControl is ListViewControl)
            {
                ((ListViewControl)operatingGridControl).DoSetCellValue(column, operatingRowIndex, value);
                return new ProcessResult();
            }
            throw new ProcessException(processElement, Resources.Process_SetCellValueTargetInvalid);
        }

        /// <summary>
        /// Only grids and list views can be cleared; any other selection raises an error.
        /// </summary>
        protected override void DoClearRowsProcess(XmlElement processElement, XmlNode currentNode)
        {
            IControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select"));
            if (control is GridControl)
            {
                ((GridControl)control).ClearRows();
            }
            else if (control is ListViewControl)
            {
                ((ListViewControl)control).ClearRows();
            }
            else
            {
                throw new ProcessException(processElement, Resources.Process_ClearRowsTargetInvalid);
            }
        }

        /// <summary>
        /// The grid reads its grouping settings from the step element itself.
        /// </summary>
        protected override void DoGroupRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            GridControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select")) as GridControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
            }
            control.GroupRowsByCellValue(processElement);
        }

        /// <summary>
        /// As with grouping, the grid reads its sort settings from the step element.
        /// </summary>
        protected override void DoSortRowsByCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            GridControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select")) as GridControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
            }
            control.SortRowsByCellValue(processElement);
        }

        /// <summary>
        /// The status bar is set on the form's thread, and the flag records that a step set the
        /// message.
        /// </summary>
        protected override void DoSetStatusMessageProcess(XmlElement processElement, XmlNode currentNode)
        {
            string message = EvaluateXPathAsString(currentNode, processElement.GetAttribute("message"));
            InvokeToOperateControl(() => CommandForm.SetStatusMessage(message));
            IsSetStatusMessageFromProcessElement = true;
        }

        /// <summary>
        /// Appends "value" to the selected read-only text area, in bold or underlined when those
        /// attributes are "true", in the named foreColor, followed by newLineCount line breaks.
        /// </summary>
        protected override ProcessResult DoAppendTextToReadonlyTextAreaProcess(XmlElement processElement, XmlNode currentNode)
        {
            ReadonlyTextAreaControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select")) as ReadonlyTextAreaControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_SelectedNodeDoesNotSupported);
            }

            // newLineCount defaults to 0 when missing, and beginRecord is passed as true only for
            // the exact text "true".
            control.AppendControlText(
                EvaluateXPathAsString(currentNode, processElement.GetAttribute("value")),
                processElement.GetAttribute("bold") == "true",
                processElement.GetAttribute("underline") == "true",
                processElement.GetAttribute("foreColor"),
                processElement.HasAttribute("newLineCount") ? EvaluateXPathAsInt(currentNode, processElement.GetAttribute("newLineCount")) : 0,
                processElement.GetAttribute("beginRecord") == "true");
            return new ProcessResult();
        }

        /// <summary>
        /// Shows the progress of the process on the form; without processingItemProgress only the
        /// total progress is shown, and visible="false" hides it.
        /// </summary>
        protected override ProcessResult DoShowProgressProcess(XmlElement processElement, XmlNode currentNode)
        {
            CommandForm.ShowProcessProgress(
                processElement.GetAttribute("visible") != "false",
                EvaluateXPathAsInt(currentNode, processElement.GetAttribute("processingItemIndex")),
                EvaluateXPathAsInt(currentNode, processElement.GetAttribute("itemCount")),
                processElement.HasAttribute("processingItemProgress") ? EvaluateXPathAsInt(currentNode, processElement.GetAttribute("processingItemProgress")) : -1,
                EvaluateXPathAsInt(currentNode, processElement.GetAttribute("progress")));
            return new ProcessResult();
        }

        /// <summary>
        /// Writes the list view's display text to a data file, either at the command's default path
        /// or at one the user picks.
        /// </summary>
        protected override ProcessResult DoExportListDisplayToDataFileProcess(XmlElement processElement, XmlNode currentNode)
        {
            ListViewControl control = EvaluateXPathAsIControl(currentNode, processElement.GetAttribute("select")) as ListViewControl;
            if (control == null)
            {
                throw new ProcessException(processElement, Resources.Process_SelectedNodeDoesNotSupported);
            }

            XmlElement whenFailedElement = processElement.SelectSingleNode("whenFailed") as XmlElement;
            try
            {
                string filePath = GetCommandDataFilePath(processElement, currentNode);
                // With "UserSpecifies", a save dialog is shown prefilled with the default path;
                // cancelling ends the step normally without writing anything.
                if (processElement.GetAttribute("fileLocation") == "UserSpecifies")
                {
                    using (SaveFileDialog fileDialog = new SaveFileDialog() { FileName = filePath, Filter = Resources.FileFilterText, RestoreDirectory = true })
                    {
                        DialogResult dialogResult = DialogResult.None;
                        InvokeToOperateControl(() => { dialogResult = fileDialog.ShowDialog(); });
                        if (dialogResult != DialogResult.OK)
                        {
                            return new ProcessResult();
                        }
                        filePath = fileDialog.FileName;
                    }
                }
                else
                {
                    // Otherwise the target folder is created when it is missing;
                    // Directory.CreateDirectory does nothing if it already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }

                // The file is overwritten, not appended to, and written as UTF-16 with a byte
                // order mark.
                using (StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.Unicode))
                {
                    // The list view is read on the form's thread while the writer stays open.
                    InvokeToOperateControl(() => control.WriteDisplayString(writer));
                }
                return new ProcessResult();
            }
            catch (Exception ex)
            {
                // Any failure in the try, from the dialog, the folder, the file or the write, runs
                // the whenFailed child steps or, without them, stops the process.
                if (whenFailedElement == null)
                {
                    throw new ProcessException(processElement, ex.Message);
                }
                return DoRecursiveProcessList(whenFailedElement.ChildNodes, currentNode);
            }
        }
        #endregion

        #region Op log
        protected override void DoAppendControlValueToOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
            IControl control = getSelectedControl(processElement, currentNode);
            // The start time is taken when the first line enters an empty list, so it marks the
            // start of the entry that is being collected.
            if (CustomOpLogControlValueList.Count == 0)
            {
                opLogStartDateTime = DateTime.Now;
            }
            // A property cannot be passed by ref, so the list goes through a local; lines the
            // control adds to that object land in the shared list.
            List<string> opLogList = CustomOpLogControlValueList;
            control.AppendOpLogText(ref opLogList, string.Empty);
        }

        protected override void DoAppendLineToOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
            if (CustomOpLogControlValueList.Count == 0)
            {
                opLogStartDateTime = DateTime.Now;
            }
            CustomOpLogControlValueList.Add(EvaluateXPathAsString(currentNode, processElement.GetAttribute("value")));
        }

        protected override void DoClearOpLogMessageProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Clearing does not reset the start time; the next line added to the empty list resets
            // it.
            CustomOpLogControlValueList.Clear();
        }

        /// <summary>
        /// Writes the collected lines as one op log entry: "action" names the operation (the
        /// command name when missing), "result" tells a normal end (true when missing) and
        /// "message" gives the detail of the footer.
        /// </summary>
        protected override void DoFlushOpLogProcess(XmlElement processElement, XmlNode currentNode)
        {
            string action = processElement.HasAttribute("action") ? EvaluateXPathAsString(currentNode, processElement.GetAttribute("action")) : Name;
            bool isNormalEnd = !processElement.HasAttribute("result") || EvaluateXPathAsBool(currentNode, processElement.GetAttribute("result"));
            string detail = processElement.HasAttribute("message") ? EvaluateXPathAsString(currentNode, processElement.GetAttribute("message")) : string.Empty;

            // A copy of the lines is written before the list is cleared, so WriteOpLog works on
            // its own snapshot.
            WriteOpLog(action, opLogStartDateTime, new List<string>(CustomOpLogControlValueList), LogMaker.MakeOpLogFooter(isNormalEnd, detail));
            CustomOpLogControlValueList.Clear();
        }

        /// <summary>
        /// Label and value lines of the form's controls, one per control ("label\tvalue"),
        /// indented by two spaces for each group level; hidden controls are left out.
        /// </summary>
        public IEnumerable<string> GetControlsLabelAndValue(WriteOpLogControlType controlType)
        {
            var opLogList = new List<string>();
            if (CommandForm == null)
            {
                // With no form attached there are no controls, and an empty list is returned.
                return opLogList;
            }

            // Lines follow the order of the form's control dictionary.
            foreach (IControl control in CommandForm.ControlDictionary.Values)
            {
                switch (controlType)
                {
                    case WriteOpLogControlType.Key:
                        if (control.ControlClass != ControlType.KeyControl) { continue; }
                        break;
                    case WriteOpLogControlType.NonKey:
                        if (control.ControlClass != ControlType.NonKeyControl) { continue; }
                        break;
                    case WriteOpLogControlType.NonKeyNotReadOnly:
                        if (control.ControlClass != ControlType.NonKeyControl || isReadOnlyControl(control)) { continue; }
                        break;
                    default:
                        if (control.ControlClass != ControlType.KeyControl && control.ControlClass != ControlType.NonKeyControl) { continue; }
                        break;
                }
                // The visibility check comes after the type filter, so a hidden control is left
                // out whatever the type asked for.
                if (!control.IsVisibleToAncestorContainer)
                {
                    continue;
                }

                // The indent is two spaces per level, e.g. a value element directly under the
                // controls node gets none, and one inside a single group gets two.
                control.AppendOpLogText(ref opLogList, new string(' ', 2 * getNestLevel(control.ValueElement)));
            }
            return opLogList;
        }

        private static bool isReadOnlyControl(IControl control)
        {
            string name = control.ControlElement.Name;
            // Besides the read-only control names, any control whose element has
            // style="readonlyText" counts as read-only.
            return name == "readonlyText" || name == "readonlyTextArea" || name == "note" ||
                control.ControlElement.GetAttribute("style") == "readonlyText";
        }

        private int getNestLevel(XmlElement valueElement)
        {
            int level = 0;
            // Counts ancestors up to ValuesControlsNode; an element outside that node is counted
            // up to the document root, since the document's ParentNode is null.
            for (XmlNode node = valueElement.ParentNode; node != null && node != ValuesControlsNode; node = node.ParentNode)
            {
                level++;
            }
            return level;
        }

        /// <summary>
        /// Writes one op log entry through the PBX interface: a header with the command, the
        /// action, the UI file, the user and the start time, then the lines and the footer.
        /// </summary>
        public void WriteOpLog(string action, DateTime startDateTime, List<string> lines, string footer)
        {
            // The UI file name joins the first character of the directory name with Name from its
            // second character, e.g. directory "Abc" and name "xyz" give "Ayz"; both must be
            // non-empty.
            FileInfo uiFileInfo = GetAdoptiveXmlFileInfo(DirectoryInfo.Name[0] + Name.Substring(1), DirectoryInfo, AdoptiveFormatId);
            // The start time is written as year/month/day and 24-hour time, e.g. 2001/02/03
            // 04:05:06 for the time of the first collected line.
            string header = LogMaker.MakeOpLogHeader(
                Name,
                action,
                uiFileInfo == null ? string.Empty : uiFileInfo.Name,
                LoginedPbxConnection.loginAccount.UserID,
                startDateTime.ToString("yyyy/MM/dd HH:mm:ss"));

            // The caller's list is copied, so adding the footer leaves it unchanged; the body
            // lines are joined with "\n".
            var body = new List<string>(lines);
            body.Add(footer);
            NativeMethods.NativeMethodWrapper.WriteOpLog(header, string.Join("\n", body.ToArray()));
        }
        #endregion
    }
}
