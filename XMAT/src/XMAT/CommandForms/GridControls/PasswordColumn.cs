/*
 * Password grid column whose cells keep the real text in a private field, while the grid's own
 * stored value holds a mask from TextEvaluator. Reads of Value return the real text and drawing
 * uses the mask. The editor opens on the real text and shows an asterisk password character.
 * Initialize must run first to create the evaluator and set any default text.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class PasswordColumn : TextColumn
	{
		public PasswordColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
			CellTemplate = new PasswordCell();
		}

		public override void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
		{
			base.ApplyEditingControlProperties(rowIndex, ec);

			ec.PasswordChar = '*';
		}

		public override string GetCellValue(int rowIndex)
		{
			object value = this.DataGridView[this.Index, rowIndex].Value;

			return value == null ? string.Empty : value.ToString();
		}

		public override void SetCellValue(int rowIndex, string value)
		{
			this.DataGridView[this.Index, rowIndex].Value = value;
		}
	}

	class PasswordCell : FtbCell
	{
		/// <summary>
		/// Holds the real text; it stays null until the first SetValue.
		/// </summary>
		string rawValue;

		public override void Initialize()
		{
			Evaluator = ((IGridColumn) this.OwningColumn).CreateCellEvaluator(this.RowIndex);
			this.Value = Evaluator.HasDefaultValue ? Evaluator.DefaultValue : string.Empty;
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			// The editor gets the real text instead of the masked formatted value passed in.
			base.InitializeEditingControl(rowIndex, rawValue, dataGridViewCellStyle);
		}

		protected override object GetValue(int rowIndex)
		{
			return rawValue;
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			// The grid draws the formatted value, so it is built from the stored mask, not the real text.
			return base.GetFormattedValue(base.GetValue(rowIndex), rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
		}

		protected override bool SetValue(int rowIndex, object value)
		{
			rawValue = value == null ? string.Empty : value.ToString();
			// The base store receives only the masked string, built for the full text length.
			bool result = base.SetValue(rowIndex, TextEvaluator.GetMaskedPasswordString(rawValue, rawValue.Length));

			// The cell is redrawn so the new mask shows at once.
			this.DataGridView.InvalidateCell(this);

			return result;
		}
	}

}
