/*
 * A read-only text cell that keeps the evaluator its column builds for its row and shows that
 * evaluator's display value. Clone carries the evaluator reference to the copy.
 */
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class ReadonlyTextCell : DataGridViewTextBoxCell, IGridCell
	{
		protected Evaluator evaluator;

		public override object Clone()
		{
			ReadonlyTextCell dataGridViewCellClone = base.Clone() as ReadonlyTextCell;
			if (dataGridViewCellClone != null)
			{
				dataGridViewCellClone.evaluator = this.evaluator;
			}

			return dataGridViewCellClone;
		}

		public Evaluator Evaluator
		{
			get { return evaluator; }
		}

		public virtual void Initialize()
		{
			// Marks the cell itself read-only as well as its column.
			ReadOnly = true;
			evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
			// The column must return a ReadonlyTextEvaluator, or this cast throws.
			ReadonlyTextEvaluator textEvaluator = (ReadonlyTextEvaluator)evaluator;
			Value = textEvaluator.GetDisplayValue();
		}
		
		public virtual ValidateResult SetAttribute(string name, string value)
		{
			return evaluator.SetAttribute(name, value);
		}
	}
}
