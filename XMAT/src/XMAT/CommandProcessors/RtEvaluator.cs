using System.Xml;
using PbxCommunicator;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// External route number: 1 to 899 for the UI definition, and the login PBX's rt range
	/// (loginPbxData/rt) otherwise.
	/// </summary>
	internal class RtEvaluator : SystemDataDependentIntEvaluator
	{
		public RtEvaluator(
				XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(
				controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public override ValidateResult SetAttribute(string name, string value)
		{
			// The bounds come from the PBX and cannot be overridden through attributes.
			if (name == "min" || name == "max") {

				return new ValidateResult(Resources.ReadOnly);
			}
			return base.SetAttribute(name, value);
		}

		private XmlElement loginPbxRtElement
		{
			get
			{
				return ValuesLoginPbxElement.SelectSingleNode("rt") as XmlElement;
			}
		}

		public override long GetMinValue(SourceElementType sourceElementType)
		{
			if (sourceElementType == SourceElementType.Control) {

				return SysData.MinExtRt;
			}
			return long.Parse(loginPbxRtElement.GetAttribute("min"));
		}

		public override long GetMaxValue(SourceElementType sourceElementType)
		{
			if (sourceElementType == SourceElementType.Control) {

				return SysData.MAX_EXT_RT_LIMIT;
			}
			return long.Parse(loginPbxRtElement.GetAttribute("max"));
		}
	}
}
