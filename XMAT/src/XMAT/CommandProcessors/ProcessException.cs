using System;
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Keeps the process element that caused the error so it can be found when the error is
    /// reported.
    /// </summary>
    internal class ProcessException : ApplicationException
    {
        public readonly XmlElement ProcessElement;

        public ProcessException(XmlElement processElement, string message)
            : base(message)
        {
            ProcessElement = processElement;
        }
    }
}
