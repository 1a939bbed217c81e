/*
 * Integer input control that swaps in a UgnEvaluator after the base IntInputControl constructor
 * has run, replacing any evaluator set there.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    class UgnInputControl : IntInputControl
    {
        public UgnInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            intEvaluator = new UgnEvaluator(controlElement, valueElement, valueElement);
            // Evaluator must be reset too, or it could still hold the base evaluator.
            this.Evaluator = this.intEvaluator;
        }
    }
}
