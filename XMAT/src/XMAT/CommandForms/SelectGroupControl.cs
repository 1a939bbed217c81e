/*
 * Shows a header label and a drop-down whose selection decides which child panels of the group are
 * shown. A SelectGroupEvaluator holds the option list and converts between the shown label, the
 * numeric option value and the value element. Each case element of the control element lists
 * option values, and the case at position i controls the i-th child of the body panel. Choosing an
 * item runs PerformOnChangeProcess, which updates child visibility and then runs any
 * onChangeProcess steps through the owning CommandForm. SetOptionVisible hides or shows options
 * while keeping the current value where it can.
 */
using XMAT.CommandForms.BasicControls;
using XMAT.CommandProcessors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace XMAT.CommandForms
{
    class SelectGroupControl : XGroupPanel, IControl
    {
        private readonly XmlElement controlElement;

        private readonly XmlElement valueElement;

        private readonly ComboBoxForGroup comboBox;

        private readonly XHeaderLabel headerLabel;

        public readonly SelectGroupEvaluator Evaluator;

        public readonly XmlNode onChangeProcessNode;

        private readonly ControlType controlClass;

        public XContainerPanel ControlsPanel
        {
            get
            {
                return BodyPanel;
            }
        }
        
        private CommandForm commandForm
        {
            get { return this.FindForm() as CommandForm; }
        }
        
        protected bool isFocused;

        /// <summary>
        /// Builds the header from a label and the combo box inside a ComboBoxBorderPanel, and fills
        /// the list before any selection handler is attached, so filling it starts no change
        /// processing.
        /// </summary>
        public SelectGroupControl(XmlNode controlNode, XmlNode valueNode, string label) : base(((XmlElement)controlNode).GetAttribute("wrap") == "always")
        {
            this.controlElement = (XmlElement)controlNode;
            this.valueElement = (XmlElement)valueNode;

            this.controlClass = CommandProcessor.IsKeyControl(this.controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.Evaluator = new SelectGroupEvaluator(this.controlElement, this.valueElement, this.valueElement);

            this.headerLabel = new XHeaderLabel();
            this.headerLabel.Anchor = AnchorStyles.Left;
            this.HeaderPanel.Controls.Add(this.headerLabel);
            this.comboBox = new ComboBoxForGroup();
            this.HeaderPanel.Controls.Add(new ComboBoxBorderPanel(this.comboBox));

            this.comboBox.GotFocus += (s, e) => { this.isFocused = true; };
            this.comboBox.LostFocus += (s, e) => { this.isFocused = false; };

            this.refreshComboBoxItems();

            this.onChangeProcessNode = this.controlElement.SelectSingleNode("onChangeProcess");
        }

        /// <summary>
        /// Rebuilds the list from the evaluator's visible labels and resizes the box to fit.
        /// Clearing drops the selection, so callers must restore it.
        /// </summary>
        private void refreshComboBoxItems()
        {
            this.comboBox.Items.Clear();
            foreach (string label in this.Evaluator.GetVisibleOptionLabelList())
            {
                this.comboBox.Items.Add(label);
            }
            this.comboBox.AdjustWidth();
        }

        /// <summary>
        /// Attaches the handler first and then applies the stored value, so a selection change made
        /// by that call runs the change processing and sets the first child visibility.
        /// </summary>
        public void Initialize()
        {
            this.comboBox.SelectedIndexChanged += this.comboBox_SelectedIndexChanged;
            this.SetAttribute("value", this.valueElement.GetAttribute("value"));
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.PerformOnChangeProcess();
        }

        /// <summary>
        /// Visibility is updated before the onChangeProcess steps run, so those steps see the new
        /// value. Without an onChangeProcess element an empty ProcessResult is returned.
        /// </summary>
        public ProcessResult PerformOnChangeProcess()
        {

            this.UpdateChildPanelVisible();

            if (this.onChangeProcessNode == null)
            {
                return new ProcessResult();
            }
            return this.commandForm.DoProcess(this.onChangeProcessNode.ChildNodes, this.valueElement);
        }

        ///<summary>子要素の表示と不可視の切り替え</summary>
        public void UpdateChildPanelVisible()
        {
            this.commandForm.ReflectControlValueChanged(this);
            this.Parent.SuspendLayout(); //ちらつき防止

            string displayValue;
            bool getVisible;

            // The value comes from the shown text: the evaluator maps the label to its option
            // number, and that number as a string is stored back and compared with the case lists.
            int optionValue = this.Evaluator.GetOptionValue(this.comboBox.Text);
            displayValue = optionValue.ToString();
            this.Evaluator.SetValue(displayValue);

            getVisible = false;
            var caseNodeList = this.controlElement.SelectNodes("case");
            for (int i = 0; i < caseNodeList.Count; i++)
            {
                bool visible = false;
                // A case's value attribute is a space-separated list; for example, value="1 3"
                // shows its child when option 1 or 3 is selected. Empty entries from repeated
                // spaces are dropped.
                foreach (var targetValue in ((XmlElement)caseNodeList[i]).GetAttribute("value").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (displayValue == targetValue)
                    {
                        visible = getVisible = true;
                        break;
                    }
                }

                // Cases and children are paired by position, so the body panel's children must be
                // in the same order as the case elements.
                var control = this.ControlsPanel.ChildControlList[i] as IControl;
                // A matched IControl child reapplies its own stored visible attribute, so a child
                // hidden by its own setting stays hidden. Unmatched children are hidden directly,
                // and a matched child that is not an IControl is shown.
                if (control != null & visible)
                {
                    control.SetAttribute("visible", control.GetAttribute("visible"));
                }
                else
                {
                    this.ControlsPanel.ChildControlList[i].Visible = visible;
                }
            }
            // The whole body is hidden when no case matches the current value.
            this.BodyPanel.Visible = getVisible;

            this.Parent.ResumeLayout();
        }

        /// <summary>
        /// Keeps the current option across the rebuild: its number is read before the change and
        /// set again afterwards. If that option is no longer listed and the list is not empty, the
        /// first item is selected, and child visibility is then refreshed.
        /// </summary>
        public void SetOptionVisible(int value, bool visible)
        {
            var currentValue = this.Evaluator.GetOptionValue(this.Evaluator.GetDisplayValue());
            this.Evaluator.SetOptionVisible(value, visible);

            this.refreshComboBoxItems();
            this.Evaluator.SetValue(currentValue.ToString());
            this.comboBox.Text = this.Evaluator.GetDisplayValue();

            if (this.comboBox.SelectedIndex < 0 && this.comboBox.Items.Count > 0)
            {
                this.comboBox.SelectedIndex = 0;
            }
            this.UpdateChildPanelVisible();
        }

        public XmlElement ControlElement { get { return this.controlElement; } }

        public XmlElement ValueElement { get { return this.valueElement; } }

        public ControlType ControlClass { get { return this.controlClass; } }

        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!this.Visible)
                {
                    return false;
                }

                for (Control control = this.Parent; control != null; control = control.Parent)
                {
                    if (control.Parent == null)
                    {
                        break;
                    }

                    if (!control.Parent.Visible)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public string GetAttribute(string name)
        {
            return this.ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// visible and enabled are stored before they are applied. value goes only to
        /// Evaluator.SetValue, whose own ValidateResult is returned on error; the box then shows
        /// the evaluator's display text.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            bool b;

            switch (name)
            {
                case "visible":
                    if (!Boolean.TryParse(value, out b))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.ValueElement.SetAttribute(name, value);
                    this.Visible = b;
                    break;
                case "enabled":
                    if (!Boolean.TryParse(value, out b))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.ValueElement.SetAttribute(name, value);
                    this.SetEnabled(b);
                    break;
                case "value":
                    var result = this.Evaluator.SetValue(value);
                    if (result.IsError)
                    {
                        return result;
                    }
                    this.comboBox.Text = this.Evaluator.GetDisplayValue();
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            return new ValidateResult();
        }

        /// <summary>
        /// Disables the combo box and passes the state to children registered under this value
        /// element's path. A child marked enabled="false" stays disabled, and BasicControl errors
        /// are cleared when disabling.
        /// </summary>
        public void SetEnabled(bool value)
        {
            this.comboBox.Enabled = value;

            string prefix = XmlUtil.GetNodeFullPath(this.valueElement) + "/";
            foreach (XmlNode childValueNode in this.valueElement.ChildNodes)
            {
                if (this.commandForm.ControlDictionary.TryGetValue(prefix + childValueNode.Name, out var control))
                {
                    var childEnabled = control.ValueElement.GetAttribute("enabled") != "false";
                    control.SetEnabled(childEnabled && value);
                    if (!value && control is BasicControl basicControl)
                    {
                        basicControl.ClearErrorMessage();
                    }
                }
            }
        }

        public string LabelText
        {
            get { return this.headerLabel.Text; }
            set { this.headerLabel.Text = value; }
        }

        public bool IsFocused { get { return this.isFocused; } }

        /// <summary>
        /// Logs the bracketed label and the shown option text, separated by a tab.
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            opLogList.Add($"{nestString}[{this.LabelText}]\t{this.comboBox.Text}");
        }

        public void FocusControlObject(XmlElement valueElement)
        {
            this.commandForm.FocusControlObject(this.comboBox);
        }

        /// <summary>
        /// The message is kept on the evaluator with status Changed rather than shown by this
        /// control.
        /// </summary>
        public void SetErrorMessage(XmlElement valueElement, string message)
        {
            this.Evaluator.ErrorMessage = message;
            this.Evaluator.Status = ControlStatus.Changed;
        }
    }

    /// <summary>
    /// Header drop-down: fills its cell, is highlighted while focused, and uses the control color
    /// when disabled.
    /// </summary>
    class ComboBoxForGroup : XDropDownComboBox
    {
        public ComboBoxForGroup()
        {
            this.Dock = DockStyle.Fill;

            this.GotFocus += (sender, e) => { this.BackColor = this.Enabled ? XColors.ActiveControlBackColor : SystemColors.Control; };
            this.LostFocus += (sender, e) => { this.BackColor = this.Enabled ? SystemColors.Window : SystemColors.Control; };
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter and Shift+Enter are turned into a Tab key press, so focus moves on; returning
            // true marks the key as handled.
            if (keyData == Keys.Return || keyData == (Keys.Enter | Keys.Shift))
            {
                SendKeys.SendWait("{TAB}");
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
