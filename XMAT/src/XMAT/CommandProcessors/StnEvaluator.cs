using System.Text.RegularExpressions;
using System.Xml;
using PbxCommunicator;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Station number of digits, "*" and "#"; its length is limited by the login PBX's stn data
	/// (loginPbxData/stn: minDig, maxDig and dig1Enabled to dig6Enabled).
	/// </summary>
	internal class StnEvaluator : DigitEvaluator
	{
		private readonly Regex validCharsRegex = new Regex("^[0123456789*#]*$");

		public StnEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		private XmlElement loginPbxStnElement
		{
			get
			{
				return ValuesLoginPbxElement.SelectSingleNode("stn") as XmlElement;
			}
		}

		/// <summary>
		/// Most digits of a station number on the login PBX.
		/// </summary>
		public int MaxStnDig
		{
			get
			{
				return int.Parse(loginPbxStnElement.GetAttribute("maxDig"));
			}
		}

		private int getMaxDigit(SourceElementType sourceElementType)
		{
			return sourceElementType == SourceElementType.Control ? SysData.MAX_STN_DIG : MaxStnDig;
		}

		protected override int MinLength
		{
			get { return int.Parse(loginPbxStnElement.GetAttribute("minDig")); }
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			if (string.IsNullOrEmpty(value)) {

				return IsOmissible ? new ValidateResult() : new ValidateResult(Resources.NotOmissible);
			}
			if (!validCharsRegex.IsMatch(value)) {

				return new ValidateResult(Resources.InvalidCharacterOrFormat);
			}
			if (getMaxDigit(sourceElementType) < value.Length) {

				return new ValidateResult(Resources.TooLongerThanMaximum);
			}
			// The PBX may allow only some lengths, e.g. 3 and 4 digits but not 2.
			if (sourceElementType == SourceElementType.DynamicLimitation &&
					loginPbxStnElement.GetAttribute(string.Format("dig{0}Enabled", value.Length)) != "true") {

				return new ValidateResult(Resources.InvalidStnLength);
			}
			return new ValidateResult();
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			return string.Format(
					"{0} : {1}\n{2} : {3} - {4}",
					Resources.ToolTipValidCharacters, string.Join(", ", "0-9", "*", "#"),
					Resources.ToolTipEffectiveDigits, MinLength, MaxStnDig);
		}

		public override int MaxLength
		{
			get { return getMaxDigit(SourceElementType.DynamicLimitation); }
		}

		public override int MaxDisplayLength
		{
			get { return getMaxDigit(SourceElementType.Control); }
		}
	}
}
