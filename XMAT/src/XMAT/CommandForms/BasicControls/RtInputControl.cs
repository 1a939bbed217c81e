/*
 * Integer input control that replaces the base's integer evaluator with an RtEvaluator, so its
 * values are checked by that evaluator's rules.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class RtInputControl : IntInputControl
    {
        public RtInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.intEvaluator = new RtEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.intEvaluator;
        }
    }
}
