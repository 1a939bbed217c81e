/*
 * Presents a group of child controls under a header check box, bound to one XML value element
 * whose "value" attribute switches between two configured strings. The constructor reads and
 * checks those strings and the default. Initialize attaches the change handler and brings the
 * check box in line with the stored value. After that, every check change runs
 * PerformOnChangeProcess, which shows or hides the body panel, writes the new value back and runs
 * any onChangeProcess steps through the owning CommandForm. Enabling or disabling is passed on to
 * child controls found in the form's ControlDictionary by XML path.
 */
using XMAT.CommandForms.BasicControls;
using XMAT.CommandProcessors;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace XMAT.CommandForms
{
    class CheckBoxGroupControl : XGroupPanel, IControl
    {
        /// <summary>
        /// Written to the value element while the box is checked. The constructor rejects a
        /// configuration where it equals OffValue, so SetAttribute and Initialize can tell the two
        /// states apart from the stored string.
        /// </summary>
        public readonly string OnValue;

        /// <summary>
        /// Written while unchecked; it is also the starting value when the value element has no
        /// default attribute.
        /// </summary>
        public readonly string OffValue;

        private readonly XmlElement controlElement;

        private readonly XmlElement valueElement;

        private readonly CheckBoxForGroup checkBox;

        private readonly XmlNode onChangeProcessNode;

        private readonly ControlType controlClass;

        public XContainerPanel ControlsPanel { get { return this.BodyPanel; } }

        /// <summary>
        /// Tracks focus of the header check box only, through its GotFocus and LostFocus handlers;
        /// IsFocused reads it.
        /// </summary>
        protected bool isFocused;

        /// <summary>
        /// Looked up from the containing form on every access and null until the control sits on a
        /// CommandForm, so members that use it need the control to be placed first.
        /// </summary>
        private CommandForm commandForm
        {
            get
            {
                return this.FindForm() as CommandForm;
            }
        }

        /// <summary>
        /// The base panel wraps its contents only when the control element's wrap attribute is
        /// exactly "always". The value element is prepared before the check box exists, so the
        /// constructor raises no change events.
        /// </summary>
        public CheckBoxGroupControl(XmlNode controlNode, XmlNode valueNode, string label) : base(((XmlElement)controlNode).GetAttribute("wrap") == "always")
        {
            this.controlElement = (XmlElement)controlNode;
            this.valueElement = (XmlElement)valueNode;

            this.controlClass = CommandProcessor.IsKeyControl(this.controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            this.OnValue = this.valueElement.GetAttribute("onValue");
            this.OffValue = this.valueElement.GetAttribute("offValue");
            // If the two strings were equal, the check state could not be read back from the
            // value, so construction fails with a ControlException.
            if (this.OnValue == this.OffValue)
            {
                throw new ControlException(this.controlElement, Properties.Resources.InvalidValue);
            }

            // Without a default the group starts off. A given default must match one of the two
            // values: with onValue="1" and offValue="0", a default of "2" throws.
            var actualValue = this.OffValue;
            if (this.valueElement.HasAttribute("default"))
            {
                actualValue = this.valueElement.GetAttribute("default");
                if (actualValue != this.OnValue && actualValue != this.OffValue)
                {
                    throw new ControlException(this.controlElement, Properties.Resources.InvalidValue);
                }

            }
            this.valueElement.SetAttribute("value", actualValue);

            // Checked is only a placeholder here; Initialize overwrites it before the change
            // handler is attached.
            this.checkBox = new CheckBoxForGroup() { Checked = true };
            this.HeaderPanel.Controls.Add(this.checkBox);

            this.checkBox.GotFocus += (s, e) => { this.isFocused = true; };
            this.checkBox.LostFocus += (s, e) => { this.isFocused = false; };

            this.onChangeProcessNode = this.controlElement.SelectSingleNode("onChangeProcess");
        }

        public void Initialize()
        {
            // Sets the opposite of the stored state on purpose. The handler is attached next, and
            // the SetAttribute call below flips Checked back, which raises CheckedChanged once and
            // runs PerformOnChangeProcess. For a stored value equal to OnValue, Checked becomes
            // false here and true again in SetAttribute.
            this.checkBox.Checked = this.valueElement.GetAttribute("value") != this.OnValue;
            this.checkBox.CheckedChanged += (sender, e) => this.PerformOnChangeProcess();
            this.SetAttribute("value", this.valueElement.GetAttribute("value"));//onValueの階層や可視・不可視の切り替え
        }

        /// <summary>
        /// Notifies the form first, then updates layout and the stored value, and only then runs
        /// the onChangeProcess steps, so those steps see the new value. Returns an empty
        /// ProcessResult when the control element has no onChangeProcess child.
        /// </summary>
        public ProcessResult PerformOnChangeProcess()
        {
            this.commandForm.ReflectControlValueChanged(this);

            // The body holding the child controls is shown only while checked. The parent layout
            // is redone because the group's height changes with it.
            this.BodyPanel.Visible = this.checkBox.Checked;
            CommandForm.PerformParentLayout(this);

            this.valueElement.SetAttribute("value", this.valueElement.GetAttribute(this.checkBox.Checked ? "onValue" : "offValue"));

            if (this.onChangeProcessNode == null)
            {
                return new ProcessResult();
            }
            return this.commandForm.DoProcess(this.onChangeProcessNode.ChildNodes, this.valueElement);
        }

        public XmlElement ControlElement { get { return this.controlElement; } }

        public XmlElement ValueElement { get { return this.valueElement; } }

        public ControlType ControlClass { get { return this.controlClass; } }

        /// <summary>
        /// Returns false if this control is hidden. It then walks up from the parent, and for each
        /// ancestor that has a parent of its own it checks that parent's Visible flag, so the
        /// checks run from the grandparent up to the root.
        /// </summary>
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
        /// Accepts only visible, enabled and value. A bad string or an unknown name returns an
        /// error ValidateResult before anything is written; on success the raw string is copied
        /// into the value element.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            bool result;

            switch (name)
            {
                case "visible":
                    if (!Boolean.TryParse(value, out result))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.Visible = result;
                    break;
                case "enabled":
                    if (!Boolean.TryParse(value, out result))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    this.SetEnabled(result);
                    break;
                case "value":
                    if (value != this.OnValue && value != this.OffValue)
                    {
                        return new ValidateResult(Properties.Resources.InvalidValue);
                    }
                    // After Initialize this raises CheckedChanged whenever the state differs,
                    // which runs PerformOnChangeProcess; setting the state it already has raises
                    // nothing.
                    this.checkBox.Checked = value == this.OnValue;
                    break;

                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            this.ValueElement.SetAttribute(name, value);

            return new ValidateResult();
        }
        /// <summary>
        /// Enables the check box and passes the state to each child value node that has a
        /// registered control. The lookup key is the node's full path from XmlUtil.GetNodeFullPath,
        /// then "/", then the child's name. A child whose own enabled attribute is "false" stays
        /// disabled even when the group is enabled.
        /// </summary>
        public void SetEnabled(bool value)
        {
            this.checkBox.Enabled = value;

            string prefix = XmlUtil.GetNodeFullPath(this.valueElement) + "/";
            foreach (XmlNode childValueNode in this.valueElement.ChildNodes)
            {
                if (this.commandForm.ControlDictionary.TryGetValue(prefix + childValueNode.Name, out var control))
                {
                    var childEnabled = control.ValueElement.GetAttribute("enabled") != "false";
                    control.SetEnabled(childEnabled && value);
                    // Disabling also clears any error message shown on a BasicControl child.
                    if (!value && control is BasicControl basicControl)
                    {
                        basicControl.ClearErrorMessage();
                    }
                }
            }
        }

        public string LabelText
        {
            // The getter removes the access-key marker with
            // CommandProcessor.GetAccessKeyRemovedString, so the operation log shows plain text.
            get { return CommandProcessor.GetAccessKeyRemovedString(this.checkBox.Text); }
            set { this.checkBox.Text = value; }
        }

        public bool IsFocused { get { return this.isFocused; } }

        /// <summary>
        /// Adds one tab-separated line made of the indent prefix, the bracketed label and ON or OFF
        /// for the check state.
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            opLogList.Add($"{nestString}[{this.LabelText}]\t{(this.checkBox.Checked ? "ON" : "OFF")}");
        }

        public void FocusControlObject(XmlElement valueElement)
        {
            this.commandForm.FocusControlObject(this.checkBox);
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
        }
    }

    /// <summary>
    /// Header check box: sized to its text, unanchored, drawn in the form's label font and placed
    /// 10 pixels from the header panel's left edge.
    /// </summary>
    class CheckBoxForGroup : XCheckBox
    {
        public CheckBoxForGroup()
        {
            this.AutoSize = true;
            this.Anchor = AnchorStyles.None;
            this.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
            this.Location = new Point(10, 0);
        }
    }
}
