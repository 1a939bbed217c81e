/*
 * Holds the outcome of a processing step as a result type plus a message, with shortcuts for
 * normal end and exception. The transaction-error subclass also keeps the signal result that
 * caused it.
 */
using PbxCommunicator;

namespace XMAT.CommandProcessors
{
    public class ProcessResult
    {
        public readonly ProcessResultType Type;
        public readonly string Message;

        /// <summary>
        /// The default result is a normal end with an empty message.
        /// </summary>
        public ProcessResult()
            : this(ProcessResultType.NORMAL_END, string.Empty)
        {
        }

        public ProcessResult(ProcessResultType result, string message = "")
        {
            Type = result;
            Message = message;
        }

        public bool IsNormalEnd { get { return Type == ProcessResultType.NORMAL_END; } }
        public bool IsNotNormalEnd { get { return !IsNormalEnd; } }
        public bool IsException { get { return Type == ProcessResultType.EXCEPTION; } }

        /// <summary>
        /// The default result gives "NORMAL_END:".
        /// </summary>
        public override string ToString() { return string.Format("{0}:{1}", Type.ToString(), Message); }
    }

    public class TransactionErrorProcessResult : ProcessResult
    {
        public readonly SendSignalResult SendSignalResult;

        public TransactionErrorProcessResult(SendSignalResult sendSignalResult)
            : base(ProcessResultType.TRANSACTION_ERROR, sendSignalResult.Message)
        {
            SendSignalResult = sendSignalResult;
        }

        public TransactionErrorProcessResult(SendSignalResult sendSignalResult, string message)
            : base(ProcessResultType.TRANSACTION_ERROR, message)
        {
            SendSignalResult = sendSignalResult;
        }
    }
}
