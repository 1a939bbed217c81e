/*
 * Converts a check box's raw integer values to the display strings "ON" and "OFF" and back. The
 * two raw integers come from the control element's onValue and offValue attributes.
 */
using System.Xml;

namespace XMAT.CommandProcessors
{
    internal class CheckBoxValueConverter : IValueConverter
    {
        public readonly int OnRawValue;
        public readonly int OffRawValue;

        public const string ON_DISPLAY_VALUE = "ON";
        public const string OFF_DISPLAY_VALUE = "OFF";

        public CheckBoxValueConverter(XmlElement controlElement)
        {
            // A missing attribute reads as an empty string, so int.Parse throws here, as it does
            // for non-integer text.
            OnRawValue = int.Parse(controlElement.GetAttribute("onValue"));
            OffRawValue = int.Parse(controlElement.GetAttribute("offValue"));
        }

        public string GetDisplayValue(string rawValue)
        {
            // The match is on text, so with onValue 1 a raw "01" shows as OFF. Any value that is
            // not the on value shows as OFF.
            return rawValue == OnRawValue.ToString() ? ON_DISPLAY_VALUE : OFF_DISPLAY_VALUE;
        }

        public string GetDisplayValue(int rawValue)
        {
            return rawValue == OnRawValue ? ON_DISPLAY_VALUE : OFF_DISPLAY_VALUE;
        }

        public int GetRawValue(string displayValue)
        {
            // Only the exact text "ON" gives the on value; "on" or "" give OffRawValue.
            return displayValue == ON_DISPLAY_VALUE ? OnRawValue : OffRawValue;
        }

        public bool IsOn(string value)
        {
            return GetDisplayValue(value) == ON_DISPLAY_VALUE;
        }
    }
}
