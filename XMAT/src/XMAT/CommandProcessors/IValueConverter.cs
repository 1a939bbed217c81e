/*
 * Converts raw values, given as a string or an int, into display strings, and converts display
 * strings back to int.
 */
namespace XMAT.CommandProcessors
{
    public interface IValueConverter
    {
        string GetDisplayValue(string rawValue);
        string GetDisplayValue(int rawValue);
        int GetRawValue(string displayValue);
    }
}
