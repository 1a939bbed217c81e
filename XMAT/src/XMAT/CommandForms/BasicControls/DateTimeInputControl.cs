/*
 * Abstract base for date and time inputs that hosts an XDateTimePicker inside a labeled panel.
 * Initialize runs the base initialization before subscribing the picker events, so the default
 * value and the first on-change pass happen without handlers attached. On Tab and Enter it first
 * sends Right then Left keystrokes to the picker, then continues into the shared key handling.
 * SetValue turns range and format exceptions into validation results.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal abstract class DateTimeInputControl : BasicControl {
        private readonly LabeledPanel panel;
        protected readonly XDateTimePicker dateTimePicker;

        public DateTimeInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            dateTimePicker = new XDateTimePicker();
            panel = new LabeledPanel();
            panel.Controls.Add(dateTimePicker);
        }

        public override void Initialize() {
            // Must run before the subscriptions below so that setting the default value does not
            // reach the change handlers.
            base.Initialize();

            dateTimePicker.GotFocus += new EventHandler(this.EditingControl_GotFocus);
            dateTimePicker.Leave += new EventHandler(this.EditingControl_Leave);
            dateTimePicker.ValueChanged += new EventHandler(this.EditingControl_ValueChanged);
            dateTimePicker.Validating += new CancelEventHandler(this.EditingControl_Validating);
            dateTimePicker.PreviewKeyDown += new PreviewKeyDownEventHandler(this.EditingControl_PreviewKeyDown);
            dateTimePicker.KeyPress += new KeyPressEventHandler(this.dateTimePicker_KeyPress);
            dateTimePicker.KeyDown += new KeyEventHandler(this.EditingControl_KeyDown);
            // Added after the shared PreviewKeyDown handler, so Tab is first marked as an input
            // key and then the picker input is committed.
            dateTimePicker.PreviewKeyDown += new PreviewKeyDownEventHandler(this.dateTimePicker_PreviewKeyDown);
        }

        /// <summary>
        /// Swallows the Enter character only when the value is not in error.
        /// </summary>
        private void dateTimePicker_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == '\r') {
                // To suppress next keyup event on both WindowsForms.Control.SendKeys and DateTimePicker
                // On dateTimePicker, it is necessary to prohibit a subsequent KeyUp or KeyDown event when validation causes a move
                // to another control and we allow the user to see the message to correct it and try again as part
                // of the validation handler code when they are on this control.

                // see http://support.microsoft.com/kb/831326
                // and see also EditingControl_KeyDown
                if (!Evaluator.IsError) {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Runs on every Tab, whether or not the control is enabled.
        /// </summary>
        private void dateTimePicker_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if (e.KeyCode == Keys.Tab) {
                ForcedFixInput();
            }
        }

        /// <summary>
        /// Sending Right then Left moves the picker's field selection away and back; it runs on Tab
        /// and Enter before validation reads the picker text.
        /// </summary>
        private static void ForcedFixInput() {
            // Control.SendKeys doesn't work for enter key, then use System.Windows.Forms.SendKeys instead.
            // see http://support.microsoft.com/kb/831326
            System.Windows.Forms.SendKeys.SendWait("{RIGHT}{LEFT}");
        }

        /// <summary>
        /// Assigns the display value as the picker's text, so the picker parses it; unparsable or
        /// out-of-range text throws, and SetValue below catches that.
        /// </summary>
        protected override void SetEditingControlValue(string value) {
            dateTimePicker.Text = value;
        }

        /// <summary>
        /// Catches exceptions from the evaluator or from writing the picker text: out-of-range maps
        /// to the OutOfRange message and unparsable text to InvalidCharacterOrFormat.
        /// </summary>
        protected override ValidateResult SetValue(string value) {
            try {
                return base.SetValue(value);
            } catch (ArgumentOutOfRangeException) {
                return new ValidateResult(Properties.Resources.OutOfRange);
            } catch (FormatException) {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
        }

        public override string LabelText {
            get {
                return this.panel.GetLabelText();
            }

            set {
                this.panel.SetLabelText(value);
            }
        }

        public override Control OuterControl {
            get {
                return this.panel;
            }
        }

        public override void SetStyle() {
            this.dateTimePicker.BackColor = this.EditingControlBackColor;

            this.panel.SetLabelColor(this.LabelForeColor);
        }

        protected override Color EditingControlDefaultBackColor {
            get {
                return SystemColors.Window;
            }
        }

        /// <summary>
        /// Runs the keystroke commit before the shared Enter handling validates the picker text.
        /// </summary>
        protected override void EditingControl_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                ForcedFixInput();
            }
            base.EditingControl_KeyDown(sender, e);
        }

        /// <summary>
        /// Hides the panel label, leaving only the picker.
        /// </summary>
        protected override void ShowEditingControlOnlyCore() {
            this.panel.HideLabel();
        }
    }
}
