/*
 * Checks a checkbox value, which must be an integer equal to one of two raw values that
 * CheckBoxValueConverter reads from the control element. Initialize must run first, because
 * validation, tooltips, log text and listup enumeration all use ValueConverter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Util;

namespace XMAT.CommandProcessors
{
    class CheckBoxEvaluator : Evaluator
    {
        public CheckBoxValueConverter ValueConverter;

        public CheckBoxEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        public override void Initialize()
        {
            ValueConverter = new CheckBoxValueConverter(ControlElement);
            // The initial value is the default if one exists, otherwise the off raw value, and
            // Status is then set to NotSet.
            SetValue(HasDefaultValue ? DefaultValue : ValueConverter.OffRawValue.ToString());
            Status = ControlStatus.NotSet;
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            // An empty value is valid only if the control is omissible.
            if (string.IsNullOrEmpty(value))
            {
                return IsOmissible ? new ValidateResult() : new ValidateResult(XMAT.Properties.Resources.NotOmissible);
            }
            int intValue;
            // Parsing twice separates bad format from stray spaces. " 1" passes the first parse,
            // fails the second and gives UnnecessarySpaceIsIncluded. "x" or "-1" fails the first
            // parse because no sign is allowed.
            if (!int.TryParse(value, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite, null, out intValue))
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }
            if (!int.TryParse(value, System.Globalization.NumberStyles.None, null, out intValue))
            {
                return new ValidateResult(XMAT.Properties.Resources.UnnecessarySpaceIsIncluded);
            }
            if (intValue != ValueConverter.OnRawValue && intValue != ValueConverter.OffRawValue)
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidValue);
            }
            return new ValidateResult();
        }

        public override ValidateResult SetAttribute(string name, string value)
        {
            if (name == "onValue" || name == "offValue")
            {
                return new ValidateResult(XMAT.Properties.Resources.ReadOnly);
            }
            return base.SetAttribute(name, value);
        }

        public override int MaxLength
        {
            // Both lengths are -1, and MaxLength simply returns MaxDisplayLength.
            get { return MaxDisplayLength; }
        }

        public override int MaxDisplayLength
        {
            get { return -1; }
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            if (!forBatch)
            {
                return string.Empty;
            }
            // The batch tooltip lists the off raw value, then the on raw value.
            return string.Format("{0} : OFF\n{1} : ON", ValueConverter.OffRawValue, ValueConverter.OnRawValue);
        }

        public override string GetOpLogText()
        {
            return ValueConverter.GetDisplayValue(Value);
        }

        public override int CompareTo(object other)
        {
            // Compares numerically. It expects other to be a CheckBoxEvaluator and both values to
            // parse as long.
            return long.Parse(Value).CompareTo(long.Parse(((CheckBoxEvaluator)other).Value));
        }

        public override IEnumerable<string> GetValuesForListupAll()
        {
            // A range part yields one value, off for the start part and on for the end part.
            // Otherwise it yields off and then on.
            if (IsRangePart)
            {
                yield return (IsRangeStartPart ? ValueConverter.OffRawValue : ValueConverter.OnRawValue).ToString();
            }
            else
            {
                yield return ValueConverter.OffRawValue.ToString();
                yield return ValueConverter.OnRawValue.ToString();
            }
        }
    }
}
