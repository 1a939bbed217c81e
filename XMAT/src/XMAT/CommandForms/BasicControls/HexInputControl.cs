/*
 * Edits a hexadecimal value in an upper-cased text box limited to two characters per byte of the
 * evaluator's ByteSize. When valid text loses focus, it is rewritten as the evaluator's display
 * value. The ignoreOnChange flag stops that rewrite from re-entering change processing. The dec,
 * bit and bit_le attributes either replace the stored value, when a dynamic limitation is
 * violated, or just refresh the displayed text.
 */
using System.Xml;
using System.Windows.Forms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 16 進数値入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// 入力された英字は大文字に変換されます。
    /// </summary>
    /// <seealso cref="FtbInputControl" />
    internal class HexInputControl : FtbInputControl
    {
        /// <summary>
        /// 16進数入力Evaluator
        /// </summary>
        private readonly HexEvaluator hexEvaluator;

        /// <summary>
        /// ignoreOnChange フラグ
        /// </summary>
        private bool ignoreOnChange;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public HexInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            hexEvaluator = new HexEvaluator(controlElement, valueElement, valueElement);
            // From here on, the base class validates and tracks status with the hex evaluator.
            Evaluator = hexEvaluator;

            TextBox.CharacterCasing = CharacterCasing.Upper;
            // This handler is added in the constructor, so it is attached once per control.
            TextBox.Validating += ((sender, e) =>
            {
                // 入力値が有効な場合に表示を正規化する
                if (Evaluator.Status == ControlStatus.Validated)
                {
                    // The rewrite raises TextChanged, and the flag makes DoOnChangeProcess ignore
                    // that one change.
                    ignoreOnChange = true;
                    SetEditingControlValue(Evaluator.GetDisplayValue());
                    ignoreOnChange = false;
                }
            });
        }

        /// <summary>
        /// コントロールが変更された場合にコントロールの値を更新します。
        /// </summary>
        /// <returns>評価結果</returns>
        public override ProcessResult DoOnChangeProcess()
        {
            // While the flag is set, an empty result is returned and no value update happens.
            if (ignoreOnChange)
            {
                // Validating による変更に対して, 処理をしない
                return new ProcessResult();
            }

            return base.DoOnChangeProcess();
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            // Each byte takes two hex digits, so a ByteSize of 4 allows 8 characters.
            MaxLength = hexEvaluator.ByteSize * 2;
            // Lowercase digits are allowed, and the text box converts them to uppercase.
            ValidChars = "0-9A-Fa-f";

            base.ApplyEditingControlProperties();
        }

        /// <summary>
        /// コントロールに属性を設定します。
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        public override ValidateResult SetAttribute(string name, string value)
        {
            ValidateResult results = base.SetAttribute(name, value);
            // Dynamic-validation errors fall through so that the value can be replaced below.
            // Other errors are returned immediately.
            if (results.IsError && !results.IsDynamicValidationError)
            {
                return results;
            }

            switch (name)
            {
                case "dec":
                case "bit":
                case "bit_le":
                    if (results.IsDynamicValidationError)
                    {
                        // 値に制限違反がある場合は値要素も置き換える
                        Evaluator.Status = ControlStatus.Changed;
                        // Status is set to Changed first, then the evaluator's value is written to
                        // the value element.
                        SetValue(hexEvaluator.Value);
                    }
                    else
                    {
                        // Without a limitation violation, only the displayed text is refreshed
                        // from the evaluator.
                        SetEditingControlValue(hexEvaluator.GetDisplayValue());
                    }
                    break;
                default:
                    // 何もしない
                    break;
            }

            // A dynamic-validation error is still returned to the caller after the value is
            // replaced.
            return results;
        }
    }
}
