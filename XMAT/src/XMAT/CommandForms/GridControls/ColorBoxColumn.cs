/*
 * Read-only grid column whose cells show a colour from a ColorBoxEvaluator. GetCellValue reads
 * from the evaluator rather than the grid. SetCellValue ignores its argument and refreshes the
 * cell text from the evaluator's DescriptionText. A cell paints with the evaluator's colours once
 * SetStyle is called.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class ColorBoxColumn : ReadonlyTextColumnBase, IGridColumn
	{
		public ColorBoxColumn(XmlElement controlElement, XmlElement valueElement) : base(controlElement, valueElement)
		{
			CellTemplate = new ColorBoxCell();
		}

		public override string GetCellValue(int rowIndex)
		{
			return ((ColorBoxEvaluator)((GridControlDGV)this.DataGridView).GetCellEvaluator(this.Index, rowIndex)).Value;
		}

		public override void SetCellValue(int rowIndex, string value)
		{
			var cellEvaluator = (ColorBoxEvaluator)((GridControlDGV)this.DataGridView).GetCellEvaluator(this.Index, rowIndex);
			this.DataGridView[this.Index, rowIndex].Value = cellEvaluator.DescriptionText;
		}

		public override Evaluator CreateCellEvaluator(int rowIndex)
		{
			return new ColorBoxEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
		}
	}

	class ColorBoxCell : ReadonlyTextCell
	{
		public override void Initialize()
		{
			// Initialize must run before SetValue or SetStyle, because both cast Evaluator.
			this.ReadOnly = true;
			var cellEvaluator = (ColorBoxEvaluator)((IGridColumn)this.OwningColumn).CreateCellEvaluator(this.RowIndex);
			evaluator = cellEvaluator;
			this.Value = cellEvaluator.DescriptionText;
		}

		protected override bool SetValue(int rowIndex, object value)
		{
			// When ShowOptionDescription is false, every value written is stored as empty, so only
			// the colours show.
			return base.SetValue(rowIndex, ((ColorBoxEvaluator)this.Evaluator).ShowOptionDescription ? value : string.Empty);
		}

		public void SetStyle()
		{
			var cellEvaluator = (ColorBoxEvaluator)this.Evaluator;
			
			Style.BackColor = cellEvaluator.BackColor;
			Style.ForeColor = cellEvaluator.ForeColor;

			// Selection colours copy the normal ones, so a selected cell keeps its colour.
			Style.SelectionBackColor = Style.BackColor;
			Style.SelectionForeColor = Style.ForeColor;
		}
	}
}
