/*
 * Extends the select converter with colours: the options come from the "colorBoxOptions"
 * definitions, and each option may also carry a foreground and a background colour. Colours are
 * stored per option value as text and looked up by the same text, with system colours used for any
 * value that has no entry.
 */
using System.Xml;
using System.Collections.Generic;
using System.Drawing;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// 表示する文字列とXML制御情報に保持されているコマンド送信値の対応を返すクラス(colorBox/colorGroupコントロール用）
    /// </summary>
    internal class ColorBoxValueConverter : SelectValueConverter
    {
        // 選択肢値ごとの前景色情報
        private readonly Dictionary<string, System.Drawing.Color> valueForeColorDictionary;
        // 選択肢値ごとの背景色情報
        private readonly Dictionary<string, System.Drawing.Color> valueBackColorDictionary;
        /// <summary>
        /// True only when showOptionDescription is exactly "true".
        /// </summary>
        public readonly bool IsShowDescription;

        /// <summary>
        /// 表示する文字列とXML制御情報に保持されているコマンド送信値の対応を返すクラス(ColorBoxValueConverter)のインスタンスを初期化する
        /// </summary>
        /// <param name="controlElement">制御コントロールのXmlElement</param>
        /// <param name="valueElement">command値用XmlElement</param>
        public ColorBoxValueConverter(XmlElement controlElement, XmlElement valueElement)
            : base(controlElement, valueElement, "colorBoxOptions")
        {
            valueForeColorDictionary = new Dictionary<string, System.Drawing.Color>();
            valueBackColorDictionary = new Dictionary<string, System.Drawing.Color>();

            IsShowDescription = (controlElement.GetAttribute("showOptionDescription") == "true");

            // option要素を一個ずつ取り出していく
            foreach (XmlElement optionElement in OptionNodeList)
            {
                // Options whose value is not an integer are skipped. Keys are stored in canonical
                // integer form, so an option "007" is stored as "7" and GetForeColor("007") falls
                // back to the default. A second option with the same integer value makes Add
                // throw.
                if (!int.TryParse(optionElement.GetAttribute("value"), out int value)) { continue; }

                valueForeColorDictionary.Add(value.ToString(),
                                              ColorBoxEvaluator.GetColorFromAttributeValue(optionElement.GetAttribute("foreColor")));
                valueBackColorDictionary.Add(value.ToString(),
                                              ColorBoxEvaluator.GetColorFromAttributeValue(optionElement.GetAttribute("backColor")));
            }
        }

        /// <summary>
        /// 選択肢値に対応する前景色を取得する
        /// </summary>
        /// <param name="value">選択肢値</param>
        /// <returns>前景色</returns>
        public Color GetForeColor(string value)
        {
            // Values with no colour entry get the system control text colour.
            if (!valueForeColorDictionary.TryGetValue(value, out Color foreColor))
            { foreColor = SystemColors.ControlText; }
            return foreColor;
        }

        /// <summary>
        /// 選択肢値に対応する背景色を取得する
        /// </summary>
        /// <param name="value">選択肢値</param>
        /// <returns>背景色</returns>
        public Color GetBackColor(string value)
        {
            // Values with no colour entry get the system control background colour.
            if (!valueBackColorDictionary.TryGetValue(value, out Color backColor))
            { backColor = SystemColors.Control; }
            return backColor;
        }
    }
}
