/*
 * Non-sortable grid column of ButtonCells, named by the control element's id. It stores no cell
 * values: GetCellValue returns empty and SetCellValue does nothing. LabelText becomes the caption
 * of every existing button and clears the header text. Cell value elements and evaluators are
 * looked up through the owning GridControlDGV by column and row index.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls {
    internal class ButtonColumn : DataGridViewButtonColumn, IGridColumn {
        protected readonly XmlElement controlElement;
        protected readonly XmlElement valueElement;
        private string labelText;

        public ButtonColumn(XmlElement controlElement, XmlElement valueElement) {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            this.Name = controlElement.GetAttribute("id");
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.CellTemplate = new ButtonCell();
        }

        /// <summary>
        /// Rejects any non-null template that is not a ButtonCell, so every cell in the column can
        /// be cast to one.
        /// </summary>
        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                if (value != null && !(value is ButtonCell)) {
                    throw new ApplicationException();
                }
                base.CellTemplate = value;
            }
        }

        public string GetCellValue(int rowIndex) {
            return string.Empty;
        }

        public virtual void SetCellValue(int rowIndex, string value) {
        }

        /// <summary>
        /// Key or non-key status depends on whether the control element sits under keyColumns or
        /// nonKeyColumns.
        /// </summary>
        public bool IsKeyColumn {
            get {
                return XmlUtil.HasAncestorNode(this.controlElement, "keyColumns");
            }
        }

        public bool IsNonKeyColumn {
            get {
                return XmlUtil.HasAncestorNode(this.controlElement, "nonKeyColumns");
            }
        }
        public XmlElement GetCellValueElement(int rowIndex) {
            return ((GridControlDGV)DataGridView).GetCellValueElement(Index, rowIndex);
        }

        /// <summary>
        /// Pairs the per-row cell value element with the column's value element as the evaluator's
        /// third argument.
        /// </summary>
        public Evaluator CreateCellEvaluator(int rowIndex) {
            return new ButtonEvaluator(controlElement, GetCellValueElement(rowIndex), valueElement);
        }

        public string LabelText {
            get {
                return labelText;
            }
            // Only rows present at assignment get the caption, and the column must already belong
            // to a grid.
            set {
                labelText = value;
                HeaderCell.Value = string.Empty;
                foreach (DataGridViewRow row in DataGridView.Rows) {
                    row.Cells[Index].Value = value;
                }
            }
        }

        public Evaluator GetCellEvaluator(int rowIndex) {
            return ((GridControlDGV)DataGridView).GetCellEvaluator(Index, rowIndex);
        }
    }
}
