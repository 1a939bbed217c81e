/*
 * Integer evaluator that fixes the upper limit at MAX_VALUE for every limitation source; Evaluator
 * also uses this constant to reject fpc references above 253.
 */
using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	internal class FpcEvaluator : IntEvaluator
	{
		public const int MAX_VALUE = 253;

		public FpcEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public override long GetMaxValue(SourceElementType sourceElementType)
		{
			return MAX_VALUE;
		}

		public override ValidateResult SetAttribute(string name, string value)
		{
			if (name == "min") {

				int minimumFpc;
				if (int.TryParse(value, out minimumFpc)) {

					// A new minimum must parse as 0 or 1; an accepted one still goes to the base
					// class to be applied.
					if ((minimumFpc < 0) || (minimumFpc > 1)) {

						return new ValidateResult(Resources.InvalidValue);
					}
				}
				else {

					return new ValidateResult(Resources.InvalidCharacterOrFormat);
				}
			}

			return base.SetAttribute(name, value);
		}
	}
}
