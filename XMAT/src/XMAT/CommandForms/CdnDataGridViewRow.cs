/*
 * Represents one grid row as a form control bound to two XML elements: the control definition and
 * its value element. A DecEvaluator built from them holds the value, its limits, the error message
 * and the status, and the row shows that state in its number, name and data cells. DoSetDataValue
 * and DoClearDataValue update the evaluator and the data cell, then run the on-change events.
 * DoValidateProcess takes the cell's edited text, checks it, and runs the validating and validated
 * event nodes through the host CommandForm. Error messages are stored in the evaluator, and the
 * grid's SetCellStyle is called to restyle the data cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    internal class CdnDataGridViewRow : DataGridViewRow, IControl
    {
        private System.Xml.XmlElement controlElement;
        private System.Xml.XmlElement valueElement;
        /// <summary>
        /// CdnDataGridViewCell reads MaxLength and ValidChars from this object when editing starts.
        /// </summary>
        public DecEvaluator Evaluator;

        /// <summary>
        /// Leaves both elements and Evaluator null, so the members below need the two-argument
        /// constructor, or a Clone of such a row, to have filled them.
        /// </summary>
        public CdnDataGridViewRow()
        {

        }

        public CdnDataGridViewRow(System.Xml.XmlElement controlElement, System.Xml.XmlElement valueElement)
        {
            this.controlElement = controlElement;
            this.valueElement = valueElement;
            // The key or non-key class is fixed here from the control element; this class changes
            // it only when copying it in Clone.
            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;
            this.Evaluator = new DecEvaluator(controlElement, valueElement, valueElement);
        }

        public override object Clone()
        {
            // base.Clone copies the cells but not the fields added here, so they are copied by
            // hand. The clone shares the same XML elements and the same Evaluator object as the
            // original, so a change made through either one is seen by both.
            CdnDataGridViewRow clone = (CdnDataGridViewRow)base.Clone();
            clone.controlElement = controlElement;
            clone.valueElement = valueElement;
            clone.Evaluator = Evaluator;
            clone.controlClass = this.controlClass;
            return clone;
        }

        private CommandForm commandForm
        {
            get
            {
                // Looked up on every access, so the grid must sit on a CommandForm before the
                // event methods below are called.
                return DataGridView.FindForm() as CommandForm;
            }
        }

        public XmlElement ControlElement
        {
            get
            {
                return controlElement;
            }
        }

        public XmlElement ValueElement
        {
            get
            {
                return valueElement;
            }
        }

        #region IControl メンバ
        private ControlType controlClass;
        public ControlType ControlClass
        {
            get
            {
                return controlClass;
            }
        }

        public string GetAttribute(string name)
        {
            return valueElement.GetAttribute(name);
        }

        public ValidateResult SetAttribute(string name, string value)
        {
            // Only min and max are accepted and forwarded to the evaluator. Status becomes Changed
            // whatever the evaluator returns, so the next DoValidateProcess checks the value again
            // against the new limits.
            switch (name)
            {
                case "min":
                case "max":
                    ValidateResult result = Evaluator.SetAttribute(name, value);
                    Evaluator.Status = ControlStatus.Changed;
                    return result;
                default:
                    return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

        }

        public void SetEnabled(bool value)
        {
            // The row's read-only flag is set first, then the grid restyles this row's data cell,
            // found by Index.
            ReadOnly = !value;
            ((CdnGridControlDGV)DataGridView).SetCellStyle((int)CdnGridControlDGV.ColumnNames.DATA, Index, false);
        }

        public bool IsVisibleToAncestorContainer
        {
            get
            {
                // A hidden row counts as invisible without asking the grid.
                if (!Visible)
                {
                    return false;
                }
                return ((CdnGridControlDGV)DataGridView).IsVisibleToAncestorContainer;
            }
        }

        /// <summary>
        /// CDNセル
        /// </summary>
        public DataGridViewTextBoxCell CdnCell
        {
            get
            {
                return (DataGridViewTextBoxCell)Cells[(int)CdnGridControlDGV.ColumnNames.CDN];
            }
        }
        /// <summary>
        /// データ名称セル
        /// </summary>
        public DataGridViewTextBoxCell FuncCell
        {
            get
            {
                return (DataGridViewTextBoxCell)Cells[(int)CdnGridControlDGV.ColumnNames.FUNC];
            }
        }
        /// <summary>
        /// データ値セル
        /// </summary>
        public DataGridViewTextBoxCell DataCell
        {
            get
            {
                return (DataGridViewTextBoxCell)Cells[(int)CdnGridControlDGV.ColumnNames.DATA];
            }
        }

        public string LabelText
        {
            get
            {
                // An empty name cell yields an empty string, not null.
                if (FuncCell.Value != null)
                {
                    return FuncCell.Value.ToString();
                }
                return string.Empty;
            }
            set
            {
                FuncCell.Value = value;
            }
        }

        public bool IsFocused
        {
            get
            {
                // Focused means the grid holds focus and at least one cell of this row is
                // selected.
                if (!DataGridView.ContainsFocus)
                {
                    return false;
                }

                foreach (DataGridViewCell cell in this.Cells)
                {
                    if (cell.Selected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            //コントロールオペレーションログ処理では何もしない
        }

        public void Initialize()
        {
            // Row numbers shown are one-based: the row at Index 0 shows 1.
            CdnCell.Value = Index + 1;
        }

        public void SetDataCellValue(string value)
        {
            // Null or empty text clears the cell. Text that is not an int leaves the cell
            // unchanged. An int is written back in plain form, so "0012" is shown as "12".
            if (string.IsNullOrEmpty(value))
            {
                DataCell.Value = string.Empty;
                return;
            }

            int decValue;
            if (!int.TryParse(value, out decValue))
            {
                return;
            }

            DataCell.Value = decValue.ToString();
        }

        private ProcessResult doEventProcessElement(XmlNode eventNode)
        {
            // A missing event node, or one with no children, gives a normal result without calling
            // the form.
            if ((eventNode == null) || (!eventNode.HasChildNodes))
            {
                return new ProcessResult();
            }
            // The event node's children are run by the form, which is also passed this row's value
            // element.
            return commandForm.DoProcess(eventNode.ChildNodes, this.ValueElement);
        }

        public ProcessResult DoOnChangeProcess()
        {
            // Marking the evaluator Changed stops a later DoValidateProcess from returning early.
            // The form is told of the change before the on-change event nodes run.
            Evaluator.Status = ControlStatus.Changed;
            commandForm.ReflectControlValueChanged(this);
            return doEventProcessElement(Evaluator.OnChangeProcessElement);
        }

        private void SetCellErrorMessage(string errorMessage)
        {
            Evaluator.ErrorMessage = errorMessage;
            ((CdnGridControlDGV)DataGridView).SetCellStyle((int)CdnGridControlDGV.ColumnNames.DATA, Index, this == DataGridView.CurrentRow);
        }

        public void ClearDataCellErrorMessage()
        {
            SetCellErrorMessage(string.Empty);
        }

        public ProcessResult DoValidateProcess(bool isForced)
        {
            ProcessResult result = new ProcessResult();
            // isForced resets the status to Changed, so a row that is already Validated is checked
            // again.
            if (isForced)
            {
                Evaluator.Status = ControlStatus.Changed;
            }
            if (Evaluator.Status == ControlStatus.Validated)
            {
                return result;
            }

            // Read-only cells, and grids edited only from code, are skipped with a normal result
            // and keep their status.
            if ((DataCell.ReadOnly) || (DataGridView.EditMode == DataGridViewEditMode.EditProgrammatically))
            {
                return result;
            }

            ClearDataCellErrorMessage();
            // EditedFormattedValue includes text still in the editing control that is not yet
            // committed to the cell.
            string value = DataCell.EditedFormattedValue == null ? string.Empty : DataCell.EditedFormattedValue.ToString();
            ValidateResult vResult = Evaluator.SetValue(value);
            // The order is evaluator check, then validating events, then validated events. The
            // first failure stores its message on the cell and stops the rest.
            if (vResult.IsError)
            {
                SetCellErrorMessage(vResult.Message);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, vResult.Message);
            }

            result = doEventProcessElement(Evaluator.ValidatingProcessElement);
            if (result.IsNotNormalEnd)
            {
                SetCellErrorMessage(result.Message);
                return result;
            }

            result = doEventProcessElement(Evaluator.ValidatedProcessElement);
            if (result.IsNotNormalEnd)
            {
                SetCellErrorMessage(result.Message);
                return result;
            }

            // Status becomes Validated only when the validated events ended normally. Until
            // something marks the row Changed again, later calls return at once.
            if (result.IsNormalEnd)
            {
                Evaluator.Status = ControlStatus.Validated;
            }
            ClearDataCellErrorMessage();
            return result;
        }

        public ProcessResult DoSetDataValue(string value)
        {
            ValidateResult vResult = Evaluator.SetValue(value);
            if (vResult.IsError)
            {
                // A dynamic validation error shows the associated-data message and returns
                // ASSOCIATED_DATA_VALIDATING_ERROR. Any other error shows the abnormal-data
                // message and returns VALIDATING_ERROR. Both results carry the evaluator's own
                // message.
                if (vResult.IsDynamicValidationError)
                {
                    SetCellErrorMessage(Properties.Resources.AssociatedDataMightBeChanged);
                    return new ProcessResult(ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR, vResult.Message);
                }
                SetCellErrorMessage(Properties.Resources.AbnormallyData);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, vResult.Message);

            }
            // On success the cell shows the evaluator's display value rather than the raw input.
            // The on-change events then run, and their result is returned.
            SetDataCellValue(Evaluator.GetDisplayValue());
            Evaluator.Status = ControlStatus.Changed;
            ClearDataCellErrorMessage();
            return DoOnChangeProcess();
        }

        public void DoClearDataValue()
        {
            // Resets the evaluator, shows its display value and runs the on-change events; their
            // result is dropped.
            Evaluator.Initialize();
            SetDataCellValue(Evaluator.GetDisplayValue());
            ClearDataCellErrorMessage();
            DoOnChangeProcess();
        }

        public void FocusDataCell()
        {
            // Setting CurrentCell moves the grid's selection to this row's data cell before focus
            // goes to the grid.
            DataGridView.CurrentCell = DataCell;
            DataGridView.Focus();
        }

        /// <summary>
        /// The valueElement argument is ignored; the host form is handed this row's data cell to
        /// focus.
        /// </summary>
        public void FocusControlObject(XmlElement valueElement)
        {
            ((CommandForm)DataGridView.FindForm()).FocusControlObject(DataCell);
        }

        public void SetErrorMessage(System.Xml.XmlElement valueElement, string message)
        {
            // Stores the message and marks the row Changed without restyling the cell, unlike
            // SetCellErrorMessage. The valueElement argument is ignored.
            Evaluator.ErrorMessage = message;
            Evaluator.Status = ControlStatus.Changed;
        }
        #endregion
    }
}
