/*
 * Carries a background job's success flag, message and send result.
 */
using PbxCommunicator;

namespace XMAT
{
    public struct BackgroundWorkerResult
    {
        public bool value;
        public string message;
        public SendResultType sendResult;
    }
}
