/*
 * Enumerates five settings for how a record column's value is treated.
 */
namespace XMAT.CommandForms
{
    public enum RecordColumnValueType
    {
        Visible,
        IntValue,
        HexValue,
        StringValue,
        DcValue
    }
}
