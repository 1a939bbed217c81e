using System.Xml;
using System.Windows.Forms;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// ダイヤルコード入力のためのコントロールです。 内部にテキストボックスを持ちます。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <dc maxDigit="32">1234567890*#</dc>
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// ダイヤルコード入力のためのコントロールの定義です。 内部にテキストボックスを持ちます。
    /// 入力された英字は大文字に変換されます。<br></br>
    /// 下記の例は、 ダイヤルコード入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <dc maxDigit="32">1234567890*#</dc>
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 ダイヤルコード入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/DcInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="FtbInputControl" />
    internal class DcInputControl : FtbInputControl
    {   
        /// <summary>
        /// ダイヤルコード入力Evaluator
        /// </summary>
        private DcEvaluator dcEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public DcInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換える
            dcEvaluator = new DcEvaluator(controlElement, valueElement, valueElement);
            // The dial-code evaluator replaces the base one so digit limits and allowed characters
            // come from it.
            Evaluator = dcEvaluator;

            // Letters are forced to upper case as typed, so stored dial codes never mix cases.
            TextBox.CharacterCasing = CharacterCasing.Upper;
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            // Both limits are read from the dynamic limitation element and so may change between
            // calls.
            MaxLength = dcEvaluator.GetMaxDigit(SourceElementType.DynamicLimitation);
            ValidChars = dcEvaluator.GetValidChars(SourceElementType.DynamicLimitation);

            // The text box limits are set before the base call so base processing works with the
            // current limits.
            base.ApplyEditingControlProperties();
        }
    }
}
