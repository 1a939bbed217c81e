using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// lgrt 値入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// </summary>
    /// <example>
    /// <code><![CDATA[
    /// <lgrt />
    /// ]]>
    /// </code>
    /// </example>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// lgrt 値入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// 下記の例は、 lgrt 値入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <lgrt />
    /// ～～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 lgrt 値入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/LgrtInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="IntInputControl" />
    internal class LgrtInputControl : IntInputControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public LgrtInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The evaluator replaces the base one and supplies the length and allowed characters.
            intEvaluator = new LgrtEvaluator(controlElement, valueElement, valueElement);
            Evaluator = intEvaluator;
        }
     
    }
}
