/*
 * Shows a value as a bordered, read-only label beside a caption in a LabeledPanel. Its
 * ReadonlyTextEvaluator becomes the control's evaluator. The base class moves values in and out
 * through GetCurrentControlValue and SetEditingControlValue, which only read and write the label
 * text. The label's focus events keep the inherited isFocused flag current. Clear empties the
 * value instead of restoring earlier text.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class ReadOnlyTextControl : BasicControl
    {
        private readonly ReadonlyTextEvaluator readonlyTextEvaluator;

        // Panel variables.
        private LabeledPanel panel;

        // EditingControl variables.
        System.Windows.Forms.Label valueLabel;

        public ReadOnlyTextControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.readonlyTextEvaluator = new ReadonlyTextEvaluator(controlElement, valueElement, dynamicLimitationElement);
            this.Evaluator = this.readonlyTextEvaluator;

            this.valueLabel = new Label();
            this.valueLabel.BorderStyle = BorderStyle.FixedSingle;
            this.valueLabel.AutoSize = true;
            // A minimum width of 30 pixels keeps the bordered box visible even when the value is
            // empty.
            this.valueLabel.MinimumSize = new Size(30, 0);
            this.valueLabel.Padding = new Padding(2, 2, 2, 3);
            this.valueLabel.Margin = new Padding(3);
            // Mnemonic handling is off, so ampersands in a value are drawn literally.
            this.valueLabel.UseMnemonic = false;
            // Mono draws no text in an auto-sizing bordered label without it.
            this.valueLabel.UseCompatibleTextRendering = true;

            this.panel = new LabeledPanel();
            this.panel.Controls.Add(this.valueLabel);

            // track the focus state of the label
            this.valueLabel.GotFocus += new EventHandler(label_GotFocus);
            this.valueLabel.LostFocus += new EventHandler(label_LostFocus);
        }

        void label_GotFocus(object sender, EventArgs e)
        {
            // isFocused is inherited from the base; the label is the editing control here, so its
            // focus events drive the flag.
            this.isFocused = true;
        }
        void label_LostFocus(object sender, EventArgs e)
        {
            this.isFocused = false;
        }

        public override void Clear()
        {
            this.Clear(string.Empty);
        }

        #region Controls implementation required

        protected override string GetCurrentControlValue()
        {
            return this.valueLabel.Text;
        }
        
        protected override void SetEditingControlValue(string value)
        {
            this.valueLabel.Text = value;
        }

        public override string LabelText
        {
            get { return this.panel.GetLabelText(); }
            set { this.panel.SetLabelText(value); }
        }

        public override Control OuterControl
        {
            get { return this.panel; }
        }

        #endregion

        protected override Color EditingControlDefaultBackColor
        {
            get { return Control.DefaultBackColor; }
        }

        #region Responding for requested messages

        protected override void ShowEditingControlOnlyCore()
        {
            // When only the editing control is wanted, hiding the caption leaves just the value
            // box.
            this.panel.HideLabel();
        }

        #endregion
    }
}
