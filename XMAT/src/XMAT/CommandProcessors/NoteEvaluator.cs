using System.Xml;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// A note holds no value; its text is the string named by the control's "stringId" attribute
	/// (values/strings/{StringId}), so it is validated from the start and adds nothing to the op log.
	/// </summary>
	internal class NoteEvaluator : Evaluator
	{
		public NoteEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public string StringId
		{
			get
			{
				return ControlElement.GetAttribute("stringId");
			}
		}

		public override void Initialize()
		{
			Status = ControlStatus.Validated;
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

		public override string GetOpLogText()
		{
			return string.Empty;
		}
	}
}
