/*
 * Defines the exception thrown for signal layout, parse and build errors, and a subtype that also
 * carries an AttributeRecord built from the given record under its own Name.
 */
using System;

namespace PbxCommunicator.SignalProcessor
{
    public class SignalException : ApplicationException
    {
        public SignalException(string msg)
            : base(msg)
        {
        }
    }
    public class SignalExceptionLackAttribute : SignalException
    {
        public readonly AttributeRecord AttributeRecord;
        public SignalExceptionLackAttribute(string msg, AttributeRecord attributeRecord)
            : base(msg)
        {
            this.AttributeRecord = new AttributeRecord(attributeRecord, attributeRecord.Name);
        }
    }
}
