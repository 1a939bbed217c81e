/*
 * Provides a form control with no on-screen part whose only state is an XML value element.
 * Initialize copies the control element's "default" attribute into the value element's text, and
 * SetValue overwrites that text. Attribute reads and writes go straight to the value element.
 */
namespace XMAT.CommandForms
{
	using System.Collections.Generic;
	using System.Xml;
	using CommandProcessors;

	internal class VariableControl : IControl
	{
		private readonly XmlElement valueElement;

		private readonly XmlElement controlElement;

		protected bool isFocused = false;

		public VariableControl(XmlElement controlElement, XmlElement valueElement)
		{
			this.controlElement = controlElement;
			this.valueElement = valueElement;
		}

		public void SetValue(string value)
		{
			this.valueElement.InnerText = value;
		}

		public XmlElement ControlElement
		{
			get { return this.controlElement; }
		}

		public XmlElement ValueElement
		{
			get { return valueElement; }
		}

		public string GetAttribute(string name)
		{
			return this.valueElement.GetAttribute(name);
		}

		/// <summary>
		/// Always returns a new ValidateResult; the attribute is written without any check.
		/// </summary>
		public ValidateResult SetAttribute(string name, string value)
		{
			this.valueElement.SetAttribute(name, value);
			return new ValidateResult();
		}

		public ControlType ControlClass
		{
			get { return ControlType.Variable; }
		}

		/// <summary>
		/// Reports itself as not visible and as a Variable control; the enabling, label, log, focus
		/// and error members below do nothing.
		/// </summary>
		public bool IsVisibleToAncestorContainer
		{
			get { return false; }
		}

		public void SetEnabled(bool value)
		{
		}

		public string LabelText
		{
			get { return string.Empty; }
			set
			{
			}
		}

		public bool IsFocused
		{
			get { return isFocused; }
		}

		public void AppendOpLogText(ref List<string> opLogList, string nestString)
		{
		}

		public void Initialize()
		{
			this.SetValue(this.controlElement.GetAttribute("default"));
		}

		public void FocusControlObject(XmlElement valueElement)
		{
		}

		public void SetErrorMessage(XmlElement valueElement, string message)
		{
		}
	}
}
