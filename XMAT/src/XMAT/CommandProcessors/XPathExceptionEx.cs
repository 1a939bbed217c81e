/*
 * An XPath exception that also carries, read-only, the XPath expression it concerns.
 */
using System.Xml.XPath;

namespace XMAT.CommandProcessors
{
    class XPathExceptionEx : XPathException
    {
        public readonly string XPath;

        public XPathExceptionEx(string xpath, string message)
            : base(message)
        {
            XPath = xpath;
        }
    }
}
