/*
 * Picks short or regular label names. shortName is 0, so it is the default.
 */
namespace XMAT.CommandProcessors
{
    public enum LabelDisplayType
    {
        shortName,
        regularName,
    }
}
