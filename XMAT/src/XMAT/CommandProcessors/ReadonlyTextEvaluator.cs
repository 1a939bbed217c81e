using System.Xml;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Text that the user cannot edit; processes set it, and any value is accepted.
	/// </summary>
	internal class ReadonlyTextEvaluator : Evaluator
	{
		public ReadonlyTextEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			return new ValidateResult();
		}

		public override int MaxLength
		{
			get { return MaxDisplayLength; }
		}

		public override int MaxDisplayLength
		{
			get { return -1; }
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			return string.Empty;
		}
	}
}
