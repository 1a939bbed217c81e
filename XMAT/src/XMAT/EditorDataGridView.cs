/*
 * Sets up a spreadsheet-style grid for editing batch command values, with one column per evaluator
 * taken from the batch command processor. Columns are built once in the constructor. Key handling
 * clears cells when no cell is being edited. Two paste methods write clipboard text either as a
 * block or along the current row. Tooltip visibility is routed through grid focus and cell events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using XMAT.CommandForms;
using XMAT.CommandProcessors;

namespace XMAT
{
	class EditorDataGridView : DataGridView
	{
		readonly BatchCommandProcessor batchCommandProcessor;
		readonly XToolTip toolTip;
		public EditorDataGridView(BatchCommandProcessor batchCommandProcessor)
		{
			this.batchCommandProcessor = batchCommandProcessor;
			AllowUserToAddRows = false;
			AllowUserToResizeRows = false;
			StandardTab = true;

			// 列ヘッダーを表示する分の高さだけヘッダーの高さを自動調整する
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

			// ヘッダー部分をコピーに含めない
			ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			// 行ヘッダーの自動調整
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			KeyDown += EditorDataGridView_KeyDown;

			// Columns are built from the processor stored above, so this call has to come after
			// that assignment.
			appendColumns();
			toolTip = new XToolTip();
			Enter += new EventHandler(EditorDataGridView_Enter);
			Leave += new EventHandler(EditorDataGridView_Leave);
			CellEnter += new DataGridViewCellEventHandler(EditorDataGridView_CellEnter);
			CellLeave += new DataGridViewCellEventHandler(EditorDataGridView_CellLeave);
		}
		void EditorDataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			// While a cell is being edited, Delete and Backspace are left to the editing control
			// so that they act on the text.
			if (IsCurrentCellInEditMode)
			{
				return;
			}

			switch (e.KeyData)
			{
				case Keys.Delete:
					foreach (DataGridViewCell cell in SelectedCells)
					{
						cell.Value = string.Empty;
					}
					break;
				case Keys.Back:
					if (CurrentCell != null)
					{
						CurrentCell.Value = string.Empty;
						// Passing false keeps the emptied value unselected, so typing continues in
						// the cleared cell.
						BeginEdit(false);
					}
					break;
			}
		}
		void appendColumns()
		{
			// Adds one column per evaluator, in the order the dictionary's Values yields them.
			foreach (XMAT.CommandProcessors.Evaluator evaluator in this.batchCommandProcessor.ValueElementToEvaluatorDictionary.Values)
			{
				string labelText = evaluator.GetLabelTextWithPath(this.batchCommandProcessor.IsShortName);
				int index = Columns.Add(labelText, labelText);
				DataGridViewColumn column = Columns[index];

				column.HeaderCell.Style.WrapMode = DataGridViewTriState.True; // ヘッダーの折り返しを有効にする
				column.DefaultCellStyle.WrapMode = DataGridViewTriState.False; // 折り返しを無効にする
				column.SortMode = DataGridViewColumnSortMode.NotSortable; // ソート機能は無効にする
				// The evaluator is kept on the column so other code can map a column back to its
				// evaluator.
				column.Tag = evaluator;
				column.ToolTipText = evaluator.GetToolTipText(true);
				column.CellTemplate.ToolTipText = column.ToolTipText;
				// Key-control columns are shown in bold, based on the grid's default font.
				if (evaluator.IsKeyControl)
				{
					column.DefaultCellStyle.Font = new System.Drawing.Font(DefaultCellStyle.Font, System.Drawing.FontStyle.Bold);
				}
			}
		}
		public bool PasteStringsAsRectangle()
		{
			if (CurrentCell == null)
			{
				return false;
			}
			bool isCancel = true;
			int rowIndex = CurrentCell.RowIndex;
			List<List<string>> contentListList = Util.ClipboardUtil.GetClipBoardStringList();
			// Adds rows when the clipboard is taller than the rows left. For example, with the
			// current row at 3, four clipboard lines and 5 rows, 3+4-5 = 2 rows are added, giving
			// indices 3 to 6.
			if (CurrentCell.RowIndex + contentListList.Count > this.RowCount)
			{
				this.Rows.Add(CurrentCell.RowIndex + contentListList.Count - this.RowCount);
			}

			foreach (List<string> contentList in contentListList)
			{
				// Each clipboard line starts again at the current column, and values past the last
				// column are dropped.
				int column = CurrentCell.ColumnIndex;
				foreach (string cellContent in contentList)
				{
					if (column >= ColumnCount)
					{
						isCancel = true;
						break;
					}

					this[column, rowIndex].Value = cellContent;
					++column;
				}
				++rowIndex;
			}
			return isCancel;
		}
		public bool PasteStringsAsSingleStranded()
		{
			if (CurrentCell == null)
			{
				return false;
			}
			bool isCancel = true;
			// The column is not reset per clipboard line, so all values run along the current row.
			// Once the last column is passed, the rest are dropped.
			int column = CurrentCell.ColumnIndex;

			foreach (List<string> contentList in Util.ClipboardUtil.GetClipBoardStringList())
			{
				foreach (string cellContent in contentList)
				{
					if (column >= ColumnCount)
					{
						isCancel = true;
						break;
					}

					CurrentRow.Cells[column].Value = cellContent;
					++column;
				}
			}
			return isCancel;
		}
		public bool IsShowToolTipDescriptionWithoutError
		{
			set { this.toolTip.IsShowDescriptionWithoutError = value; }
		}
		public void ShowLastToolTip()
		{
		}
		public void HideToolTip()
		{
		}
		void EditorDataGridView_Enter(object sender, System.EventArgs e)
		{
			ShowLastToolTip();
		}
		void EditorDataGridView_Leave(object sender, System.EventArgs e)
		{
			HideToolTip();
		}
		void EditorDataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
		}
		void EditorDataGridView_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
			HideToolTip();
		}
	}
}
