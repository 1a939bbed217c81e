using PbxCommunicator;

namespace MELLAVO.CommandProcessors
{
    /// <summary>
    /// Says how a command sent to the exchange ended; every type other than NORMAL_END is treated
    /// as not ended normally.
    /// </summary>
    public class ProcessResult
    {
        public readonly ProcessResultType Type;
        public readonly string Message;

        public ProcessResult()
            : this(ProcessResultType.NORMAL_END, string.Empty)
        {
        }

        public ProcessResult(ProcessResultType result, string message)
        {
            Type = result;
            Message = message;
        }

        public bool IsNormalEnd { get { return Type == ProcessResultType.NORMAL_END; } }
        public bool IsNotNormalEnd { get { return !IsNormalEnd; } }
        public bool IsException { get { return Type == ProcessResultType.EXCEPTION; } }

        public override string ToString() { return string.Format("{0}:{1}", Type.ToString(), Message); }
    }

    public class TransactionErrorProcessResult : ProcessResult
    {
        public readonly SendSignalResult SendSignalResult;

        /// <summary>
        /// Uses the message of the send result; the other constructor replaces it with the message
        /// given.
        /// </summary>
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

    /// <summary>
    /// Only NORMAL_END and EXCEPTION have their own checks in ProcessResult; the other values are
    /// told apart by comparing Type.
    /// </summary>
    public enum ProcessResultType
    {
        NORMAL_END,
        ACK_TIMEOUT_ERROR,
        SIGNAL_RECEIVE_ERROR,
        TRANSACTION_ERROR,
        NOTIFY_CANCEL,

        WRONG_RESPONE_SIGNAL,
        INVALID_RESPONSE_VALUE,
        PBX_INTERNAL_INCONSISTENCY,
        PBX_BUSY,
        PBX_NO_SECOND_PORT,
        Q1000_USED_DESTINATION_NUMBER,
        LAST_LEVEL_PASSWORD,
        PBX_UNREGISTERED,
        PBX_BUSY_RESEND,
        SE1_NACK_GOT_UNREGISTERED,
        PBX_INVALID_AUTHORITY_DIR,

        EXCEPTION,
        OTHER,
    }
}
