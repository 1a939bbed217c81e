/*
 * An integer evaluator for four-digit numbers: the maximum is fixed at 9999 for every source,
 * values display zero-padded to four places, and the min attribute is limited to 0 or 1 before the
 * base handles it.
 */
using System;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class MaidEvaluator : IntEvaluator
    {
        public const Int32 MAX_VALUE = 9999;

        public MaidEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override String GetDisplayValue()
        {
            return GetDisplayValue(base.GetDisplayValue());
        }

        /// <summary>
        /// Non-numeric text shows as empty, and a number is padded, e.g. "7" becomes "0007".
        /// </summary>
        public override String GetDisplayValue(String value)
        {
            Int64 longValue;
            if (!Int64.TryParse(value, out longValue))
            {
                return String.Empty;
            }
            return longValue.ToString("D4");
        }

        public override Int64 GetMaxValue(SourceElementType sourceElementType)
        {
            return MaidEvaluator.MAX_VALUE;
        }

        public override ValidateResult SetAttribute(String name, String value)
        {
            // Only min is checked here; every other name, and a min of 0 or 1, falls through to
            // the base.
            switch (name)
            {
                case "min":
                    Int32 minValue;
                    if (Int32.TryParse(value, out minValue))
                    {
                        if (minValue < 0 || minValue > 1)
                        {
                            return new ValidateResult(Properties.Resources.InvalidValue);
                        }
                    }
                    else
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    break;
            }
            return base.SetAttribute(name, value);
        }
    }
}
