/*
 * Returned by every check: it carries an error flag, the message to show, and whether the error
 * came from a dynamic validation.
 */
namespace XMAT.CommandProcessors
{
    // 値検証の結果
    public class ValidateResult
    {
        public readonly bool IsError;

        public readonly string Message;

        public readonly bool IsDynamicValidationError;

        /// <summary>
        /// A success result has an empty message, not null, so callers can show Message without a
        /// null check.
        /// </summary>
        public ValidateResult()
        {
            this.IsError = false;
            this.Message = string.Empty;
        }

        /// <summary>
        /// Any message makes the result an error, including an empty one.
        /// </summary>
        public ValidateResult(string message)
        {
            this.IsError = true;
            this.Message = message;
        }

        /// <summary>
        /// Builds an error from another result's message. IsError is always true here, whatever
        /// result.IsError was. In the other constructors IsDynamicValidationError stays false.
        /// </summary>
        public ValidateResult(ValidateResult result, bool isDynamicValidationError)
            : this(result.Message)
        {
            this.IsDynamicValidationError = isDynamicValidationError;
        }
    }
}
