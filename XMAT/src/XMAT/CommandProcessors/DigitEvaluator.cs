/*
 * Base for evaluators whose value is a string of digit characters ordered by a character table.
 * Each character is mapped through the table, and the mapped strings are compared ordinally;
 * characters missing from the table map to themselves. The minimum is the table's first key
 * repeated MinLength times, and the maximum is its last key repeated MaxLength times.
 * GetCalculatedControlValue steps a value up or down like an odometer over the table's key order:
 * a carry past the top adds a digit, a borrow past the bottom drops one, and null is returned once
 * the value leaves the range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// 数値を値として持つEvaluatorの抽象クラス
    /// 
    /// 数値コントロールは比較文字列変換テーブルの'0','1','2'... に相当する文字列から構成される文字列を値とする
    ///     最小値は同テーブルの最初の文字で構成される MinLength 桁の文字列
    ///     最大値は同テーブルの最後の文字で構成される MaxLength 桁の文字列
    /// </summary>
    internal abstract class DigitEvaluator : Evaluator
    {
        /// <summary>
        /// 値を数値変換する際の文字列変換テーブル（'0','1'...もしくはそれに相当するもの）
        /// 通常は baseCharConversionDictionaryForCompare と同じもの
        /// 指定が無い場合 baseCharConversionDictionaryForCompare と同じものが指定される
        /// </summary>
        protected Dictionary<char, char> CharConversionDictionaryForCompare =
                                         baseCharConversionDictionaryForCompare;

        /// <summary>
        /// With no order string the shared base table is returned. Otherwise only characters of
        /// charOrder matching the class "[validChars]" are kept, and they are mapped to '0', '1', …
        /// in order. For example, charOrder "#0*1" with validChars "0-9*#" gives '#'→'0', '0'→'1',
        /// '*'→'2', '1'→'3'. A repeated character makes Add throw, and an eleventh character maps
        /// past '9' to ':'.
        /// </summary>
        public static Dictionary<char, char> GetCharConversionDictionaryForCompare(string charOrder, string validChars)
        {
            if (string.IsNullOrEmpty(charOrder))
            { return baseCharConversionDictionaryForCompare; }

            var dic = new Dictionary<char, char>();
            Regex reg = new Regex(string.Format("^[{0}]+$", validChars));
            List<char> orderedList = new List<char>();

            // valueで使用されている文字だけを抽出した charOrder と等しい文字を持つ List を作成する
            foreach (var c in charOrder)
            { if (reg.IsMatch(c.ToString())) orderedList.Add(c); }

            // ディクショナリの値を作成
            char charValue = '0';
            foreach (var c in orderedList)
            {
                dic.Add(c, charValue);
                charValue++;
            }
            return dic;
        }

        /// <summary>
        /// limitationElement や dynamicLimitationElement は null ではないことを前提に記述
        /// </summary>
        public DigitEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Length matching is checked only when the attribute is exactly "true".
            isValidateDigitNumberMatched = (controlElement.GetAttribute("validateDigitNumberMatched") == "true");
        }

        private readonly bool isValidateDigitNumberMatched;

        /// <summary>
        /// 値を比較する
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override int CompareTo(object other)
        { return Compare(Value, ((DigitEvaluator)other).Value); }

        public int Compare(string startRawValue, string endRawValue)
        {
            // When the first value is longer, the second is right-padded with '0' to the same
            // length. If they are then equal, the longer one counts as greater: Compare("120",
            // "12") returns 1.
            string start = string.Copy(startRawValue);
            string end = string.Copy(endRawValue);

            if (start.Length > end.Length)
            {
                end = end.PadRight(start.Length, '0');
                if (start == end) { return 1; }
            }

            // Both strings go through the table before the ordinal comparison, so with the base
            // table '*' (A) and '#' (B) sort above '9': Compare("9", "*") is negative.
            return string.Compare(GetStringForCompare(start, CharConversionDictionaryForCompare), GetStringForCompare(end, CharConversionDictionaryForCompare),
                                  StringComparison.Ordinal);
        }

        public bool ValidateDigitNumberMatched(object other)
        {
            // When the flag is off, any lengths pass; when it is on, the two values must have
            // exactly the same length. other must be a DigitEvaluator or the cast throws.
            if (!isValidateDigitNumberMatched) { return true; }
            return Value.Length == ((DigitEvaluator)other).Value.Length;
        }

        public static string GetStringForCompare(string sourceString, Dictionary<char, char> compareDictionary)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in sourceString)
            { sb.Append(compareDictionary.ContainsKey(c) ? compareDictionary[c] : c); }
            return sb.ToString();
        }

        /// <summary>
        /// 数字コントロールの最小ケタ数を返す
        /// </summary>
        protected virtual int MinLength { get { return 1; } }

        public override string GetMinControlValue()
        {
            StringBuilder sb = new StringBuilder();
            // 文字列比較に先立ち行われる「文字」コンバートテーブルのキーを取得
            // 一文字目が最小値
            char minChar = CharConversionDictionaryForCompare.Keys.First();

            for (int i = 0; i < MinLength; i++)
            { sb.Append(minChar); }

            return sb.ToString();
        }

        public override string GetMaxControlValue()
        {
            StringBuilder sb = new StringBuilder();
            // 文字列比較に先立ち行われる「文字」コンバートテーブルのキーを取得
            // 最終文字が最大値
            char maxChar = CharConversionDictionaryForCompare.Keys.Last();

            for (int i = 0; i < MaxLength; i++)
            { sb.Append(maxChar); }

            return sb.ToString();
        }

        /// <summary>
        /// 指定された値（文字列）に対して増減を行い
        /// コントロールが取り得る値の範囲に収まっていれば、増減後の値を返し、
        /// そうでなければNULLを返す
        /// </summary>
        /// <param name="baseValue"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        public override string GetCalculatedControlValue(string baseValue, int delta)
        {
            // An empty base value, or one already outside the range, gives null. A delta of 0
            // returns the base value unchanged.
            if (string.IsNullOrEmpty(baseValue)) { return null; }

            string result = baseValue;
            string limitationMinValue = GetMinControlValue();
            string limitationMaxValue = GetMaxControlValue();

            if (!contains(limitationMinValue, baseValue, limitationMaxValue)) { return null; }

            // Each unit step is checked separately, and the first step that fails or leaves the
            // range returns null rather than clamping. With the base table, "98" and delta 3 goes
            // through "99" and "9*" to "9#".
            foreach (int n in Enumerable.Range(0, Math.Abs(delta)))
            {
                result = delta >= 0 ?
                                 getNextValue(result) : // delta が正
                                 getPreviousValue(result); // delta が負
                if (string.IsNullOrEmpty(result) || !contains(limitationMinValue, result, limitationMaxValue)) { return null; }
            }
            return result;
        }

        /// <summary>
        /// The lower bound is tested only when the value is no longer than the minimum, and the
        /// upper bound only when it is at least as long as the maximum; other lengths count as in
        /// range here. getNextValue and getPreviousValue check the length limits separately.
        /// </summary>
        private bool contains(string minValue, string value, string maxValue)
        {
            // valueの桁数が minValue.Length 以下で min が value より大きい
            if (value.Length <= minValue.Length && Compare(minValue, value) > 0) { return false; }
            // valueの桁数が maxValue.Length 以上で value が max より大きい
            if (value.Length >= maxValue.Length && Compare(value, maxValue) > 0) { return false; }
            // 範囲内
            return true;
        }

        /// <summary>
        /// 指定された値の次の値を返す（最大ケタ数を超える場合はNULLを返す）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string getNextValue(string value)
        {
            // 文字列比較に先立ち行われる「文字」コンバートテーブルのキーを取得
            List<char> sortedValues = CharConversionDictionaryForCompare.Keys.ToList();
            // An empty table has no characters to step through, so no next value exists.
            if (sortedValues.Count == 0) { return null; }

            char minChar = sortedValues.First();
            char maxChar = sortedValues.Last();

            // 一文字毎に操作したいのでlist化
            List<char> resultList = new List<char>();
            resultList.AddRange(value);

            // Overflow of every digit turns all digits to the lowest character and adds one more
            // in front; with the base table "##" becomes "000".
            if (resultList.All(c => c == maxChar)) // 全ての桁が最大だった時
            {
                foreach (var i in Enumerable.Range(0, resultList.Count)) { resultList[i] = minChar; }
                resultList.Insert(0, minChar);
            }
            else // 全ての桁が最大ではないとき（通常のケース）
            {
                // The rightmost digit below the top is moved one key higher, and every digit to
                // its right is reset to the lowest character: "1#" becomes "20".
                for (int i = resultList.Count - 1; i >= 0; i--)
                {
                    char thisChar = resultList[i];
                    if (thisChar != maxChar) // 最大でない桁を探して、それより下の位の桁をminにして前後の桁は同じ
                    {
                        resultList[i] = sortedValues[sortedValues.IndexOf(thisChar) + 1];
                        for (int m = i + 1; m < resultList.Count; m++) { resultList[m] = minChar; }
                        break;
                    }
                }
            }
            // A carry that makes the value longer than MaxLength gives null.
            return (resultList.Count <= MaxLength) ? string.Join(string.Empty, resultList) : null;
        }
        private string getPreviousValue(string value)
        {
            // 文字列比較に先立ち行われる「文字」コンバートテーブルのキーを取得
            List<char> sortedValues = CharConversionDictionaryForCompare.Keys.ToList();
            // An empty table has no characters to step through, so no previous value exists.
            if (sortedValues.Count == 0) { return null; }

            char minChar = sortedValues.First();
            char maxChar = sortedValues.Last();

            List<char> resultList = new List<char>();
            resultList.AddRange(value);
            // 全ての桁が最小値ならば
            if (resultList.All(c => c == minChar))
            {
                // 最上位の桁までminなら、（resultListから)その桁を削除しそれ以外の桁を最大値に
                resultList.RemoveAt(0);
                // When every digit is already the lowest, the leading digit is dropped and the
                // rest become the highest character. With the base table "00" becomes "#", and "0"
                // becomes an empty string, which the length check rejects.
                foreach (int i in Enumerable.Range(0, resultList.Count))
                { resultList[i] = maxChar; }
            }
            else // 全ての桁が最小ではない時
            {
                // 下位の桁から順に、最小値ではない桁をさがし
                for (int i = resultList.Count - 1; i >= 0; i--)
                {
                    // The rightmost digit above the lowest is moved one key lower, and every digit
                    // to its right becomes the highest character: "20" becomes "1#".
                    char thisChar = resultList[i];
                    if (thisChar != minChar) // 最小値ではない桁を見つけたら
                    {
                        // その桁を１つ前の値にして、それより下の桁は最大値に
                        resultList[i] = sortedValues[sortedValues.IndexOf(thisChar) - 1];
                        // それより下位の桁を最大値にして前後の桁は同じ
                        for (int m = i + 1; m < resultList.Count; m++) { resultList[m] = maxChar; }
                        break;
                    }
                }
            }
            // Results shorter than MinLength give null.
            return (resultList.Count >= MinLength) ? string.Join(string.Empty, resultList) : null;
        }

        /// <summary>
        /// Digits map to themselves, while '*' and '#' map to 'A' and 'B' so that they sort after
        /// '9'. The insertion order makes '0' the lowest key and '#' the highest.
        /// </summary>
        protected static Dictionary<char, char> baseCharConversionDictionaryForCompare = new Dictionary<char, char>()
                                                                          { {'0', '0'},
                                                                            {'1', '1'},
                                                                            {'2', '2'},
                                                                            {'3', '3'},
                                                                            {'4', '4'},
                                                                            {'5', '5'},
                                                                            {'6', '6'},
                                                                            {'7', '7'},
                                                                            {'8', '8'},
                                                                            {'9', '9'},
                                                                            {'*', 'A'},
                                                                            {'#', 'B'}
                                                                          };
    }
}
