/*
 * Integer evaluator with a fixed accepted range of 1 to 1023: both limit methods return these
 * constants for every source element type, without consulting any element.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    class ConnectionRtEvaluator : IntEvaluator
    {
        public const int MIN_VALUE = 1;
        public const int MAX_VALUE = 1023;
        public ConnectionRtEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        public override long GetMinValue(SourceElementType sourceElementType)
        {
            return MIN_VALUE;
        }

        public override long GetMaxValue(SourceElementType sourceElementType)
        {
            return MAX_VALUE;
        }
    }
}
