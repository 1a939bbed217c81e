/*
 * Maps each integer option of a colour-box control to a foreground colour, a background colour and
 * a label, all read from an options element chosen by the control's options attribute. Initialize
 * fills the three dictionaries and sets the starting value, so it must run before validation or
 * any colour or label lookup. Validate accepts only bare digits that name a listed option, and the
 * colour and label properties then look up the current Value in the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Globalization;

namespace XMAT.CommandProcessors
{
    class ColorBoxEvaluator : Evaluator
    {
        public readonly bool ShowOptionDescription;
        /// <summary>
        /// Scale factors for the drawn box; a missing or non-numeric attribute makes float.Parse
        /// throw in the constructor.
        /// </summary>
        public readonly float BoxWidthFactor;
        public readonly float BoxHeightFactor;
        public ColorBoxEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
            : base(controlElement, valueElement, dynamicLimitationElement)
        {
            ShowOptionDescription = controlElement.GetAttribute("showOptionDescription") == "true";
            // float.Parse uses the invariant culture, so a decimal separator in these attributes is
            // always read as a dot regardless of the user's locale.
            BoxWidthFactor = float.Parse(controlElement.GetAttribute("boxWidthFactor"), CultureInfo.InvariantCulture);
            BoxHeightFactor = float.Parse(controlElement.GetAttribute("boxHeightFactor"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// All three dictionaries are keyed by option value and share the same keys, because
        /// Initialize adds to each of them for every option.
        /// </summary>
        private Dictionary<int, Color> valueForeColorDictionary;
        private Dictionary<int, Color> valueBackColorDictionary;
        private Dictionary<int, string> valueLabelDictionary;
        private int maxDescriptionLength;
        /// <summary>
        /// Holds the first option value read, used as the initial value when there is no default;
        /// the empty string marks that no option has been seen yet.
        /// </summary>
        private string headOptionValue = string.Empty;

        /// <summary>
        /// Accepts anything ColorTranslator.FromHtml understands, such as '#RRGGBB' or a named
        /// colour; if that throws, the first six characters are read as three hex pairs, so
        /// 'FF8000' gives red 255, green 128, blue 0. A shorter string or a non-hex pair makes the
        /// fallback throw too.
        /// </summary>
        public static Color GetColorFromAttributeValue(string attributeValue)
        {
            try
            {
                return ColorTranslator.FromHtml(attributeValue);
            }
            catch
            {
                int r = int.Parse(attributeValue.Substring(0, 2), NumberStyles.HexNumber);
                int g = int.Parse(attributeValue.Substring(2, 2), NumberStyles.HexNumber);
                int b = int.Parse(attributeValue.Substring(4, 2), NumberStyles.HexNumber);
                return Color.FromArgb(r, g, b);
            }
        }

        public override void Initialize()
        {
            valueForeColorDictionary = new Dictionary<int, Color>();
            valueBackColorDictionary = new Dictionary<int, Color>();
            valueLabelDictionary = new Dictionary<int, string>();
            // The path starts with '/', so it is resolved from the root of ValueElement's document
            // rather than from ValueElement itself.
            XmlElement optionsElement = (XmlElement)ValueElement.SelectSingleNode(string.Format("/{0}/{1}/{2}", "values", "colorBoxOptions", ControlElement.GetAttribute("options")));
            foreach (XmlElement optionElement in optionsElement.ChildNodes)
            {
                int value = int.Parse(optionElement.GetAttribute("value"));
                if (string.IsNullOrEmpty(this.headOptionValue))
                {
                    this.headOptionValue = value.ToString();
                }
                // Dictionary.Add throws on a repeated key, so option values must be unique within
                // the options element.
                valueForeColorDictionary.Add(value, GetColorFromAttributeValue(optionElement.GetAttribute("foreColor")));
                valueBackColorDictionary.Add(value, GetColorFromAttributeValue(optionElement.GetAttribute("backColor")));
                string descriptionText = optionElement.InnerText;
                valueLabelDictionary.Add(value, descriptionText);
                maxDescriptionLength = Math.Max(maxDescriptionLength, descriptionText.Length);
            }
            // A default value takes precedence; otherwise the first option listed becomes the
            // initial value.
            base.SetValue(HasDefaultValue ? DefaultValue : this.headOptionValue);
            Status = ControlStatus.Validated;
        }

        protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
        {
            int intValue;
            // Three tiers: a number with surrounding spaces passes this parse but fails the
            // NumberStyles.None parse below, so ' 3 ' reports an unnecessary space while '3' goes
            // on to the option check. Neither style allows a sign, so '-1' already fails here as
            // an invalid format.
            if (!int.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, null, out intValue))
            {
                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
            }
            else if (!int.TryParse(value, NumberStyles.None, null, out intValue))
            {
                return new ValidateResult(Properties.Resources.UnnecessarySpaceIsIncluded);
            }
            else if (!valueLabelDictionary.ContainsKey(intValue))
            {
                return new ValidateResult(Properties.Resources.InvalidValue);
            }
            return new ValidateResult();
        }

        public override int MaxLength
        {
            get
            {
                return MaxDisplayLength;
            }
        }

        public override int MaxDisplayLength
        {
            get
            {
                // With descriptions hidden the width is 0, and MaxLength mirrors this value.
                if (!ShowOptionDescription)
                {
                    return 0;
                }
                return maxDescriptionLength;
            }
        }

        protected override string GetIndividualToolTipText(bool forBatch)
        {
            return string.Empty;
        }

        public override string GetOpLogText()
        {
            return valueLabelDictionary[int.Parse(Value)];
        }

        public override ControlStatus Status
        {
            set
            {
                // The assigned value is not read; the status attribute is written as Validated in
                // every case.
                ValueElement.SetAttribute("status", ControlStatus.Validated.ToString());
            }
        }

        public Color ForeColor
        {
            get
            {
                // ForeColor, BackColor and DescriptionText parse Value and index the dictionaries
                // directly, so they throw when Value is not an integer listed as an option;
                // GetDisplayValue returns an empty string in that case instead.
                return valueForeColorDictionary[int.Parse(Value)];
            }
        }

        public Color BackColor
        {
            get
            {
                return valueBackColorDictionary[int.Parse(Value)];
            }
        }

        public string DescriptionText
        {
            get
            {
                return valueLabelDictionary[int.Parse(Value)];
            }
        }

        public List<string> GetDescriptionTextArray()
        {
            // The labels are copied into a new list, so changes to the returned list leave the
            // dictionary untouched.
            return new List<string>(valueLabelDictionary.Values);
        }

        public override string GetDisplayValue()
        {
            int intValue;
            string labelValue;
            if (!int.TryParse(Value, out intValue) ||
                !valueLabelDictionary.TryGetValue(intValue, out labelValue))
            {
                return string.Empty;
            }
            return labelValue;
        }
    }
    
}
