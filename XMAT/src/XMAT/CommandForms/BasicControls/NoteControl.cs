/*
 * Shows a fixed text from the values document's strings section as a read-only note on a command
 * form. The constructor looks up the string id reported by its NoteEvaluator and throws a
 * ControlException when no string matches. It wraps the text in a self-sizing FlowLayoutPanel that
 * the form places through OuterControl. The note takes no input: SetValue answers with a read-only
 * result and LabelText is empty, so no caption is shown. UpdateNoteText re-reads the string named
 * by the control element's stringId attribute and writes it into the label.
 */
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.BasicControls
{
    class NoteControl : BasicControl
    {
        private readonly NoteEvaluator noteEvaluator;

        private Label label;
        private Panel panel;

        public NoteControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            :base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.noteEvaluator = new NoteEvaluator(controlElement, valueElement, dynamicLimitationElement);
            this.Evaluator = this.noteEvaluator;
            
            // Initialize Label
            this.label = new Label();
            this.label.AutoSize = true;

            // The lookup path is "strings/" followed by the evaluator's string id, resolved below
            // the values document's root element.
            XmlNode stringNode = this.ValuesDocument.DocumentElement.SelectSingleNode("strings/" + this.noteEvaluator.StringId);
            if (stringNode == null)
            {
                // コントロールエレメントから取得した値の組み合わせに合う文字列が見つからない場合
                throw new ControlException(this.ControlElement, Resources.StringIdNotFound);
            }
            // Mnemonic handling is off, so an ampersand in the note is drawn as is instead of
            // marking an access key.
            this.label.UseMnemonic = false;
            this.label.Text = ((XmlElement)stringNode).InnerText;
            
            // Initialize Panel
            this.panel = new FlowLayoutPanel();
            this.panel.AutoSize = true;
            this.panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel.Anchor = AnchorStyles.None;
            this.panel.Controls.Add(this.label);
        }

        public override void Initialize()
        {
            // The note is marked validated at once, because it holds no value that could fail a
            // check.
            this.Evaluator.Status = ControlStatus.Validated;
        }

        public override void Clear()
        {
            // Passes the note's own text to the base Clear as the value to clear to, rather than
            // an empty string.
            this.Clear(this.label.Text);
        }

        public override Control OuterControl
        {
            get { return this.panel; }
        }

        // 使われないファンクションだが、BasicControlを継承しているので実装しておかなければならない
        protected override string GetCurrentControlValue()
        {
            return this.label.Text;
        }

        // 使われないファンクションだが、BasicControlを継承しているので実装しておかなければならない
        protected override void SetEditingControlValue(string value)
        {
            this.label.Text = value;
        }

        public override string LabelText
        {
            get
            {
                // The getter returns empty and the setter ignores what it is given, so any caption
                // the form assigns never appears with the note.
                return string.Empty;
            }
            set
            {
            }
        }

        protected override ValidateResult SetValue(string value)
        {
            // Any attempt to set a value is answered with a read-only result, and the text is left
            // as it is.
            return new ValidateResult(Resources.ReadOnly);
        }

        // 使われないファンクションだが、BasicControlを継承しているので実装しておかなければならない
        protected override Color EditingControlDefaultBackColor
        {
            get { return Control.DefaultBackColor; }
        }

        public void UpdateNoteText()
        {
            // Unlike the constructor, this reads the stringId attribute straight from the control
            // element and resolves it against the value element's owner document, not through the
            // evaluator.
            string noteText = this.ValueElement.OwnerDocument.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "strings", this.ControlElement.GetAttribute("stringId"))).InnerText;
            this.SetEditingControlValue(noteText);
        }
    }
}
