using System.Xml;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Integer limited by the "min" and "max" attributes of its control, as a plain IntEvaluator.
	/// </summary>
	internal class PcEvaluator : IntEvaluator
	{
		public PcEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}
	}
}
