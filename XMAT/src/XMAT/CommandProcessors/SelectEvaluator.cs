using System.Collections.Generic;
using System.Linq;
using System.Xml;
using XMAT.Properties;

namespace XMAT.CommandProcessors
{
	/// <summary>
	/// Select control stored as the raw integer of one of its options; the options (value, label
	/// and visibility) are kept by a SelectValueConverter, which processes may change.
	/// </summary>
	public class SelectEvaluator : Evaluator
	{
		internal SelectValueConverter ValueConverter;

		public SelectEvaluator(XmlElement controlElement, XmlElement valueElement, XmlElement dynamicLimitationElement)
			: base(controlElement, valueElement, dynamicLimitationElement)
		{
		}

		public override void Initialize()
		{
			// The options are read once; options changed by processes survive a later Initialize.
			if (ValueConverter == null)
			{
				ValueConverter = new SelectValueConverter(ControlElement, ValueElement);
			}
			base.Initialize();
		}

		protected override ValidateResult Validate(string value, SourceElementType sourceElementType)
		{
			if (string.IsNullOrEmpty(value))
			{
				return IsOmissible ? new ValidateResult() : new ValidateResult(Resources.NotOmissible);
			}
			int intValue;
			// The first parse, which allows surrounding white space, separates a bad format from a
			// value that only has extra spaces, which the second, stricter parse rejects.
			if (!int.TryParse(value, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite, null, out intValue))
			{
				return new ValidateResult(Resources.InvalidCharacterOrFormat);
			}
			if (!int.TryParse(value, System.Globalization.NumberStyles.None, null, out intValue))
			{
				return new ValidateResult(Resources.UnnecessarySpaceIsIncluded);
			}
			// Against the control any defined option is accepted; against the dynamic limitation
			// only a visible one.
			if (sourceElementType == SourceElementType.Control ?
					ValueConverter.GetDisplayValue(intValue) == null : !ValueConverter.IsOptionVisible(intValue))
			{
				return new ValidateResult(Resources.InvalidValue);
			}
			return new ValidateResult();
		}

		public int GetOptionValue(string label)
		{
			return ValueConverter.GetRawValue(label);
		}

		public string GetOptionLabel(string value)
		{
			return ValueConverter.GetDisplayValue(value);
		}

		public List<string> GetVisibleOptionLabelList()
		{
			return ValueConverter.GetVisibleDisplayValueList();
		}

		public Dictionary<int, string> GetVisibleOptionValueLabelDictionary()
		{
			return ValueConverter.GetVisibleRawAndDisplayValueDictionary();
		}

		public void SetOptionVisible(int value, bool visible)
		{
			ValueConverter.SetOptionVisible(value, visible);
		}

		public bool IsOptionVisible(int value)
		{
			return ValueConverter.IsOptionVisible(value);
		}

		public void SetOption(int value, string label)
		{
			ValueConverter.SetOption(value, label);
		}

		public void RemoveOption(int value)
		{
			ValueConverter.RemoveOption(value);
		}

		public void ClearOptions()
		{
			ValueConverter.ClearOptions();
		}

		public void ImportOptions(XmlNodeList optionList)
		{
			ValueConverter.ImportOptions(optionList);
		}

		public void RemoveAccessKeyAmpersandFromLabel()
		{
			ValueConverter.RemoveAccessKeyAmpersandFromLabel();
		}

		/// <summary>
		/// The label of the current value; empty when the value is no number.
		/// </summary>
		public override string GetDisplayValue()
		{
			return GetDisplayValue(Value);
		}

		public override string GetDisplayValue(string value)
		{
			return ValueConverter.GetDisplayValue(value);
		}

		public override int MaxLength
		{
			get { return MaxDisplayLength; }
		}

		public override int MaxDisplayLength
		{
			get { return -1; }
		}

		protected override string GetIndividualToolTipText(bool forBatch)
		{
			if (!forBatch)
			{
				return string.Empty;
			}
			// For batch data the raw values are typed, so each is listed with its label.
			return string.Join("\n", GetVisibleOptionValueLabelDictionary().Select(pair => string.Format("{0} : {1}", pair.Key, pair.Value)).ToArray());
		}

		public override int CompareTo(object other)
		{
			return long.Parse(Value).CompareTo(long.Parse(((Evaluator)other).Value));
		}

		public override string GetMinControlValue()
		{
			var values = GetVisibleOptionValueLabelDictionary().Keys;
			return values.Count == 0 ? null : values.Min().ToString();
		}

		public override string GetMaxControlValue()
		{
			var values = GetVisibleOptionValueLabelDictionary().Keys;
			return values.Count == 0 ? null : values.Max().ToString();
		}

		protected override IEnumerable<string> GetValuesForListupAllExceptRange()
		{
			// Every visible option is one pattern of a list-up of all values.
			foreach (int value in GetVisibleOptionValueLabelDictionary().Keys)
			{
				yield return value.ToString();
			}
		}
	}
}
