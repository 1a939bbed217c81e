/*
 * Read-only color swatch with an optional description, shown as a sized label and a text label in
 * a flow panel inside a labeled panel. Its look comes from the evaluator: SetEditingControlValue
 * ignores the value passed and copies the evaluator's back color, fore color and description text.
 * The control reports an empty current value. Clear first restores the evaluator's color attribute
 * from the control element, then clears with an empty value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal class ColorBoxControl : BasicControl {
        private readonly LabeledPanel labeledPanel;

        private readonly FlowLayoutPanel innerPanel;

        private readonly Label colorBoxLabel;
        private readonly Label descriptionLabel;

        private readonly ColorBoxEvaluator colorBoxEvaluator;

        public ColorBoxControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            colorBoxEvaluator = new ColorBoxEvaluator(controlElement, valueElement, dynamicLimitationElement);
            this.Evaluator = colorBoxEvaluator;

            colorBoxLabel = new Label();
            colorBoxLabel.Anchor = AnchorStyles.Left;
            // The box size scales the new label's default height by the evaluator's factors, e.g.
            // a height of 20 with factors 2 and 1 gives a 40 by 20 box.
            int height = colorBoxLabel.Height;
            colorBoxLabel.Size = new Size((int)(height * colorBoxEvaluator.BoxWidthFactor), (int)(height * colorBoxEvaluator.BoxHeightFactor));
            colorBoxLabel.BorderStyle = BorderStyle.Fixed3D;
            // UseMnemonic off keeps an ampersand in the text from being treated as an access-key
            // marker.
            colorBoxLabel.UseMnemonic = false;

            descriptionLabel = new Label();
            descriptionLabel.Anchor = AnchorStyles.Left;
            descriptionLabel.AutoSize = true;
            descriptionLabel.UseMnemonic = false;

            // Measures every description text with the control font and uses the widest, floored
            // to whole pixels, as the label's minimum width, so the label does not shrink below
            // the widest description when the text changes.
            int minDescriptionWidth = 0;
            if (colorBoxEvaluator.ShowOptionDescription) {
                Font font = CommandForm.GetControlFont(descriptionLabel);
                using (Graphics graphics = descriptionLabel.CreateGraphics()) {
                    foreach (string text in colorBoxEvaluator.GetDescriptionTextArray()) {
                        minDescriptionWidth = Math.Max(minDescriptionWidth, (int)Math.Floor(graphics.MeasureString(text, font).Width));
                    }
                }
                descriptionLabel.MinimumSize = new Size(minDescriptionWidth, 0);
            } else {
                // Without option descriptions only the swatch is shown.
                descriptionLabel.Visible = false;
            }

            // No wrapping keeps the swatch and the description on one line, and GrowAndShrink fits
            // the panel to them.
            this.innerPanel = new FlowLayoutPanel();
            this.innerPanel.WrapContents = false;
            this.innerPanel.AutoSize = true;
            this.innerPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.innerPanel.Controls.Add(colorBoxLabel);
            this.innerPanel.Controls.Add(descriptionLabel);

            this.labeledPanel = new LabeledPanel();
            this.labeledPanel.Controls.Add(innerPanel);
        }
        /// <summary>
        /// The color attribute is reset and the properties reapplied before Clear, so the swatch is
        /// repainted from the control element's original color.
        /// </summary>
        public override void Clear() {
            colorBoxEvaluator.SetAttribute("color", ControlElement.GetAttribute("color"));
            this.ApplyEditingControlProperties();
            Clear(string.Empty);
        }

        /// <summary>
        /// Always empty, so validation hands an empty string to the evaluator.
        /// </summary>
        protected override string GetCurrentControlValue() {
            return string.Empty;
        }

        protected override void SetEditingControlValue(string value) {
            colorBoxLabel.BackColor = colorBoxEvaluator.BackColor;
            descriptionLabel.ForeColor = colorBoxEvaluator.ForeColor;
            descriptionLabel.Text = colorBoxEvaluator.DescriptionText;
        }

        public override string LabelText {
            get {
                return labeledPanel.GetLabelText();
            }

            set {
                labeledPanel.SetLabelText(value);
            }
        }

        public override Control OuterControl {
            get {
                return this.labeledPanel;
            }
        }

        protected override Color EditingControlDefaultBackColor {
            get {
                return Control.DefaultBackColor;
            }
        }

        /// <summary>
        /// Hides the panel label, leaving the swatch and the description.
        /// </summary>
        protected override void ShowEditingControlOnlyCore() {
            labeledPanel.HideLabel();
        }
    }
}
