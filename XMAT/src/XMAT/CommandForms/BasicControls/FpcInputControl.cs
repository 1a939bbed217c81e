using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// fpc 値入力のためのコントロールです。内部にテキストボックスを持ちます。
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <fpc />
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// fpc 値入力のためのコントロールの定義です。内部にテキストボックスを持ちます。
    /// 下記の例は、 fpc 値入力のためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <fpc />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 fpc 値入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/FpcInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="IntInputControl" />
    internal class FpcInputControl: IntInputControl
    {

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public FpcInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // The fpc evaluator replaces the base one and supplies the length and allowed
            // characters used by the base class.
            intEvaluator = new FpcEvaluator(controlElement, valueElement, valueElement);
            Evaluator = intEvaluator;
        }
        
    }
}
