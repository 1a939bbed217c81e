/*
 * A text-box integer control that uses an InternalRtEvaluator for its length, valid characters and
 * validation.
 */
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 内部ルート番号入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// </summary>
    /// <seealso cref="IntInputControl" />
    internal class InternalRtInputControl : IntInputControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public InternalRtInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // intEvaluator must be set here, because IntInputControl's
            // ApplyEditingControlProperties reads its MaxLength and ValidChars.
            intEvaluator = new InternalRtEvaluator(controlElement, valueElement, valueElement);
            Evaluator = intEvaluator;
        }
    }
}
