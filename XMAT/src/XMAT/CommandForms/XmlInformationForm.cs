/*
 * Exception form that shows debug information with details visible, a fixed "Debug Information"
 * header and an info icon.
 */
using System.Windows.Forms;
using System.Xml;

namespace XMAT.CommandForms
{
    public class XmlInformationForm : ExceptionForm
    {
        public XmlInformationForm(string commandName, string message, string title, XmlDocument uiXmlDocument, XmlDocument valuesXmlDocument, XmlElement processElement)
            : base(commandName, message, title, uiXmlDocument, valuesXmlDocument, processElement, showDetail: true, headerLabelText: "Debug Information",
            iconBitmap: Properties.Resources.infoIcon.ToBitmap())
        {}

    }
}
