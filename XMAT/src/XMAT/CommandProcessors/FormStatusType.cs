/*
 * Names eight form states, three of them end states: normalEnd, cancelEnd and errorEnd.
 */
namespace XMAT.CommandProcessors
{
    public enum FormStatusType
    {
        notReadYet,
        notAssigned,
        assigned,
        executing,
        canceling,
        normalEnd,
        cancelEnd,
        errorEnd,
    }
}
