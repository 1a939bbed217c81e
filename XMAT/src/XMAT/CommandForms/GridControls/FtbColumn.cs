/*
 * Abstract base for editable text grid columns built from a control element and a value element.
 * The control element supplies the column name and decides whether the column counts as a key or
 * non-key column. Both elements are handed to the evaluator that each subclass creates per row.
 * FtbCell calls ApplyEditingControlProperties when editing starts, and overrides add their own
 * limits after these defaults. Per-cell value elements and evaluators are looked up through the
 * GridControlDGV that holds the column.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
	abstract class FtbColumn : DataGridViewTextBoxColumn, IGridColumn
	{
		/// <summary>
		/// Both elements are kept unchanged and passed as they are to every evaluator the
		/// subclasses create.
		/// </summary>
		protected readonly XmlElement controlElement;
		protected readonly XmlElement valueElement;

		public FtbColumn(XmlElement controlElement, XmlElement valueElement)
		{
			this.controlElement = controlElement;
			this.valueElement = valueElement;
			Name = controlElement.GetAttribute("id");
			SortMode = DataGridViewColumnSortMode.NotSortable;
            CellTemplate = new FtbCell();
		}

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Any template other than an FtbCell or null throws ApplicationException. This
                // keeps every cell of the column an FtbCell with its own evaluator.
                if(value != null && value is FtbCell == false)
                {
                    throw new ApplicationException();
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Restores the defaults on the reused editing control: IME off, no password mask, normal
        /// casing and left alignment. Overrides call this first and then tighten MaxLength,
        /// ValidChars and casing.
        /// </summary>
        public virtual void ApplyEditingControlProperties(int rowIndex, FtbEditingControl ec)
        {
            ec.ImeMode = ImeMode.Disable;
            ec.PasswordChar = '\0';
            ec.CharacterCasing = CharacterCasing.Normal;
            ec.TextAlign = HorizontalAlignment.Left;
        }

        public abstract Evaluator CreateCellEvaluator(int rowIndex);

        public virtual string GetCellValue(int rowIndex)
        {
            // Uses EditedFormattedValue rather than Value, so text still being typed is included.
            // A null value yields an empty string.
            object value = DataGridView[Index, rowIndex].EditedFormattedValue;
            
            if (value != null)
            {
                return value.ToString();
            }
            return string.Empty;
        }

        public virtual void SetCellValue(int rowIndex, string value)
        {
            DataGridView[Index, rowIndex].Value = value;
        }

        /// <summary>
        /// True when the control element has an ancestor named keyColumns. IsNonKeyColumn checks
        /// for nonKeyColumns in the same way.
        /// </summary>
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

        public XmlElement GetCellValueElement(int rowIndex)
        {
            // The hosting grid must be a GridControlDGV, or this cast throws.
            return ((GridControlDGV)DataGridView).GetCellValueElement(Index, rowIndex);
        }

        public string LabelText
        {
            get
            {
                // Calls ToString on the header value, so the header must have a value before
                // LabelText is read.
                return HeaderCell.Value.ToString();
            }
            set
            {
                HeaderCell.Value = value;
            }
        }

        public Evaluator GetCellEvaluator(int rowIndex)
        {
            return ((GridControlDGV)DataGridView).GetCellEvaluator(Index, rowIndex);
        }
    }
}
