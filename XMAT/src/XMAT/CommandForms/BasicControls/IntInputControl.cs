using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 整数値をテキスト入力するコントロールの基底クラスです。
    /// 内部にテキストボックスを持ち、入力可能文字と最大長を Evaluator から設定します。
    /// </summary>
    /// <remarks>
    /// <para>本コントロールは、 内部に使用するコントロールとして XTextBox クラスのインスタンスを持ちます。
    /// 要素ツリー中の位置によって、 本コントロールが basic control (制御要素または制限要素を兄弟要素として持つ) であることが規定されています。</para>
    /// <list type="bullet">
    /// <item type="Class" value="dec, fpc, lgrt, maid" />
    /// </list>
    /// </remarks>
    /// <seealso cref="FtbInputControl" />
    internal abstract class IntInputControl: FtbInputControl
    {
        /// <summary>
        /// 整数値evaluator
        /// </summary>
        protected IntEvaluator intEvaluator;

        /// <summary>
        /// コンストラクタです。引数を Control クラスのコンストラクタに渡し、内部コントロールを作成します。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public IntInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties() 
        {
            // Both limits come from the evaluator, so each subclass must assign intEvaluator in
            // its constructor before this runs.
            MaxLength = intEvaluator.MaxLength;
            ValidChars = intEvaluator.ValidChars;
            
            base.ApplyEditingControlProperties();
        }

        /// <summary>
        /// 内部コントロールに現在入力されている値を返します。
        /// 数値として解釈できる場合は正規化した文字列を返します。
        /// </summary>        
        /// <returns>
        /// 現在の内部コントロールの入力値
        /// </returns>
        protected override string GetCurrentControlValue()
        {
            // 入力値を返す
            string input = base.GetCurrentControlValue();
            long value;
            // Empty or non-numeric text is returned unchanged so the evaluator can report it.
            if (string.IsNullOrEmpty(input) || !long.TryParse(input, out value))
            {
                return input;
            }

            // Numeric text is normalised; "007" becomes "7" and "+5" becomes "5".
            return value.ToString();
        }
    }
}
