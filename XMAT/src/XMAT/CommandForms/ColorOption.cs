/*
 * Loads a named list of color choices for a value element. The element's attribute names a set
 * under colorOptions at the document root, and each option child becomes one ColorOption with an
 * integer value, a text label and a color. An empty attribute or an unknown set name gives an
 * empty list rather than an error.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    public class ColorOption
    {
        public readonly int Value;
        public readonly string Label;
        public readonly Color Color;

        public static List<ColorOption> RetrieveColorOption(XmlElement valueElement, string attributeName)
        {
            List<ColorOption> colorOptionList = new List<ColorOption>();
            string colorOptionName = valueElement.GetAttribute(attributeName);
            if (string.IsNullOrEmpty(colorOptionName))
            {
                return colorOptionList;
            }
            XmlElement colorOptionElement = valueElement.OwnerDocument.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "colorOptions", colorOptionName)) as XmlElement;
            if (colorOptionElement == null)
            {
                return colorOptionList;
            }
            foreach (XmlElement colorOptionValueElement in colorOptionElement.SelectNodes("option"))
            {
                colorOptionList.Add(new ColorOption(colorOptionValueElement));
            }
            return colorOptionList;
        }

        /// <summary>
        /// int.Parse throws FormatException when the option's value attribute is missing or not an
        /// integer, so one bad option stops the whole list from loading.
        /// </summary>
        public ColorOption(XmlElement colorOptionValueElement)
        {
            this.Value = int.Parse(colorOptionValueElement.GetAttribute("value"));
            this.Label = colorOptionValueElement.InnerText;
            this.Color = ColorBoxEvaluator.GetColorFromAttributeValue(colorOptionValueElement.GetAttribute("color"));
        }
    }
}
