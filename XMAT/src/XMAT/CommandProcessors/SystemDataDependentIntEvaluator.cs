using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Integer whose dynamic limits come from the system data of the logged-in PBX
	/// (values/loginPbxData); a value inside the control limits but outside the PBX's is refused
	/// with the system data message.
	/// </summary>
	internal class SystemDataDependentIntEvaluator : IntEvaluator
	{
		public SystemDataDependentIntEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			ValidateResult result = base.Validate(value, sourceElementType);

			// Only the range checks against the PBX's limits change their message; format errors
			// keep theirs.
			if (result.IsError && sourceElementType == SourceElementType.DynamicLimitation &&
					(result.Message == Resources.TooSmallerThanMinimum || result.Message == Resources.TooLargerThanMaximum) &&
					!base.Validate(value, SourceElementType.Control).IsError) {

				return new ValidateResult(Resources.InvalidValueBySystemData);
			}

			return result;
		}
	}
}
