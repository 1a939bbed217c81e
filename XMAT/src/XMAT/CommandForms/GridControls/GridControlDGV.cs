/*
 * Binds a Windows Forms grid to two XML elements: a control definition listing key and non-key
 * column definitions, and a value element whose "columns" child holds per-column settings and
 * whose "rows" child holds one "row" element per grid row, with one child per column. Inserting,
 * removing, swapping, sorting and grouping rows edit the grid and the "rows" element together, and
 * the RowsAdded/RowsRemoved handlers rewrite each row element's 1-based "index" attribute so XML
 * position and grid index stay aligned. Each cell carries an Evaluator whose Status and
 * ErrorMessage drive validation, error colouring and tooltips. Cell changes and validation run XML
 * process lists, found under the matching column definition, through the owning CommandForm. A
 * last row whose Tag is non-null counts as the unedited new row: it is drawn with "*" and may be
 * dropped on leave or on Enter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Util;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms.GridControls
{
    /// <summary>
    /// Grid whose row limits, minimum display height and columns all come from the XML elements
    /// passed to the constructor; the base class reads the limits through the MaxRowCount and
    /// MinimumDisplayRowCount overrides.
    /// </summary>
    class GridControlDGV : XDataGridView
    {
        /// <summary>
        /// 行の挿入位置
        /// </summary>
        public enum InsertToWhere { Prepend, BeforeCurrent, AfterCurrent, Append }

        /// <summary>
        /// Control definition: holds keyColumns/nonKeyColumns, showRowIndex, the control-level row
        /// limits, and the per-column process elements that doProcessElement looks up.
        /// </summary>
        readonly XmlElement gridControlElement;
        /// <summary>
        /// Value element: holds the working minRowCount, maxRowCount and displayRowCount
        /// attributes; its own or an ancestor's enabled="false" switches validation off.
        /// </summary>
        readonly XmlElement gridValueElement;
        /// <summary>
        /// "columns" child of the value element; appendColumns finds each column's value element
        /// here by id, and createAndInsertRow copies the child names and enabled flags of this
        /// element into every new row element.
        /// </summary>
        readonly XmlElement columnsValueElement;
        /// <summary>
        /// "rows" child of the value element; its row elements must stay in the same order as the
        /// grid rows, because cell lookups index into it by grid row index.
        /// </summary>
        readonly XmlElement rowsValueElement;
        /// <summary>
        /// 0 or 1 numbers the row headers from that value; -1 means no number is drawn and the
        /// header is sized for "*" only.
        /// </summary>
        readonly int rowIndexOrigin;

        /// <summary>
        /// Working minimum row count; removal of rows stops at this count. GetAttribute gives an
        /// empty string for a missing attribute, so int.Parse then throws FormatException.
        /// </summary>
        public int ValuesMinRowCount
        {
            get
            {
                return int.Parse(this.gridValueElement.GetAttribute("minRowCount"));
            }
            set
            {
                this.gridValueElement.SetAttribute("minRowCount", value.ToString());
            }
        }
        /// <summary>
        /// Minimum from the control definition, kept apart from the working value above.
        /// </summary>
        public int ControlMinRowCount
        {
            get
            {
                return int.Parse(this.gridControlElement.GetAttribute("minRowCount"));
            }
        }
        /// <summary>
        /// Working maximum row count; InsertRow, AppendRow and the Enter key all refuse to add a
        /// row once RowCount reaches it.
        /// </summary>
        public int ValuesMaxRowCount
        {
            get
            {
                return int.Parse(this.gridValueElement.GetAttribute("maxRowCount"));
            }
            set
            {
                this.gridValueElement.SetAttribute("maxRowCount", value.ToString());
            }
        }
        /// <summary>
        /// Passes the working maximum to the base grid, so base logic and this class use the same
        /// limit.
        /// </summary>
        protected override int MaxRowCount
        {
            get
            {
                return this.ValuesMaxRowCount;
            }
        }
        /// <summary>
        /// Maximum from the control definition; ResizeRowHeadersWidth measures this number as text
        /// to size the row header for the widest row number.
        /// </summary>
        public int ControlMaxRowCount
        {
            get
            {
                return int.Parse(this.gridControlElement.GetAttribute("maxRowCount"));
            }
        }

        /// <summary>
        /// Public list of per-row evaluator maps; ClearRows empties it together with the rows.
        /// </summary>
        public List<Dictionary<int, Evaluator>> EvaluatorList;

        /// <summary>
        /// Minimum number of rows the base grid sizes itself for, read from displayRowCount on
        /// every access.
        /// </summary>
        protected override int MinimumDisplayRowCount
        {
            get
            {
                return int.Parse(this.gridValueElement.GetAttribute("displayRowCount"));
            }
        }

        /// <remarks>
        /// 新規行が行追加されるとき削除するプログラムと、セルValidateイベント（フォーカスを失ったとき）の削除プログラムと、
        /// キー操作で行が削除されるときと、フォーカスを失うときの４か所に削除プログラムが有るため、重複削除に引っ掛らないように、ここから
        /// 操作する時、および新規行をクリックしたとき（cellentered処理中で確認,ドットリサイズ中は実行しない）
        /// は、削除プログラムを作動しないように制御する。(削除処理は、重複削除などアドレッシングが考慮されていないため？)
        /// </remarks>
        bool isDoingRowOperationByProgrammatically;

        /// <summary>
        /// コントロールを初期化します。
        /// </summary>
        public GridControlDGV(XmlElement controlElement, XmlElement valueElement)
        {
            // The element references are stored before appendColumns runs, because appendColumns
            // reads columnsValueElement to find each column's value element.
            this.gridControlElement = controlElement;
            this.gridValueElement = valueElement;
            this.rowsValueElement = (XmlElement)valueElement.SelectSingleNode("rows");
            this.columnsValueElement = (XmlElement)valueElement.SelectSingleNode("columns");
            this.EvaluatorList = new List<Dictionary<int, Evaluator>>();

            // Key columns are added before non-key columns, so the grid column index follows that
            // order; GetCellValueElement picks a row element's child by that same index, so the
            // children of the "columns" value element must be in the same order.
            appendColumns(controlElement.SelectSingleNode("keyColumns"));
            appendColumns(controlElement.SelectSingleNode("nonKeyColumns"));

            // Hooked before any rows exist, so every later insertion or removal rewrites the index
            // attributes of the row elements.
            this.RowsAdded += GridControlDGV_RowsAdded;
            this.RowsRemoved += GridControlDGV_RowsRemoved;
            this.CurrentCellDirtyStateChanged += GridControlDGV_CurrentCellDirtyStateChanged;

            // Any value other than "from0" or "from1", including a missing attribute, gives -1,
            // and RowPostPaint then draws an empty header instead of a number.
            switch (controlElement.GetAttribute("showRowIndex"))
            {
                case "from0":
                    this.rowIndexOrigin = 0;
                    break;
                case "from1":
                    this.rowIndexOrigin = 1;
                    break;
                default:
                    this.rowIndexOrigin = -1;
                    break;
            }
            // Row numbers and the "*" marker are painted by this handler, not stored as header
            // cell values.
            RowPostPaint += GridControlDGV_RowPostPaint;

            //行ヘッダーは左肩も含め、基準フォントと設定されたオフセットサイズに強制変換する。
            TopLeftHeaderCell.Style.Font = CommandForm.GetControlFont(this, CommandForms.CommandForm.LabelFontStyle);
            // Users cannot drag the row header width; ResizeRowHeadersWidth sets it from the text
            // it must show.
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        }

        /// <summary>
        /// Runs after construction, once the base grid is set up. The header width is computed
        /// first, then the events that need a working grid are hooked, so they do not fire while
        /// the grid is still being built.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            ResizeRowHeadersWidth();

            CellValidating += GridControlDGV_CellValidating;
            CellContentClick += GridControlDGV_CellContentClick;
            // A quick second click on a check box or button cell goes through the same handler, so
            // a double click is treated as two clicks.
            CellContentDoubleClick += GridControlDGV_CellContentClick;
            CellFormatting += GridControlDGV_CellFormatting;

            //dgv.Leaveはｺﾝﾄﾛｰﾙ間の移動が前提になっている(このﾋﾞｭｰを出るかどうか)のでdgv内のｺﾝﾎﾞﾎﾞｯｸｽ変更で削除できなかった事などが有った
            this.Leave += (b, c) =>
            {
                // Either removes the tagged last row or clears its Tag, so when Validated runs
                // straight after Leave it no longer sees that row as new.
                removeUneditedLastRow();
            };
            this.Validated += (b, c) =>
            {
                removeUneditedLastRow();
            };

            //DefaultValueが設定されているコマンドも有るため、全体を検査
            foreach (DataGridViewRow row in this.Rows)
            {
                foreach (DataGridViewColumn column in this.Columns)
                {
                    // Runs the on-change step for every cell so that default values trigger their
                    // onChangeProcess. It also marks each evaluator Changed, so every cell is
                    // checked again at the next validation. Needs CommandForm to be set by now.
                    DoCellOnChangeProcess(column.Index, row.Index, ((IGridColumn)column).GetCellValue(row.Index));
                }
            }
        }

        /// <summary>
        /// Only rows added by the user get their cells reset and restyled; programmatic swaps,
        /// sorts and groupings set the flag so copied or reused rows keep their values. Example:
        /// e.RowIndex 5 and e.RowCount 2 initialize rows 5 and 6.
        /// </summary>
        private void GridControlDGV_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (!this.isDoingRowOperationByProgrammatically)
            {
                //スクロール状態によっては２行以上が追加される処理であっても、引数で指定された行位置から（文字色設定が）作用する。
                int addedRowCount = 0;
                int rowIndex = e.RowIndex;
                while (addedRowCount < e.RowCount)
                {
                    foreach (DataGridViewCell cell in this.Rows[rowIndex].Cells)
                    {
                        ((IGridCell)cell).Initialize();
                        SetCellStyle(cell.ColumnIndex, cell.RowIndex, false);
                    }
                    addedRowCount++;
                    rowIndex++;
                }
            }

            // Runs even for programmatic additions. It relies on the row element already being in
            // the "rows" element, which createAndInsertRow ensures by editing the XML before
            // inserting the grid row.
            appendIndexToRowElements(e.RowIndex);

            //列数大きい時に行を追加すると時にバーが表示されなくなるのを回避
            VerticalScrollBar.Visible = true;
        }

        private void GridControlDGV_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Rows after the removed one move up by one. Callers remove the row element before the
            // grid row, so renumbering here works on the already shortened element list.
            appendIndexToRowElements(e.RowIndex);
        }

        /// <summary>
        /// dirty状態に変化したとき、現在行の新規行マークを解除する。
        /// </summary>
        void GridControlDGV_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // With Tag cleared, removeUneditedLastRow, the Enter-key removal and the "*" header no
            // longer apply to this row; the first real edit turns it into an ordinary row.
            this.CurrentRow.Tag = null;
        }

        /// <summary>
        /// ReadonlyTextColumn columns are skipped and keep the width they already have.
        /// </summary>
        public void AdjustAllColumnsWidth()
        {
            foreach (DataGridViewColumn col in this.Columns)
            {
                if (col is ReadonlyTextColumn)
                {
                    continue;
                }
                this.adjustColumnWidth(col);
            }
        }

        /// <summary>
        /// ヘッダの文字列と格納出来る最大の値（入力可能桁数）から求めたＷｉｄｔｈのどちらか大きいほうで、Columnの幅・最小幅を調整する。
        /// </summary>
        private void adjustColumnWidth(DataGridViewColumn column)
        {
            // Without a header font the header text cannot be measured, so the column keeps its
            // current width.
            if (column.HeaderCell.Style.Font == null)
            {
                return;
            }

            // ヘッダ文字列分の幅を求める。
            int headerStringWidth;
            // Button columns are measured by their label. Other columns use the header value,
            // which must be non-null here.
            string headerStringDisplayValue = column is ButtonColumn ? ((ButtonColumn)column).LabelText : column.HeaderCell.Value.ToString();
            // The text width is truncated to an int, then 20 is added; a header measuring 61.7 px
            // gives 81.
            using (Graphics g = this.CreateGraphics())
            {
                // 余白として、＋20する。
                headerStringWidth = (int)g.MeasureString(headerStringDisplayValue, column.HeaderCell.Style.Font).Width + 20;
            }

            //セルの最大文字列から求めた幅を算出するために、各型のControlの生成
            Control ctrl = null;
            // The probe control depends on the column type: a CheckBox gets a fixed preferred
            // width, and a ComboBox later gets the drop-down button width added. Other column
            // types leave ctrl null and are sized by the header alone.
            if (column is DataGridViewTextBoxColumn)
            {
                ctrl = new FtbEditingControl();
            }
            else if (column is DataGridViewComboBoxColumn)
            {
                ctrl = new ComboBox();
                foreach (string item in ((DataGridViewComboBoxCell)column.CellTemplate).Items)
                {
                    ((ComboBox)ctrl).Items.Add(item);
                }
            }
            else if (column is DataGridViewCheckBoxColumn)
            {
                ctrl = new CheckBox();
            }

            //文字列最大の値から幅を求める
            int cellValueMaxStringWidth = 0;
            // The evaluator is taken from row 0, so a grid with no rows is sized by the header
            // only. ImeMode stays Disable, which gives "W" probes, unless the evaluator is
            // IME-enabled text or a color box; those get NoControl, which gives "一" probes.
            if (ctrl != null && column.DataGridView.RowCount > 0)
            {
                ctrl.ImeMode = ImeMode.Disable;
                Evaluator cellEvaluator = GetCellEvaluator(column.Index, 0);//全セルに共通であると見做しindex:0を使用
                if (cellEvaluator is TextEvaluator && ((TextEvaluator)cellEvaluator).GetIsImeEnable(SourceElementType.Control))
                {
                    ctrl.ImeMode = ImeMode.NoControl;
                }
                else if (cellEvaluator is ColorBoxEvaluator)
                {
                    ctrl.ImeMode = ImeMode.NoControl;
                }

                // May be -1 when the evaluator has no length limit; Math.Max below then keeps the
                // header width.
                cellValueMaxStringWidth = this.getColumnPreferredWidth(ctrl, this.Font, cellEvaluator);
            }

            //大きい方の値を、　デザイナでコラムについてAutoSizecolumnModeがFillの際は必要に応じ圧縮され、表示に反映される。
            //https://docs.microsoft.com/ja-jp/dotnet/desktop/winforms/controls/autosizing-windows-forms-datagridview-control?view=netframeworkdesktop-4.8
            int desirableWidth = Math.Max(headerStringWidth, cellValueMaxStringWidth);
            // The minimum width is capped at 150 and the width at 300. Example: header 81 and cell
            // 420 give MinimumWidth 150 and Width 300; header 81 and cell 90 give 90 for both.
            column.MinimumWidth = Math.Min(desirableWidth, 150);
            column.Width = Math.Min(desirableWidth, 300);
        }

        /// <summary>
        /// このコントロールが入力可能な文字列の最大長の文字列を作成し、
        /// 指定されたFont、Graphicsを使って、描画するのに必要な幅を算出する。
        /// </summary>
        /// <param name="control">対象コントロール</param>
        /// <param name="font">幅を算出するのに使用するFont定義</param>
        /// <param name="evaluator">最大長・選択肢を持つEvaluator</param>
        /// <returns>入力可能な文字列長の幅。入力長が算出不能（指定無し）な場合、-1を返す。</returns>
        private int getColumnPreferredWidth(Control control, Font font, Evaluator evaluator)
        {
            // Check boxes ignore the evaluator: their natural size plus 10.
            if (control is CheckBox)
            {
                return control.PreferredSize.Width + 10;
            }

            // A negative MaxLength means no limit is defined, so no width can be derived; this
            // check also comes before the option lists below.
            int maxLength = evaluator.MaxLength;
            if (maxLength < 0)
            {
                return -1;
            }

            int columnPreferredWidth = 0;
            using (Graphics g = control.CreateGraphics())
            {
                // For selects the width is that of the longest visible option label, each
                // measurement floored before comparing.
                if (evaluator is SelectEvaluator)
                {
                    //選択肢の中で一番長い文字列
                    foreach (string label in ((SelectEvaluator)evaluator).GetVisibleOptionLabelList())
                    {
                        columnPreferredWidth = Math.Max(columnPreferredWidth,
                                                        (int)Math.Floor(g.MeasureString(label, font).Width));
                    }
                }
                else
                {
                    //テキスト制限文字数の値から必要な桁数を算出
                    StringBuilder maxString = new StringBuilder();
                    // A run of MaxLength copies of one wide character stands in for the longest
                    // input. Example: MaxLength 4 with the IME disabled measures "WWWW".
                    string typicalString = (control.ImeMode == ImeMode.Disable) ? "W" : "一";
                    for (int i = 0; i < maxLength; i++)
                    {
                        maxString.Append(typicalString);
                    }
                    columnPreferredWidth = (int)g.MeasureString(maxString.ToString(), font).Width;
                }

                /* コンボボックスを描画する場合、
                   ドロップダウンボタンの横幅を求めて加える。 */
                if (control is ComboBox)
                {
                    // Added for combo boxes in both branches, whether the width came from option
                    // labels or from the probe string.
                    columnPreferredWidth += WindowsAPI.ComboBoxDropDownButtonWidth;
                }
            }

            // Example: a measured 57 px returns 67.
            return columnPreferredWidth + 10; // 余白(左右5px)として、＋10する。
        }

        //セルの表示の書式設定を要求
        private void GridControlDGV_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells report negative indexes and are left to the default formatting.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }

            IGridColumn column = (IGridColumn)this.Columns[e.ColumnIndex];
            // Only FtbColumn cells with a value are converted through the evaluator's display
            // form. FormattingApplied stops the grid from converting further; the stored cell
            // value stays as entered.
            if (e.Value != null && column is FtbColumn)
            {
                e.Value = this.GetCellEvaluator(e.ColumnIndex, e.RowIndex).GetDisplayValue(e.Value.ToString());
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// 最終行が新規追加行の場合、その行を削除するか、新規行マークを解除する。
        /// </summary>
        private void removeUneditedLastRow()
        {
            // Leave and Validated can still fire while the form is being torn down.
            if (this.IsDisposed)
            {
                return;
            }

            // Rows up to the working minimum are never removed here. Example: with a minimum of 3,
            // a grid of 3 rows is left alone, while with 4 rows the last one is examined.
            if (this.RowCount > this.ValuesMinRowCount)
            {
                DataGridViewRow row = this.Rows[this.RowCount - 1];
                if (row.Tag != null && !row.ReadOnly)//新規追加対象（初期追加時における再設定時を除く）の場合
                {
                    bool isInput = false;
                    // isInput becomes true as soon as one cell is editable both on its own and
                    // through its column.
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (!cell.ReadOnly && !cell.OwningColumn.ReadOnly)
                        {
                            isInput = true;
                            break;
                        }
                    }

                    if (isInput)
                    {
                        // The XML row is removed before the grid row so the RowsRemoved
                        // renumbering sees the shortened list; this relies on the last child being
                        // this row's element. The current cell is restyled afterwards because
                        // removing the row may have moved it.
                        rowsValueElement.RemoveChild(rowsValueElement.LastChild);
                        this.Rows.Remove(row);
                        if (this.CurrentCell != null)
                        {
                            SetCellStyle(this.CurrentCell.ColumnIndex, this.CurrentCell.RowIndex, false);
                        }
                    }
                    else
                    {
                        // Keeps the row but drops its new-row mark; invalidating column -1
                        // repaints the row header, so RowPostPaint draws the number in place of
                        // "*".
                        row.Tag = null;
                        this.InvalidateCell(-1, row.Index);
                    }
                }
            }
        }


        void GridControlDGV_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the row or column headers arrive with index -1 and are ignored.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            DataGridViewColumn column = this.Columns[e.ColumnIndex];
            if (column is CheckBoxColumn &&
                !this[e.ColumnIndex, e.RowIndex].ReadOnly)
            {
                // Commits the pending check state so GetCellValue reads the toggled value.
                // DoCellOnChangeProcess then writes it into the cell's XML, since check box
                // columns are stored on change.
                this.CommitEdit(default(DataGridViewDataErrorContexts));
                var columnObj = (CheckBoxColumn)column;
                string cellValue = columnObj.GetCellValue(e.RowIndex);
                columnObj.SetCellValue(e.RowIndex, cellValue);

                this.DoCellOnChangeProcess(e.ColumnIndex, e.RowIndex, cellValue);
            }
            else if (column is ButtonColumn &&
                     !this[e.ColumnIndex, e.RowIndex].ReadOnly)
            {
                // The form is told the grid's value changed before the button's process list runs.
                // The process runs with this cell's value element as its context.
                var evaluator = GetCellEvaluator(e.ColumnIndex, e.RowIndex);

                // 一覧コントロール自体の値が変更されることを通知する
                ((CommandForm)this.FindForm()).ReflectControlValueChanged(this.Parent as IControl);
                this.CommandForm.DoProcess(evaluator.ControlElement.ChildNodes, GetCellValueElement(e.ColumnIndex, e.RowIndex));
            }
        }

        /// <summary>
        /// Positions the tooltip relative to the grid's parent: to the right of combo box cells, so
        /// it does not cover the drop-down, and below other cells. Example: a combo cell at screen
        /// X 300 and 80 wide, under a parent at X 100, gives x = 280.
        /// </summary>
        public override void ShowCellToolTip(DataGridViewCell cell)
        {
            if (this.CommandForm == null)
            {
                return;
            }

            Evaluator evaluator = this.GetCellEvaluator(cell.ColumnIndex, cell.RowIndex);
            if (cell.ReadOnly)
            {
                this.CommandForm.HideToolTip();
            }
            else
            {
                try
                {
                    int x = cell.AccessibilityObject.Bounds.X - this.Parent.AccessibilityObject.Bounds.X;
                    int y = cell.AccessibilityObject.Bounds.Y - this.Parent.AccessibilityObject.Bounds.Y;
                    if (cell is DataGridViewComboBoxCell)
                    {
                        x += cell.AccessibilityObject.Bounds.Width;
                    }
                    else
                    {
                        y += cell.AccessibilityObject.Bounds.Height;
                    }

                    this.CommandForm.ShowToolTip(this.Parent, evaluator, new Point(x, y));
                }
                catch (NullReferenceException)//親とニックスが消えていく過程で発生する
                {
                    // The form then hides the tooltip, so a failed position lookup does not leave
                    // an old tooltip on screen.
                    this.CommandForm.HideToolTip();
                }
            }
        }

        /// <summary>
        /// e.Cancel is never set, so an invalid value does not hold focus in the cell; errors
        /// appear through the cell style and its stored message instead.
        /// </summary>
        void GridControlDGV_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // 画面が動的構築などの再構築が終わるまではvalidationを走らせない
            if (this.Visible && this.Enabled && !IsLeavingByKeyDown && !this.CommandForm.IsFocusChanging && !IsDisplayedCellChanging)
            {
                // Not forced: cells already Validated are skipped, so only changed cells run their
                // processes again.
                DoCellValidateProcess(e.ColumnIndex, e.RowIndex, false);

                if (this.Focused)//ValidateCellDataのValidateCell、SetErrorメッセージの操作もフォーカス外した時は出来ないため。
                {
                    SetCellStyle(e.ColumnIndex, e.RowIndex, false);
                }
            }
        }

        /// <summary>
        /// The branches are checked in order: color box cells style themselves even when the grid
        /// is disabled; a disabled grid greys every other cell; buttons follow; all remaining cells
        /// depend on read-only state, current-cell state and error. Selection colours are always
        /// set equal to the normal colours, so selecting a cell does not hide its state.
        /// </summary>
        public override void SetCellStyle(int columnIndex, int rowIndex, bool isCurrentCell)
        {
            DataGridViewCell cell = this[columnIndex, rowIndex];

            if (cell is ColorBoxCell)
            {
                ((ColorBoxCell)cell).SetStyle();
            }
            else if (!this.IsEnabled)
            {
                cell.Style.ForeColor = this.DefaultCellStyle.ForeColor;
                cell.Style.BackColor = SystemColors.Control;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
                cell.Style.SelectionBackColor = cell.Style.BackColor;
            }
            else if (cell is ButtonCell)
            {
                // Read-only buttons get grey text, and only the current editable button gets the
                // active background.
                cell.Style.ForeColor = cell.ReadOnly || !this.IsEnabled ? SystemColors.GrayText : DefaultForeColor;
                cell.Style.BackColor = isCurrentCell && !cell.ReadOnly ? XColors.ActiveControlBackColor : DefaultBackColor;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
                cell.Style.SelectionBackColor = cell.Style.BackColor;
            }
            else
            {
                // A cell counts as having an error whenever its evaluator holds a non-empty
                // ErrorMessage, which SetCellErrorMessage sets and ClearCellErrorMessage empties.
                bool hasError = !string.IsNullOrEmpty(this.GetCellErrorMessage(columnIndex, rowIndex));

                //セルの文字色及び背景色の設定
                cell.Style.ForeColor = hasError ? Color.Red : this.DefaultCellStyle.ForeColor;
                cell.Style.SelectionForeColor = cell.Style.ForeColor;
                // Read-only comes first, then current cell, then the grid's Enabled state.
                // Example: the current cell with an error shows red text on
                // ActiveErrorControlBackColor.
                if (cell.ReadOnly)
                {
                    cell.Style.BackColor = SystemColors.Control;
                }
                else if (isCurrentCell)
                {
                    cell.Style.BackColor = hasError ? XColors.ActiveErrorControlBackColor : XColors.ActiveControlBackColor;
                }
                else
                {
                    cell.Style.BackColor = this.Enabled ? this.DefaultCellStyle.BackColor : SystemColors.Control;
                }
                cell.Style.SelectionBackColor = cell.Style.BackColor;

                //セルのＥｄｉｔＣｏｎｔｒｏｌ
                if (isCurrentCell && cell.IsInEditMode)
                {
                    // The editing control is a separate control on top of the cell, so the colours
                    // are copied to it, and to its panel, while the user types.
                    Control editControl = this.EditingControl;
                    if (editControl != null)
                    {
                        editControl.ForeColor = cell.Style.SelectionForeColor;
                        editControl.BackColor = cell.Style.SelectionBackColor;
                        if (this.EditingPanel != null)
                        {
                            this.EditingPanel.BackColor = cell.Style.SelectionBackColor;
                        }
                    }
                }
            }
        }

        private void GridControlDGV_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            Rectangle rowHeaderCellRectangle = new Rectangle(
                                                    e.RowBounds.Location.X,
                                                    e.RowBounds.Location.Y,
                                                    this.RowHeadersWidth - (4),//罫線の幅を引く
                                                    e.RowBounds.Height);
            
            // Example: origin 1 labels row 0 as "1"; origin -1 leaves the header blank.
            string rowIndexDisplayNumber = this.rowIndexOrigin >= 0 ?
                                           (this.rowIndexOrigin + e.RowIndex).ToString() :
                                           string.Empty;
            // 編集中セル行番号表示
            if (e.RowIndex == this.RowCount - 1 && !this.Rows[e.RowIndex].ReadOnly && this.Rows[e.RowIndex].Tag != null)
            {
                // "*" replaces the number only on the tagged, editable last row, and only at or
                // past the working minimum. Example: with a minimum of 2, a tagged last row at
                // index 1 keeps its number, while one at index 2 shows "*".
                if (e.RowIndex >= this.ValuesMinRowCount)//必須行数に未達ではない場合
                {
                    rowIndexDisplayNumber = "*";
                }
            }

            // Drawn right-aligned and vertically centred with the row header font and colour.
            TextRenderer.DrawText(e.Graphics,
                                  rowIndexDisplayNumber,
                                  this.RowHeadersDefaultCellStyle.Font,
                                  rowHeaderCellRectangle,
                                  this.RowHeadersDefaultCellStyle.ForeColor,
                                  TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Columns定義と値の要素に基づいてDataGridColumnを追加
        /// </summary>
        private void appendColumns(XmlNode columnsNode)
        {
            // The control definition may lack either the keyColumns or the nonKeyColumns element.
            if (columnsNode == null)
            {
                return;
            }

            foreach (XmlNode node in columnsNode.ChildNodes)
            {
                // Comments and whitespace nodes between column definitions are skipped.
                XmlElement columnElement = node as XmlElement;
                if (columnElement == null)
                {
                    continue;
                }
                // The definition's id is used as an XPath child name under the "columns" value
                // element.
                XmlElement valueElement = (XmlElement)columnsValueElement.SelectSingleNode(columnElement.GetAttribute("id"));
                DataGridViewColumn column = null;
                // The element name picks the column class; "select" and "dec" also depend on their
                // style attribute. A name or select style that matches no case leaves column null,
                // and the next statement after the switch then throws NullReferenceException.
                switch (columnElement.Name)
                {
                    case "dc":
                        column = new DcColumn(columnElement, valueElement);
                        break;
                    case "teln":
                        column = new TelnColumn(columnElement, valueElement);
                        break;
                    case "stn":
                        column = new StnColumn(columnElement, valueElement);
                        break;
                    case "checkBox":
                        column = new CheckBoxColumn(columnElement, valueElement);
                        break;
                    case "select":
                        switch (columnElement.GetAttribute("style"))
                        {
                            case "dropDown":
                                column = new SelectColumn(columnElement, valueElement);
                                break;
                            case "readonlyText":
                                column = new SelectReadonlyTextColumn(columnElement, valueElement);
                                break;
                        }
                        break;
                    case "dec":
                        if (columnElement.GetAttribute("style") == "dropDown")
                        {
                            column = new DecDropDownColumn(columnElement, valueElement);
                        }
                        else
                        {
                            column = new DecColumn(columnElement, valueElement);
                        }
                        break;
                    case "rt":
                        column = new RtColumn(columnElement, valueElement);
                        break;
                    case "tn":
                        column = new TnColumn(columnElement, valueElement);
                        break;
                    case "attn":
                        column = new AttnColumn(columnElement, valueElement);
                        break;
                    case "lp":
                        column = new LpColumn(columnElement, valueElement);
                        break;
                    case "maid":
                        column = new MaidColumn(columnElement, valueElement);
                        break;
                    case "text":
                        // The cast gives both branches of the conditional the common type
                        // DataGridViewColumn.
                        column = columnElement.GetAttribute("password") == "true" ?
                                 new PasswordColumn(columnElement, valueElement) :
                                 (DataGridViewColumn)new TextColumn(columnElement, valueElement);
                        break;
                    case "hex":
                        column = new HexColumn(columnElement, valueElement);
                        break;
                    case "lens":
                        column = new LensColumn(columnElement, valueElement);
                        break;
                    case "date":
                        column = new DateColumn(columnElement, valueElement);
                        break;
                    case "time":
                        column = new TimeColumn(columnElement, valueElement);
                        break;
                    case "mixedRt":
                        column = new MixedRtColumn(columnElement, valueElement);
                        break;
                    case "ugn":
                        column = new UgnColumn(columnElement, valueElement);
                        break;
                    case "pc":
                        column = new PcColumn(columnElement, valueElement);
                        break;
                    case "connectionRt":
                        column = new ConnectionRtColumn(columnElement, valueElement);
                        break;
                    case "fpc":
                        column = new FpcColumn(columnElement, valueElement);
                        break;
                    case "lgrt":
                        column = new LgrtColumn(columnElement, valueElement);
                        break;
                    case "internalRt":
                        column = new InternalRtColumn(columnElement, valueElement);
                        break;
                    case "ipAddress":
                        column = new IpAddressColumn(columnElement, valueElement);
                        break;
                    case "ipV6Address":
                        column = new IpV6AddressColumn(columnElement, valueElement);
                        break;
                    case "subnetMask":
                        column = new SubnetMaskColumn(columnElement, valueElement);
                        break;
                    case "ipV6SubnetMask":
                        column = new IpV6SubnetMaskColumn(columnElement, valueElement);
                        break;
                    case "macAddress":
                        column = new MacAddressColumn(columnElement, valueElement);
                        break;
                    case "readonlyText":
                        column = new ReadonlyTextColumn(columnElement, valueElement);
                        break;
                    case "colorBox":
                        column = new ColorBoxColumn(columnElement, valueElement);
                        break;
                    case "tk":
                        column = new TkColumn(columnElement, valueElement);
                        break;
                    case "button":
                        column = new ButtonColumn(columnElement, valueElement);
                        break;
                }

                // enabled and visible must be "true" or "false" in the column's value element, or
                // bool.Parse throws. Disabled columns paint their template LightGray, so every
                // cell created from the template inherits the colour.
                column.ReadOnly = !bool.Parse(valueElement.GetAttribute("enabled"));
                if (column.ReadOnly)
                {
                    column.CellTemplate.Style.BackColor = Color.LightGray;
                }
                column.Visible = bool.Parse(valueElement.GetAttribute("visible"));

                column.HeaderCell.Style.Font = CommandForms.CommandForm.GetControlFont(this, CommandForms.CommandForm.LabelFontStyle);

                // Columns are added in definition order, which fixes the column indexes used
                // against row element children.
                this.Columns.Add(column);
            }
        }

        private ProcessResult doProcessElement(int colIndex, int rowIndex, string elementName)
        {
            ProcessResult cpResult = new ProcessResult();
            XmlNode onCellProcessElement = this.gridControlElement.SelectSingleNode(string.Format("./*/*[@id='{0}']/{1}", this.Columns[colIndex].Name, elementName));
            if (onCellProcessElement != null && onCellProcessElement.HasChildNodes)
            {
                cpResult = this.CommandForm.DoProcess(onCellProcessElement.ChildNodes, this.GetCellValueElement(colIndex, rowIndex));
            }
            return cpResult;
        }

        /// <summary>
        /// Marks the evaluator Changed so the next validation checks the cell again, and notifies
        /// the form even when no process is defined. Combo box and check box values are written
        /// into the XML here; other types get their values into the XML through other paths.
        /// </summary>
        public ProcessResult DoCellOnChangeProcess(int columnIndex, int rowIndex, string value)
        {
            DataGridViewColumn col = this.Columns[columnIndex];
            ((IGridColumn)col).GetCellEvaluator(rowIndex).Status = ControlStatus.Changed;

            // Validate処理がなくてもControlの値は更新する
            this.CommandForm.ReflectControlValueChanged(this.Parent as IControl);

            // コンボボックスとチェックボックスは、入力操作をしたときに値を要素にセットする。
            if (col is DataGridViewComboBoxColumn || col is DataGridViewCheckBoxColumn)
            {
                GetCellValueElement(columnIndex, rowIndex).InnerText = value;
            }

            return doProcessElement(columnIndex, rowIndex, "onChangeProcess");
        }

        /// <summary>
        /// Resets the cell through its own Initialize, then runs the on-change step with the
        /// evaluator's resulting value.
        /// </summary>
        public void DoClearCellValue(int columnIndex, int rowIndex)
        {
            var cell = (IGridCell)this[columnIndex, rowIndex];
            cell.Initialize();
            DoCellOnChangeProcess(columnIndex, rowIndex, cell.Evaluator.Value);
        }

        /// <summary>
        /// Steps in order: isForced resets the status; cells already Validated are skipped; cells
        /// on rows without an index are skipped; the old error is cleared; read-only or disabled
        /// cells are skipped; then the evaluator check, validatingProcess and validatedProcess run.
        /// The first failure stores its message on the cell and is returned, leaving the status
        /// Changed so the cell is checked again next time.
        /// </summary>
        public ProcessResult DoCellValidateProcess(int columnIndex, int rowIndex, bool isForced)
        {
            ProcessResult cpResult = new ProcessResult();
            IGridColumn column = (IGridColumn)this.Columns[columnIndex];
            Evaluator evaluator = column.GetCellEvaluator(rowIndex);
            if (isForced)
            {
                evaluator.Status = ControlStatus.Changed;
            }
            if (evaluator.Status == ControlStatus.Validated)
            {
                return cpResult;//バリデート不要(検査済み)
            }
            // index is set by appendIndexToRowElements once the grid row exists, so a row element
            // without it is skipped here.
            if (!this.GetRowValueElement(rowIndex).HasAttribute("index"))
            {
                return cpResult;//入力のための仮行の場合はバリデート不要
            }

            DataGridViewCell cell = this[columnIndex, rowIndex];
            this.ClearCellErrorMessage(cell);//バリデート前はエラーメッセージが表示されていないものとする

            // The XPath matches enabled="false" on the grid's value element or any of its
            // ancestors.
            if (cell.ReadOnly || cell.OwningColumn.ReadOnly ||
                this.gridValueElement.SelectNodes("ancestor-or-self::*/@enabled[.='false']").Count > 0)
            {
                return cpResult;//入力不可の場合はバリデート不要
            }

            string inputedValue = column.GetCellValue(rowIndex);
            // SetValue both validates and stores the entered text on the evaluator; its error
            // message goes straight onto the cell.
            ValidateResult validateResult = evaluator.SetValue(inputedValue);
            if (validateResult.IsError)
            {
                this.SetCellErrorMessage(cell, validateResult.Message);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, validateResult.Message);
            }

            cpResult = this.doProcessElement(columnIndex, rowIndex, "validatingProcess");
            if (cpResult.IsNotNormalEnd)
            {
                this.SetCellErrorMessage(cell, cpResult.Message);

                return cpResult;
            }

            cpResult = this.doProcessElement(columnIndex, rowIndex, "validatedProcess");
            if (cpResult.IsNotNormalEnd)
            {
                this.SetCellErrorMessage(cell, cpResult.Message);

                return cpResult;
            }
            // Only a normal end marks the cell Validated. A result that is neither normal nor
            // not-normal still clears the message but leaves the status for the next round.
            if (cpResult.IsNormalEnd)
            {
                evaluator.Status = ControlStatus.Validated;
            }

            this.ClearCellErrorMessage(cell);

            return cpResult;
        }

        /// <summary>
        /// Takes the colIndex-th child node of the row element, so row children must follow the
        /// grid column order, as createAndInsertRow builds them.
        /// </summary>
        public XmlElement GetCellValueElement(int colIndex, int rowIndex)
        {
            return (XmlElement)this.GetRowValueElement(rowIndex).ChildNodes[colIndex];
        }

        private XmlElement GetRowValueElement(int rowIndex)
        {
            // Selects only "row" elements and picks the one at the grid row index; other code
            // indexes ChildNodes directly, and the two agree while "rows" holds nothing but row
            // elements.
            return (XmlElement)this.rowsValueElement.SelectNodes("row")[rowIndex];
        }

        /// <summary>
        /// Refused on the first row, on a read-only row, or when the target row's cell in the
        /// current column is read-only. Afterwards the current cell follows the moved row to index
        /// - 1.
        /// </summary>
        public void SwapCurrentRowToPreviousRow()
        {
            if (this.CurrentRow == null ||
                this.CurrentRow.Index == 0 ||
                this.CurrentRow.ReadOnly ||
                this[this.CurrentCell.ColumnIndex, this.CurrentRow.Index - 1].ReadOnly)
            {
                return;
            }
            int currentColumnIndex = this.CurrentCell.ColumnIndex;
            int currentRowIndex = this.CurrentRow.Index;
            this.swapRow(this.CurrentRow.Index, this.CurrentRow.Index - 1);
            this.CurrentCell = this[currentColumnIndex, currentRowIndex - 1];
            this.Focus();
        }

        /// <summary>
        /// Mirrors SwapCurrentRowToPreviousRow: refused on the last row, and the current cell
        /// follows the row to index + 1.
        /// </summary>
        public void SwapCurrentRowToNextRow()
        {
            if (this.CurrentRow == null ||
                this.CurrentRow.Index + 1 >= this.Rows.Count ||
                this.CurrentRow.ReadOnly ||
                this[this.CurrentCell.ColumnIndex, this.CurrentRow.Index + 1].ReadOnly)
            {
                return;
            }

            int currentColumnIndex = this.CurrentCell.ColumnIndex;
            int currentRowIndex = this.CurrentRow.Index;
            this.swapRow(this.CurrentRow.Index, this.CurrentRow.Index + 1);
            this.CurrentCell = this[currentColumnIndex, currentRowIndex + 1];
            this.Focus();
        }

        private void swapRow(int row1Index, int row2Index)
        {
            // Set so RowsAdded does not reset the cells of the re-inserted copies; renumbering
            // still runs.
            this.isDoingRowOperationByProgrammatically = true;

            // 編集中行記号を消去(単に再描画すると「*」が消えない)
            this.Rows[row1Index].Tag = null;
            this.Rows[row2Index].Tag = null;

            int minRowIndex = Math.Min(row1Index, row2Index);
            int maxRowIndex = Math.Max(row1Index, row2Index);

            // For neighbouring rows, moving the later element in front of the earlier one
            // exchanges them; both callers pass neighbours. Example: rows 2 and 3 put element 3
            // before element 2.
            this.rowsValueElement.InsertBefore(this.rowsValueElement.ChildNodes[maxRowIndex], this.rowsValueElement.ChildNodes[minRowIndex]);

            // Copies are taken before any removal. copyDGVRow takes EditedFormattedValue, so text
            // still being edited moves with its row.
            DataGridViewRow copyOfMinIndexRow = copyDGVRow(this.Rows[minRowIndex]);
            DataGridViewRow copyOfMaxIndexRow = copyDGVRow(this.Rows[maxRowIndex]);

            // DataGridViewで、Row要素を前後入れ替える。
            this.Rows.Remove(this.Rows[maxRowIndex]);//Removeを先行させないとｲﾝﾃﾞｯｸｽ違反が発生する
            // Trace for rows 2 and 3: remove 3, remove 2, insert the copy of 3 at 2, insert the
            // copy of 2 at 3.
            this.Rows.Remove(this.Rows[minRowIndex]);
            this.Rows.Insert(minRowIndex, copyOfMaxIndexRow);
            this.Rows.Insert(maxRowIndex, copyOfMinIndexRow);

            this.isDoingRowOperationByProgrammatically = false;
        }

        /// <summary>
        /// Refused when there is no current row, when the grid is at or below the working minimum,
        /// or when the row is read-only. Example: a minimum of 1 with one row returns false. The
        /// XML element goes first so the RowsRemoved renumbering sees the shortened list.
        /// </summary>
        public bool RemoveCurrentRow()
        {
            if (this.CurrentRow == null ||
                this.RowCount <= this.ValuesMinRowCount ||
                this.CurrentRow.ReadOnly)
            {
                return false;
            }

            XmlNode removingRowElement = this.rowsValueElement.SelectNodes("row")[this.CurrentRow.Index];
            this.rowsValueElement.RemoveChild(removingRowElement);
            this.Rows.Remove(this.CurrentRow);

            this.Focus();
            return true;
        }

        /// <summary>
        /// Refused when there is no current row or when the grid is at the working maximum. Prepend
        /// also needs row 0 editable, and BeforeCurrent needs some editable row at or above the
        /// current one; AfterCurrent and Append have no further check. The current row's new-row
        /// mark is dropped, and focus moves to the first visible cell of the new row.
        /// </summary>
        public bool InsertRow(InsertToWhere insertToWhere)
        {
            if (this.CurrentRow == null ||
                this.RowCount >= this.ValuesMaxRowCount)
            {
                return false;
            }

            switch (insertToWhere)
            {
                case InsertToWhere.Prepend:
                    if (this.Rows[0].ReadOnly)
                    {
                        return false;
                    }
                    break;

                case InsertToWhere.BeforeCurrent:
                    bool isEditableCellExist = false;
                    // Scans upward from the current row to row 0 for any row that is not
                    // read-only.
                    for (int i = this.CurrentRow.Index; i >= 0; i--)
                    {
                        if (!this.Rows[i].ReadOnly)
                        {
                            isEditableCellExist = true;
                            break;
                        }
                    }
                    if (!isEditableCellExist)
                    {
                        return false;//親フォーム等がROの為。
                    }
                    break;
            }
            this.CurrentRow.Tag = null;

            int newRowIndex = this.createAndInsertRow(insertToWhere);

            // 表示されている最初のセルに設定
            foreach (DataGridViewCell cell in this.Rows[newRowIndex].Cells)
            {
                if (cell.Visible)
                {
                    this.CurrentCell = cell;
                    break;
                }
            }

            this.Focus();

            return true;
        }

        /// <summary>
        /// Builds the row element first: enabled "true", plus one child per "columns" value child
        /// with the same name, that column's enabled flag and outputToOpLog "true". No index
        /// attribute is set here; RowsAdded adds it when the grid row is inserted. Returns the new
        /// grid row index.
        /// </summary>
        private int createAndInsertRow(InsertToWhere insertToWhere = InsertToWhere.Append, bool needSetCellStyle = true)
        {
            XmlElement newRowElement = this.gridValueElement.OwnerDocument.CreateElement("row");
            newRowElement.SetAttribute("enabled", "true");
            foreach (XmlNode columnValueElement in this.gridValueElement.SelectSingleNode("columns").ChildNodes)
            {
                XmlElement cellValueElement = newRowElement.OwnerDocument.CreateElement(columnValueElement.Name);
                cellValueElement.SetAttribute("enabled", ((XmlElement)columnValueElement).GetAttribute("enabled"));
                cellValueElement.SetAttribute("outputToOpLog", true.ToString().ToLower());
                newRowElement.AppendChild(cellValueElement);
            }

            int newRowIndex = -1;
            // Example with 4 rows and current row 2: Prepend gives 0, BeforeCurrent gives 2 (the
            // current row moves to 3), AfterCurrent gives 3, and Append gives 4, the count before
            // insertion.
            switch (insertToWhere)
            {
                case InsertToWhere.Prepend:
                    this.rowsValueElement.PrependChild(newRowElement);
                    newRowIndex = 0;
                    break;

                case InsertToWhere.BeforeCurrent:
                    this.rowsValueElement.InsertBefore(newRowElement, this.rowsValueElement.SelectNodes("row")[this.CurrentRow.Index]);
                    newRowIndex = this.CurrentRow.Index;
                    break;

                case InsertToWhere.AfterCurrent:
                    this.rowsValueElement.InsertAfter(newRowElement, this.rowsValueElement.SelectNodes("row")[this.CurrentRow.Index]);
                    newRowIndex = this.CurrentRow.Index + 1;
                    break;

                case InsertToWhere.Append:
                    this.rowsValueElement.AppendChild(newRowElement);
                    newRowIndex = this.RowCount;
                    break;
            }
            // Only the grid insertion is moved to the UI thread; the XML edits above have already
            // run on the calling thread.
            if (this.InvokeRequired)
            {
                // DataGridViewが他のスレッドから触られる場合は、UIのスレッドに戻す
                this.Invoke((MethodInvoker)(() => { this.insertRow(newRowIndex, needSetCellStyle); }));
            }
            else
            {
                this.insertRow(newRowIndex, needSetCellStyle);
            }

            // Runs the on-change step for every column of the new row once the form exists, so
            // defaults and their processes apply and each new cell is marked Changed.
            if (this.CommandForm != null)
            {
                foreach (DataGridViewColumn column in this.Columns)
                {
                    this.DoCellOnChangeProcess(column.Index, newRowIndex, ((IGridColumn)column).GetCellValue(newRowIndex));
                }
            }

            return newRowIndex;
        }

        private void insertRow(int rowIndex, bool needSetCellStyle)
        {
            // Inserting raises RowsAdded, which (with the flag clear) initializes the new cells
            // and renumbers the row elements before styling here.
            this.Rows.Insert(rowIndex, 1);
            foreach (DataGridViewCell rowCell in this.Rows[rowIndex].Cells)
            {
                if (needSetCellStyle)
                {
                    this.SetCellStyle(rowCell.ColumnIndex, rowIndex, false);
                }

                // Button cells display their column's label as their value.
                var buttonColumn = rowCell.OwningColumn as ButtonColumn;
                if (buttonColumn != null)
                {
                    rowCell.Value = buttonColumn.LabelText;
                }
            }
        }

        public void ClearNonKeyColumns()
        {
            foreach (IGridColumn gridColumn in this.Columns)
            {
                if (gridColumn.IsNonKeyColumn)
                {
                    foreach (DataGridViewRow row in this.Rows)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// On refusal the index stays -1 and an EXCEPTION result carries the too-many-rows message.
        /// Cell styles are set only when the grid is not focused.
        /// </summary>
        public ProcessResult AppendRow(out int appendedRowIndex)
        {
            appendedRowIndex = -1;

            if (this.RowCount >= this.ValuesMaxRowCount)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Resources.Grid_RowAdditionTooMatch);
            }

            appendedRowIndex = this.createAndInsertRow(InsertToWhere.Append, !this.Focused);

            return new ProcessResult();
        }

        /// <summary>
        /// XmlElement.RemoveAll drops the element's attributes as well as its row children.
        /// </summary>
        public void ClearRows()
        {
            this.Rows.Clear();
            this.rowsValueElement.RemoveAll();
            this.EvaluatorList.Clear();
        }

        /// <summary>
        /// Clone copies the row and its cells; each value is then replaced with
        /// EditedFormattedValue, so uncommitted edit text is kept.
        /// </summary>
        DataGridViewRow copyDGVRow(DataGridViewRow sourceRow)
        {
            DataGridViewRow copyRow = (DataGridViewRow)sourceRow.Clone();

            copyRow.ReadOnly = false;//clone直後にreadonlyを解除しないるdgvからの削除するときに条件で弾かれるため。
            for (int i = 0; i < sourceRow.Cells.Count; i++)
            {
                copyRow.Cells[i].Value = sourceRow.Cells[i].EditedFormattedValue;
            }

            return copyRow;
        }

        /// <summary>
        /// エラー表示メッセージを取得する
        /// </summary>
        /// <returns>エラーがない場合はnull</returns>
        private string GetCellErrorMessage(int columnIndex, int rowIndex)
        {
            // Empty or null means no error; SetCellStyle uses the same test.
            return GetCellEvaluator(columnIndex, rowIndex).ErrorMessage;
        }

        /// <summary>
        /// Not checked against the row limits. Shrinking removes row elements from the end, then
        /// setting RowCount removes the grid rows. Example: 5 rows set to 3 removes elements 4 and
        /// 3. Growing appends through createAndInsertRow; 2 set to 5 appends 3 rows.
        /// </summary>
        public void SetRowCount(int count)
        {
            //現在の行より少ない場合は、余剰行を削除する。
            if (count < this.RowCount)
            {
                XmlNodeList rowElements = this.rowsValueElement.SelectNodes("row");

                for (int i = this.RowCount - 1; i >= count; i--)
                {
                    this.rowsValueElement.RemoveChild(rowElements[i]);
                }
                this.RowCount = count;
            }
            else if (count > this.RowCount)
            {
                //現在より多い場合は、新規空行を作成する
                for (int row = this.RowCount; row < count; row++)
                {
                    this.createAndInsertRow(InsertToWhere.Append);
                }
            }
        }

        /// <summary>
        /// Every visible cell is validated even after a failure, so all bad cells get their error
        /// marks. The duplicate-key check runs only when no cell failed.
        /// </summary>
        public ProcessResult DoValidateAllCells()
        {
            if (this.gridValueElement.SelectNodes("ancestor-or-self::*/@enabled[.='false']").Count > 0)
            {
                return new ProcessResult();//DisableのためValidationは不要
            }

            bool inputErrorExists = false;
            foreach (DataGridViewRow row in this.Rows)
            {
                foreach (DataGridViewColumn column in this.Columns)
                {
                    if (column.Visible && this.DoCellValidateProcess(column.Index, row.Index, false).IsNotNormalEnd)
                    {
                        inputErrorExists = true;
                    }
                }
            }
            if (inputErrorExists)
            {
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, Resources.InputErrorMessage);
            }

            ProcessResult cpResult = this.doValidateKeyDataDuplicated();
            if (cpResult.IsNotNormalEnd)
            {
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, cpResult.Message);
            }
            return new ProcessResult();
        }

        /// <summary>
        /// Compares each row with every row above it over the visible, editable key columns. A
        /// column that is empty in both rows is ignored, and empty against filled counts as
        /// different. Two rows therefore count as duplicates when all their key cells are equal or
        /// both empty. Both rows of a pair are marked. Example: rows 0 and 2 both holding "A" and
        /// "1" mark rows 0 and 2.
        /// </summary>
        private ProcessResult doValidateKeyDataDuplicated()
        {
            bool duplicated = false;
            List<DataGridViewColumn> keyColumns = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in this.Columns)
            {
                if (((IGridColumn)column).IsKeyColumn && column.Visible && !column.ReadOnly)
                {
                    //キー項目で入力が可能なもの抜き出し。入力項目が１つも無い場合は無視
                    keyColumns.Add(column);
                }
            }
            // Without any editable key column there is nothing to compare.
            if (keyColumns.Count < 1)
            {
                return new ProcessResult();
            }

            Dictionary<int, bool> duplicatedRows = new Dictionary<int, bool>();
            foreach (DataGridViewRow thisRow in this.Rows)
            {
                duplicatedRows.Add(thisRow.Index, false);
                //上の行と同じキーデータが重複していないかを調査
                foreach (int upperRow in Enumerable.Range(0, thisRow.Index))
                {
                    bool rowEquals = true;
                    foreach (DataGridViewColumn column in keyColumns)
                    {
                        Evaluator upperRowEvaluator = GetCellEvaluator(column.Index, upperRow);
                        Evaluator thisRowEvaluator = GetCellEvaluator(column.Index, thisRow.Index);
                        if (upperRowEvaluator.IsValueEmpty && thisRowEvaluator.IsValueEmpty)
                        {
                            continue;//どちらも空なら該当列は無視。
                        }
                        else if ((upperRowEvaluator.IsValueEmpty && !thisRowEvaluator.IsValueEmpty) ||
                                 (!upperRowEvaluator.IsValueEmpty && thisRowEvaluator.IsValueEmpty) ||
                                upperRowEvaluator.CompareTo(thisRowEvaluator) != 0)
                        {
                            rowEquals = false;
                            break;
                        }
                    }

                    if (rowEquals)
                    {
                        duplicated = true;
                        duplicatedRows[thisRow.Index] = rowEquals;
                        duplicatedRows[upperRow] = true;
                    }
                }
            }

            foreach (KeyValuePair<int, bool> item in duplicatedRows)
            {
                if (item.Value)
                {
                    // Every key cell of each marked row receives the duplicate message, which also
                    // colours it red.
                    foreach (DataGridViewColumn keyColumn in keyColumns)
                    {
                        SetCellErrorMessage(this[keyColumn.Index, item.Key], Resources.GridKeyValueDuplicated);
                    }
                }
            }

            if (!duplicated)
            {
                return new ProcessResult();
            }
            else
            {
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, Resources.GridKeyValueDuplicatedRowFound);
            }
        }

        /// <summary>
        /// The message lives on the cell's evaluator. The cell is restyled as current only when the
        /// grid has focus and the cell is the current one.
        /// </summary>
        public void SetCellErrorMessage(DataGridViewCell cell, string errorMessage)
        {
            ((IGridCell)cell).Evaluator.ErrorMessage = errorMessage;

            this.SetCellStyle(cell.ColumnIndex, cell.RowIndex, this.Focused && cell == this.CurrentCell);
        }

        public void ClearCellErrorMessage(DataGridViewCell cell)
        {
            this.SetCellErrorMessage(cell, string.Empty);
        }

        /// <summary>
        /// The attribute's owner element name selects the column by Name. For visible and enabled,
        /// a value that is not "true" or "false" returns InvalidCharacterOrFormat and leaves both
        /// attribute and column unchanged. Every other attribute name goes to the evaluator of row
        /// 0, so that path needs at least one row.
        /// </summary>
        public ValidateResult SetColumnAttribute(XmlAttribute attribute, string value)
        {
            ValidateResult result = new ValidateResult();

            DataGridViewColumn column = this.Columns[attribute.OwnerElement.Name];

            switch (attribute.Name)
            {
                case "visible":
                    bool visible;
                    if (!bool.TryParse(value, out visible))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }

                    column.Visible = visible;
                    attribute.Value = value;
                    break;

                case "enabled":
                    bool enabled;
                    if (!bool.TryParse(value, out enabled))
                    {
                        return new ValidateResult(Resources.InvalidCharacterOrFormat);
                    }

                    // ReadonlyTextColumnBase columns stay read-only whatever the value, though the
                    // attribute is still updated. Each cell is then recoloured, its error cleared
                    // and its status set to Changed so it is validated again.
                    if (!(column is ReadonlyTextColumnBase))
                    {
                        column.ReadOnly = !enabled;
                    }
                    attribute.Value = value;

                    foreach (int i in Enumerable.Range(0, this.RowCount))
                    {
                        DataGridViewCell dgvCell = this[column.Index, i];
                        dgvCell.Style.BackColor = dgvCell.ReadOnly ? Color.LightGray : column.CellTemplate.Style.BackColor;
                        ClearCellErrorMessage(dgvCell);

                        GetCellEvaluator(dgvCell.ColumnIndex, dgvCell.RowIndex).Status = ControlStatus.Changed;
                    }
                    break;

                default:
                    result = this.GetCellEvaluator(column.Index, 0).SetAttribute(attribute.Name, value);
                    if (result.IsError)
                    {
                        return result;
                    }

                    //制限の変更はComboBoxの場合すぐには反映出来ないので再生成し、先頭を値とする。
                    var decDropDownColumn = column as DecDropDownColumn;
                    if (decDropDownColumn != null)
                    {
                        decDropDownColumn.RefleshComboBoxItems();
                        // Combo box items are rebuilt under the new limit, and every row is reset
                        // to the first item, so the list must not be empty.
                        string firstValue = decDropDownColumn.Items[0].ToString();
                        for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
                        {
                            decDropDownColumn.GetCellEvaluator(rowIndex).SetValue(firstValue);
                            decDropDownColumn.SetCellValue(rowIndex, firstValue);
                        }
                    }

                    // Clears old errors and marks every cell in the column Changed, because the
                    // new limit may make earlier results wrong.
                    foreach (DataGridViewRow row in this.Rows)
                    {
                        this.ClearCellErrorMessage(row.Cells[column.Name]);
                        GetCellEvaluator(column.Index, row.Index).Status = ControlStatus.Changed;
                    }

                    //変更された制限を列幅に反映する。
                    adjustColumnWidth(column);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only enabled is accepted. The row comes from the owner element's 1-based index; example:
        /// index "3" is grid row 2.
        /// </summary>
        public ValidateResult SetRowAttribute(XmlAttribute attribute, string value)
        {
            if (attribute.Name != "enabled")
            {
                return new ValidateResult(Resources.UnsupportedAttributeName);
            }

            int rowIndex = int.Parse(attribute.OwnerElement.GetAttribute("index")) - 1;
            bool enabled;
            if (!bool.TryParse(value, out enabled))
            {
                return new ValidateResult(Resources.InvalidCharacterOrFormat);
            }
            attribute.Value = value;
            this.Rows[rowIndex].ReadOnly = !enabled;

            foreach (DataGridViewCell dgvCell in this.Rows[rowIndex].Cells)
            {
                // ReadonlyTextColumnBase cells are forced read-only even when the row is enabled.
                if (dgvCell.OwningColumn is ReadonlyTextColumnBase)
                {
                    dgvCell.ReadOnly = true;
                }
                dgvCell.Style.BackColor = dgvCell.ReadOnly ? Color.LightGray : dgvCell.OwningColumn.CellTemplate.Style.BackColor;
                ClearCellErrorMessage(dgvCell);

                GetCellEvaluator(dgvCell.ColumnIndex, dgvCell.RowIndex).Status = ControlStatus.Changed;
            }
            return new ValidateResult();
        }

        /// <summary>
        /// outputToOpLog is written straight onto the value element in lower case. Other attributes
        /// go to the cell first: a real error other than UnsupportedAttributeName is returned.
        /// Success, or a dynamic validation error, marks the cell Changed, rewrites the displayed
        /// value and either flags or clears the error. Only when the cell reports
        /// UnsupportedAttributeName is enabled handled here.
        /// </summary>
        public ValidateResult SetCellAttribute(XmlAttribute attribute, string value)
        {
            int colIndex = this.Columns[attribute.OwnerElement.Name].Index;
            int rowIndex = GetRowIndex(attribute.OwnerElement);
            IGridColumn column = (IGridColumn)this.Columns[colIndex];
            DataGridViewCell cell = this[colIndex, rowIndex];
            IGridCell gridCell = (IGridCell)cell;
            Evaluator evaluator = GetCellEvaluator(colIndex, rowIndex);

            if (attribute.Name == "outputToOpLog")
            {
                bool outputToOpLog;
                if (!bool.TryParse(value, out outputToOpLog))
                {
                    return new ValidateResult(Resources.InvalidCharacterOrFormat);
                }

                evaluator.ValueElement.SetAttribute("outputToOpLog", outputToOpLog.ToString().ToLower());
                return new ValidateResult();
            }

            ValidateResult result = gridCell.SetAttribute(attribute.Name, value);
            if (result.IsError && !result.IsDynamicValidationError)
            {
                if (result.Message != Resources.UnsupportedAttributeName)
                {
                    return result;
                }
            }
            else
            {
                evaluator.Status = ControlStatus.Changed;
                if (!result.IsDynamicValidationError ||
                    !(cell is DataGridViewComboBoxCell))//選択肢項目が値と同期不能の場合は制御停止する。
                {
                    // Password cells get the raw value; other cells get the evaluator's display
                    // form.
                    column.SetCellValue(rowIndex, column is PasswordColumn ? evaluator.Value : evaluator.GetDisplayValue());
                }
                if (result.IsDynamicValidationError)//画面上で何か操作しない限り、関連する値がValidateされていない可能性がある場合
                {
                    this.SetCellErrorMessage(cell, Resources.AssociatedDataMightBeChanged);
                }
                else
                {
                    this.ClearCellErrorMessage(cell);
                    // A non-empty value starts the on-change processes; a freshly initialized
                    // empty value does not.
                    if (!string.IsNullOrEmpty(evaluator.Value))//初期化直後は無視
                    {
                        this.DoCellOnChangeProcess(colIndex, rowIndex, evaluator.Value);
                    }
                }
                return result;
            }

            // Reached only when the cell reported UnsupportedAttributeName.
            if (attribute.Name != "enabled")
            {
                return new ValidateResult(Resources.UnsupportedAttributeName);
            }

            bool enabled;
            if (!bool.TryParse(value, out enabled))
            {
                return new ValidateResult(Resources.InvalidCharacterOrFormat);
            }
            cell.ReadOnly = !enabled;
            evaluator.ValueElement.SetAttribute("enabled", value);
            // Cells switched back on take their column template's colour, which is LightGray for a
            // disabled column.
            cell.Style.BackColor = enabled ? cell.OwningColumn.CellTemplate.Style.BackColor : Color.LightGray;
            this.ClearCellErrorMessage(cell);
            return new ValidateResult();
        }

        /// <summary>
        /// column holds space-separated column names, and any unknown name throws ProcessException.
        /// Each row's key joins its values with tabs; example: values "x" and "1" give "x\t1". Rows
        /// come out group by group as the Dictionary lists its values, each group in original
        /// order.
        /// </summary>
        public void DoGroupRowsByCellValueProcess(XmlElement processElement)
        {
            if (this.RowCount == 0)
            {
                return;
            }

            List<string> columnNameList = new List<string>(processElement.GetAttribute("column").Split(' '));
            foreach (string columnName in columnNameList)
            {
                if (!this.Columns.Contains(columnName))
                {
                    throw new ProcessException(processElement, String.Format(Resources.Grid_ColumnNotFound, columnName));
                }
            }
            Dictionary<string, List<int>> targetValueLookup = new Dictionary<string, List<int>>();
            for (int i = 0; i < this.RowCount; i++)
            {
                string targetValue = string.Empty;
                foreach (string columnName in columnNameList)
                {
                    if (!string.IsNullOrEmpty(targetValue))
                    {
                        targetValue += "\t";
                    }
                    object value = this[columnName, i].Value;
                    if (value != null)
                    {
                        targetValue += value.ToString();
                    }
                }
                if (targetValueLookup.ContainsKey(targetValue))
                {
                    targetValueLookup[targetValue].Add(i);
                }
                else
                {
                    List<int> groupRowIndexList = new List<int>();
                    groupRowIndexList.Add(i);//グループ内の元位置順は移動前の昇順で格納する。
                    targetValueLookup.Add(targetValue, groupRowIndexList);
                }
            }

            List<DataGridViewRow> sortedRows = new List<DataGridViewRow>();
            List<XmlElement> sortedRowElements = new List<XmlElement>();
            foreach (List<int> rowIndexList in targetValueLookup.Values)
            {
                foreach (int rowIndex in rowIndexList)
                {
                    sortedRows.Add(this.Rows[rowIndex]);
                    // Row objects and elements are collected by their old indexes before anything
                    // moves.
                    sortedRowElements.Add((XmlElement)this.rowsValueElement.ChildNodes[rowIndex]);
                }
            }

            #region 同一部分のソート開始
            // The same row objects are cleared and re-added; the flag keeps RowsAdded from
            // resetting their cells.
            this.isDoingRowOperationByProgrammatically = true;
            this.Rows.Clear();
            this.Rows.AddRange(sortedRows.ToArray());

            if (CurrentCell != null)
            {
                SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, false);
                this.CommandForm.HideToolTip();
            }

            // Appending an element that is already a child moves it to the end, so appending in
            // sorted order reorders the XML. RowsAdded renumbered against the old order during
            // AddRange, so the index attributes are rewritten here; each row element must already
            // carry one.
            foreach (XmlElement e in sortedRowElements)
            {
                this.rowsValueElement.AppendChild(e);
            }
            for (int i = 0; i < this.rowsValueElement.ChildNodes.Count; i++)
            {
                this.rowsValueElement.ChildNodes[i].Attributes["index"].Value = (i + 1).ToString();
            }
            this.isDoingRowOperationByProgrammatically = false;

            #endregion
        }

        /// <summary>
        /// Read-only rows keep their positions, and only editable rows are sorted by the listed
        /// columns through their evaluators. Unknown column names throw ProcessException.
        /// </summary>
        public void DoSortRowsByCellValueProcess(XmlElement processElement)
        {
            if (this.RowCount == 0)
            {
                return;
            }

            List<string> columnNameList = new List<string>(processElement.GetAttribute("column").Split(' '));
            foreach (string columnName in columnNameList)
            {
                if (!this.Columns.Contains(columnName))
                {
                    throw new ProcessException(processElement, String.Format(Resources.Grid_ColumnNotFound, columnName));
                }
            }

            List<int> rowIndexList = new List<int>();
            List<int> readonlyRowIndexList = new List<int>();
            for (int i = 0; i < this.RowCount; i++)
            {
                if (Rows[i].ReadOnly)
                {
                    readonlyRowIndexList.Add(i);
                }
                else
                {
                    rowIndexList.Add(i);
                }
            }

            // Empty values sort first. Equal keys fall back to the original row index, so the
            // result is stable.
            rowIndexList.Sort(
                delegate(int x, int y)
                {
                    foreach (string columnName in columnNameList)
                    {
                        Evaluator column1Evaluator = GetCellEvaluator(columnName, x);
                        Evaluator column2Evaluator = GetCellEvaluator(columnName, y);
                        if (string.IsNullOrEmpty(column1Evaluator.Value))
                        {
                            if (string.IsNullOrEmpty(column2Evaluator.Value))
                            {
                                continue;//両方ともなし
                            }
                            else
                            {
                                return -1;//片方空の場合は空は先に持ってくる。
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(column2Evaluator.Value))
                            {
                                return 1;//片方空の場合は空は先に持ってくる。
                            }
                        }

                        int ret = column1Evaluator.CompareTo(column2Evaluator);
                        if (ret != 0)
                        {
                            return ret;
                        }
                    }
                    return x.CompareTo(y);
                }
            );
            // Reversing flips the whole ordering, so in descending order empty values and
            // equal-key rows come last in reverse of their original order.
            if (processElement.GetAttribute("order") == "descending")
            {
                rowIndexList.Reverse();
            }

            // Read-only rows go back at their own index, in ascending order. Example: rows 0 to 4
            // with row 2 read-only and sorted editable rows [3,0,4,1] give [3,0,2,4,1].
            foreach (int readonlyRowIndex in readonlyRowIndexList)
            {
                rowIndexList.Insert(readonlyRowIndex, readonlyRowIndex);
            }

            List<DataGridViewRow> sortedRows = new List<DataGridViewRow>();
            List<XmlElement> sortedRowElements = new List<XmlElement>();
            foreach (int i in rowIndexList)
            {
                sortedRows.Add(this.Rows[i]);
                sortedRowElements.Add((XmlElement)this.rowsValueElement.ChildNodes[i]);
            }

            #region ここから
            this.isDoingRowOperationByProgrammatically = true;
            this.Rows.Clear();
            this.Rows.AddRange(sortedRows.ToArray());

            if (CurrentCell != null)
            {
                SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, false);
                this.CommandForm.HideToolTip();
            }

            foreach (XmlElement e in sortedRowElements)
            {
                this.rowsValueElement.AppendChild(e);
            }
            // Same reorder and renumbering as in DoGroupRowsByCellValueProcess.
            for (int i = 0; i < rowIndexList.Count; i++)
            {
                this.rowsValueElement.ChildNodes[i].Attributes["index"].Value = (i + 1).ToString();
            }
            this.isDoingRowOperationByProgrammatically = false;
            #endregion
        }

        /// <summary>
        /// Every grid cell is expected to implement IGridCell; validation, styling and sorting all
        /// go through these two lookups.
        /// </summary>
        public Evaluator GetCellEvaluator(int columnIndex, int rowIndex)
        {
            return ((IGridCell)this[columnIndex, rowIndex]).Evaluator;
        }

        public Evaluator GetCellEvaluator(string columnName, int rowIndex)
        {
            return ((IGridCell)this[columnName, rowIndex]).Evaluator;
        }

        /// <summary>
        /// 指定行以降の行要素にindex属性を振り直す
        /// </summary>
        private void appendIndexToRowElements(int fromRowIndex)
        {
            // Counts the XML children, not the grid rows. Example: starting at 2 with five
            // elements sets indexes 3, 4 and 5.
            if (this.rowsValueElement.HasChildNodes)
            {
                XmlNodeList rowElements = this.rowsValueElement.ChildNodes;
                int rowCount = rowElements.Count;
                for (int i = fromRowIndex; i < rowCount; i++)
                {
                    ((XmlElement)rowElements[i]).SetAttribute("index", (i + 1).ToString());
                }
            }
        }

        /// <summary>
        /// 行ヘッダー幅の調整を行います。
        /// </summary>
        public void ResizeRowHeadersWidth()
        {
            //左肩ラベル文字列の幅
            int topLeftLabelWidth = (this.TopLeftHeaderCell.Value == null) ? 0 :
                                    TextRenderer.MeasureText(this.TopLeftHeaderCell.Value.ToString(), this.TopLeftHeaderCell.Style.Font).Width;

            //行ヘッダー数字の幅
            int rowHeaderLabelWidth = TextRenderer.MeasureText((this.rowIndexOrigin >= 0) ? this.ControlMaxRowCount.ToString() : "*",
                                                                       RowHeadersDefaultCellStyle.Font).Width;

            //左右にﾏｰｼﾞﾝを加えて調整
            this.RowHeadersWidth = Math.Max(topLeftLabelWidth, rowHeaderLabelWidth + (8 * 2)) + 10;
        }

        /// <summary>
        /// Returns -1 for a null node, a node without a parent, a parent not named "row", or a row
        /// without an index. Otherwise returns the 1-based index minus 1; "4" gives 3.
        /// </summary>
        public static int GetRowIndex(XmlNode cellValueNode)
        {
            if (cellValueNode == null ||
                cellValueNode.ParentNode == null ||
                cellValueNode.ParentNode.Name != "row")
            {
                return -1;
            }
            string idxStr = ((XmlElement)cellValueNode.ParentNode).GetAttribute("index");
            if (idxStr.Length == 0)
            {
                return -1;
            }
            return int.Parse(idxStr) - 1;
        }

        #region オーバーライド
        /// <summary>
        /// Only key-down messages are handled here. Tab leaves the grid; Back or Delete clears an
        /// idle text cell; Enter may drop an abandoned new row, validates, then moves on or adds a
        /// row; Shift+Enter moves back. Everything else goes to the base grid.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg != (int)WindowsAPI.WindowMessages.WM_KEYDOWN && msg.Msg != (int)WindowsAPI.WindowMessages.WM_SYSKEYDOWN)//WM_KEYDOWN、WM_SYSKEYDOWNから呼ばれていることを確認。
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            // Comparing keyData exactly means Ctrl+Tab and similar combinations fall through to
            // the base.
            if (keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift))//親ﾌｫｰﾑに移し次のｺﾝﾄﾛｰﾙに遷移さす
            {
                EndEdit();
                Parent.Focus();
                this.CommandForm.SelectNextControl(this, keyData == Keys.Tab, true, true, true);
                return true;
            }

            if (CurrentCell == null)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (!this.IsEnabled)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (keyData == Keys.Back || keyData == Keys.Delete)//テキストボックスの場合
            {
                if (CurrentCell is DataGridViewTextBoxCell &&
                    !this.IsCurrentCellInEditMode)
                {
                    // The cell and its XML value are emptied together, on-change runs, and edit
                    // mode starts with the text selected.
                    if (!CurrentCell.ReadOnly)
                    {
                        CurrentCell.Value = String.Empty;
                        GetCellValueElement(CurrentCell.ColumnIndex, CurrentCell.RowIndex).InnerText = String.Empty;
                        this.DoCellOnChangeProcess(CurrentCell.ColumnIndex, CurrentCell.RowIndex, string.Empty);
                        BeginEdit(true);
                        return true;
                    }
                }
            }

            if (keyData == Keys.Return)
            {
                // Applies only to the tagged last row past the working minimum, with the current
                // cell an editable FtbColumn cell that is not omissible.
                if (CurrentRow.Index == RowCount - 1 && 
                    CurrentRow.Tag != null && 
                    CurrentCell.OwningColumn is FtbColumn && 
                    !CurrentCell.OwningColumn.ReadOnly && 
                    !CurrentRow.ReadOnly && 
                    !CurrentCell.ReadOnly &&
                    RowCount > ValuesMinRowCount &&
                    !GetCellEvaluator(CurrentCell.ColumnIndex, CurrentRow.Index).IsOmissible)
                {
                    bool isEmpty = true;
                    // Looks left of the current cell for any visible, editable, non-omissible
                    // cell. When none is found and the current value is empty, the row counts as
                    // abandoned: its element and grid row are removed and focus moves to the next
                    // control. Example: Enter on an empty first required cell of the new row drops
                    // it.
                    for (int i = CurrentCell.ColumnIndex - 1; i >= 0; i--)
                    {
                        DataGridViewCell cell = CurrentRow.Cells[i];

                        if (cell.Visible &&
                            !cell.ReadOnly &&
                            !GetCellEvaluator(i, CurrentRow.Index).IsOmissible)
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (isEmpty)
                    {
                        if (CurrentCell.Value == null || string.IsNullOrEmpty(CurrentCell.Value.ToString()))
                        {
                            rowsValueElement.RemoveChild(rowsValueElement.LastChild);
                            Rows.Remove(CurrentRow);

                            EndEdit();
                            CommandForm.SelectNextControl(this, true, true, true/*Where Dgridview*/, true);

                            return true;
                        }
                    }
                }
            }

            // Taken before validation so that Shift+Enter on the first cell, with no previous
            // cell, skips validation and just leaves.
            DataGridViewCell previousCell = this.GetPreviousObjectiveCell(CurrentCell);
            if (keyData == Keys.Return || (keyData == (Keys.Return | Keys.Shift) && previousCell != null))
            {
                //遷移前にvalidate処理を行い、ツールチップを表示する。
                ProcessResult result = this.DoCellValidateProcess(CurrentCell.ColumnIndex, CurrentRow.Index, false);
                this.ShowCellToolTip(CurrentCell);
                // Plain Enter on an invalid cell keeps the current cell, repaints it in the error
                // style and consumes the key.
                if (result.IsNotNormalEnd && keyData == Keys.Return)
                {//Shift+Enterの場合はエラーが有っても前のセルへの移動を妨げない。
                    this.SetCellStyle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, true);
                    return true;
                }
            }

            switch (keyData)
            {
                case Keys.Return://ValidateCellData終わっている前提に進める
                    // A null next cell means the current cell is the last reachable one.
                    DataGridViewCell nextCell = this.GetNextObjectiveCell(CurrentCell);
                    if (nextCell != null)
                    {
                        // ENTERキー遷移の場合、最下行→最上行に戻る時ダイアログが表示されないようフラグを一時的に真にする
                        IsLeavingByKeyDown = true;
                        CurrentCell = nextCell;
                        IsLeavingByKeyDown = false;
                    }
                    else
                    {
                        // At the last row below the maximum, a new row is inserted and tagged as
                        // the new row; otherwise the last row's mark is dropped and focus leaves
                        // the grid.
                        if (CurrentRow.Index == RowCount - 1 && RowCount < ValuesMaxRowCount)
                        {
                            if (this.InsertRow(InsertToWhere.AfterCurrent))
                            {
                                //追加した行を新規追加行として扱う
                                Rows[RowCount - 1].Tag = true;

                                // InsertRow already cleared the mark on the row that was current;
                                // this clears the row just above the new one.
                                if (RowCount > 2)
                                {
                                    //直前行の新規追加行マークを解除
                                    Rows[RowCount - 2].Tag = null;
                                }
                            }
                        }
                        else
                        {
                            Rows[RowCount - 1].Tag = null;//最下行がnew行の初期追加行を確定化
                            EndEdit();
                            CommandForm.SelectNextControl(this, true, true, true/*Where Dgridview*/, true);
                        }
                    }
                    return true;

                // With no previous cell, Shift+Enter leaves the grid backwards to the previous
                // control.
                case Keys.Return | Keys.Shift:// Shift+Enterキー押下
                    if (previousCell != null)
                    {
                        IsLeavingByKeyDown = true;
                        CurrentCell = previousCell;
                        IsLeavingByKeyDown = false;
                    }
                    else
                    {
                        EndEdit();
                        this.CommandForm.SelectNextControl(this, false, true, true, true);
                    }
                    return true;
            }

            // Unhandled keys, and Enter paths that did not return, fall back to the base grid.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
    }
}
