/*
 * Integer input control that checks with a TnEvaluator, installed once the base IntInputControl
 * constructor has finished, so it replaces whatever evaluator that constructor set.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class TnInputControl : IntInputControl
    {

        public TnInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            intEvaluator = new TnEvaluator(controlElement, valueElement, valueElement);
            // Reassigning Evaluator keeps it and intEvaluator pointing to one object.
            this.Evaluator = this.intEvaluator;
        }
    }
}
