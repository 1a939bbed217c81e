using System;
using System.Globalization;
using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Holds a decimal integer limited by the "min" and "max" attributes of the control element
	/// (fixed) and of the dynamic limitation element (changeable by processes).
	/// </summary>
	internal class IntEvaluator : Evaluator
	{
		public IntEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			if (string.IsNullOrEmpty(value)) {

				if (IsOmissible) {

					return new ValidateResult();
				}
				else {

					return new ValidateResult(Resources.NotOmissible);
				}
			}

			// Length is only checked against the dynamic limitation, whose width is that of the
			// longer of min and max; e.g. min 0, max 99 allows two characters.
			if (sourceElementType == SourceElementType.DynamicLimitation && value.Length > MaxLength) {

				return new ValidateResult(Resources.TooLongerThanMaximum);
			}

			long intValue;
			// Integer allows surrounding spaces and AllowLeadingSign does not, so passing the
			// first but failing the second means spaces were typed.
			if (!long.TryParse(value, NumberStyles.Integer, null, out intValue)) {

				return new ValidateResult(Resources.InvalidCharacterOrFormat);
			}
			if (!long.TryParse(value, NumberStyles.AllowLeadingSign, null, out intValue)) {

				return new ValidateResult(Resources.UnnecessarySpaceIsIncluded);
			}
			if (intValue < GetMinValue(sourceElementType)) {

				return new ValidateResult(Resources.TooSmallerThanMinimum);
			}
			if (intValue > GetMaxValue(sourceElementType)) {

				return new ValidateResult(Resources.TooLargerThanMaximum);
			}

			return new ValidateResult();
		}

		public override ValidateResult SetAttribute(string name, string value)
		{
			long intValue;

			switch (name) {

			case "min":

				if (!long.TryParse(value, out intValue)) {

					return new ValidateResult(Resources.InvalidCharacterOrFormat);
				}

				// A new dynamic minimum must stay inside both the dynamic maximum and the control
				// minimum.
				if (intValue > GetMaxValue(SourceElementType.DynamicLimitation)) {

					return new ValidateResult(Resources.TooLargerThanMaximum);
				}

				if (intValue < GetMinValue(SourceElementType.Control)) {

					return new ValidateResult(Resources.Process_AttributeCannnotEnsmallThanUI);
				}

				DynamicLimitationElement.SetAttribute("min", intValue.ToString());

				return new ValidateResult();

			case "max":

				if (!long.TryParse(value, out intValue)) {

					return new ValidateResult(Resources.InvalidCharacterOrFormat);
				}

				if (intValue < GetMinValue(SourceElementType.DynamicLimitation)) {

					return new ValidateResult(Resources.TooSmallerThanMinimum);
				}

				if (intValue > GetMaxValue(SourceElementType.Control)) {

					return new ValidateResult(Resources.Process_AttributeCannnotEnlargeThanUI);
				}

				DynamicLimitationElement.SetAttribute("max", intValue.ToString());

				return new ValidateResult();

			default:

				return base.SetAttribute(name, value);
			}
		}

		/**
		 *  <summary>Accesses the minimum of the value.</summary>
		 */
		public virtual long GetMinValue(SourceElementType sourceElementType)
		{
			return long.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("min"));
		}

		/**
		 *  <summary>Accesses the maximum of the value.</summary>
		 */
		public virtual long GetMaxValue(SourceElementType sourceElementType)
		{
			return long.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("max"));
		}

		/// <summary>
		/// Characters the editing control accepts, as a character-range list; the minus sign only
		/// when the minimum is negative.
		/// </summary>
		public string ValidChars
		{
			get
			{
				return GetMinValue(SourceElementType.DynamicLimitation) < 0 ? "-0-9" : "0-9";
			}
		}

		private int getLength(SourceElementType sourceElementType)
		{
			return Math.Max(
					GetMinValue(sourceElementType).ToString().Length,
					GetMaxValue(sourceElementType).ToString().Length);
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			return string.Format(
					"{0} : {1} - {2}",
					Resources.ToolTipRange,
					GetMinValue(SourceElementType.DynamicLimitation),
					GetMaxValue(SourceElementType.DynamicLimitation));
		}

		public override int MaxLength
		{
			get
			{
				return getLength(SourceElementType.DynamicLimitation);
			}
		}

		public override int MaxDisplayLength
		{
			get
			{
				return getLength(SourceElementType.Control);
			}
		}

		public override int CompareTo(object other)
		{
			// Throws on an empty value, which Validate allows for an omissible control.
			return long.Parse(Value).CompareTo(long.Parse(((Evaluator) other).Value));
		}

		public override string GetNormalizedValue(string rawValue)
		{
			long intValue;
			if (!long.TryParse(rawValue, out intValue)) {

				return rawValue;
			}

			// Drops leading zeros so "007" and "7" compare equal; text that is not a number is
			// returned unchanged.
			return intValue.ToString();
		}

		public override string GetMinControlValue()
		{
			return GetMinValue(SourceElementType.DynamicLimitation).ToString();
		}

		public override string GetMaxControlValue()
		{
			return GetMaxValue(SourceElementType.DynamicLimitation).ToString();
		}

		public override string GetCalculatedControlValue(string baseValue, int delta)
		{
			if (Validate(baseValue).IsError) {

				return null;
			}

			long intValue;
			if (!long.TryParse(baseValue, out intValue)) {

				return null;
			}

			string text = GetDisplayValue((intValue + delta).ToString());

			if (Validate(text).IsError) {

				return null;
			}

			return text;
		}
	}
}
