/*
 * Edits a MAC address in an upper-cased text box that accepts hex digits and hyphens, with the
 * length taken from the evaluator. Setting one of addressOctet1 to addressOctet6 either replaces
 * the stored value, when a dynamic limitation is violated, or refreshes the displayed text from
 * the evaluator.
 */
using System.Xml;
using System.Windows.Forms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// MAC アドレス値を入力するためのコントロールです。内部にテキストボックスを持ちます。
    /// 入力された英字は大文字に変換されます。
    /// </summary>
    /// <seealso cref="FtbInputControl" />
    internal class MacAddressInputControl : FtbInputControl
    {
        /// <summary>
        /// MACアドレス入力対応のEvaluator
        /// </summary>
        private MacAddressEvaluator macAddressEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public MacAddressInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            macAddressEvaluator = new MacAddressEvaluator(controlElement, valueElement, valueElement);
            // From here on, the base class validates and tracks status with the MAC evaluator.
            Evaluator = macAddressEvaluator;

            // The string holds the ranges 0-9, A-F and a-f plus a backslash-escaped hyphen.
            ValidChars = "0-9A-Fa-f\\-";
            // Lowercase hex letters are accepted and shown in uppercase.
            TextBox.CharacterCasing = CharacterCasing.Upper;
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            // The evaluator supplies the maximum number of characters, including separators.
            MaxLength = macAddressEvaluator.MaxLength;

            base.ApplyEditingControlProperties();
        }

        /// <summary>
        /// コントロールに属性を設定します。
        /// 下記の属性を設定可能です。<br></br>
        /// ●addressOctet1 ～ addressOctet6：各オクテットの値<br></br>
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        public override ValidateResult SetAttribute(string name, string value)
        {
            ValidateResult results = base.SetAttribute(name, value);
            // Dynamic-validation errors fall through so the value can be replaced. Other errors
            // are returned immediately.
            if (results.IsError && !results.IsDynamicValidationError)
            {
                return results;
            }

            // Only the six octet attributes change the address, and any other name leaves the text
            // untouched.
            if (name == "addressOctet1" || name == "addressOctet2" || name == "addressOctet3" ||
                name == "addressOctet4" || name == "addressOctet5" || name == "addressOctet6")
            {
                if (results.IsDynamicValidationError)
                {
                    // 値に制限違反がある場合は状態を変更し、値要素も置き換える
                    macAddressEvaluator.Status = ControlStatus.Changed;
                    // Status is set to Changed before the evaluator's value is written to the
                    // value element.
                    SetValue(macAddressEvaluator.Value);
                }
                else
                {
                    // Without a violation, only the displayed text is refreshed.
                    SetEditingControlValue(macAddressEvaluator.GetDisplayValue());
                }
            }

            // A dynamic-validation error is still returned after the replacement.
            return results;
        }
    }
}
