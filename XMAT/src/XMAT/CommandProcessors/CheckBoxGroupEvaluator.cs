/*
 * A check-box evaluator for the group form whose value is kept in the "value" attribute of its
 * value element. Setting the "value" attribute goes through the inherited SetValue path, so it
 * gets that path's checks; every other attribute name is handled by the base class.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// グラフィック表示のためのグループ型制御コントロール(checkGroup)を表現する評価クラス
    /// </summary>
    internal class CheckBoxGroupEvaluator : CheckBoxEvaluator
    {
        /// <summary>
        /// グラフィック表示のためのグループ型制御コントロール(checkGroup)を表現する評価クラスのインスタンスを生成する
        /// </summary>
        /// <param name="controlElement">Resource内の制御コントロール属性群</param>
        /// <param name="valueElement">command内のcommand値属性群</param>
        /// <param name="dynamicLimitationElement"></param>
        public CheckBoxGroupEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement) { }

        /// <summary>
        /// "value" is routed through SetValue rather than written directly; all other names fall
        /// through to CheckBoxEvaluator.
        /// </summary>
        public override ValidateResult SetAttribute(string name, string value)
        {
            if (name == "value") { return SetValue(value); }
            return base.SetAttribute(name, value);
        }

        public override string Value
        {
            get { return ValueElement.GetAttribute("value"); }
            protected set { ValueElement.SetAttribute("value", value); }
        }
    }
}
