/*
 * Integer input control that replaces the base's integer evaluator with a PcEvaluator, so its
 * values are checked by that evaluator's rules.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class PcInputControl : IntInputControl
    {
        public PcInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.intEvaluator = new PcEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.intEvaluator;
        }
    }
}
