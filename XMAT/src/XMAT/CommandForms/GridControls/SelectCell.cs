/*
 * A combo-box grid cell that edits through SelectEditingControl and keeps the evaluator its column
 * builds for its row. Initialize expects a SelectEvaluator and shows its display value. The
 * editing setup keeps the control flagged as initialising while the base setup and the text
 * assignment run.
 */
using System;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	class SelectCell : DataGridViewComboBoxCell, IGridCell
	{
		protected Evaluator evaluator;

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			SelectEditingControl ec = (SelectEditingControl)DataGridView.EditingControl;

			ec.IsInitialing = true;
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// Runs after the base setup so the control ends up showing this cell's formatted
			// value. A null value shows an empty string.
			ec.Text = initialFormattedValue == null ? string.Empty : initialFormattedValue.ToString();
			ec.IsInitialing = false;
		}

		public override object Clone()
		{
			SelectCell cell = base.Clone() as SelectCell;
            if (cell != null)
            {
                // The copy shares the same evaluator object as the original.
                cell.evaluator = this.evaluator;
            }

            return cell;
		}

		public override Type EditType
		{
			get
			{
				return typeof(SelectEditingControl);
			}
		}

		public Evaluator Evaluator
		{
			get { return evaluator; }
		}

        public virtual void Initialize()
        {
            evaluator = ((IGridColumn)OwningColumn).CreateCellEvaluator(RowIndex);
            // Throws unless the column returns a SelectEvaluator. SubnetMaskSelectCell overrides
            // this method for its own evaluator type.
            SelectEvaluator selectEvaluator = (SelectEvaluator)evaluator;
            Value = selectEvaluator.GetDisplayValue();
        }

		public virtual ValidateResult SetAttribute(string name, string value)
		{
			return evaluator.SetAttribute(name, value);
		}
	}
}
