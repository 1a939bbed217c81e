/*
 * Converts between an integer send value and a subnet mask label by using the value as an index
 * into a static label list. The list is built once from SubnetMaskEvaluator's options for 0 to 32
 * and then reversed. Looking up a label returns its index, or -1 when the label is not in the
 * list.
 */
using System;
using System.Collections.Generic;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// サブネットマスクの表示文字列をコマンド送信値に変換するクラス
    /// </summary>
    internal class SubnetMaskValueConverter : IValueConverter
    {
        /// <summary>
        /// コマンド送信値を番号とした表示文字列のリスト
        /// </summary>
        static readonly List<string> displayValueList;

        /// <summary>
        /// 表示文字列のリストを初期化する
        /// </summary>
        static SubnetMaskValueConverter()
        {
            displayValueList = new List<string>();

            foreach (SubnetMaskOption option in SubnetMaskEvaluator.GetSubnetMaskOptionList(0, 32))
            { displayValueList.Add(option.Label); }

            // After reversal, index 0 holds the label of the last option in the evaluator's list,
            // and the raw value is the position in this reversed order.
            displayValueList.Reverse();
        }

        /// <summary>
        /// 指定したコマンド送信値に対して、表示する文字列を返却する
        /// </summary>
        /// <param name="rawValue">送信値</param>
        /// <returns>表示する文字列</returns>
        public string GetDisplayValue(string rawValue)
        {
            string result = string.Empty;

            // Text that does not parse as an integer gives an empty string.
            if (int.TryParse(rawValue, out int value)) { result = GetDisplayValue(value); }

            return result;
        }

        /// <summary>
        /// 指定したコマンド送信値に対して、表示する文字列を返却する
        /// </summary>
        /// <param name="rawValue">送信値</param>
        /// <returns>表示する文字列</returns>
        public string GetDisplayValue(int rawValue)
        {
            // Indexes outside the list, including negative ones, give an empty string.
            if (rawValue >= 0 && rawValue < displayValueList.Count) { return displayValueList[rawValue]; }
            return string.Empty;
        }

        /// <summary>
        /// 指定した表示文字列に対して、コマンド送信値を返却する
        /// </summary>
        /// <param name="displayValue">表示文字列</param>
        /// <returns>コマンド送信値</returns>
        public int GetRawValue(string displayValue)
        { return displayValueList.IndexOf(displayValue); }
    }
}
