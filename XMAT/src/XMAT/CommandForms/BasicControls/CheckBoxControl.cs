/*
 * Check box control that maps the checked state to the evaluator's on and off raw values.
 * Initialize sets the default value, or the off value when there is none, so the value element is
 * populated. It runs the on-change path, and only afterwards subscribes the check box events, so
 * this setup triggers no handlers. The on-change override copies the check box state into the
 * value element before the shared on-change path runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal class CheckBoxControl : BasicControl {
        private CheckBox checkBox;

        private readonly CheckBoxEvaluator checkBoxEvaluator;

        private string labelText;
        public CheckBoxControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            checkBoxEvaluator = new CheckBoxEvaluator(controlElement, valueElement, dynamicLimitationElement);
            this.Evaluator = checkBoxEvaluator;

            // AutoSize with no anchoring lets the check box keep its natural size and stay
            // centered in its layout cell.
            checkBox = new CheckBox();
            checkBox.AutoSize = true;
            checkBox.Anchor = AnchorStyles.None;
            checkBox.Font = CommandForm.GetControlFont(checkBox, FontStyle.Bold);
        }

        public override void Initialize() {
            if (checkBoxEvaluator.HasDefaultValue) {
                base.Initialize();
            } else {
                // set the 'off' value forcedly to hand required value
                base.SetValue(checkBoxEvaluator.ValueConverter.OffRawValue.ToString());
                // Called directly because SetValue suppresses the on-change path that the base
                // Initialize would otherwise run.
                base.DoOnChangeProcess();
            }

            checkBox.CheckedChanged += new EventHandler(this.EditingControl_ValueChanged);
            checkBox.Validating += new CancelEventHandler(this.EditingControl_Validating);
            checkBox.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
            checkBox.KeyDown += new KeyEventHandler(this.EditingControl_KeyDown);
            checkBox.GotFocus += new EventHandler(EditingControl_GotFocus);
            checkBox.Leave += new EventHandler(EditingControl_Leave);
        }

        public override void Clear() {
            Clear(checkBoxEvaluator.ValueConverter.OffRawValue.ToString());
        }

        /// <summary>
        /// The copy happens before the base checks its suppression flags, so the value element
        /// follows the check box even during SetValue and Clear.
        /// </summary>
        public override ProcessResult DoOnChangeProcess() {
            this.UpdateValueFromEditingControl();

            return base.DoOnChangeProcess();
        }

        public override Control OuterControl {
            get {
                return this.checkBox;
            }
        }

        /// <summary>
        /// Returns the configured on or off raw value as a string, not "True" or "False".
        /// </summary>
        protected override string GetCurrentControlValue() {
            if (!this.checkBox.Checked) {
                return checkBoxEvaluator.ValueConverter.OffRawValue.ToString();
            }
            return checkBoxEvaluator.ValueConverter.OnRawValue.ToString();
        }

        /// <summary>
        /// Checks the box when the evaluator's converter treats the value as on; any other value
        /// leaves it unchecked.
        /// </summary>
        protected override void SetEditingControlValue(string value) {
            this.checkBox.Checked = checkBoxEvaluator.ValueConverter.IsOn(value);
        }

        /// <summary>
        /// The getter strips the access-key marker unless the label is hidden. The setter always
        /// stores the text but shows an empty caption when only the editing control is displayed.
        /// </summary>
        public override string LabelText {
            get {
                if (!IsShowEditingControlOnly) {
                    return CommandProcessor.GetAccessKeyRemovedString(this.labelText);
                }
                return labelText;
            }

            set {
                this.labelText = value;
                this.checkBox.Text = IsShowEditingControlOnly ? string.Empty : value;
            }
        }

        /// <summary>
        /// Enables or disables the WinForms check box as well as the logical state the base keeps.
        /// </summary>
        public override void SetEnabled(bool value) {
            this.checkBox.Enabled = value;
            base.SetEnabled(value);
        }

        /// <summary>
        /// The label is the check box's own text, so the label color is applied as its ForeColor.
        /// </summary>
        public override void SetStyle() {
            this.checkBox.BackColor = this.EditingControlBackColor;
            this.checkBox.ForeColor = this.LabelForeColor;
        }

        protected override Color EditingControlDefaultBackColor {
            get {
                return CheckBox.DefaultBackColor;
            }
        }
    }
}
