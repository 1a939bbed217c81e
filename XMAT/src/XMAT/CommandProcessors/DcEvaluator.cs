/*
 * Validates a digit-string control by length, by a character class built from validChars and by a
 * regular expression, taking each limit from either the control element or the dynamic limitation
 * element. The control element's regex is compiled once in the constructor, while the dynamic one
 * is recompiled whenever SetAttribute stores a new pattern, and the comparison character table is
 * rebuilt whenever validChars or charOrder changes. SetAttribute lets the dynamic digit range
 * narrow the control element's range but never widen it.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;

namespace XMAT.CommandProcessors
{
    class DcEvaluator : DigitEvaluator
    {
        /// <summary>
        /// StaticRegex serves validation against the control element, DynamicRegex validation
        /// against the dynamic limitation element.
        /// </summary>
        private readonly Regex StaticRegex;
        private Regex DynamicRegex;
        public DcEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            this.updateCharConversionDictionaryForCompare();
            this.StaticRegex = new Regex(GetLimitationSourceElement(SourceElementType.Control).GetAttribute("regex"), RegexOptions.Compiled);
            this.updateDynamicRegex();
        }

        public int GetMinDigit(SourceElementType sourceElementType)
        {
            return int.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("minDigit"));
        }

        public int GetMaxDigit(SourceElementType sourceElementType)
        {
            return int.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("maxDigit"));
        }
        public string GetValidChars(SourceElementType sourceElementType)
        {
            return GetLimitationSourceElement(sourceElementType).GetAttribute("validChars");
        }
        public string GetCharOrder(SourceElementType sourceElementType)
        {
            return GetLimitationSourceElement(sourceElementType).GetAttribute("charOrder");
        }

        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "minDigit":
                    int minDigitValue;
                    if (!int.TryParse(value, out minDigitValue))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    else if (minDigitValue > GetMaxDigit(SourceElementType.DynamicLimitation))
                    {
                        return new ValidateResult(Properties.Resources.TooLargerThanMaximum);
                    }
                    else if (minDigitValue < GetMinDigit(SourceElementType.Control))
                    {
                        return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnsmallThanUI);
                    }
                    DynamicLimitationElement.SetAttribute("minDigit", minDigitValue.ToString());
                    break;
                case "maxDigit":
                    int maxDigitValue;
                    if (!int.TryParse(value, out maxDigitValue))
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    else if (maxDigitValue <= 0)
                    {
                        return new ValidateResult(Properties.Resources.InvalidValue);
                    }
                    else if (maxDigitValue < GetMinDigit(SourceElementType.DynamicLimitation))
                    {
                        return new ValidateResult(Properties.Resources.TooSmallerThanMinimum);
                    }
                    else if (maxDigitValue > GetMaxDigit(SourceElementType.Control))
                    {
                        return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                    }
                    DynamicLimitationElement.SetAttribute("maxDigit", maxDigitValue.ToString());
                    break;
                case "validChars":
                    // An empty list falls back to '0-9*#', which as a character-class body admits
                    // digits, '*' and '#'.
                    DynamicLimitationElement.SetAttribute(name, string.IsNullOrEmpty(value) ? "0-9*#" : value);
                    updateCharConversionDictionaryForCompare();
                    break;
                case "regex":
                    try
                    {
                        // The pattern is compiled here only to reject invalid syntax before it is
                        // stored; null is tried as an empty pattern.
                        new Regex(value ?? string.Empty);
                    }
                    catch (ArgumentException)
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    DynamicLimitationElement.SetAttribute(name, value);
                    updateDynamicRegex();
                    break;
                case "charOrder":
                    DynamicLimitationElement.SetAttribute(name, value);
                    updateCharConversionDictionaryForCompare();
                    break;
                case "min":
                case "max":
                    // Stored as given with no checks; GetMinControlValue and GetMaxControlValue
                    // prefer these values whenever they are non-empty.
                    DynamicLimitationElement.SetAttribute(name, value);
                    break;
                default:
                    return base.SetAttribute(name, value);
            }
            return new ValidateResult();
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            // An empty value passes only for an omissible control; otherwise an empty string
            // reaches the length checks and is too short whenever minDigit is at least 1.
            if (string.IsNullOrEmpty(value) && this.IsOmissible)
            {
                return new ValidateResult();
            }
            else if (value.Length < GetMinDigit(sourceElementType))
            {
                return new ValidateResult(Properties.Resources.TooShorterThanMinimum);
            }
            else if (value.Length > GetMaxDigit(sourceElementType))
            {
                return new ValidateResult(Properties.Resources.TooLongerThanMaximum);
            }
            string validChars = GetValidChars(sourceElementType);
            if(!string.IsNullOrEmpty(validChars))
            {
                // validChars becomes the body of a character class anchored at both ends, so
                // '0-9*#' yields '^[0-9*#]+$' and every character of the value must belong to it.
                Regex regularExpression = new Regex(string.Format("^[{0}]+$", validChars));
                if (!regularExpression.IsMatch(value))
                {
                    return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                }
            }
            // The configured pattern is not anchored here, so a pattern without '^' and '$' needs
            // to match only part of the value, and an empty pattern matches anything.
            Regex regex = (sourceElementType == SourceElementType.Control) ? StaticRegex : DynamicRegex;
            if (regex != null && !regex.IsMatch(value))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            return new ValidateResult();
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Format("{0} : {1}\n{2} : {3} - {4}",
                Properties.Resources.ToolTipValidCharacters, GetValidChars(SourceElementType.DynamicLimitation),
                Properties.Resources.ToolTipEffectiveDigits, GetMinDigit(SourceElementType.DynamicLimitation), GetMaxDigit(SourceElementType.DynamicLimitation));
        }

        protected override int MinLength
        {
            get
            {
                return GetMinDigit(SourceElementType.DynamicLimitation);
            }
        }

        public override int MaxLength
        {
            get 
            {
                return GetMaxDigit(SourceElementType.DynamicLimitation);
            }
        }

        public override int MaxDisplayLength
        {
            get
            {
                // Display width follows the control element's maximum, so it stays the same when
                // the dynamic maximum is narrowed.
                return GetMaxDigit(SourceElementType.Control);
            }
        }
        
        private void updateCharConversionDictionaryForCompare()
        {
            // Rebuilt from the dynamic charOrder and validChars, so comparisons follow the current
            // character order.
            CharConversionDictionaryForCompare = GetCharConversionDictionaryForCompare(GetCharOrder(SourceElementType.DynamicLimitation), GetValidChars(SourceElementType.DynamicLimitation));
        }

        private void updateDynamicRegex()
        {
            DynamicRegex = new Regex(GetLimitationSourceElement(SourceElementType.DynamicLimitation).GetAttribute("regex"), RegexOptions.Compiled);
        }

        public override string GetMinControlValue()
        {
            string minValue = GetLimitationSourceElement(SourceElementType.DynamicLimitation).GetAttribute("min");
            if (!string.IsNullOrEmpty(minValue))
            {
                return minValue;
            }
            return base.GetMinControlValue();
        }

        public override string GetMaxControlValue()
        {
            string maxValue = GetLimitationSourceElement(SourceElementType.DynamicLimitation).GetAttribute("max");
            if (!string.IsNullOrEmpty(maxValue))
            {
                return maxValue;
            }
            return base.GetMaxControlValue();
        }
    }
}
