/*
 * Check box grid column that maps the grid's bool cell values to and from the strings in the value
 * element's onValue and offValue attributes. When Initialize is called, each CheckBoxCell builds a
 * CheckBoxEvaluator through the column and ticks itself if the evaluator's display value counts as
 * on. Header text, key-column membership and per-row value elements are read through the column's
 * XML and the owning GridControlDGV.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class CheckBoxColumn : DataGridViewCheckBoxColumn, IGridColumn
	{
		protected readonly XmlElement controlElement;
		protected readonly XmlElement valueElement;

		public CheckBoxColumn(XmlElement controlElement, XmlElement valueElement)
		{
			this.controlElement = controlElement;
		    this.valueElement = valueElement;

			Name = controlElement.GetAttribute("id");
			SortMode = DataGridViewColumnSortMode.NotSortable;

			// The CellTemplate setter below accepts only a CheckBoxCell; any other cell type
			// throws.
			CellTemplate = new CheckBoxCell();
		}

		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				// Null is passed through so the base can clear the template; any non-CheckBoxCell
				// throws ApplicationException.
				if (value != null && !(value is CheckBoxCell))
				{
					throw new ApplicationException();
				}

			    base.CellTemplate = value;
			}
		}

		private string onValue
		{
			get
			{
				return valueElement.GetAttribute("onValue");
			}
		}

		private string offValue
		{
			get
			{
				return valueElement.GetAttribute("offValue");
			}
		}

		public string GetCellValue(int rowIndex)
		{
			// The cast expects a bool; CheckBoxCell starts at false, so a fresh cell reads as
			// offValue.
			bool value = (bool)this.DataGridView[this.Index, rowIndex].Value;
			return !value ? offValue : onValue;
		}

		public virtual void SetCellValue(int rowIndex, string value)
		{
			// Any string other than onValue unticks the box, including offValue, empty text and
			// unknown text.
			bool targetValue = value == onValue;

			((GridControlDGV)this.DataGridView)[this.Index, rowIndex].Value = targetValue;
		}

		public bool IsKeyColumn
		{
			get
			{
				// Key status comes from where the control element sits in the XML, that is, under
				// a keyColumns ancestor.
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

		public System.Xml.XmlElement GetCellValueElement(int rowIndex)
		{
			return ((GridControlDGV)this.DataGridView).GetCellValueElement(Index, rowIndex);
		}

		public Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new CheckBoxEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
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

	class CheckBoxCell : DataGridViewCheckBoxCell, IGridCell
	{
		private Evaluator evaluator;

		public CheckBoxCell()
		{
			Value = false;
		}

		public override object Clone()
		{
			var result = base.Clone() as CheckBoxCell;

			if (result != null)
			{
				// The clone shares the same evaluator reference; it does not get a new one.
				result.evaluator = evaluator;
			}

			return result;
		}

		public Evaluator Evaluator
		{
			get
			{
				return evaluator;
			}
		}

		public void Initialize()
		{
			// The evaluator is null until this runs, so Evaluator and SetAttribute are only usable
			// after Initialize.
			evaluator = ((IGridColumn)this.OwningColumn).CreateCellEvaluator(this.RowIndex);
			var cellEvaluator = ((CheckBoxEvaluator)evaluator);
			Value = cellEvaluator.ValueConverter.IsOn(cellEvaluator.GetDisplayValue());
		}

		public ValidateResult SetAttribute(string name, string value)
		{
			return evaluator.SetAttribute(name, value);
		}
	}
}
