/*
 * Integer evaluator fixed to the range 901 to 947, optionally narrowed to an explicit list of
 * allowed values read from the dynamic limitation's validInternalRt attribute, where "all" means
 * no list. The list drives both validation and the tool tip.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	internal class InternalRtEvaluator : IntEvaluator
	{
		private List<string> validInternalRtList;

		public const int MIN_VALUE = 901;
		public const int MAX_VALUE = 947;

		public InternalRtEvaluator(
				XmlElement controlElement,
				XmlElement valueElement,
				XmlElement dynamicLimitationElement) : base(
				controlElement,
				valueElement,
				dynamicLimitationElement)
		{
		}

		public override void Initialize()
		{
			// Evaluator's constructor calls Initialize, so the list is built then and kept for
			// later calls; a missing or empty attribute gives an empty list, after which every
			// value passing the base check is rejected.
			if (validInternalRtList == null) {

				string validInternalRT = DynamicLimitationElement.GetAttribute("validInternalRt");

				if (validInternalRT != "all") {

					validInternalRtList = new List<string>();
					validInternalRtList.AddRange(validInternalRT.Split(
							new char[] {' '}, StringSplitOptions.RemoveEmptyEntries));
				}
			}

			base.Initialize();
		}

		public override long GetMinValue(SourceElementType sourceElementType)
		{
			return MIN_VALUE;
		}

		public override long GetMaxValue(SourceElementType sourceElementType)
		{
			return MAX_VALUE;
		}

		public override ValidateResult SetAttribute(string name, string value)
		{
			if (name == "validInternalRt") {

				// Read-only because the list is read just once, on the first Initialize.
				return new ValidateResult(Resources.ReadOnly);
			}

			return base.SetAttribute(name, value);
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			ValidateResult partialResult = base.Validate(value, sourceElementType);
			if (partialResult.IsError) {

				return partialResult;
			}

			// Membership is an exact text match, checked only after the base numeric checks pass.
			if (validInternalRtList != null && !validInternalRtList.Contains(value)) {

				partialResult = new ValidateResult(Resources.InvalidValue);
			}
			return partialResult;
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			if (validInternalRtList == null) {

				return base.GetIndividualToolTipText(forBatch);
			}
			else {

				return string.Format(
						"{0} : {1}",
						Resources.ToolTipRange,
						string.Join(", ", validInternalRtList.ToArray()));
			}
		}
	}
}
