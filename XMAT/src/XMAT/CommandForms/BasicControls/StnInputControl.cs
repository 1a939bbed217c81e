/*
 * Input control that replaces the evaluator with a StnEvaluator and restricts the text box to the
 * evaluator's MaxStnDig characters, drawn from digits, '*' and '#'.
 */
using System.Xml;
using XMAT.CommandProcessors;
using System.Windows.Forms;
using Util;

namespace XMAT.CommandForms.BasicControls
{
    class StnInputControl : FtbInputControl
    {
        private StnEvaluator stnEvaluator;
        
        public StnInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.stnEvaluator = new StnEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.stnEvaluator;
        }

        public override void ApplyEditingControlProperties()
        {
            // Both limits are set before the base call, so they are in place when the base applies
            // its own properties.
            this.MaxLength = this.stnEvaluator.MaxStnDig;
            this.ValidChars = "0-9*#";
            base.ApplyEditingControlProperties();
        }
    }
}
