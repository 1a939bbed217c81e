/*
 * Drop-down grid column offering every integer from the value element's min to its max, optionally
 * zero-padded according to max. On Initialize, each DecDropDownCell builds a DecEvaluator through
 * the column. If no default exists, the cell first stores the minimum from the evaluator's dynamic
 * limits, then shows the display value. Reads return the edited formatted text, and writes store
 * the string as given.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class DecDropDownColumn : DataGridViewComboBoxColumn, IGridColumn
	{
		protected readonly XmlElement controlElement;
		protected readonly XmlElement valueElement;

		public DecDropDownColumn(XmlElement controlElement, XmlElement valueElement)
		{
			this.controlElement = controlElement;
			this.valueElement = valueElement;

			Name = controlElement.GetAttribute("id");
			SortMode = DataGridViewColumnSortMode.NotSortable;

			CellTemplate = new DecDropDownCell()
			{
				FlatStyle = FlatStyle.Flat
			};

			// Items must be filled before the template value is set, because Items[0] is the min
			// entry; if min exceeds max the list is empty and Items[0] throws.
			RefleshComboBoxItems();
			CellTemplate.Value = Items[0];
		}

		public virtual void RefleshComboBoxItems()
		{
			Items.Clear();

			// int.Parse throws when min or max is missing or not a number.
			int min = int.Parse(valueElement.GetAttribute("min"));
			int max = int.Parse(valueElement.GetAttribute("max"));

			if (valueElement.GetAttribute("zeroPadding") ==  "true")
			{
				// The padding width is computed once from max's decimal text and used for every
				// item.
				var converter = new ZeroPaddingValueConverter(ZeroPaddingValueConverter.GetPaddingDigitFromMaxValue(max.ToString()));
				for (int i = min; i <= max; i++)
				{
					Items.Add(converter.GetDisplayValue(i));
				}
			}
			else
			{
				for (int i = min; i <= max; i++)
				{
					Items.Add(i.ToString());
				}
			}
		}

		public virtual string GetCellValue(int rowIndex)
		{
			// EditedFormattedValue includes a choice still uncommitted in the editor; null becomes
			// an empty string.
			object value = this.DataGridView[this.Index, rowIndex].EditedFormattedValue;

			return value == null ? string.Empty : value.ToString();

		}

		public virtual void SetCellValue(int rowIndex, string value)
		{
			this.DataGridView[this.Index, rowIndex].Value = value;
		}

		public bool IsKeyColumn
		{
			get
			{
				return controlElement.HasAncestorNode("keyColumns");
			}
		}

		public bool IsNonKeyColumn
		{
			get
			{
				return controlElement.HasAncestorNode("nonKeyColumns");
			}
		}

		public virtual Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new DecEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}


		public virtual System.Xml.XmlElement GetCellValueElement(int rowIndex)
		{
			return ((GridControlDGV)this.DataGridView).GetCellValueElement(Index, rowIndex);
		}

		public string LabelText
		{
			get
			{
				return this.HeaderCell.Value.ToString();
			}
			set
			{
				this.HeaderCell.Value = value;
			}
		}

		public Evaluator GetCellEvaluator(int rowIndex)
		{
			return ((GridControlDGV)this.DataGridView).GetCellEvaluator(this.Index, rowIndex);
		}
	}

	class DecDropDownCell : SelectCell
	{
		
		public override void Initialize()
		{
			this.evaluator = ((IGridColumn)this.OwningColumn).CreateCellEvaluator(this.RowIndex);

			var decEvaluator = (DecEvaluator)evaluator;

			// Without a default, the evaluator is first set to its minimum so that the cell shows
			// a valid item.
			if (!decEvaluator.HasDefaultValue)
				decEvaluator.SetValue(decEvaluator.GetMinValue(SourceElementType.DynamicLimitation).ToString());

			this.Value = decEvaluator.GetDisplayValue();
		}
	}
}
