/*
 * Provides a titled container that shows a header label above a body panel of child controls and
 * holds no value of its own. It is tied to an XML control element and value element, and only
 * visible and enabled can be set on it. Enabled is passed on to child controls registered in the
 * owning CommandForm's ControlDictionary under this value element's path. The form is looked up at
 * call time, so these calls need the control to be placed on a CommandForm.
 */
using XMAT.CommandProcessors;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using XMAT.CommandForms.BasicControls;

namespace XMAT.CommandForms
{
    class GroupControl : XGroupPanel, IControl
    {
        private readonly XmlElement controlElement;

        private readonly XmlElement valueElement;

        private readonly XHeaderLabel headerLabel;

        private readonly ControlType controlClass;

        public XContainerPanel ControlsPanel
        {
            get
            {
                return this.BodyPanel;
            }
        }
        
        protected bool isFocused;

        /// <summary>
        /// Wrapping in the base group panel is on only when the wrap attribute equals "always". The
        /// header label starts empty; LabelText fills it later.
        /// </summary>
        public GroupControl(XmlNode controlNode, XmlNode valueNode, string label) : base(((XmlElement)controlNode).GetAttribute("wrap") == "always")
        {
            this.controlElement = (XmlElement)controlNode;
            this.valueElement = (XmlElement)valueNode;

            // ヘッダ部分のラベルを作成
            this.headerLabel = new XHeaderLabel();
            this.HeaderPanel.Controls.Add(this.headerLabel);

            this.controlClass = CommandProcessor.IsKeyControl(this.controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;
        }

        public XmlElement ControlElement { get { return this.controlElement; } }

        public XmlElement ValueElement { get { return this.valueElement; } }

        public ControlType ControlClass { get { return this.controlClass; } }

        /// <summary>
        /// Same ancestor walk as the other group controls: it checks the control itself, then the
        /// Visible flag of each ancestor's parent up to the root.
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
        /// The value is parsed as a boolean before the name is looked at, so a non-boolean string
        /// returns a format error even for an unsupported name. The string is stored in the value
        /// element only after the switch succeeds.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            bool b;
            if (!Boolean.TryParse(value, out b))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }

            switch (name)
            {
                case "visible":
                    this.Visible = b;
                    break;
                case "enabled":
                    this.SetEnabled(b);
                    break;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            this.ValueElement.SetAttribute(name, value);

            return new ValidateResult();
        }

        /// <summary>
        /// The group has no input of its own to disable and only passes the state to its children.
        /// A child marked enabled="false" stays disabled, and BasicControl error messages are
        /// cleared when disabling.
        /// </summary>
        public void SetEnabled(bool value)
        {
            string prefix = XmlUtil.GetNodeFullPath(this.valueElement) + "/";
            var commandForm = (CommandForm)this.FindForm();
            foreach (XmlNode childValueNode in this.valueElement.ChildNodes)
            {
                if (commandForm.ControlDictionary.TryGetValue(prefix + childValueNode.Name, out var control))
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
        /// Logs only the indent and the bracketed label, since the group carries no value.
        /// </summary>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            opLogList.Add(string.Format("{0}[{1}]", nestString, this.LabelText));
        }

        /// <summary>
        /// Nothing needs to be brought in line at start-up; the group has no state beyond its
        /// attributes.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Focuses the group panel itself through the form, as it has no inner input control.
        /// </summary>
        public void FocusControlObject(XmlElement valueElement)
        {
            var commandForm = (CommandForm)this.FindForm();
            commandForm.FocusControlObject(this);
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
        }
    }
}
