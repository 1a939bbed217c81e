/*
 * Evaluates an integer value limited to 1 up to either 255 or 768, with no reading of the min/max
 * attributes. Initialize picks the limits: 768 for the control when its "expandable" attribute is
 * "true", and for the dynamic limit only if the login PBX element also has "tkExpandable" set to
 * "true". In every other case both are 255. These limits are read-only through SetAttribute.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// T/k設定を行うためのEvaluator
    /// </summary>
    class TkEvaluator : IntEvaluator
    {
        #region 定数
        private const int MAX_VALUE = 255;
        private const int EXPANDED_MAX_VALUE = 768;

        #endregion // 定数
        #region フィールド
        /// <summary>
        /// Both limits stay 0 until Initialize runs, so GetMaxValue returns 0 before then.
        /// </summary>
        private int controlMaxValue;
        private int dynamicLimitationMaxValue;
        #endregion

        #region コンストラクタ
        public TkEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion

        #region 値の取得
        // 最小値
        public override long GetMinValue(SourceElementType sourceElementType)
        {
            return 1;
        }

        // 最大値
        public override long GetMaxValue(SourceElementType sourceElementType)
        {
            // Any source type other than Control gets the dynamic limit.
            return (sourceElementType == SourceElementType.Control) ? 
                this.controlMaxValue : this.dynamicLimitationMaxValue;
        }
        #endregion

        public override void Initialize()
        {
            // TKが拡張モードである場合は拡張モードのリミットで設定する
            if (this.ControlElement.GetAttribute("expandable") == "true")
            {
                this.controlMaxValue = TkEvaluator.EXPANDED_MAX_VALUE;
                // With an expandable control, the dynamic limit can still stay at 255 when the
                // login PBX element does not allow expansion, so the UI maximum and the effective
                // maximum may differ.
                this.dynamicLimitationMaxValue = 
                    (this.ValuesLoginPbxElement.GetAttribute("tkExpandable") == "true") ?
                    TkEvaluator.EXPANDED_MAX_VALUE : TkEvaluator.MAX_VALUE;
            }
            else
            {
                this.controlMaxValue = TkEvaluator.MAX_VALUE;
                this.dynamicLimitationMaxValue = TkEvaluator.MAX_VALUE;
            }
            // The limit fields are assigned before base.Initialize runs.
            base.Initialize();
        }

        #region 編集
        /// <summary>
        /// 設定値の編集
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "min":
                case "max":
                case "tkExpandable":
                    return new ValidateResult(XMAT.Properties.Resources.ReadOnly);
                default:
                    return base.SetAttribute(name, value);
            }
        }
        #endregion // 編集
    }
}
