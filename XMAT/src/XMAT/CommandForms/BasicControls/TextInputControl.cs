/*
 * Text input control whose TextEvaluator reads the dynamic limitation for the maximum byte count,
 * the allowed characters, password masking and whether the input method editor may be used. These
 * settings go onto the text box before the base applies its own properties.
 */
using System.Xml;
using XMAT.CommandProcessors;
using System.Windows.Forms;

namespace XMAT.CommandForms.BasicControls
{
    class TextInputControl : FtbInputControl
    {
        protected readonly TextEvaluator TextEvaluator;

        public TextInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.TextEvaluator = new TextEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.TextEvaluator;
        }

        public override void ApplyEditingControlProperties()
        {
            this.MaxLength = this.TextEvaluator.GetMaxBytes(SourceElementType.DynamicLimitation);
            this.ValidChars = this.TextEvaluator.GetValidChars(SourceElementType.DynamicLimitation);
            // A zero char turns masking off; otherwise every character is shown as '*'.
            this.TextBox.PasswordChar = this.TextEvaluator.GetIsPassword(SourceElementType.DynamicLimitation) ? '*' : (char)0;
            // NoControl leaves the input method state to the user, while Disable switches it off
            // for this box.
            this.TextBox.ImeMode = this.TextEvaluator.GetIsImeEnable(SourceElementType.DynamicLimitation) ? ImeMode.NoControl : ImeMode.Disable;

            // Casing is only ever switched to upper here and is never set back to normal.
            if (this.TextEvaluator.IsUpperCase)
            {
                this.TextBox.CharacterCasing = CharacterCasing.Upper;
            }
            base.ApplyEditingControlProperties();
        }
    }
}
