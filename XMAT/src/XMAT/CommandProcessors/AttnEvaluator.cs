/*
 * Checks an integer "attn" value against bounds and stops those bounds from being edited. For
 * controls, the minimum comes from SysData.MinAttn and the maximum is fixed at 255. For any other
 * source, both bounds are parsed from the min and max attributes of the attn element under the
 * logged-in PBX values element.
 */
using System.Xml;
using Util;
using PbxCommunicator;

namespace XMAT.CommandProcessors
{
    class AttnEvaluator : SystemDataDependentIntEvaluator
    {
        public AttnEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement) : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        /// <summary>
        /// min and max are rejected as read-only because GetMinValue and GetMaxValue derive them.
        /// Every other attribute goes to the base evaluator.
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            if (name == "min" || name == "max")
            {
                return new ValidateResult(XMAT.Properties.Resources.ReadOnly);
            }
            return base.SetAttribute(name, value);
        }

        /// <summary>
        /// The attn element is looked up again on each access, and the result is null if the
        /// element is absent.
        /// </summary>
        private XmlElement loginPbxAttnElement
        {
            get
            {
                return ValuesLoginPbxElement.SelectSingleNode("attn") as XmlElement;
            }
        }

        public override long GetMinValue(SourceElementType sourceElementType)
        {
            if (sourceElementType == SourceElementType.Control)
            {
                return SysData.MinAttn;
            }
            // long.Parse throws if the attribute is missing, empty or not a whole number.
            return long.Parse(loginPbxAttnElement.GetAttribute("min"));
        }

        public override long GetMaxValue(SourceElementType sourceElementType)
        {
            if (sourceElementType == SourceElementType.Control)
            {
                return 255;
            }
            return long.Parse(loginPbxAttnElement.GetAttribute("max"));
        }
    }
}
