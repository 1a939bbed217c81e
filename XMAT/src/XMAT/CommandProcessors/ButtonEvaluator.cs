/*
 * Evaluator for a button, which carries no value of its own. Initialization marks it validated at
 * once, any value passes validation with an empty result, and it adds no tooltip or operation-log
 * text.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class ButtonEvaluator : Evaluator
    {
        public ButtonEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override void Initialize()
        {
            Status = ControlStatus.Validated;
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            return new ValidateResult();
        }

        /// <summary>
        /// MaxLength forwards to MaxDisplayLength, so both return -1.
        /// </summary>
        public override int MaxLength
        {
            get
            {
                return MaxDisplayLength;
            }
        }

        public override int MaxDisplayLength
        {
            get
            {
                return -1;
            }
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Empty;
        }

        public override string GetOpLogText()
        {
            return string.Empty;
        }
    }
}
