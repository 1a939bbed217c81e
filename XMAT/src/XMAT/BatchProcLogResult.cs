namespace XMAT
{
    /// <summary>
    /// 一括処理ログの結果（エラー、ワーニング、中止の有無）
    /// </summary>
    public class BatchProcLogResult
    {
        /// <summary>
        /// エラーがある場合はtrue
        /// </summary>
        public bool HasError { get; private set; }
        /// <summary>
        /// ワーニングがある場合はtrue
        /// </summary>
        public bool HasWarning { get; private set; }
        /// <summary>
        /// 中止された場合はtrue
        /// </summary>
        public bool HasAborted { get; private set; }

        /// <summary>
        /// エラーを検出した
        /// </summary>
        public void DetectError()
        {
            this.HasError = true;
        }

        /// <summary>
        /// ワーニングを検出した
        /// </summary>
        public void DetectWarning()
        {
            this.HasWarning = true;
        }

        /// <summary>
        /// 中止を検出した
        /// </summary>
        public void DetectAbort()
        {
            this.HasAborted = true;
        }
    }
}
