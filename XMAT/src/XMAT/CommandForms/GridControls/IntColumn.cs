/*
 * Abstract base for integer columns, displayed and edited right-aligned. Input limits come from
 * the row's IntEvaluator. Values pass through long parsing on both write and read, so numbers are
 * kept in canonical form.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	abstract class IntColumn : FtbColumn
	{
		public IntColumn(XmlElement controlElement, XmlElement valueElement)
			: base(controlElement, valueElement)
		{
			DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
		}

		public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
		{
			base.ApplyEditingControlProperties(rowIndex, ec);

			IntEvaluator evaluator = (IntEvaluator)GetCellEvaluator(rowIndex);
			ec.MaxLength = evaluator.MaxLength;
			ec.ValidChars = evaluator.ValidChars;
			ec.TextAlign = HorizontalAlignment.Right;
		}

		public override void SetCellValue(int rowIndex, string value)
		{
			// Null or empty input clears the cell instead of being parsed.
			if (string.IsNullOrEmpty(value))
			{
				base.SetCellValue(rowIndex, string.Empty);
				return;
			}

			long longValue;
			// Non-numeric input throws. A parsed value is written back in canonical form, so "007"
			// is stored as "7" and "+5" as "5".
			if (long.TryParse(value, out longValue) == false)
			{
				throw new ApplicationException("The value except numeric was set to the cell.");
			}

			base.SetCellValue(rowIndex, longValue.ToString());
		}

		public override string GetCellValue(int rowIndex)
		{
			string str = base.GetCellValue(rowIndex);

			long longValue;
			// Empty text, or text that is not a number, is returned unchanged. Numbers come back
			// normalised, e.g. "0012" as "12".
			if (string.IsNullOrEmpty(str) == true || long.TryParse(str, out longValue) == false)
			{
				return str;
			}

			return longValue.ToString();
		}
	}
}
