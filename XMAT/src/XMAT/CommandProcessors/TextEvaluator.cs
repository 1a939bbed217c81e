/*
 * Checks a text value whose length limits are counted in encoded bytes, not characters. The
 * encoding is code page 932 when the current culture is ja-JP and 1252 otherwise. When LCD
 * characters are on, Util.ExtensionLangController does the conversion for the document's language
 * instead. Each limit (minBytes, maxBytes, validChars, regex, password, imeEnable) is read from
 * either the control element or the dynamic limitation element. SetAttribute lets the dynamic byte
 * range be narrowed only within the control's range. Display output masks passwords or upper-cases
 * text as configured.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Threading;

namespace XMAT.CommandProcessors
{
    internal class TextEvaluator : Evaluator
    {
        #region コンストラクタ
        public TextEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // 大文字変換
            this.IsUpperCase = bool.Parse(controlElement.GetAttribute("upperCase"));

            // LCD文字変換
            this.UseLcdChar = bool.Parse(controlElement.GetAttribute("useLcdChar"));

            // 言語(LCD表示用)
            this.extentionLang = (Util.ExtensionLangController.Lang)Enum.Parse(typeof(Util.ExtensionLangController.Lang), valueElement.OwnerDocument.DocumentElement.SelectSingleNode(string.Format("@{0}", "extensionLang")).InnerText);
        }
        #endregion // コンストラクタ

        #region パスワード表示
        /// <summary>
        /// The mask always has maxBytes asterisks, whatever the real length, so the display never
        /// shows how long the password is. Null or empty input is returned as is, so an unset
        /// password shows blank.
        /// </summary>
        public static string GetMaskedPasswordString(string rawValue, int maxBytes)
        {
            if (string.IsNullOrEmpty(rawValue)) { return rawValue; }

            // maxBytes分の「*」をつくる
            StringBuilder passwordString = new StringBuilder();
            Enumerable.Range(0, maxBytes).ToList().ForEach(index => passwordString.Append("*"));

            return passwordString.ToString();
        }

        public static string GetMaskedPasswordString(string rawValue, string maxBytes)
        {
            return TextEvaluator.GetMaskedPasswordString(rawValue, int.Parse(maxBytes));
        }
        #endregion // パスワード表示

        #region Setアトリビュート
        /// <summary>
        /// 設定値の編集
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            ValidateResult result = new ValidateResult();
            switch (name)
            {
                case "minBytes":
                    int minValue;

                    if (!int.TryParse(value, out minValue))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
                    }

                    // The new minimum is checked against the current dynamic maximum, so narrowing
                    // the range from both ends may need maxBytes set first (or minBytes first),
                    // depending on direction.
                    if (minValue > this.GetMaxBytes(SourceElementType.DynamicLimitation))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.TooLargerThanMaximum);
                    }

                    // UI定義の最小バイト数を取得
                    // The dynamic minimum may only be raised above the UI-defined minimum, never
                    // lowered below it.
                    if (minValue < this.GetMinBytes(SourceElementType.Control))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.Process_AttributeCannnotEnsmallThanUI);
                    }

                    // 文字列の最小長さを指定値にセット
                    this.DynamicLimitationElement.SetAttribute("minBytes", minValue.ToString());
                    break;
                case "maxBytes":
                    int maxValue;
                    if (!int.TryParse(value, out maxValue))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // Mirrors minBytes: the new maximum must stay at or above the dynamic minimum
                    // and at or below the control's maxBytes.
                    if (maxValue < this.GetMinBytes(SourceElementType.DynamicLimitation))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.TooSmallerThanMinimum);
                    }
                    if (maxValue > this.GetMaxBytes(SourceElementType.Control))
                    {
                        return new ValidateResult(XMAT.Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                    }
                    this.DynamicLimitationElement.SetAttribute("maxBytes", maxValue.ToString());
                    break;
                case "validChars":
                    // validChars and regex are stored without checking. A pattern that does not
                    // compile only fails later, when Validate builds the Regex.
                    this.DynamicLimitationElement.SetAttribute("validChars", value);
                    break;
                case "regex":
                    this.DynamicLimitationElement.SetAttribute("regex", value);
                    break;
                case "password":
                case "imeEnable":
                case "upperCase":
                case "useLcdChar":
                    return new ValidateResult(XMAT.Properties.Resources.ReadOnly);  // "読み取り専用"
                default:
                    return base.SetAttribute(name, value);
            }
            return result;
        }
        #endregion // Setアトリビュート

        #region setXXXの全体から切り出した共通部分
        // 最小バイト数を取得
        public int GetMinBytes(SourceElementType sourceElementType)
        {
            return int.Parse(this.GetLimitationSourceElement(sourceElementType).GetAttribute("minBytes"));
        }

        // 最大バイト数を取得
        public int GetMaxBytes(SourceElementType sourceElementType)
        {
            return int.Parse(this.GetLimitationSourceElement(sourceElementType).GetAttribute("maxBytes"));
        }

        // 入力可能文字を取得
        public string GetValidChars(SourceElementType sourceElementType)
        {
            return (this.GetLimitationSourceElement(sourceElementType).GetAttribute("validChars"));
        }

        // 入力文字を制限する正規表現を取得
        public string GetRegex(SourceElementType sourceElementType)
        {
            return (this.GetLimitationSourceElement(sourceElementType).GetAttribute("regex"));
        }

        // パスワードならtrue
        public bool GetIsPassword(SourceElementType sourceElementType)
        {
            return bool.Parse(this.GetLimitationSourceElement(sourceElementType).GetAttribute("password"));
        }

        // 漢字入力可能ならtrue
        public bool GetIsImeEnable(SourceElementType sourceElementType)
        {
            return bool.Parse(this.GetLimitationSourceElement(sourceElementType).GetAttribute("imeEnable"));
        }
        #endregion

        #region 値の編集
        /// <summary>
        /// An empty value is accepted only if the control may be omitted. Otherwise it is encoded
        /// to zero bytes and checked against minBytes like any other value.
        /// </summary>
        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            if (string.IsNullOrEmpty(value) && this.IsOmissible)
            {
                return new ValidateResult();
            }

            // Byte counts depend on the encoding: under 932 a kana or kanji character takes two
            // bytes, so "日本" counts as 4 against maxBytes.
            byte[] bytes = encodeChar(value);

            if (bytes.Length < this.GetMinBytes(sourceElementType))
            {
                return new ValidateResult(XMAT.Properties.Resources.TooShorterThanMinimum);
            }
            if (bytes.Length > this.GetMaxBytes(sourceElementType))
            {
                return new ValidateResult(XMAT.Properties.Resources.TooLongerThanMaximum);
            }

            string decodedValue = this.decodeChar(bytes);
            // A round trip through encode and decode must give back the same text. Characters the
            // encoding or LCD table cannot hold come back different and are rejected here.
            if (value != decodedValue)
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacter);
            }

            string validChars = this.GetValidChars(sourceElementType);
            // validChars is placed inside a character class as is, so it uses class syntax such as
            // "a-z0-9". For example, "a-z" with "abc" passes, but "ab1" fails.
            if (!String.IsNullOrEmpty(validChars) && !(new Regex(string.Format("^[{0}]+$", validChars)).IsMatch(value)))
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }

            string regex = this.GetRegex(sourceElementType);
            if (!string.IsNullOrEmpty(regex) && !new Regex(regex).IsMatch(value))
            {
                return new ValidateResult(XMAT.Properties.Resources.InvalidCharacterOrFormat);
            }

            return new ValidateResult();
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            string validChars = this.GetValidChars(SourceElementType.DynamicLimitation);
            return string.Format
            (
                "{0}{1} : {2} - {3}{4}",
                string.IsNullOrEmpty(validChars) ? string.Empty : string.Format("{0} : {1}\n", XMAT.Properties.Resources.ToolTipValidCharacters, Regex.Unescape(validChars)),
                XMAT.Properties.Resources.ToolTipEffectiveDigits,
                this.GetMinBytes(SourceElementType.DynamicLimitation), this.GetMaxBytes(SourceElementType.DynamicLimitation),
                this.GetIsImeEnable(SourceElementType.DynamicLimitation) ? string.Format("\n{0}", XMAT.Properties.Resources.ToolTipKanjiEnable) : string.Empty
            );
        }
        #endregion // 値の編集

        #region プロパティ
        public override int MaxLength
        {
            get { return this.GetMaxBytes(SourceElementType.DynamicLimitation); }
        }

        public override int MaxDisplayLength
        {
            get { return this.GetMaxBytes(SourceElementType.Control); }
        }
        #endregion

        public override string GetDisplayValue()
        {
            string rawValue = base.GetDisplayValue();
            if (this.GetIsPassword(SourceElementType.DynamicLimitation))
            {
                // Masks to MaxDisplayLength, the control's maxBytes, not to the dynamic limit or
                // the value's length.
                return TextEvaluator.GetMaskedPasswordString(rawValue, this.MaxDisplayLength);
            }

            return this.IsUpperCase ? rawValue.ToUpper() : rawValue;
        }

        public override string GetDisplayValue(string value)
        {
            if (this.GetIsPassword(SourceElementType.DynamicLimitation))
            {
                return TextEvaluator.GetMaskedPasswordString(value, this.MaxDisplayLength);
            }

            // When upper-casing, the value bypasses base.GetDisplayValue entirely. Otherwise the
            // base conversion is used.
            return this.IsUpperCase ? value.ToUpper() : base.GetDisplayValue(value);
        }

        #region フィールド

        public readonly bool IsUpperCase;
        public readonly bool UseLcdChar;

        #region プライベートメソッド
        /// <summary>
        /// 文字列をバイト配列に変換する(LCD文字を使用する場合はLCD文字として変換する)
        /// </summary>
        private Encoding _encoding = null;
        /// <summary>
        /// Both encodeChar and decodeChar go through getEncoding, so Validate's round trip uses the
        /// same encoding in both directions.
        /// </summary>
        private byte[] encodeChar(string value)
        {
            var encoding = this.getEncoding();
            if (this.UseLcdChar)
            {
                return Util.ExtensionLangController.ConvertLcdCharToHex(value, encoding, extentionLang);
            }

            return encoding.GetBytes(value);
        }

        /// <summary>
        /// エンコードを日本の時は932で諸外国は1252に設定している
        /// </summary>
        private Encoding getEncoding()
        {
            if (this._encoding != null) { return this._encoding; }

            // 932 and 1252 are Windows code pages. Encoding.GetEncoding throws if the runtime does
            // not provide them.
            this._encoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252);

            return this._encoding;
        }

        /// <summary>
        /// バイト配列を文字列に変換する(LCD文字を使用する場合はLCD文字として変換する)
        /// </summary>
        private string decodeChar(byte[] value)
        {
            var encoding = this.getEncoding();
            if (this.UseLcdChar)
            {
                return Util.ExtensionLangController.ConvertLcdCharFromHex(value, encoding, this.extentionLang);
            }

            return encoding.GetString(value);
        }
        #endregion // プライベートメソッド

        #region フィールド
        /// <summary>
        /// 設定対象の言語
        /// (LCD文字か通常文字かの判断をするのに使用する)
        /// </summary>
        private readonly Util.ExtensionLangController.Lang extentionLang;

        #endregion // フィールド
        #endregion // フィールド
    }
}
