/*
 * Groups a start control and an end control into one range input, built from the single child of
 * the control element and from the "start" and "end" children of the value element. The
 * constructor creates both parts, adds them under a header label and marks the value element as a
 * range. Initialize must run afterwards: it links the parts so a change to the start marks the end
 * changed, and it makes the end validate through ValidateMagnitudeCorrelation, which requires both
 * values or neither and start not above end. Validation, value setting, attributes, enabling and
 * error display are forwarded to both parts, start first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Util;
using XMAT.CommandProcessors;
using XMAT.CommandForms.BasicControls;
using XMAT.Properties;

namespace XMAT.CommandForms.RangeControls
{
    class RangeControl : XContainerPanel, IControl
    {
        protected XmlElement controlElement;
        protected XmlElement valueElement;

        /// <summary>
        /// Created from the same control definition, differing only in their value element ("start"
        /// or "end"). Both receive the range's own value element as their dynamic-limitation
        /// element.
        /// </summary>
        public readonly BasicControl StartPartControl;
        public readonly BasicControl EndPartControl;
        readonly XHeaderLabel label;
        readonly ControlType controlClass;
        string labelText;
        bool isEnabled = true;

        public RangeControl(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            // Key controls are classed as KeyControl and all others as NonKeyControl. The class is
            // fixed here and never changes afterwards.
            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Wrap = false;

            label = new XHeaderLabel();
            Controls.Add(label);

            StartPartControl = CreatePartControl((XmlElement)controlElement.SelectSingleNode("*"), (XmlElement)valueElement.SelectSingleNode("start"), valueElement);
            EndPartControl = CreatePartControl((XmlElement)controlElement.SelectSingleNode("*"), (XmlElement)valueElement.SelectSingleNode("end"), valueElement);
            AppendBothPartControls();
        }

        /// <summary>
        /// Picks the input class by the definition element's name. "dec" also needs a style of
        /// "textBox" or "dropDown", and "select" only accepts "dropDown", with the style read from
        /// the part's own value element. Any other name or style leaves control null and throws
        /// ControlException against the definition's parent element.
        /// </summary>
        private BasicControl CreatePartControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
        {
            BasicControl control = null;
            switch (controlElement.Name)
            {
                case "tn": control = new TnInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "stn": control = new StnInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "ugn": control = new UgnInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "teln": control = new TelnInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "dc": control = new DcInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "fpc": control = new FpcInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "rt": control = new RtInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "internalRt": control = new InternalRtInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "lgrt": control = new LgrtInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "mixedRt": control = new MixedRtInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "connectionRt": control = new ConnectionRtInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "pc": control = new PcInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "maid": control = new MaidInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "lens": control = new LensInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "date": control = new DateInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "time": control = new TimeInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "ipAddress": control = new IpAddressInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "ipV6Address": control = new IpV6AddressInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "subnetMask": control = new SubnetMaskSelectControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "ipV6SubnetMask": control = new IpV6SubnetMaskSelectControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "macAddress": control = new MacAddressInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "attn": control = new AttnInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "lp": control = new LpInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "tk": control = new TkInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "dec":
                    switch (valueElement.GetAttribute("style"))
                    {
                        case "textBox": control = new DecInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                        case "dropDown": control = new DecDropDownSelectControl(controlElement, valueElement, dynamicLimitationElement); break;
                    }
                    break;
                case "hex": control = new HexInputControl(controlElement, valueElement, dynamicLimitationElement); break;
                case "select":
                    if (valueElement.GetAttribute("style") == "dropDown")
                    {
                        control = new SelectDropDownControl(controlElement, valueElement, dynamicLimitationElement);
                    }
                    break;
            }

            if (control == null)
            {
                throw new ControlException((XmlElement)controlElement.ParentNode, Resources.UnsupportedControlElement);
            }

            return control;
        }

        /// <summary>
        /// Labels the two parts, requests wrapping on the start part, copies control attributes
        /// from the start part's dynamic-limitation element into the range's value element, and
        /// tags the value element with controlType "range".
        /// </summary>
        protected void AppendBothPartControls()
        {
            StartPartControl.LabelText = Resources.Range_Start;
            Controls.Add(StartPartControl.OuterControl);
            SetChildControlWrap(StartPartControl.OuterControl, true);

            EndPartControl.LabelText = Resources.Range_End;
            Controls.Add(EndPartControl.OuterControl);

            CommandProcessor.CopyControlAttributesToValueAttributes(StartPartControl.Evaluator.DynamicLimitationElement, valueElement);
            valueElement.SetAttribute("controlType", "range");
        }

        private void applyEditingControlProperties()
        {
            StartPartControl.ApplyEditingControlProperties();
            EndPartControl.ApplyEditingControlProperties();
        }

        private void setStyle()
        {
            StartPartControl.SetStyle();
            EndPartControl.SetStyle();
        }

        /// <summary>
        /// Both parts get the same message and their styles are reapplied. An empty string clears
        /// the display.
        /// </summary>
        private void setErrorMessage(string message)
        {
            StartPartControl.SetErrorMessage(message);
            EndPartControl.SetErrorMessage(message);
            setStyle();
        }

        public void ClearErrorMessage()
        {
            setErrorMessage(string.Empty);
        }

        #region IControl member

        public Control OuterControl
        {
            get { return this; }
        }

        /// <summary>
        /// Check order: exactly one part filled gives Range_EitherAlone; both empty passes. The
        /// comparisons run only when the start value itself validates normally. A digit evaluator
        /// with a mismatched digit count gives Range_DigtNumberUnmatched; otherwise a start that
        /// compares greater than the end, such as start 20 and end 10, gives
        /// Range_ReverseCorrelation. A start that fails its own validation yields an empty result
        /// here.
        /// </summary>
        public ValidateResult ValidateMagnitudeCorrelation()
        {
            bool startEmpty = string.IsNullOrEmpty(StartPartControl.Evaluator.Value);
            bool endEmpty = string.IsNullOrEmpty(EndPartControl.Evaluator.Value);
            if (startEmpty != endEmpty)
            {
                return new ValidateResult(Resources.Range_EitherAlone);
            }
            else if (!startEmpty && StartPartControl.DoValidateProcess().IsNormalEnd)
            {
                DigitEvaluator evaluator;
                if ((evaluator = StartPartControl.Evaluator as DigitEvaluator) != null &&
                    !evaluator.ValidateDigitNumberMatched(EndPartControl.Evaluator))
                {
                    return new ValidateResult(Resources.Range_DigtNumberUnmatched);
                }
                else if (StartPartControl.Evaluator.CompareTo(EndPartControl.Evaluator) > 0)
                {
                    return new ValidateResult(Resources.Range_ReverseCorrelation);
                }
            }

            return new ValidateResult();
        }

        /// <summary>
        /// Validates start then end and stops at the first part that does not end normally,
        /// reporting that part through errorControl. When both pass, errorControl stays null.
        /// </summary>
        public ProcessResult DoValidateProcess(out IControl errorControl)
        {
            errorControl = null;

            ProcessResult result = StartPartControl.DoValidateProcess();
            if (result.IsNotNormalEnd)
            {
                errorControl = StartPartControl;
                return result;
            }

            result = EndPartControl.DoValidateProcess();
            if (result.IsNotNormalEnd)
            {
                errorControl = EndPartControl;
            }

            return result;
        }

        /// <summary>
        /// The same value goes to both parts. A failure on the start part returns before the end
        /// part is touched.
        /// </summary>
        public ProcessResult DoSetNodeValue(XmlNode selectedNode, string value)
        {
            ProcessResult result = StartPartControl.DoSetNodeValue(value);
            if (result.IsNotNormalEnd)
            {
                return result;
            }

            return EndPartControl.DoSetNodeValue(value);
        }

        public XmlElement ControlElement
        {
            get { return controlElement; }
            protected set { controlElement = value; }
        }

        public XmlElement ValueElement
        {
            get { return valueElement; }
            protected set { valueElement = value; }
        }

        public XmlDocument ValuesDocument
        {
            get { return valueElement.OwnerDocument; }
        }

        public string GetAttribute(string name)
        {
            return ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// "visible" and "enabled" must parse as booleans, or an error is returned before anything
        /// changes. Any other name is forwarded to start and then end. If the end part rejects it,
        /// the start part has already applied it and the range's own value element is not updated.
        /// On success, editing properties are reapplied and both parts are marked Changed so they
        /// are evaluated again.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            ValidateResult result = new ValidateResult();
            bool boolValue = false;

            switch (name)
            {
                case "visible":
                    if (!bool.TryParse(value, out boolValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }

                    this.Visible = boolValue;
                    ClearErrorMessage();
                    ValueElement.SetAttribute(name, value);
                    break;

                case "enabled":
                    if (!bool.TryParse(value, out boolValue))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }

                    ClearErrorMessage();
                    ValueElement.SetAttribute(name, value);
                    SetEnabled(boolValue);

                    break;

                default:
                    result = StartPartControl.SetAttribute(name, value);
                    if (result.IsError)
                    {
                        return result;
                    }

                    result = EndPartControl.SetAttribute(name, value);
                    if (result.IsError)
                    {
                        return result;
                    }

                    valueElement.SetAttribute(name, value);
                    ClearErrorMessage();
                    applyEditingControlProperties();

                    StartPartControl.Evaluator.Status = ControlStatus.Changed;
                    EndPartControl.Evaluator.Status = ControlStatus.Changed;

                    break;
            }

            return result;
        }

        public ControlType ControlClass
        {
            get { return this.controlClass; }
        }

        /// <summary>
        /// Requires the "visible" attribute to be "true" or "false", since bool.Parse throws on a
        /// missing or other value. The loop checks the Visible property of each ancestor from the
        /// grandparent up to the top-level control. The immediate parent's own Visible is not read.
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!this.Visible)
                {
                    return false;
                }

                if (!bool.Parse(this.GetAttribute("visible")))
                {
                    return false;
                }

                for (Control parentControl = Parent; parentControl != null; parentControl = parentControl.Parent)
                {
                    if (parentControl.Parent == null)
                    {
                        break;
                    }

                    if (!parentControl.Parent.Visible)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public virtual void SetEnabled(bool value)
        {
            isEnabled = value;
            StartPartControl.SetEnabled(value);
            EndPartControl.SetEnabled(value);
            setStyle();
        }

        public string LabelText
        {
            get { return labelText; }
            set
            {
                labelText = value;
                // The header shows the text in brackets, so "Port" is displayed as "[Port]".
                label.Text = string.Format("[{0}]", value);
            }
        }

        public bool IsFocused
        {
            get { return StartPartControl.IsFocused || EndPartControl.IsFocused; }
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            // Writes one line: nesting prefix, label, a tab, then the start and end log texts
            // joined by " - ".
            opLogList.Add(string.Format("{0}{1}\t{2} - {3}", nestString, LabelText, StartPartControl.Evaluator.GetOpLogText(), EndPartControl.Evaluator.GetOpLogText()));
        }

        #endregion IControl member

        /// <summary>
        /// Must run after construction. Editing properties are applied before the parts initialize.
        /// The links are set before each part's change processing runs, so the end sees the start's
        /// state and the range check.
        /// </summary>
        public void Initialize()
        {
            applyEditingControlProperties();
            StartPartControl.OnChangeDelegate = () => EndPartControl.Evaluator.Status = ControlStatus.Changed;
            EndPartControl.ValidateMagnitudeCorrelation = ValidateMagnitudeCorrelation;
            InitializeBothPartControls();
            StartPartControl.DoOnChangeProcess();
            EndPartControl.DoOnChangeProcess();
        }

        /// <summary>
        /// Expects each part's outer control to be a LabeledPanel whose first child is its Label,
        /// or the casts throw. The labels are laid out side by side with their inputs and given a
        /// common width, the larger preferred width, so 30 and 24 become 30 and 30 and the two
        /// inputs line up.
        /// </summary>
        protected virtual void InitializeBothPartControls()
        {
            StartPartControl.Initialize();
            var startPanel = (LabeledPanel)StartPartControl.OuterControl;
            startPanel.Margin = Padding.Empty;
            var startLabel = (Label)startPanel.Controls[0];
            startLabel.TextAlign = ContentAlignment.MiddleLeft;
            startLabel.Anchor = AnchorStyles.Left;
            startPanel.SetFlowBreak(startLabel, false);
            startPanel.FlowDirection = FlowDirection.LeftToRight;

            EndPartControl.Initialize();
            var endPanel = (LabeledPanel)EndPartControl.OuterControl;
            endPanel.Margin = Padding.Empty;
            var endLabel = (Label)endPanel.Controls[0];
            endLabel.TextAlign = ContentAlignment.MiddleLeft;
            endLabel.Anchor = AnchorStyles.Left;
            endPanel.SetFlowBreak(endLabel, false);
            endPanel.FlowDirection = FlowDirection.LeftToRight;

            int width = Math.Max(startLabel.PreferredWidth, endLabel.PreferredWidth);
            startLabel.Width = width;
            endLabel.Width = width;

        }

        public void FocusControlObject(XmlElement valueElement)
        {
            IControl control;

            // "start" and "end" select their part. The range's own element name selects the start
            // part, and any other name does nothing.
            switch (valueElement.Name)
            {
                case "start":
                    control = StartPartControl;
                    break;
                case "end":
                    control = EndPartControl;
                    break;
                default:
                    if (this.valueElement.Name == valueElement.Name)
                    {
                        control = StartPartControl;
                        break;
                    }

                    return;
            }

            if (control != null)
            {
                control.FocusControlObject(valueElement);
            }
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
            // Only "start" targets the start part; every other element name, not just "end", goes
            // to the end part, which is then marked Changed.
            BasicControl target = (valueElement.Name == "start") ? StartPartControl : EndPartControl;
            target.SetErrorMessage(valueElement, message);
            target.Evaluator.Status = ControlStatus.Changed;
        }
    }
}
