/*
 * Maps integer send values to display labels, with a per-value visibility flag kept in a second
 * dictionary with the same keys. The constructor reads the control's "options" attribute in one of
 * two forms. The first is a space-separated list of integers whose labels come from elements under
 * "strings" named by control id plus value. The second is a single name of a definition element
 * under the options node, whose option children give value and label. Options can later be
 * replaced in bulk, added, relabelled, removed or hidden. Reverse lookups see only visible
 * options.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// 表示する文字列とXML制御情報に保持されているコマンド送信値の対応を返すクラス
    /// </summary>
    internal class SelectValueConverter : IValueConverter
    {
        /// <summary>
        /// 表示する文字列と送信時の値の対応を保持するディクショナリ
        /// （キー：送信時の値、値：UI上の文字列）
        /// </summary>
        private readonly Dictionary<int, string> valueLabelDictionary;
        /// <summary>
        /// 送信時の値と表示する文字列の可視関係を保持するディクショナリ
        /// （キー：送信時の値、値：可視かどうかを示すブール値）
        /// </summary>
        private readonly Dictionary<int, bool> valueVisibleDictionary;
        /// <summary>
        /// 表示する文字列と送信時の値の対応を保持するoption要素のリスト
        /// </summary>
        protected readonly XmlNodeList OptionNodeList;

        /// <summary>
        /// 表示する文字列とXML制御情報に保持されているコマンド送信値の対応を返すクラスのインスタンスを初期化する
        /// </summary>
        /// <param name="controlElement">制御コントロールのXmlElement</param>
        /// <param name="valueElement">command値用XmlElement</param>
        public SelectValueConverter(XmlElement controlElement, XmlElement valueElement)
            : this(controlElement, valueElement, "selectOptions") { }
        /// <summary>
        /// 表示する文字列とXML制御情報に保持されているコマンド送信値の対応を返すクラスのインスタンスを初期化する
        /// </summary>
        /// <param name="controlElement">制御コントロールのXmlElement</param>
        /// <param name="valueElement">command値用XmlElement</param>
        /// <param name="optionsNodeName">選択肢定義を保持する要素名</param>
        protected SelectValueConverter(XmlElement controlElement, XmlElement valueElement, string optionsNodeName)
        {
            valueLabelDictionary = new Dictionary<int, string>();
            valueVisibleDictionary = new Dictionary<int, bool>();

            // ドキュメント要素
            XmlElement documentElement = valueElement.OwnerDocument.DocumentElement;
            // With no options attribute, both dictionaries stay empty and OptionNodeList stays
            // null.
            string optionsAttribute = controlElement.GetAttribute("options");

            if (string.IsNullOrEmpty(optionsAttribute)) { return; }

            // 選択肢値を空白区切りの整数で記述する方式と、選択肢定義要素名を記述する方式がある
            string[] optionsValues = optionsAttribute.Split(new char[] { ' ' },
                                                            StringSplitOptions.RemoveEmptyEntries);

            // The list form is chosen only if every token parses as an integer.
            bool optionValueCanConvertToInt = true;
            foreach (string optionValue in optionsValues)
            {
                if (!int.TryParse(optionValue, out _))
                {
                    optionValueCanConvertToInt = false;
                    break;
                }
            }

            // A single non-integer token is treated as a definition name; several tokens with any
            // non-integer among them are rejected. "1 2 3" is a list, "speedOptions" is a name,
            // and "1 fast" throws.
            if (!optionValueCanConvertToInt && optionsValues.Length != 1)
            { throw new ControlException(controlElement, string.Format("Specified options({0}) is invalid.", optionsAttribute)); }

            if (optionValueCanConvertToInt)
            {
                // controlElement のid属性値からコントロール識別IDを得る
                string thisID = controlElement.GetAttribute("id");

                XmlNode stringsNode = documentElement.SelectSingleNode("strings");
                foreach (string optionValue in optionsValues)
                {
                    // thisIDとoptionValue(整数の文字列表現)を連結した名前で、stringsの要素を探索する
                    XmlNode targetStringElement = stringsNode.SelectSingleNode(thisID + optionValue);
                    // 対応する要素が無ければエラーとする
                    if (targetStringElement == null)
                    { throw new ControlException(controlElement, string.Format("The Corresponding strings/string Element is not found in option {0}.", optionValue)); }

                    SetOption(int.Parse(optionValue), ((XmlElement)targetStringElement).InnerText);
                }

                // In the list form OptionNodeList is never set, so it stays null.
                return;
            }

            // The definition is looked up as options node name plus "/" plus the attribute value,
            // for example "selectOptions/speedOptions"; if it is absent, the constructor throws.
            XmlElement optionsElement = documentElement.SelectSingleNode(string.Format("{0}/{1}", optionsNodeName, optionsAttribute)) as XmlElement;
            if (optionsElement == null)
            { throw new ControlException(controlElement, string.Format("The specified options element could not found in Resource XML")); }

            OptionNodeList = optionsElement.SelectNodes("option");
            foreach (XmlNode optionNode in OptionNodeList)
            {
                XmlElement optionElement = (XmlElement)optionNode;
                // Every option's value must be an integer here; int.Parse throws otherwise. The
                // option's inner text becomes the label.
                SetOption(int.Parse(optionElement.GetAttribute("value")), optionNode.InnerText);
            }
        }

        /// <summary>
        /// 記録している選択肢値対応テーブルをクリアする
        /// </summary>
        public void ClearOptions()
        {
            valueLabelDictionary.Clear();
            valueVisibleDictionary.Clear();
        }

        /// <summary>
        /// 記録している選択肢値対応テーブルを指定した option 要素のリストをもとに初期化する
        /// </summary>
        /// <param name="optionList">選択肢値対応テーブルを初期化するためのoption要素群のリスト</param>
        public void ImportOptions(XmlNodeList optionList)
        {
            // The previous table is discarded first, so every imported option starts visible.
            ClearOptions();

            // option ノードを value属性値を整数変換した値とともに辞書に登録する 表示制御用の辞書にも登録
            foreach (XmlElement optionElement in optionList)
            {
                // Values that are not integers, or are negative, are skipped without error.
                if (int.TryParse(optionElement.GetAttribute("value"), out int value) && value >= 0)
                { SetOption(value, optionElement.InnerText); }
            }
        }

        /// <summary>
        /// 選択肢値対応テーブルを更新して設定する
        /// </summary>
        /// <param name="value">対応するコマンド送信時の値</param>
        /// <param name="label">表示する文字列</param>
        public void SetOption(int value, string label)
        {
            // An existing value keeps its visibility flag when relabelled, so a hidden option 3
            // stays hidden; new values start visible.
            if (valueLabelDictionary.ContainsKey(value)) { valueLabelDictionary[value] = label; }
            else { valueLabelDictionary.Add(value, label); }
            if (!valueVisibleDictionary.ContainsKey(value)) { valueVisibleDictionary.Add(value, true); }
        }

        /// <summary>
        /// 選択肢値対応テーブルから指定した選択肢テーブルを削除する
        /// </summary>
        /// <param name="value">削除する要素の持つコマンド送信時の値</param>
        public void RemoveOption(int value)
        {
            if (valueLabelDictionary.ContainsKey(value)) { valueLabelDictionary.Remove(value); }
            if (valueVisibleDictionary.ContainsKey(value)) { valueVisibleDictionary.Remove(value); }
        }

        /// <summary>
        /// 指定した選択肢値対応テーブルを表示するかどうかを設定する
        /// </summary>
        /// <param name="value">操作対象とする選択肢値対応テーブルの選択肢値</param>
        /// <param name="visible">設定する可視状態値</param>
        public void SetOptionVisible(int value, bool visible)
        {
            // Values not in the table are ignored, and no entry is created for them.
            if (valueVisibleDictionary.ContainsKey(value)) { valueVisibleDictionary[value] = visible; }
        }

        /// <summary>
        /// 指定した選択肢値対応テーブルが表示状態かどうかを返却する
        /// </summary>
        /// <param name="value">調査対象とする選択肢値対応テーブルの選択肢値</param>
        /// <returns>指定した選択肢値対応テーブルが表示状態なら true 、そうでなければ false</returns>
        public bool IsOptionVisible(int value)
        {
            // Unknown values report false, the default of bool.
            valueVisibleDictionary.TryGetValue(value, out bool visible);
            return visible;
        }

        /// <summary>
        /// 指定したコマンド送信値に対して、表示する文字列を返却する
        /// </summary>
        /// <param name="rawValue">送信値</param>
        /// <returns>表示する文字列</returns>
        public string GetDisplayValue(int rawValue)
        {
            // An unknown integer gives null, while the string overload gives an empty string for
            // input that is not an integer.
            valueLabelDictionary.TryGetValue(rawValue, out string displayValue);
            return displayValue;
        }

        /// <summary>
        /// 指定したコマンド送信値に対して、表示する文字列を返却する
        /// </summary>
        /// <param name="rawValue">送信値</param>
        /// <returns>表示する文字列</returns>
        public string GetDisplayValue(string rawValue)
        {
            return int.TryParse(rawValue, out int result) ? GetDisplayValue(result) : string.Empty;
        }

        /// <summary>
        /// 指定した表示文字列に対して、コマンド送信値を返却する
        /// </summary>
        /// <param name="displayValue">表示文字列</param>
        /// <returns>コマンド送信値</returns>
        public int GetRawValue(string displayValue)
        {
            // Only visible options are searched, and the first label match in enumeration order
            // wins; no match returns -1.
            foreach (KeyValuePair<int, string> pair in GetVisibleRawAndDisplayValueDictionary())
            {
                if (pair.Value == displayValue) { return pair.Key; }
            }
            return -1;
        }

        /// <summary>
        /// 表示されている選択肢値対応テーブルにふくまれる表示文字列のリストを返却する
        /// </summary>
        /// <returns>選択肢値対応テーブルにふくまれる表示文字列のリスト</returns>
        public List<string> GetVisibleDisplayValueList()
        {
            List<string> valueList = new List<string>();

            // Labels are returned in the label dictionary's enumeration order, skipping values
            // whose flag is false or missing.
            foreach (int key in valueLabelDictionary.Keys)
            {
                valueVisibleDictionary.TryGetValue(key, out bool visible);
                if (visible) { valueList.Add(valueLabelDictionary[key]); }
            }
            return valueList;
        }

        /// <summary>
        /// 選択肢値対応テーブルにふくまれる表示文字列のリストを全て返却する
        /// </summary>
        /// <returns>選択肢値対応テーブルにふくまれる表示文字列のリスト</returns>
        public List<string> GetAllDisplayValueList()
        {
            List<string> valueList = new List<string>();

            foreach (string label in valueLabelDictionary.Values) { valueList.Add(label); }
            return valueList;
        }

        /// <summary>
        /// 表示されている選択肢のコマンド送信値をキー、表示文字列を値とした辞書を返却する
        /// </summary>
        /// <returns>表示されている選択肢のコマンド送信値をキー、表示文字列を値とした辞書</returns>
        public Dictionary<int, string> GetVisibleRawAndDisplayValueDictionary()
        {
            Dictionary<int, string> valueDictionary = new Dictionary<int, string>();

            foreach (KeyValuePair<int, string> pair in valueLabelDictionary)
            {
                if (valueVisibleDictionary.TryGetValue(pair.Key, out bool visible) && visible)
                { valueDictionary.Add(pair.Key, pair.Value); }
            }
            return valueDictionary;
        }

        /// <summary>
        /// 選択肢値対応テーブルにふくまれる表示文字列のアクセスキーアンパサンド(&amp;)を削除する
        /// </summary>
        public void RemoveAccessKeyAmpersandFromLabel()
        {
            Dictionary<int, string> temp = new Dictionary<int, string>();
            // 列挙中の辞書は更新できないので、置きかえ先の辞書に登録した後で
            // もとの辞書を更新する

            foreach (KeyValuePair<int, string> pair in valueLabelDictionary)
            { temp.Add(pair.Key, CommandProcessor.GetAccessKeyRemovedString(pair.Value)); }

            // Only labels change; keys and visibility flags are left as they were.
            foreach (KeyValuePair<int, string> pair in temp)
            { valueLabelDictionary[pair.Key] = pair.Value; }
        }
    }
}
