/*
 * Integer evaluator whose display text is zero-padded when the control element's zeroPadding
 * attribute is 'true'.
 */
using System;
using System.Xml;

namespace XMAT.CommandProcessors
{
    class DecEvaluator : IntEvaluator
    {
        public bool ZeroPadding
        {
            get
            {
                return ControlElement.GetAttribute("zeroPadding") == "true";
            }
        }

        public DecEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override string GetDisplayValue()
        {
            return GetDisplayValue(base.GetDisplayValue());
        }

        public override string GetDisplayValue(string value)
        {
            long formattedValue;
            if (!long.TryParse(value, out formattedValue))
            {
                return string.Empty;
            }
            // Without padding the input string is returned exactly as given, not reformatted.
            if (!ZeroPadding)
            {
                return value;
            }
            // The width is the larger of the two digit counts the converter gives for the dynamic
            // minimum and maximum; a width of 4 turns 7 into '0007'.
            return formattedValue.ToString(string.Format("D{0}", Math.Max(
                ZeroPaddingValueConverter.GetPaddingDigitFromMaxValue(GetMinValue(SourceElementType.DynamicLimitation)),
                ZeroPaddingValueConverter.GetPaddingDigitFromMaxValue(GetMaxValue(SourceElementType.DynamicLimitation)))));
        }
    }
}
