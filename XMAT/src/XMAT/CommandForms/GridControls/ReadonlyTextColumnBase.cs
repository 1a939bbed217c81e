/*
 * Abstract base for read-only grid columns. It repeats FtbColumn's XML-driven members without
 * deriving from it. The control element supplies the name and the key or non-key test. Per-row
 * value elements and evaluators come from the GridControlDGV holding the column. Subclasses pick
 * the cell template and define how values are read, written and evaluated.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    abstract class ReadonlyTextColumnBase : DataGridViewTextBoxColumn, IGridColumn
    {
        protected readonly XmlElement controlElement;
        protected readonly XmlElement valueElement;

        public ReadonlyTextColumnBase(XmlElement controlElement, XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            Name = controlElement.GetAttribute("id");
            SortMode = DataGridViewColumnSortMode.NotSortable;
            // The whole column is read-only and unsortable, whichever cell template a subclass
            // sets later.
            ReadOnly = true;
        }

        /// <summary>
        /// Subclasses decide whether values come from Value or from the formatted text, and in what
        /// form they are returned.
        /// </summary>
        public abstract string GetCellValue(int rowIndex);
        public abstract void SetCellValue(int rowIndex, string value);
        public abstract Evaluator CreateCellEvaluator(int rowIndex);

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
                // Calls ToString on the header value, so a header with no value cannot be read
                // here.
                return HeaderCell.Value.ToString();
            }
            set
            {
                HeaderCell.Value = value;
            }
        }

        public Evaluator GetCellEvaluator(int rowIndex)
        {
            // Uses the same GridControlDGV lookup as GetCellValueElement, so it has the same
            // hosting requirement.
            return ((GridControlDGV)DataGridView).GetCellEvaluator(Index, rowIndex);
        }

    }
}
