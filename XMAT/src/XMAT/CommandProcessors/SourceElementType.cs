namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Two source kinds. Control is 0, so it is the default value.
    /// </summary>
    public enum SourceElementType
    {
        Control,
        DynamicLimitation,
    }
}
