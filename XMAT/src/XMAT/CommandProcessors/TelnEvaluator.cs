/*
 * Checks a digit string made only of 0–9, '*' and '#', whose length is capped by the "maxDigit"
 * attribute. The dynamic limitation's maxDigit may be set at run time between 1 and the control's
 * maxDigit. Validate, the tooltip and MaxLength use the dynamic cap, while MaxDisplayLength uses
 * the control's cap.
 */
using System.Text.RegularExpressions;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class TelnEvaluator : DigitEvaluator
    {
        //! Validチェック用の正規表現
        private readonly Regex validCharsRegex = new Regex("^[0123456789*#]*$");

        #region コンストラクタ
        public TelnEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }
        #endregion // コンストラクタ

        /// <summary>
        /// 桁数設定値
        /// </summary>
        public int GetMaxDigit(SourceElementType sourceElementType)
        {
            // Throws when the chosen element has no numeric "maxDigit" attribute.
            return int.Parse(this.GetLimitationSourceElement(sourceElementType).GetAttribute("maxDigit"));
        }

        #region 値の変更
        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return this.IsOmissible ? new ValidateResult() : new ValidateResult(XMAT.Properties.Resources.NotOmissible);
            }
            // The checks run in order (empty, then characters, then length), so a value with both
            // bad characters and too many digits reports the character error.
            if (!this.validCharsRegex.IsMatch(value))
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }
            // Length is counted in characters, so with maxDigit 4, "12*#" passes and "12345"
            // fails.
            if (this.GetMaxDigit(sourceElementType) < value.Length)
            {
                return new ValidateResult(XMAT.Properties.Resources.TooLongerThanMaximum);
            }
            return new ValidateResult();
        }
        #endregion // 値の変更

       #region Setアトリビュート
        /// <summary>
        /// 設定値の編集
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            switch (name)
            {
                case "maxDigit":
                    int maxValue;
                    if (!int.TryParse(value, out maxValue))
                    { 
                        return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat); 
                    }
                    if (maxValue < 1)
                    { 
                        return new ValidateResult(XMAT.Properties.Resources.TooSmallerThanMinimum); 
                    }
                    // The control's maxDigit is the upper bound, so the dynamic limit can only
                    // shrink or match it, never grow past it.
                    if (maxValue > this.GetMaxDigit(SourceElementType.Control))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                    }
                    this.DynamicLimitationElement.SetAttribute("maxDigit", maxValue.ToString());
                    break;
                default:
                    return base.SetAttribute(name, value);
            }
            return new ValidateResult();
        }
        #endregion // Setアトリビュート

        #region ツールチップ
        /// <summary>
        /// ツールチップ
        /// </summary>
        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Format
            (
                "{0} : {1}\n{2} : 1 - {3}",
                XMAT.Properties.Resources.ToolTipValidCharacters, string.Join(", ", "0-9", "*", "#"),
                XMAT.Properties.Resources.ToolTipEffectiveDigits, this.GetMaxDigit(SourceElementType.DynamicLimitation)
            );
        }
        #endregion

        #region プロパティ
        public override int MaxLength
        {
            get { return this.GetMaxDigit(SourceElementType.DynamicLimitation); }
        }

        public override int MaxDisplayLength
        {
            get { return this.GetMaxDigit(SourceElementType.Control); }
        }
        #endregion
    }
}
