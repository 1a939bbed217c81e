using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// 10 進数値入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <dec min="0" max="31" />
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// 10 進数値入力のためのコントロールの定義です。内部にテキストボックスを持ちます。
    /// 下記の例は、 10 進数値入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <dec min="0" max="7" />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 10 進数値入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/DecInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="IntInputControl" />
    internal class DecInputControl: IntInputControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public DecInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The decimal evaluator replaces the base one; the zero-padding check below casts to
            // it and relies on this.
            intEvaluator = new DecEvaluator(controlElement, valueElement, valueElement);
            Evaluator = intEvaluator;
        }
        
        /// <summary>
        /// コントロールの初期化メソッドです。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The handler is added in Initialize, so it runs after the base Validating handler
            // that was added when the text box was created.
            TextBox.Validating += new System.ComponentModel.CancelEventHandler(textBox_Validating);
        }

        /// <summary>
        /// テキストボックスから制御を離れようとしたときのイベントハンドラです。
        /// 入力値が有効で、 0 埋めオプションが有効な場合に表示を正規化します。
        /// </summary>
        /// <param name="sender">編集コントロール</param>
        /// <param name="e">イベントデータ</param>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a validated value with zero padding is rewritten, so an invalid entry stays as
            // typed for correction.
            if (Evaluator.Status == ControlStatus.Validated && ((DecEvaluator)intEvaluator).ZeroPadding)
            {
                // The flag makes the TextChanged raised by rewriting the text skip change
                // processing, so the value is not evaluated twice.
                ignoreOnChange = true;
                SetEditingControlValue(Evaluator.GetDisplayValue());
                ignoreOnChange = false;
            }
        }

        private bool ignoreOnChange;

        /// <summary>
        /// コントロールが変更された場合にコントロールの値を更新します。
        /// </summary>
        /// <returns>評価結果</returns>
        public override ProcessResult DoOnChangeProcess()
        {
            // While the flag is set, an empty result is returned and neither the value element nor
            // the status is touched.
            if (ignoreOnChange)
            {
                // TextBox_Validating による変更に対して, 処理をしない
                return new ProcessResult();
            }

            // 値をバインドされている要素に適用し
            // ひきつづき基底クラスのDoOnChangeProcess
            return base.DoOnChangeProcess();
        }

    }
}
