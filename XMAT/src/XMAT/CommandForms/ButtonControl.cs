/*
 * Provides the shared base for buttons defined by a control node in the command XML, pairing that
 * definition element with the value element where the button's visible and enabled state are
 * written back. The constructor classifies the button as key or non-key and tracks focus through
 * GotFocus and Leave. Initialize must run after the button is placed on a CommandForm, because it
 * looks that form up and only then wires the subclass click handler and the tooltip handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    public abstract class ButtonControl : XMAT.CommandForms.XButton, IControl
    {
        protected XmlElement controlElement;
        protected XmlElement valueElement;

        protected CommandForm CommandForm;
        protected ControlType controlClass;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="controlNode">FUNCコマンドの制御定義要素に含まれる"control"ノード</param>
        public ButtonControl(XmlNode controlNode, XmlNode valueNode)
            : base()
        {
            this.controlElement = (XmlElement)controlNode;
            this.valueElement = (XmlElement)valueNode;
            // Subclasses may overwrite this classification; CommonButtonControl replaces it with
            // the common-button types.
            this.controlClass = CommandProcessor.IsKeyControl(this.controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            Anchor = System.Windows.Forms.AnchorStyles.None;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

            // IsFocused is driven only by these two events and is read by forms that look for the
            // currently focused control.
            this.GotFocus += delegate(Object sender, EventArgs e)
            {
                IsFocused = true;
            };

            this.Leave +=delegate(Object sender, EventArgs e)
            {
                IsFocused = false;
            };
        }

        /// <summary>
        /// Shows this button's tooltip with no extra text. It depends on CommandForm, which is set
        /// only by Initialize.
        /// </summary>
        private void ButtonControl_GotFocus(object sender, EventArgs e)
        {
            this.CommandForm.ShowToolTip(this, null, null);
        }

        protected abstract void ButtonControl_Click(object sender, EventArgs e);

        #region IControl メンバ

        /// <summary>
        /// コントロールの属性が「key」か「nonKey」かを返却する
        /// </summary>
        public ControlType ControlClass
        {
            get { return this.controlClass; }
        }

        /// <summary>
        /// Walks up from the parent and returns false if any ancestor's parent is hidden. The walk
        /// stops before testing the top-level container, so a hidden top-level form does not on its
        /// own make this false.
        /// </summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!Visible)
                {
                    return false;
                }

                for (Control control = Parent; control != null; control = control.Parent)
                {
                    if (control.Parent == null)
                    {
                        // Topが階層によっては見えないこともあるので、自分で見えないときには抜ける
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

        /// <summary>
        /// Accepts only "visible" and "enabled", with a value that bool.TryParse understands, such
        /// as "True" or "false". An unparsable value is rejected before the name is checked. On
        /// success the original string, not a normalized one, is stored on ValueElement, so
        /// GetAttribute returns it exactly as given.
        /// </summary>
        public ValidateResult SetAttribute(string name, string value)
        {
            bool boolValue;
            if (!bool.TryParse(value, out boolValue))
            {
                return new ValidateResult(Resources.InvalidCharacterOrFormat);
            }

            switch (name)
            {
                case "visible":
                    this.Visible = boolValue;
                    break;
                case "enabled":
                    SetEnabled(boolValue);
                    break;
                default:
                    return new ValidateResult(Resources.NoSpecifiedAttribute);
            }

            this.ValueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        public string GetAttribute(string name)
        {
            return this.ValueElement.GetAttribute(name);
        }

        /// <summary>
        /// このコントロールの定義Nodeを参照するプロパティ
        /// </summary>
        public XmlElement ControlElement
        {
            get { return this.controlElement; }
        }

        /// <summary>
        /// 値格納先Xml領域へのNodeを参照するプロパティ
        /// </summary>
        public XmlElement ValueElement
        {
            get { return this.valueElement; }
        }

        /// <summary>
        /// Virtual so that CommonButtonControl can refuse enabling while data-change prevention is
        /// active.
        /// </summary>
        public virtual void SetEnabled(bool value)
        {
            Enabled = value;
        }

        // IControl.Text と紛らわしいので、ControlTextは使わずLabelText使う
        public string LabelText
        {
            get
            {
                // Reading strips the access-key marker through CommandProcessor; writing stores
                // the text unchanged.
                return CommandProcessor.GetAccessKeyRemovedString(base.Text);
            }

            set
            {
                base.Text = value;
            }
        }

        public bool IsFocused
        {
            get;
            protected set;
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            // Do nothing
        }

        #endregion

        /// <summary>
        /// Each call subscribes the Click and GotFocus handlers again, so this must run once per
        /// button. CommandForm stays null if the button is not yet placed on a CommandForm.
        /// </summary>
        public void Initialize()
        {
            CommandForm = this.FindForm() as CommandForm;

            Click += ButtonControl_Click;
            GotFocus += ButtonControl_GotFocus;
        }

        /// <summary>
        /// The value element argument is ignored, because a button has only one focus target.
        /// </summary>
        public void FocusControlObject(XmlElement valueElement)
        {
            Focus();
        }

        public void SetErrorMessage(XmlElement valueElement, string message)
        {
            // No Operation
        }
    }
}
