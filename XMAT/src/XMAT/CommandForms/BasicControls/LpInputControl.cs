/*
 * Integer input control that replaces the evaluator with an LpEvaluator, built with the value
 * element as both its value and limitation arguments.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal class LpInputControl : IntInputControl {
        public LpInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            this.intEvaluator = new LpEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.intEvaluator;
        }
    }
}
