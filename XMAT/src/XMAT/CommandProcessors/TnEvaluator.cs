/*
 * Evaluates an integer value whose range is set up in Initialize. The control's "max" is fixed at
 * 255, and the dynamic "max" is copied from the "tn" child of the login PBX element. The maximum
 * cannot be edited afterwards, and a new minimum must be 0 or 1 before the base class applies it.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// T/n設定を行うためのEvaluator
    /// </summary>
    class TnEvaluator : SystemDataDependentIntEvaluator
    {
        #region コンストラクタ
        public TnEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion
        #region Setアトリビュート
        public override void Initialize()
        {
            // T/n範囲の取得および設定
            this.ControlElement.SetAttribute("max", "255");

            // The cast and the GetAttribute call need a "tn" element to exist under the login PBX
            // element.
            XmlElement tnElem = (XmlElement)this.ValuesLoginPbxElement.SelectSingleNode("tn");
            // The dynamic maximum is set before base.Initialize, so initialization sees the
            // PBX-provided limit.
            this.DynamicLimitationElement.SetAttribute("max", tnElem.GetAttribute("max"));
            base.Initialize();
        }

        /// <summary>
        /// 設定値の編集
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "min":
                    // 最小値
                    int minValue;
                    if (!int.TryParse(value, out minValue))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // Only 0 and 1 pass. For example, "2" or "-1" is rejected here and never
                    // reaches the base class.
                    if ((minValue < 0) || (minValue > 1))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.InvalidValue);
                    }
                    break;

                case "max":
                    // 最大値
                    return new ValidateResult(XMAT.Properties.Resources.ReadOnly);

                default:
                    return base.SetAttribute(name, value);
            }

            // After a "min" passes the extra check, the base class still applies its own handling
            // and returns its own result.
            return base.SetAttribute(name, value);
        }
        #endregion // Setアトリビュート

    }
}
