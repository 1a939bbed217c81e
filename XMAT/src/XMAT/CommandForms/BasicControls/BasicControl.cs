/*
 * Base for form input controls that tie a WinForms editing control to an XML value element through
 * an Evaluator. User edits reach it through events: ValueChanged marks the control modified and
 * runs the on-change path, while Tab, Enter or Validating run validation. Validation parses the
 * value, runs the validatingProcess and validatedProcess steps and the correlation check, then
 * marks the status Validated. Programmatic writes go through SetValue, which raises a flag so the
 * control's own change event does not rerun the on-change path. Subclasses supply the concrete
 * control, raw value read and write, and styling, and SetStyle repaints after each state change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal abstract class BasicControl : IControl {
        /// <summary>
        /// Set on GotFocus and cleared on Leave; selects the active or error background in
        /// EditingControlBackColor.
        /// </summary>
        protected bool isFocused;

        private XmlElement controlElement;
        private XmlElement valueElement;
        private XmlElement dynamicLimitationElement;

        /// <summary>
        /// Optional check run after a validation pass succeeds; an error from it becomes the
        /// control's error and puts the status back to Changed, so the next validation runs in
        /// full.
        /// </summary>
        public ValidatedProcessDoneDelegate ValidateMagnitudeCorrelation;

        /// <summary>
        /// Optional callback run on the on-change path before the form is notified; it is skipped
        /// while a programmatic set or a clear is writing to the control.
        /// </summary>
        public OnChangeDelegate OnChangeDelegate;

        // while the focus leaving by the Enter key-down event, don't have to execute the Validting event handling process
        private bool isLeavingByEnterKeyDown;

        /// <summary>
        /// Set by EditingControl_ValueChanged and reset only by ClearModified; feeds the modified
        /// label color of non-key controls.
        /// </summary>
        private bool isModified;

        // while the value is set to the control, don't want to raise the value change event
        private bool isDoingSetControlValue;

        // while deleting a record from a grid control just after the grid control clear process, don't want to raise the value change event by clearing(deleting) the last row.
        private bool isClearing;

        /// <summary>
        /// Set by ShowEditingControlOnly; when true the label is hidden and AppendOpLogText adds
        /// nothing.
        /// </summary>
        protected bool IsShowEditingControlOnly;

        protected abstract string GetCurrentControlValue();

        protected abstract void SetEditingControlValue(string value);
        public abstract Control OuterControl { get; }

        public abstract void Clear();

        protected abstract Color EditingControlDefaultBackColor { get; }

        public abstract string LabelText { get; set; }

        public Evaluator Evaluator {
            get;
            protected set;
        }

        /// <summary>
        /// Resolved on every access from the outer control's form, so it is null until the outer
        /// control is placed on a form.
        /// </summary>
        protected CommandForm CommandForm {
            get {
                return (CommandForm)OuterControl.FindForm();
            }
        }
        public void ClearModified() {
            isModified = false;
        }

        /// <summary>
        /// True only for a non-key control that the user edited while the form status is assigned
        /// and the control is logically enabled.
        /// </summary>
        protected bool IsNonKeyAndModified {
            get {
                return this.isModified && this.ControlClass == ControlType.NonKeyControl && this.CommandForm.FormStatus == FormStatusType.assigned && this.isEnabled;
            }
        }

        /// <summary>
        /// Logical enabled state set by SetEnabled, kept apart from the WinForms Enabled property
        /// of the outer control.
        /// </summary>
        private bool isEnabled = true;

        public BasicControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.dynamicLimitationElement = dynamicLimitationElement;
        }

        /// <summary>
        /// Stores the message on the evaluator and repaints; ClearErrorMessage clears the error by
        /// passing an empty string.
        /// </summary>
        public void SetErrorMessage(string message) {
            this.Evaluator.ErrorMessage = message;
            this.SetStyle();
        }

        public void ClearErrorMessage() {
            this.SetErrorMessage(string.Empty);
        }

        public virtual ProcessResult DoOnChangeProcess() {
            return this.doOnChangeProcessCore();
        }

        /// <summary>
        /// Returns a default ProcessResult with no side effects while SetValue or Clear is writing
        /// to the editing control. Otherwise it marks the status Changed, calls OnChangeDelegate,
        /// notifies the form, and then runs the child steps of any onChangeProcess element against
        /// this control's value element. An abnormal result from those steps becomes the error
        /// message and is returned.
        /// </summary>
        private ProcessResult doOnChangeProcessCore() {
            if (this.isDoingSetControlValue || this.isClearing) {
                return new ProcessResult();
            }

            this.Evaluator.Status = ControlStatus.Changed;

            if (this.OnChangeDelegate != null) {
                this.OnChangeDelegate();
            }

            this.CommandForm.ReflectControlValueChanged(this);

            ProcessResult processResult = new ProcessResult();
            var onChangeProcessElement = this.ControlElement.SelectSingleNode("onChangeProcess");
            if (onChangeProcessElement != null) {
                processResult = CommandForm.DoProcess(onChangeProcessElement.ChildNodes, this.valueElement);
                if (processResult.IsNotNormalEnd) {
                    this.SetErrorMessage(processResult.Message);
                }
            }

            return processResult;
        }

        protected void EditingControl_GotFocus(object sender, EventArgs e) {
            this.isFocused = true;

            this.SetStyle();
            // The sender is the editing control, so the tooltip is anchored to it rather than to
            // the outer panel.
            showToolTip((Control)sender);
        }

        private void showToolTip(Control control) {
            this.CommandForm.ShowToolTip(control, this.Evaluator);
        }

        protected void EditingControl_Leave(object sender, EventArgs e) {
            this.isFocused = false;
            this.SetStyle();
            if (this.CommandForm != null) {
                this.CommandForm.HideToolTip();
            }
        }

        /// <summary>
        /// While the control is enabled, Tab is marked as an input key so that KeyDown receives it
        /// and can validate before focus moves.
        /// </summary>
        protected void EditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if (e.KeyCode == Keys.Tab && this.isEnabled) {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// On Tab or Enter it validates, and re-shows the tooltip if the control still has focus.
        /// Focus moves to the next control, or the previous one with Shift, when validation ended
        /// normally or the key was anything but plain Enter, so a failing Enter keeps focus in
        /// place. isLeavingByEnterKeyDown is raised around the move so the Validating handler does
        /// not validate a second time.
        /// </summary>
        protected virtual void EditingControl_KeyDown(object sender, KeyEventArgs e) {
            Keys keyData = e.KeyCode;
            if (keyData == Keys.Tab || keyData == Keys.Return) {
                var result = this.DoValidateProcess();

                var control = sender as Control;
                if (control.Focused) {
                    showToolTip(control);
                }

                if (result.IsNormalEnd || e.KeyData != Keys.Return) {
                    this.isLeavingByEnterKeyDown = true;
                    this.CommandForm.SelectNextControl(control, !e.Shift, true, true, true);
                    this.isLeavingByEnterKeyDown = false;
                    e.SuppressKeyPress = true;
                } else {
                    // suppress next keyup event on both WindowsForms.Control.SendKeys and DateTimePicker
                    // see http://support.microsoft.com/kb/831326
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handler for the editing control's change event: marks the control modified and repaints,
        /// then runs the on-change path, which returns early during programmatic sets and clears.
        /// </summary>
        protected void EditingControl_ValueChanged(object sender, EventArgs e) {
            this.isModified = true;
            this.SetStyle();
            this.DoOnChangeProcess();
        }

        /// <summary>
        /// Copies the control's current raw value into the text of the value element.
        /// </summary>
        protected void UpdateValueFromEditingControl() {
            this.ValueElement.InnerText = this.GetCurrentControlValue();
        }

        /// <summary>
        /// Validates through the evaluator, then writes the evaluator's display value back into the
        /// editing control. A plain validation error returns before the control is touched, while a
        /// dynamic validation error still updates it. isDoingSetControlValue is held around the
        /// write so the change event it fires does not run the on-change path.
        /// </summary>
        protected virtual ValidateResult SetValue(string value) {
            var result = this.Evaluator.SetValue(value);
            if (result.IsError && !result.IsDynamicValidationError) {
                return result;
            }

            var displayValue = this.Evaluator.GetDisplayValue();

            this.isDoingSetControlValue = true;
            this.SetEditingControlValue(displayValue);
            this.isDoingSetControlValue = false;

            return result;
        }

        /// <summary>
        /// Programmatic value write: clears the error and sets the value. A dynamic validation
        /// error maps to ASSOCIATED_DATA_VALIDATING_ERROR and any other error to VALIDATING_ERROR;
        /// each puts a generic message on the control and keeps the evaluator's message in the
        /// result. On success it runs the on-change path itself, because SetValue suppressed the
        /// one the control would have fired.
        /// </summary>
        public ProcessResult DoSetNodeValue(string value) {
            this.Evaluator.Status = ControlStatus.Changed;

            this.ClearErrorMessage();

            var result = this.SetValue(value);
            if (result.IsError) {
                if (result.IsDynamicValidationError) {
                    this.SetErrorMessage(Properties.Resources.AssociatedDataMightBeChanged);
                    this.SetStyle();
                    return new ProcessResult(ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR, result.Message);
                } else {
                    this.SetErrorMessage(Properties.Resources.AbnormallyData);
                    this.SetStyle();
                    return new ProcessResult(ProcessResultType.VALIDATING_ERROR, result.Message);
                }
            }

            return this.DoOnChangeProcess();
        }
        /// <summary>
        /// Skips validation when focus is leaving through Tab or Enter, which KeyDown has already
        /// validated, when the form is changing focus or closing, and when the sender is disabled.
        /// </summary>
        protected void EditingControl_Validating(object sender, CancelEventArgs e) {
            if (!this.isLeavingByEnterKeyDown && !this.CommandForm.IsFocusChanging && ((Control)sender).Enabled && !this.CommandForm.IsClosing) {
                this.DoValidateProcess();
            }
        }

        public virtual void ApplyEditingControlProperties() {
        }

        /// <summary>
        /// With a default value, it resets through SetValue. Otherwise it writes notDefaultValue to
        /// both the control and the value element, with isClearing set so the control's change
        /// event is ignored. In both cases the error is cleared and the on-change path runs once at
        /// the end.
        /// </summary>
        protected void Clear(string notDefaultValue) {
            if (this.Evaluator.HasDefaultValue) {
                this.SetValue(this.Evaluator.DefaultValue);
            } else {
                this.isClearing = true;
                this.SetEditingControlValue(notDefaultValue);
                this.isClearing = false;

                this.valueElement.InnerText = notDefaultValue;
            }

            this.ClearErrorMessage();

            this.DoOnChangeProcess();
        }


        /// <summary>
        /// Unless forced, it returns a default result for a control that is disabled, either
        /// logically or in WinForms, or already Validated. Forcing resets the status to Changed so
        /// the full pass always runs. The pass stops at the first failure among evaluator parsing,
        /// validatingProcess and validatedProcess, leaving the status unvalidated.
        /// </summary>
        private ProcessResult DoValidateProcess(bool isForced) {
            if (!this.isEnabled && !isForced) {
                return new ProcessResult();
            }

            if (!this.OuterControl.Enabled && !isForced) {
                return new ProcessResult();
            }

            if (isForced) {
                this.Evaluator.Status = ControlStatus.Changed;
            }

            if (this.Evaluator.Status.Equals(ControlStatus.Validated)) {
                return new ProcessResult();
            }

            this.ClearErrorMessage();

            // Parses the raw value read from the control, not the value element, so the evaluator
            // re-checks what is currently entered.
            var result = this.Evaluator.SetValue(this.GetCurrentControlValue());
            if (result.IsError) {
                this.SetErrorMessage(result.Message);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, result.Message);
            }

            ProcessResult processResult = new ProcessResult();

            var validatingProcessElement = this.ControlElement.SelectSingleNode("validatingProcess");
            if (validatingProcessElement != null) {
                processResult = CommandForm.DoProcess(validatingProcessElement.ChildNodes, this.valueElement);
                if (processResult.IsNotNormalEnd) {
                    this.SetErrorMessage(processResult.Message);
                    return processResult;
                }
            }

            var validatedProcessElement = this.ControlElement.SelectSingleNode("validatedProcess");
            if (validatedProcessElement != null) {
                processResult = CommandForm.DoProcess(validatedProcessElement.ChildNodes, this.valueElement);
                if (processResult.IsNotNormalEnd) {
                    this.SetErrorMessage(processResult.Message);
                    return processResult;
                }
            }

            // Marked Validated before the correlation check so that a failing check can put the
            // status back to Changed.
            this.Evaluator.Status = ControlStatus.Validated;

            if (this.ValidateMagnitudeCorrelation != null) {
                result = this.ValidateMagnitudeCorrelation();
                if (result.IsError) {
                    processResult = new ProcessResult(ProcessResultType.VALIDATING_ERROR, result.Message);
                    this.SetErrorMessage(result.Message);
                    this.Evaluator.Status = ControlStatus.Changed;
                }
            }

            return processResult;
        }

        /// <summary>
        /// Bypasses the enabled and already-validated shortcuts, then repaints.
        /// </summary>
        public ProcessResult DoForcedValidateProcess() {
            var result = this.DoValidateProcess(true);

            this.SetStyle();
            return result;
        }

        /// <summary>
        /// Normal validation entry point used by key handling and Validating; repaints after every
        /// outcome.
        /// </summary>
        public ProcessResult DoValidateProcess() {
            var result = this.DoValidateProcess(false);

            this.SetStyle();
            return result;
        }

        public virtual void SetStyle() {
        }

        /// <summary>
        /// Focused and enabled gives the active or the error color, depending on the evaluator's
        /// error state. A disabled control gets the system control color whether focused or not,
        /// and any other case keeps the subclass default.
        /// </summary>
        protected Color EditingControlBackColor {
            get {
                var backColor = this.EditingControlDefaultBackColor;
                if (this.isFocused) {
                    if (this.isEnabled) {
                        if (this.Evaluator.IsError) {
                            backColor = XColors.ActiveErrorControlBackColor;
                        } else {
                            backColor = XColors.ActiveControlBackColor;
                        }
                    } else {
                        backColor = SystemColors.Control;
                    }
                } else if (!this.isEnabled) {
                    backColor = SystemColors.Control;
                }
                return backColor;
            }
        }

        /// <summary>
        /// An error color takes precedence over the modified color.
        /// </summary>
        protected Color LabelForeColor {
            get {
                var foreColor = XColors.LabelForeColor;
                if (this.Evaluator.IsError) {
                    foreColor = XColors.ErrorLabelForeColor;
                } else if (this.IsNonKeyAndModified) {
                    foreColor = XColors.ModifiedLabelForeColor;
                }
                return foreColor;
            }
        }

        public XmlElement ControlElement {
            get {
                return this.controlElement;
            }
            protected set {
                this.controlElement = value;
            }
        }

        public XmlElement ValueElement {
            get {
                return this.valueElement;
            }
            protected set {
                this.valueElement = value;
            }
        }

        public XmlDocument ValuesDocument {
            get {
                return this.valueElement.OwnerDocument;
            }
        }

        public string GetAttribute(string name) {
            return this.ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// Handles "visible" and "enabled" itself: each value must parse as a boolean, is mirrored
        /// into the value element's attribute and clears the error. "visible" sets the outer
        /// control's Visible, while "enabled" goes through SetEnabled. Any other name is delegated
        /// to the evaluator; on success the control properties are reapplied and the status reset
        /// to Changed so the next validation runs again.
        /// </summary>
        public virtual ValidateResult SetAttribute(string name, string value) {
            var result = new ValidateResult();

            switch (name) {
                case "visible":
                    bool visible;
                    if (!Boolean.TryParse(value, out visible)) {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }

                    this.OuterControl.Visible = visible;
                    this.ClearErrorMessage();
                    this.ValueElement.SetAttribute(name, value);
                    return result;

                case "enabled":
                    bool enabled;
                    if (!Boolean.TryParse(value, out enabled)) {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }

                    this.ClearErrorMessage();
                    this.ValueElement.SetAttribute(name, value);
                    this.SetEnabled(enabled);

                    return result;
            }

            result = this.Evaluator.SetAttribute(name, value);
            if (!result.IsError) {
                this.ClearErrorMessage();

                this.ApplyEditingControlProperties();
                this.Evaluator.Status = ControlStatus.Changed;
            }

            return result;
        }

        public ControlType ControlClass {
            get {
                if (!this.Evaluator.IsKeyControl) {
                    return ControlType.NonKeyControl;
                }
                return ControlType.KeyControl;
            }
        }

        /// <summary>
        /// Also requires the value element's "visible" attribute to parse as true; bool.Parse
        /// throws if that attribute is missing or is not a boolean. The loop then tests Visible on
        /// each ancestor from the outer control's grandparent up to the topmost container.
        /// </summary>
        public bool IsVisibleToAncestorContainer {
            get {
                if (!OuterControl.Visible) {
                    return false;
                }

                if (!bool.Parse(this.GetAttribute("visible"))) {
                    return false;
                }

                for (Control parent = OuterControl.Parent; parent != null; parent = parent.Parent) {
                    if (parent.Parent == null) {
                        break;
                    }

                    if (!parent.Parent.Visible) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Records the logical state and repaints; subclasses override it to also enable or disable
        /// their WinForms control.
        /// </summary>
        public virtual void SetEnabled(bool value) {
            this.isEnabled = value;
            this.SetStyle();
        }

        public bool IsFocused {
            get {
                return this.isFocused;
            }
        }

        public void ShowEditingControlOnly() {
            IsShowEditingControlOnly = true;
            ShowEditingControlOnlyCore();
        }

        protected virtual void ShowEditingControlOnlyCore() {
        }

        /// <summary>
        /// Adds one line: the nest prefix and the label, a tab, then the evaluator's log text, e.g.
        /// "  Speed\t10".
        /// </summary>
        public virtual void AppendOpLogText(ref List<string> opLogList, string nestString) {
            if (!IsShowEditingControlOnly) {
                opLogList.Add(string.Format("{0}{1}\t{2}", nestString, this.LabelText, this.Evaluator.GetOpLogText()));
            }
        }

        /// <summary>
        /// Applies the control properties first, then sets the default value if one is configured.
        /// A failure throws ControlException carrying the default attribute and the error message.
        /// The on-change path runs in every non-throwing case, so that processing which depends on
        /// the value sees the initial state.
        /// </summary>
        public virtual void Initialize() {
            this.ApplyEditingControlProperties();

            if (this.Evaluator.HasDefaultValue) {
                ValidateResult result = this.SetValue(this.Evaluator.DefaultValue);
                if (result.IsError) {
                    throw new ControlException(this.controlElement, string.Format(Properties.Resources.FaildInInitProcess, this.valueElement.GetAttribute("default"), result.Message));
                }
            }

            this.DoOnChangeProcess();
        }

        /// <summary>
        /// The valueElement argument is not used; focus always goes to this control's outer
        /// control.
        /// </summary>
        public void FocusControlObject(XmlElement valueElement) {
            CommandForm.FocusControlObject(this.OuterControl);
        }

        /// <summary>
        /// Unlike SetErrorMessage(string), this overload does not repaint; it resets the status to
        /// Changed so the next validation runs in full.
        /// </summary>
        public void SetErrorMessage(XmlElement valueElement, string message) {
            this.Evaluator.ErrorMessage = message;
            Evaluator.Status = ControlStatus.Changed;
        }
    }
}
