using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Route number that is either an external route (RtEvaluator's range) or an internal route
	/// (InternalRtEvaluator's 901 to 947).
	/// </summary>
	internal class MixedRtEvaluator : RtEvaluator
	{
		public MixedRtEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public override long GetMaxValue(SourceElementType sourceElementType)
		{
			return InternalRtEvaluator.MAX_VALUE;
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			ValidateResult result = base.Validate(value, sourceElementType);
			if (result.IsError || string.IsNullOrEmpty(value)) {

				return result;
			}

			// Between the external routes and the internal ones lies a gap that is no route.
			long intValue = long.Parse(value);
			if (intValue > base.GetMaxValue(sourceElementType) && intValue < InternalRtEvaluator.MIN_VALUE) {

				return new ValidateResult(sourceElementType == SourceElementType.Control ?
						Resources.InvalidValue : Resources.InvalidValueBySystemData);
			}

			return result;
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			return string.Format(
					"{0} : {1} - {2}, {3} - {4}",
					Resources.ToolTipRange,
					GetMinValue(SourceElementType.DynamicLimitation),
					base.GetMaxValue(SourceElementType.DynamicLimitation),
					InternalRtEvaluator.MIN_VALUE,
					InternalRtEvaluator.MAX_VALUE);
		}
	}
}
