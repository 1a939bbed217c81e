/*
 * Implemented by objects that expose a string ID for form settings.
 */
namespace XMAT
{
    public interface IFormSettingsStorable
    {
        string FormSettingsID { get; }
    }
}
