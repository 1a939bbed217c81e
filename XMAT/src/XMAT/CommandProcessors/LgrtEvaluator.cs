/*
 * An integer evaluator whose maximum is fixed at 899 whatever the source element, and whose min
 * attribute may only be set to 0 or 1; other attributes, and valid min values, pass on to the base
 * SetAttribute.
 */
using System;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class LgrtEvaluator : IntEvaluator
    {
        public const Int32 MAX_VALUE = 899;

        public LgrtEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override Int64 GetMaxValue(SourceElementType sourceElementType)
        {
            return MAX_VALUE;
        }

        public override ValidateResult SetAttribute(String name, String value)
        {
            switch (name)
            {
                case "min":
                    Int32 minValue;
                    if (!Int32.TryParse(value, out minValue))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // A rejected min value never reaches the base, so a stored minimum can only be
                    // 0 or 1.
                    if ((minValue != 0) && (minValue != 1))
                    {
                        return new ValidateResult(Properties.Resources.InvalidValue);
                    }
                    break;

                default:
                    break;
            }
            return base.SetAttribute(name, value);
        }
    }
}
