using System.Xml;
using XMAT.CommandProcessors;
using System.Windows.Forms;

namespace XMAT.CommandForms.BasicControls
{
    /// <summary>
    /// Internet Protocol version 4（IPv4）のアドレス値を入力するためのコントロールです。内部にテキストボックスを持ちます。<br></br>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <ip />
    /// ]]>
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item type="XmlElement" value="control.xml">
    /// <example>
    /// 要素<br></br>
    /// Internet Protocol version 4（IPv4）のアドレス値を入力するためのコントロールです。内部にテキストボックスを持ちます。<br></br>
    /// 下記の例は、 Internet Protocol version 4（IPv4）のアドレス値を入力するためのコントロールの定義を含む画面定義の記述例です。<br></br>
    /// ~~~~~~~~~~~~~~~~~~~~~~~{.html}<br></br>
    /// <command name="event get">
    /// ～～～～～～<br></br>
    /// <ip />
    /// ～～～～～～<br></br>
    /// </command>
    /// ~~~~~~~~~~~~~~~~~~~~~~~<br></br><br></br>
    /// 下記の画像は、 IPv4 アドレス入力のためのコントロールが使用されている画面イメージです。<br></br>
    /// <img src="../../docs/xreference/Image/IpInput.png" />
    /// </example>
    /// </item>
    /// </list>
    /// </remarks>
    /// <seealso cref="FtbInputControl" />
    internal class IpAddressInputControl : FtbInputControl
    {
        /// <summary>
        /// IPアドレス入力対応のEvaluator
        /// </summary>
        private IpAddressEvaluator ipAddressEvaluator;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="controlElement">制御要素</param>
        /// <param name="valueElement">値要素</param>
        /// <param name="dynamicLimitationElement">動的制限要素</param>
        public IpAddressInputControl(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            // Evaluatorを置き換えます
            ipAddressEvaluator = new IpAddressEvaluator(controlElement, valueElement, valueElement);
            // The IPv4 evaluator replaces the base one and supplies the maximum length.
            Evaluator = ipAddressEvaluator;

            // Only digits and dots can be typed; octet ranges are checked by the evaluator.
            ValidChars = "0-9.";
        }

        /// <summary>
        /// コントロールにストアードプロパティをバインドします。
        /// また、内部コントロールの属性設定も行います。
        /// </summary>
        public override void ApplyEditingControlProperties()
        {
            MaxLength = ipAddressEvaluator.MaxLength;

            base.ApplyEditingControlProperties();
        }

    }
}
