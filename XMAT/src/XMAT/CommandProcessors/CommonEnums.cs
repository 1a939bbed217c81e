/*
 * Defines three control states, not set, changed and validated, and five control roles.
 */
namespace XMAT.CommandProcessors
{
    public enum ControlStatus
    {
        NotSet,
        Changed,
        Validated
    }

    public enum ControlType
    {
        KeyControl,
        NonKeyControl,
        KeyCommonButton,
        NonKeyCommonButton,
        Variable
    }
}
