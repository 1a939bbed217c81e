/*
 * Validates and edits a hexadecimal value kept as the inner text of the value element, and mirrors
 * it into dec, bit and bit_le attributes on the same element. Bounds come in pairs: hex min and
 * max attributes on the control element bound what the UI allows, and those on the dynamic
 * limitation element bound the current setting. ByteSize, input length and padding all derive from
 * the dynamic max. SetAttribute can narrow the dynamic bounds or write the value through its
 * decimal or binary forms, and SetPartialValues then refreshes the mirrored attributes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Util;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	internal class HexEvaluator : Evaluator
	{
		public HexEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public override void Initialize()
		{
			// The mirrored forms are cleared first because base.Initialize refills them only when
			// a default exists, since that path goes through SetValue and SetPartialValues.
			Dec = null;
			Bit = string.Empty;
			Bit_LE = null;

			base.Initialize();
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

			// Length is capped only against the dynamic limit, at the padded width of its max:
			// with max 3FF the width is 4, so 003FF is rejected although its number is in range.
			if (sourceElementType == SourceElementType.DynamicLimitation &&
					value.Length > getPaddedHexString(GetMaxValue(sourceElementType)).Length) {

				return new ValidateResult(Resources.TooLongerThanMaximum);
			}

			uint hexValue;
			// HexNumber tolerates leading and trailing white space but AllowHexSpecifier does not,
			// so text that passes this parse and fails the next differs only by surrounding
			// spaces; more than eight hex digits overflows uint and fails here.
			if (!uint.TryParse(value, NumberStyles.HexNumber, null, out hexValue)) {

				return new ValidateResult(Resources.InvalidCharacterOrFormat);
			}
			if (!uint.TryParse(value, NumberStyles.AllowHexSpecifier, null, out hexValue)) {

				return new ValidateResult(Resources.UnnecessarySpaceIsIncluded);
			}
			if (hexValue < GetMinValue(sourceElementType)) {

				return new ValidateResult(Resources.TooSmallerThanMinimum);
			}
			if (hexValue > GetMaxValue(sourceElementType)) {

				return new ValidateResult(Resources.TooLargerThanMaximum);
			}

			return new ValidateResult();
		}

		public override ValidateResult SetAttribute(string name, string value)
		{
			uint intValue = 0;
			bool isConvertable = true;

			switch (name) {

			// New dynamic bounds must stay within the opposite dynamic bound and the control
			// bounds, and are stored padded to an even digit count, so A becomes 0A.
			case "min":

				if (!uint.TryParse(value, NumberStyles.HexNumber, null, out intValue)) {

					return new ValidateResult(Resources.InvalidCharacterOrFormat);
				}

				if (intValue > GetMaxValue(SourceElementType.DynamicLimitation)) {

					return new ValidateResult(Resources.TooLargerThanMaximum);
				}

				if (intValue < GetMinValue(SourceElementType.Control)) {

					return new ValidateResult(Resources.Process_AttributeCannnotEnsmallThanUI);
				}

				DynamicLimitationElement.SetAttribute("min", getPaddedHexString(intValue));

				return new ValidateResult();

			case "max":

				if (!uint.TryParse(value, NumberStyles.HexNumber, null, out intValue)) {

					return new ValidateResult(Resources.InvalidCharacterOrFormat);
				}

				if (intValue < GetMinValue(SourceElementType.DynamicLimitation)) {

					return new ValidateResult(Resources.TooSmallerThanMinimum);
				}

				if (intValue > GetMaxValue(SourceElementType.Control)) {

					return new ValidateResult(Resources.Process_AttributeCannnotEnlargeThanUI);
				}

				DynamicLimitationElement.SetAttribute("max", getPaddedHexString(intValue));

				return new ValidateResult();

			case "dec":

				// dec, bit and bit_le set the value itself rather than a bound; each is parsed
				// here and range-checked below.
				isConvertable = uint.TryParse(value, out intValue);

				break;

			case "bit":
			case "bit_le":

				string bitString = value;
				// bit_le holds each byte with its bits reversed: padded right to ByteSize*8 bits,
				// each 8-bit group is flipped back, so with one byte 1 becomes 10000000, then
				// 00000001, which is 1.
				if (name == "bit_le" && !string.IsNullOrEmpty(value)) {

					//	split bitChars with 8characters and reverse inside each unit bits, then join all
					bitString = string.Join(
							string.Empty,
							value.PadRight(ByteSize * 8, '0').SplitCharCnt(8).Select(
									str => { return new string(str.Reverse().ToArray()); }).ToArray());
				}

				// Bad digits, or more than 32 significant bits, throw here and become an
				// invalid-format result.
				try {

					intValue = Convert.ToUInt32(bitString, 2);
				}
				catch (ArgumentException) {

					isConvertable = false;
				}
				catch (FormatException) {

					isConvertable = false;
				}
				catch (OverflowException) {

					isConvertable = false;
				}

				break;

			default:

				return base.SetAttribute(name, value);
			}

			//	Note: limiting check for Hex started from here
			if (!isConvertable) {

				return new ValidateResult(Resources.InvalidCharacterOrFormat);
			}

			// Values outside the control bounds are refused before anything is written.
			if (intValue < GetMinValue(SourceElementType.Control)) {

				return new ValidateResult(Resources.TooSmallerThanMinimum);
			}
			if (intValue > GetMaxValue(SourceElementType.Control)) {

				return new ValidateResult(Resources.TooLargerThanMaximum);
			}

			// With ByteSize 2, dec 10 is written as 000A.
			ValueElement.InnerText =
					string.Format("{0:X}", intValue).PadLeft(ByteSize * 2, '0');

			SetPartialValues();

			// Past the dynamic bounds the value stays written and mirrored; the error is wrapped
			// with the true flag, as Evaluator.SetValue does.
			if (intValue < GetMinValue(SourceElementType.DynamicLimitation)) {

				return new ValidateResult(new ValidateResult(Resources.TooSmallerThanMinimum), true);
			}
			if (intValue > GetMaxValue(SourceElementType.DynamicLimitation)) {

				return new ValidateResult(new ValidateResult(Resources.TooLargerThanMaximum), true);
			}

			return new ValidateResult();
		}

		protected override void SetPartialValues()
		{
			if (string.IsNullOrEmpty(Value)) {

				Dec = null;
				Bit = null;
				Bit_LE = null;
			}
			else {

				uint value = uint.Parse(Value, NumberStyles.HexNumber);
				Dec = value;
				// The Bit setter left-pads to ByteSize*8, so the getter on the next line sees
				// whole bytes: value 0102 with ByteSize 2 gives 0000000100000010 and Bit_LE
				// 1000000001000000, each byte's bits reversed but byte order kept.
				Bit = Convert.ToString(value, 2);
				Bit_LE = string.Join(
						string.Empty,
						Bit.SplitCharCnt(8).Select(str => { return new string(str.Reverse().ToArray()); }).ToArray());
			}
		}

		/**
		 *  <summary>Accesses the minimum of HEX value.</summary>
		 */
		public uint GetMinValue(SourceElementType sourceElementType)
		{
			// uint.Parse throws if the selected element lacks the attribute or it is not hex.
			return uint.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("min"), NumberStyles.HexNumber);
		}

		/**
		 *  <summary>Accesses the maximum of HEX value.</summary>
		 */
		public uint GetMaxValue(SourceElementType sourceElementType)
		{
			return uint.Parse(GetLimitationSourceElement(sourceElementType).GetAttribute("max"), NumberStyles.HexNumber);
		}

		/**
		 *  <summary>Accesses the number of byte (2 or 4).</summary>
		 */
		public int ByteSize
		{
			get
			{
				// With dynamic max 3FF, the padded text is 03FF, giving 2 bytes.
				return getPaddedHexString(GetMaxValue(SourceElementType.DynamicLimitation)).Length / 2;
			}
		}

		/**
		 *  <summary>Accesses the value converted to Decimal from HEX value.</summary>
		 */
		public uint? Dec
		{
			get
			{
				string dec = ValueElement.GetAttribute("dec");
				if (string.IsNullOrEmpty(dec)) {

					return null;
				}
				else {

					return uint.Parse(dec);
				}
			}
			set
			{
				string dec = !value.HasValue ? string.Empty : value.ToString();
				ValueElement.SetAttribute("dec", dec);
			}
		}

		public string Bit
		{
			get
			{
				return ValueElement.GetAttribute("bit");
			}
			set
			{
				string bit = string.Empty;
				if (!string.IsNullOrEmpty(value)) {

					bit = value.PadLeft(ByteSize * 8, '0');
				}
				ValueElement.SetAttribute("bit", bit);
			}
		}

		public string Bit_LE
		{
			get
			{
				return ValueElement.GetAttribute("bit_le");
			}
			set
			{
				string bit_le = string.Empty;
				if (!string.IsNullOrEmpty(value)) {

					// Padded on the right, the same side on which SetAttribute pads bit_le input.
					bit_le = value.PadRight(ByteSize * 8, '0');
				}
				ValueElement.SetAttribute("bit_le", bit_le);
			}
		}

		private string getPaddedHexString(uint value)
		{
			string text = string.Format("{0:X}", value);

			int padSize;
			// Rounds the hex digit count up to 2, 4, 6 or 8, so 12345 becomes 012345.
			if (text.Length <= 2) {

				padSize = 2;
			}
			else if (text.Length <= 4) {

				padSize = 4;
			}
			else if (text.Length <= 6) {

				padSize = 6;
			}
			else if (text.Length <= 8) {

				padSize = 8;
			}
			else {

				throw new ApplicationException();
			}

			return text.PadLeft(padSize, '0');
		}

		public override string GetDisplayValue()
		{
			return GetDisplayValue(base.GetDisplayValue());
		}

		public override string GetDisplayValue(string value)
		{
			if (string.IsNullOrEmpty(value)) {

				return value;
			}
			else {

				// With two bytes, ff is shown as 00FF.
				return value.PadLeft(ByteSize * 2, '0').ToUpper();
			}
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			string paddedMax = getPaddedHexString(GetMaxValue(SourceElementType.DynamicLimitation));

			// Both ends are padded to the width of the dynamic max, so min 10 and max 3FF show as
			// 0010 - 03FF.
			return string.Format(
					"{0} : {1} - {2}",
					Resources.ToolTipRange,
					GetMinValue(SourceElementType.DynamicLimitation).ToString("X").PadLeft(paddedMax.Length, '0'),
					paddedMax);
		}

		public override int MaxLength
		{
			get
			{
				// Typed input is bounded by the dynamic max, while MaxDisplayLength sizes the
				// field for the control max.
				return getPaddedHexString(GetMaxValue(SourceElementType.DynamicLimitation)).Length;
			}
		}

		public override int MaxDisplayLength
		{
			get
			{
				return getPaddedHexString(GetMaxValue(SourceElementType.Control)).Length;
			}
		}

		public override int CompareTo(object other)
		{
			// Numeric comparison puts 9 before 0A; an empty value makes uint.Parse throw.
			uint thisValue = uint.Parse(Value, NumberStyles.HexNumber);
			uint otherValue = uint.Parse(((HexEvaluator) other).Value, NumberStyles.HexNumber);
			return thisValue.CompareTo(otherValue);
		}

		public override string GetNormalizedValue(string rawValue)
		{
			uint intValue;
			// Dropping leading zeros and uppercasing lets 00ff and FF compare equal in the base
			// class's up/down and list-all loops.
			if (!uint.TryParse(rawValue, NumberStyles.HexNumber, null, out intValue)) {

				return rawValue;
			}

			return intValue.ToString("X");
		}

		public override string GetMinControlValue()
		{
			return GetMinValue(SourceElementType.DynamicLimitation).ToString("X");
		}

		public override string GetMaxControlValue()
		{
			return GetMaxValue(SourceElementType.DynamicLimitation).ToString("X");
		}

		public override string GetCalculatedControlValue(string baseValue, int delta)
		{
			if (Validate(baseValue).IsError) {

				return null;
			}

			// The step is done in long, so 0 minus 1 gives -1 instead of wrapping; its
			// sixteen-digit hex text then fails the length check and null is returned.
			long intValue;
			if (!long.TryParse(baseValue, NumberStyles.HexNumber, null, out intValue)) {

				return null;
			}

			// With two bytes, 00FE plus 1 gives 00FF; a result past the dynamic max fails
			// validation and gives null.
			string text = GetDisplayValue((intValue + delta).ToString("X"));

			if (Validate(text).IsError) {

				return null;
			}

			return text;
		}
	}
}
