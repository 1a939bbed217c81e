/*
 * Evaluates an integer value whose range is fixed at 1–255 for every source type, ignoring any
 * limits in the XML elements.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// U/gN設定を行うためのEvaluator
    /// </summary>
    class UgnEvaluator : IntEvaluator
    {
        #region 定数
        public const int MIN_VALUE = 1;
        public const int MAX_VALUE = 255;
        #endregion // 定数


        #region コンストラクタ
        public UgnEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion // コンストラクタ


        #region 値の取得
        // 最小値
        public override long GetMinValue(SourceElementType sourceElementType)
        {
            return UgnEvaluator.MIN_VALUE;
        }
        // 最大値
        public override long GetMaxValue(SourceElementType sourceElementType)
        {
            return UgnEvaluator.MAX_VALUE;
        }
        #endregion // 値の取得
    }
}
