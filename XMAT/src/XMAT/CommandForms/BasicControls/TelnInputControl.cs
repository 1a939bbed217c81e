/*
 * Input control that replaces the evaluator with a TelnEvaluator and, before the base applies its
 * properties, limits the text box to the evaluator's maximum digit count from the dynamic
 * limitation, accepting digits, '*' and '#'.
 */
using System.Xml;
using XMAT.CommandProcessors;
using System.Windows.Forms;
using Util;

namespace XMAT.CommandForms.BasicControls
{
    class TelnInputControl : FtbInputControl
    {
        private TelnEvaluator telnEvaluator;
        public TelnInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.telnEvaluator = new TelnEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.telnEvaluator;
        }

        public override void ApplyEditingControlProperties()
        {
            this.MaxLength = this.telnEvaluator.GetMaxDigit(SourceElementType.DynamicLimitation);
            this.ValidChars = "0-9*#";
            base.ApplyEditingControlProperties();
        }
    }
}
