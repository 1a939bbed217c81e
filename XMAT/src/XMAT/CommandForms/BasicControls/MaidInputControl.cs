using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// maid 値入力のためのテキストボックスコントロールです。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <maidInput minLength="40" maxLength="40" />
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// maid 値入力のためのテキストボックスコントロールです。入力値が有効な場合、 テキストボックスから制御を離れる際に表示を正規化します。<br></br>
    /// 下記の例は、 maid 値入力のためのテキストボックスコントロールを含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <maidInput minLength="40" maxLength="40" />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 maid 値入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/MaidInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="IntInputControl" />
    internal class MaidInputControl : IntInputControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public MaidInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The maid evaluator replaces the base one and supplies the limits and display form.
            intEvaluator = new MaidEvaluator(controlElement, valueElement, valueElement);
            Evaluator = intEvaluator;
        }

        /// <summary>
        /// コントロールの初期化メソッドです。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // This handler is added after the base Validating handler, so normalising happens
            // after validation.
            TextBox.Validating += new System.ComponentModel.CancelEventHandler(textBox_Validating);
        }

        /// <summary>
        /// テキストボックスから制御を離れようとしたときのイベントハンドラです。
        /// 入力値が有効な場合に表示を正規化します。
        /// </summary>
        /// <param name="sender">編集コントロール</param>
        /// <param name="e">イベントデータ</param>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Evaluator.Status == ControlStatus.Validated)
            {
                // The flag keeps the text rewrite from starting change processing again.
                ignoreOnChange = true;
                SetEditingControlValue(Evaluator.GetDisplayValue());
                ignoreOnChange = false;
            }
        }

        /// <summary>
        /// ignoreOnChange フラグ
        /// </summary>
        private bool ignoreOnChange;

        /// <summary>
        /// コントロールが変更された場合にコントロールの値を更新します。
        /// </summary>
        /// <returns>評価結果</returns>
        public override ProcessResult DoOnChangeProcess()
        {
            // While the rewrite is in progress, an empty result is returned.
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
