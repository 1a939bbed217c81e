/*
 * Formats integer send values as decimal text left-padded with zeros to a fixed digit count, and
 * parses such text back. The count is usually taken from the length of the maximum value.
 */
using System;

namespace XMAT.CommandProcessors
{
    internal class ZeroPaddingValueConverter : IValueConverter
    {
        public static int GetPaddingDigitFromMaxValue(string maxValue)
        { return GetPaddingDigitFromMaxValue(long.Parse(maxValue)); }

        /// <summary>
        /// The digit count ignores the sign: "250" gives 3 and "-1000" gives 4. The string overload
        /// throws if the text is not a long.
        /// </summary>
        public static int GetPaddingDigitFromMaxValue(long maxValue)
        { return Math.Abs(maxValue).ToString().Length; }

        public ZeroPaddingValueConverter(int paddingDigit)
        { this.paddingDigit = paddingDigit; }

        private readonly int paddingDigit;

        /// <summary>
        /// 指定したコマンド送信値に対して、表示する文字列を返却する
        /// </summary>
        /// <param name="rawValue">送信値</param>
        /// <returns>表示する文字列</returns>
        public string GetDisplayValue(string rawValue)
        {
            if (!long.TryParse(rawValue, out long intValue)) { return string.Empty; }
            // The format is "D" plus the count, so with 3 digits 7 becomes "007" and -7 becomes
            // "-007"; text that is not a long gives an empty string.
            return intValue.ToString(string.Format("D{0}", paddingDigit));
        }

        public string GetDisplayValue(int rawValue)
        { return rawValue.ToString(string.Format("D{0}", paddingDigit)); }

        public int GetRawValue(string displayValue)
        { return !long.TryParse(displayValue, out long intValue) ? 0 : (int)intValue; }
    }
}
