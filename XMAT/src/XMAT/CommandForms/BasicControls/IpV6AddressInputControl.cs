using System.Xml;
using XMAT.CommandProcessors;
using System.Windows.Forms;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// Internet Protocol version 6（IPv6）のアドレス値を入力するためのコントロールです。内部にテキストボックスを持ちます。<br></br>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <ipV6 />
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// Internet Protocol version 6（IPv6）のアドレス値を入力するためのコントロールです。内部にテキストボックスを持ちます。<br></br>
    /// 下記の例は、 Internet Protocol version 6（IPv6）のアドレス値を入力するためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <ipV6 />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 IPv6 アドレス入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/IpV6Input.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="FtbInputControl" />
    /// <seealso cref="IpAddressInputControl" />
    internal class IpV6AddressInputControl : FtbInputControl
    {
        /// <summary>
        /// IPv6アドレス入力対応のEvaluator
        /// </summary>
        private readonly IpV6AddressEvaluator ipV6AddressEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public IpV6AddressInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            ipV6AddressEvaluator = new IpV6AddressEvaluator(controlElement, valueElement, valueElement);
            // The IPv6 evaluator replaces the base one and supplies the maximum length.
            Evaluator = ipV6AddressEvaluator;

            // Hex digits and colons can be typed; the address form is checked by the evaluator.
            ValidChars = "0-9a-fA-F:";
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            MaxLength = ipV6AddressEvaluator.MaxLength;

            base.ApplyEditingControlProperties();
        }

    }
}
