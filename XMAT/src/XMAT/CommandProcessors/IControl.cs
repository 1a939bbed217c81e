/*
 * Declares what a control must provide: its control and value elements, attribute reads and
 * validated writes, visibility, enabling, label text, focus, operation-log output and
 * initialization. AppendOpLogText takes its list by ref, so an implementation may replace the
 * caller's list.
 */
using System.Collections.Generic;
using System.Xml;

namespace XMAT.CommandProcessors
{
    public interface IControl
    {
        XmlElement ControlElement { get; }
        XmlElement ValueElement { get; }
        string GetAttribute(string name);
        ValidateResult SetAttribute(string name, string value);
        ControlType ControlClass { get; }
        bool IsVisibleToAncestorContainer { get; }
        void SetEnabled(bool value);
        string LabelText { get; set; }
        bool IsFocused { get; }
        void AppendOpLogText(ref List<string> opLogList, string nestString);
        void Initialize();
        void FocusControlObject(XmlElement valueElement);
        void SetErrorMessage(XmlElement valueElement, string message);
    }
}
