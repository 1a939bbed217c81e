/*
 * Integer input control that replaces the base's integer evaluator with a TkEvaluator, so its
 * values are checked by that evaluator's rules.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class TkInputControl : IntInputControl
    {
        public TkInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.intEvaluator = new TkEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.intEvaluator;
        }
    }
}
