using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;
using System.Windows.Forms;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// パスワード テキスト入力のためのコントロールです。内部に TextBox を持ちます。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <password maxLength="8" charAvailability="alphabetical" stringEncoding="US-ASCII">pass1234</password>
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// パスワード テキスト入力のためのコントロールの定義です。内部に TextBox を持ちます。
    /// 下記の例は、 パスワード テキスト入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <password maxLength="8" charAvailability="alphabetical" stringEncoding="US-ASCII" />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 パスワード テキスト入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/PasswordInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="TextInputControl" />
    internal class PasswordInputControl : TextInputControl
    {
        /// <summary>生テキスト</summary>
        private string rawValue;

        /// <summary>デフォルト値</summary>
        private readonly string defaultValue;

        /// <summary>コンストラクタです。</summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public PasswordInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // With no default value, an empty string is used so rawValue is never null.
            defaultValue = TextEvaluator.HasDefaultValue ? TextEvaluator.DefaultValue : string.Empty;
            rawValue = defaultValue;
        }

        /// <summary>
        /// 初期化します
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Every edit stores the typed text in rawValue.
            TextBox.TextChanged += ((sender, e) =>
            {
                // 生テキストを保存
                rawValue = TextBox.Text;
            });
        }

        /// <summary>
        /// 内部コントロールに現在入力されている値を返します。
        /// </summary>        
        /// <returns>
        /// 現在の内部コントロールの入力値
        /// </returns>
        protected override string GetCurrentControlValue()
        {
            // 入力値を返す
            // "*"では返さない
            return rawValue;
        }

        /// <summary>
        /// 要素に値を設定し、その値を用いて evaluator を更新します。
        /// </summary>
        /// <param name="value">属性値</param>
        protected override ValidateResult SetValue(string value)
        {
            ValidateResult results = base.SetValue(value);

            // 要素の更新に成功すると，生テキストを保存
            if (!results.IsError)
            {
                // rawValue is updated only when the value was accepted, so a rejected value does
                // not replace it.
                rawValue = value;
            }

            return results;
        }

        /// <summary>
        /// 内部コントロールに値を設定する
        /// </summary>
        /// <param name="value">値要素に設定する値</param>
        protected override void SetEditingControlValue(string value)
        {
            // The box shows the evaluator's display form rather than the given value, while
            // rawValue keeps the given value.
            base.SetEditingControlValue(TextEvaluator.GetDisplayValue());
            rawValue = value;
        }

        /// <summary>
        /// デフォルト値でクリアします。
        /// </summary>
        public override void Clear()
        {
            // The value element is reset to the default before the base clear, which reads from
            // it.
            TextEvaluator.ValueElement.InnerText = defaultValue;
            base.Clear();
        }
    }
}
