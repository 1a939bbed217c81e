/*
 * Integer input control that keeps the base wiring but replaces the evaluator with an
 * AttnEvaluator, stored in both the integer evaluator field and the shared Evaluator property.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal class AttnInputControl : IntInputControl {
        public AttnInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            var attnEvaluator = new AttnEvaluator(controlElement, valueElement, valueElement);
            this.intEvaluator = attnEvaluator;
            this.Evaluator = this.intEvaluator;
        }
    }
}
