/*
 * NORMAL_END is 0, so a default-initialized ProcessResultType reads as a normal end. Reordering
 * members changes the numeric values.
 */
namespace XMAT.CommandProcessors
{
    public enum ProcessResultType
    {
        NORMAL_END,
        VALIDATING_ERROR,
        ASSOCIATED_DATA_VALIDATING_ERROR,
        TRANSACTION_ERROR,
        CONDITION_ERROR,
        CANCELLED,
        BROAK,
        CONTINUED,
        EXCEPTION,
        VALIDATING_ERROR_DYNAMIC,
    }
}
