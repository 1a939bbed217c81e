/*
 * Integer input control that replaces the evaluator with a ConnectionRtEvaluator, built with the
 * value element as both its value and limitation arguments.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls {
    internal class ConnectionRtInputControl : IntInputControl {
        public ConnectionRtInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) {
            this.intEvaluator = new ConnectionRtEvaluator(controlElement, valueElement, valueElement);
            this.Evaluator = this.intEvaluator;
        }
    }
}
