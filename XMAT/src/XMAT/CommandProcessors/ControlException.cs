/*
 * An application exception that keeps, next to its message, the XML control element it was raised
 * for.
 */
using System;
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class ControlException : ApplicationException
    {
        public readonly XmlElement ControlElement;

        public ControlException(XmlElement controlElement, string message)
            : base(message)
        {
            ControlElement = controlElement;
        }
    }
}
