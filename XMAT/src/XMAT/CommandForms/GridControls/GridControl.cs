/*
 * Hosts a data grid inside a bordered panel and drives it from two XML elements: the control
 * element holds the definition (row count limits, button flags, columns, processes) and the value
 * element holds the live attribute state. The constructor builds the child controls: a title row,
 * the grid, an optional vertical strip of row insert/delete/swap buttons and an optional panel of
 * custom buttons. Initialize must run after construction to wire the grid events that track focus,
 * refresh the row-number label and trigger parent layout. Script-facing methods validate attribute
 * changes and write them back into the value element, and map value nodes to cells. Layout is
 * computed by hand, placing the children and optionally stretching the grid to fill spare height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.GridControls
{
    /// <summary>
    /// ダイアグラムのGridControlに相当するコントロール
    /// </summary>
    class GridControl : Panel, IControl, IXContainerPanel
    {
        /// <summary>コントロールタイトルなどを配置するflp</summary>
        private readonly FlowLayoutPanel topFlp;
        /// <summary>コントロールタイトルを表示するラベル</summary>
        private readonly Label titleLabel;
        /// <summary>行番号の表示用のラベル</summary>
        private readonly Label rowInformationLabel;
        
        /// <summary>DataGridViewのオブジェクト</summary>
        private readonly GridControlDGV dgv;
        /// <summary>行操作ボタンなどの標準的なボタン群</summary>
        private readonly ToolStrip commonButtonsToolStrip;
        /// <summary>その他のボタン類を格納する為のflp</summary>
        private readonly FlowLayoutPanel customButtonsPanel;
        
        /// <summary>GridControlが内包しているCommandForm</summary>
        private readonly CommandForm commandForm;
        
        /// <summary>
        /// 行操作ボタンが押された時のプロセス要素
        /// </summary>
        private readonly XmlElement rowOperationButtonClickedProcessElement;

        /// <summary>プロパティのControl要素</summary>
        private XmlElement controlElement;
        /// <summary>プロパティのValue要素</summary>
        private XmlElement valueElement;
        
        /// <summary>このコントロールのクラス</summary>
        private readonly ControlType controlClass;

        /// <summary>自コントロールのフォーカス状態</summary>
        protected bool isFocused;

        /// <summary>
        /// Builds every child control but attaches no grid events; Initialize must be called
        /// afterwards for focus tracking, row information and automatic relayout to work.
        /// </summary>
        public GridControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm)
        {
            this.commandForm = commandForm;
            this.controlElement = controlElement;
            this.valueElement  = valueElement;
            
            // Both flags match exact strings only, so "Always" or "True" leave them false;
            // expandable is read from the value element, while the row button flags are read from
            // the control element.
            this.Wrap = valueElement.GetAttribute("wrap") == "always";
            this.IsHeightExpandable = valueElement.GetAttribute("expandable") == "true";
            // KeyControl or NonKeyControl is fixed at construction and exposed unchanged through
            // ControlClass.
            this.controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

            // SelectSingleNode returns null when the child is missing, and the 'as' cast also
            // yields null for a non-element node, so either case disables the row-click process.
            this.rowOperationButtonClickedProcessElement = this.controlElement.SelectSingleNode("rowOperationButtonClickedProcess") as XmlElement;
            
            
            // 書式設定
            this.Padding = new Padding(3);
            // The 3D border takes up space outside the client area, which is why GetPreferredSize
            // and GetAssumedControlRectangleDictionary add or subtract
            // SystemInformation.Border3DSize twice on each axis.
            this.BorderStyle = BorderStyle.Fixed3D;
            this.topFlp = new FlowLayoutPanel();
            this.titleLabel = new Label
            {
                AutoSize = true,
                Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle),
                UseMnemonic = false
            };
            this.topFlp.Controls.Add(this.titleLabel);
            // The label is always created and its text is refreshed by showRowInformation either
            // way; showRowInformation only controls whether it can be seen.
            this.rowInformationLabel = new Label
            {
                AutoSize = true,
                Visible = this.controlElement.GetAttribute("showRowInformation") == "true"
            };
            this.topFlp.Controls.Add(this.rowInformationLabel);

            // グリッド生成
            this.dgv = new GridControlDGV(controlElement, valueElement);
            // The children get no Dock or Anchor; their Bounds are assigned only by
            // LayoutWithinSpecifiedSize, so the order they are added here does not decide where
            // they appear.
            this.Controls.Add(this.dgv);

            // 行操作ボタン生成
            this.commonButtonsToolStrip = this.createCommonButtonToolStrip();
            // The strip is null when neither showRowSwapButton nor showRowInsertDeleteButton is
            // "true", and every later use checks for null.
            if (this.commonButtonsToolStrip != null)
            {
                this.Controls.Add(this.commonButtonsToolStrip);
            }

            this.Controls.Add(this.topFlp);
            
            // ボタンコントロール生成
            XmlNode buttonsElementControl = this.controlElement.SelectSingleNode("buttons");
            if (buttonsElementControl != null)
            {
                this.customButtonsPanel = new FlowLayoutPanel();
                this.Controls.Add(this.customButtonsPanel);
                // The value-side buttons node is passed as found and may be null when the value
                // element has no buttons child.
                commandForm.CreateBasicControls(buttonsElementControl,
                                                this.valueElement.SelectSingleNode("buttons"),
                                                this.customButtonsPanel);
            }
            
            // The minRowCount attribute must be present and an integer, since int.Parse throws on
            // an empty or non-numeric string; the grid starts with exactly that many rows.
            this.dgv.SetRowCount(int.Parse(this.ControlElement.GetAttribute("minRowCount")));
        }
        
        /// <summary>
        /// 行操作ボタン用ツールストリップを生成します
        /// </summary>
        private ToolStrip createCommonButtonToolStrip()
        {
            // 標準ボタンの場合
            bool showRowSwapButton = this.controlElement.GetAttribute("showRowSwapButton") == "true";
            bool showRowInsertDeleteButton = this.controlElement.GetAttribute("showRowInsertDeleteButton") == "true";

            // Returning null here means no strip is added and the layout leaves no space for it.
            if (!showRowInsertDeleteButton && !showRowSwapButton)
            {
                return null;
            }
            
            // Dock None keeps the strip out of automatic docking so the manual layout can place
            // it; the vertical stack with overflow turned off keeps every button in one visible
            // column.
            ToolStrip toolStrip = new ToolStrip
            {
                Dock = DockStyle.None,
                LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow,
                TabStop = true,
                CanOverflow = false,
                GripStyle = ToolStripGripStyle.Hidden,
                RenderMode = ToolStripRenderMode.System,
                AllowMerge = false
            };

            toolStrip.Font = CommandForm.GetControlFont(toolStrip);

            // ReturnKeyがIsInputKeyにならないのを予防
            toolStrip.PreviewKeyDown += (sender, e) =>
                                      {
                                          switch ( e.KeyCode )
                                          {
                                              case Keys.Return
                                                  : case Keys.Space
                                                  : e.IsInputKey = true;
                                                  break;
                                          }
                                      };

            // ToolStripButtonの仕様は本家WindowsFormPackageで解ってるからこりゃ禁じ手かもね(苦笑)
            toolStrip.KeyDown += (sender, e) => { if ( e.KeyCode == Keys.Return ) SendKeys.Send("{TAB}"); };
            // Space clicks the first selected item and stops there, so exactly one button fires
            // even if more than one item reports Selected.
            toolStrip.KeyUp   += (sender, e) =>
                                {
                                    if (e.KeyCode == Keys.Space)
                                    {
                                        foreach (ToolStripItem item in toolStrip.Items)
                                        {
                                            if (item.Selected)
                                            {
                                                item.PerformClick();
                                                break;
                                            }
                                        }
                                    }
                                };

            // 行操作ボタンを生成
            if (showRowInsertDeleteButton)
            {
                // 行挿入/削除ボタン
                toolStrip.Items.Add(createToolStripButton(Properties.Resources.GridPrependRow, Properties.Resources.PrependRow, (b, c) => { dgv.InsertRow(GridControlDGV.InsertToWhere.Prepend); doRowOperationButtonClickedProcess(); }));
                // The four insert buttons are added in a fixed order, Prepend, BeforeCurrent,
                // AfterCurrent, Append, which the index-based hiding below depends on.
                toolStrip.Items.Add(createToolStripButton(Properties.Resources.GridInsertRowBefore, Properties.Resources.InsertRowBefore, (b, c) => { dgv.InsertRow(GridControlDGV.InsertToWhere.BeforeCurrent); doRowOperationButtonClickedProcess();}));
                toolStrip.Items.Add(createToolStripButton(Properties.Resources.GridInsertRowAfter, Properties.Resources.InsertRowAfter, (b, c) => { dgv.InsertRow(GridControlDGV.InsertToWhere.AfterCurrent); doRowOperationButtonClickedProcess();}));
                toolStrip.Items.Add(createToolStripButton(Properties.Resources.GridAppendRow, Properties.Resources.AppendRow, (b, c) => { dgv.InsertRow(GridControlDGV.InsertToWhere.Append); doRowOperationButtonClickedProcess(); }));

                // 挿入ボタンの初期表示非表示制御
                toolStrip.Items[0].Visible = false;/*Prepend*/
                toolStrip.Items[2].Visible = false;/*AfterCurrent*/
                
                // 行削除ボタン
                toolStrip.Items.Add(new ToolStripSeparator());
                // The grid is reselected only when RemoveCurrentRow reports true, but the
                // row-click process runs whether or not a row was removed.
                toolStrip.Items.Add(createToolStripButton(Properties.Resources.GridRemoveRow, Properties.Resources.DeleteRow, (b, c) => { if (dgv.RemoveCurrentRow()) { dgv.Select(); }doRowOperationButtonClickedProcess(); }));
            }

            if (showRowSwapButton)
            {
                // A separator is added only when insert/delete items already exist, so a strip
                // with only swap buttons starts without a leading separator.
                if (toolStrip.Items.Count > 0)
                {
                    toolStrip.Items.Add(new ToolStripSeparator());
                }
                ToolStripButton buttonUp = createToolStripButton(Properties.Resources.GridMoveRowToUp, Properties.Resources.MoveRowUp, (b, c) => { dgv.SwapCurrentRowToPreviousRow(); doRowOperationButtonClickedProcess();});
                toolStrip.Items.Add(buttonUp);
                ToolStripButton buttonDown = createToolStripButton(Properties.Resources.GridMoveToRowDown, Properties.Resources.MoveRowDown, (b, c) => { dgv.SwapCurrentRowToNextRow(); doRowOperationButtonClickedProcess();});
                toolStrip.Items.Add(buttonDown);
            }

            return toolStrip;
        }

        /// <summary>
        /// The text becomes only the tooltip; the button displays the image, and the handler is
        /// attached to Click.
        /// </summary>
        private ToolStripButton createToolStripButton(String text, Image image, EventHandler clickEventHandler)
        {
            ToolStripButton button = new ToolStripButton(image)
            {
                ToolTipText = text,
                ImageAlign = ContentAlignment.MiddleLeft
            };
            button.Click += clickEventHandler;
            return button;
        }

        /// <summary>
        /// 行操作ボタンクリック時処理を実施します
        /// </summary>
        private ProcessResult doRowOperationButtonClickedProcess()
        {
            // 処理が定義されていない場合は何もしない
            if (this.rowOperationButtonClickedProcessElement == null)
            {
                return new ProcessResult();
            }

            return this.commandForm.DoProcess(this.rowOperationButtonClickedProcessElement.ChildNodes, this.valueElement);
        }

        /// <summary>アクティブセルの行番号を表示する</summary>
        private void showRowInformation()
        {
            // All counts are left-padded to the digit count of the maximum; for a maximum of 100
            // the width is 3, so current row 5 of 12 renders as "  5" and " 12". With no current
            // cell the current row shows 0, and the min–max range text is dropped when both limits
            // are equal.
            int colLength = this.dgv.ValuesMaxRowCount.ToString().Length;
            this.rowInformationLabel.Text = string.Format(Properties.Resources.Grid_RowInformationFormat,
                                                           (this.dgv.CurrentCell == null ? 0 : this.dgv.CurrentCell.RowIndex + 1).ToString().PadLeft(colLength, ' '),
                                                           this.dgv.RowCount.ToString().PadLeft(colLength, ' '),
                                                           this.dgv.ValuesMinRowCount == this.dgv.ValuesMaxRowCount ? string.Empty : string.Format(Properties.Resources.Grid_RowInformation_RowCountFormat, this.dgv.ValuesMinRowCount, this.dgv.ValuesMaxRowCount));
        }

        #region イベント
        /// <summary>フォーカスを得た時の処理</summary>
        private void dgv_GotFocus(object sender, EventArgs e)
        {
            isFocused = true;
        }

        /// <summary>フォーカスを失った時の処理</summary>
        private void dgv_Validated(object sender, EventArgs e)
        {
            isFocused = false;
        }
        #endregion
        
        #region Public Method
        /// <summary>
        /// すべての行を削除します
        /// </summary>
        public void ClearRows()
        {
            this.dgv.ClearRows();
        }
        
        /// <summary>
        /// 行の末尾に空行を挿入します
        /// </summary>
        /// <param name="appendedRowIndex">挿入された行のインデックス</param>
        public ProcessResult AppendRow(out int appendedRowIndex)
        {
            return this.dgv.AppendRow(out appendedRowIndex);
        }

        /// <summary>
        /// グリッドの指定セルの値を強制指定します
        /// </summary>
        public ProcessResult DoSetCellValue(String columnName, int rowIndex, string value)
        {
            IGridColumn column = this.dgv.Columns[columnName] as IGridColumn;
            int columnIndex = this.dgv.Columns[columnName].Index;

            Evaluator evaluator = this.dgv.GetCellEvaluator(columnName, rowIndex);
            ValidateResult setResult = evaluator.SetValue(value);

            // The status becomes Changed before the result is examined, so the cell counts as
            // changed even when the value is rejected.
            evaluator.Status = ControlStatus.Changed;

            // 値のセットに失敗した場合はエラーを返す
            if (setResult.IsError && !setResult.IsDynamicValidationError)
            {
                this.dgv.SetCellErrorMessage(this.dgv[columnIndex, rowIndex], Properties.Resources.AbnormallyData);
                return new ProcessResult(ProcessResultType.VALIDATING_ERROR, setResult.Message);
            }

            // Only one combination skips the display update: a dynamic validation error on a combo
            // box cell. A hard error has already returned, so every other case reaches this point
            // and updates the cell.
            if ((!setResult.IsDynamicValidationError || !(this.dgv[columnIndex, rowIndex] is DataGridViewComboBoxCell)))
            {
                // パスワードコントロールの場合は値を表示する特殊対応
                column.SetCellValue(rowIndex, column is PasswordColumn ? evaluator.Value : evaluator.GetDisplayValue());
            }

            // 関連データエラー
            if (setResult.IsDynamicValidationError)
            {
                this.dgv.SetCellErrorMessage(this.dgv[columnIndex, rowIndex],
                                             Properties.Resources.AssociatedDataMightBeChanged);
                return new ProcessResult(ProcessResultType.ASSOCIATED_DATA_VALIDATING_ERROR, setResult.Message);
            }

            // This uses the column-name indexer, but it addresses the same cell as columnIndex
            // above.
            this.dgv.ClearCellErrorMessage(this.dgv[columnName, rowIndex]);

            // 正常データセット、データの野変更処理を実施する
            return this.dgv.DoCellOnChangeProcess(columnIndex, rowIndex, value);
        }

        /// <summary>　指定セルの画面表示値を取得する</summary>
        /// <param name="columnName">取得対象列名</param>
        /// <param name="rowIndex">取得対象行index</param>
        /// <returns>対象セルの画面表示値</returns>
        public string GetCellDisplayValue(String columnName, int rowIndex)
        {
            // A null cell value becomes an empty string, so callers never receive null.
            Object cellValue = this.dgv[columnName, rowIndex].Value;
            if (cellValue != null)
                return cellValue.ToString();
            else
                return string.Empty;
        }

        #endregion
        #region IControl

        /// <summary>Xmlのコントロール要素</summary>
        public XmlElement ControlElement
        {
            get
            {
                return this.controlElement;
            }
        }

        /// <summary>Xmlの値要素</summary>
        public XmlElement ValueElement
        {
            get
            {
                return this.valueElement;
            }
        }

        /// <summary>属性値を取得する</summary>
        /// <param name="name">名</param>
        /// <returns>属性値</returns>
        public String GetAttribute(String name)
        {
            // Reads from the value element, the same element SetAttribute writes to, so values set
            // at runtime are visible here.
            return ValueElement.GetAttribute(name);
        }

        /// <summary>属性値を設定する</summary>
        /// <param name="name">名</param>
        /// <param name="value">値</param>
        public ValidateResult SetAttribute(String name, String value)
        {
            // Each accepted case breaks to the shared write after the switch, which stores the raw
            // string into the value element; every rejection returns a ValidateResult without
            // writing anything.
            switch ( name )
            {
                // ここでセットできる属性一覧
                case "visible" // DataGrid本体ではなく自コントロールのVisible属性を設定する
                    : bool boolFlag;
                    // bool.TryParse accepts "true" or "false" in any letter case and rejects
                    // strings such as "1" or "yes".
                    if ( !bool.TryParse(value, out boolFlag) )
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }

                    // Only the panel's own Visible changes, and the parent is laid out again so
                    // the space it takes is added or released.
                    this.Visible = boolFlag;
                    CommandForm.PerformParentLayout(this);
                    break;

                case "enabled" // DataGrid本体ではなく自コントロールのEnabled属性を設定する。
                    : if ( !bool.TryParse(value, out boolFlag) )
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }

                    // Enabling goes through SetEnabled so the grid, its tab stop, the row button
                    // strip and the cell styles change together.
                    SetEnabled(boolFlag);
                    break;

                case "minRowCount" // 最小行数（0以上）
                    : int intValue;
                    if ( !int.TryParse(value, out intValue) )
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // The new minimum must stay within the bounds the control definition allows
                    // and must not exceed the current maximum. Rows are added only when the grid
                    // currently holds fewer than the new minimum.
                    if ( intValue < this.dgv.ControlMinRowCount )
                    {
                        return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnsmallThanUI);
                    }
                    if ( intValue > this.dgv.ValuesMaxRowCount )
                    {
                        return new ValidateResult(Properties.Resources.TooLargerThanMaximum);
                    }

                    this.dgv.ValuesMinRowCount = intValue;
                    // Rows are only ever added here; raising the minimum never removes rows.
                    if ( this.dgv.RowCount < this.dgv.ValuesMinRowCount )
                    {
                        this.dgv.SetRowCount(intValue);
                    }
                    this.showRowInformation();
                    CommandForm.PerformParentLayout(this);
                    break;

                case "maxRowCount" // 最大行数（0以上）
                    : if ( !int.TryParse(value, out intValue) )
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }
                    // Mirrors minRowCount: the value may not exceed the definition's maximum nor
                    // fall below the current minimum. Example: with 8 rows, setting "5" truncates
                    // the grid to 5 rows through SetRowCount.
                    if ( intValue > this.dgv.ControlMaxRowCount )
                    {
                        return new ValidateResult(Properties.Resources.Process_AttributeCannnotEnlargeThanUI);
                    }
                    if ( intValue < this.dgv.ValuesMinRowCount )
                    {
                        return new ValidateResult(Properties.Resources.TooSmallerThanMinimum);
                    }

                    this.dgv.ValuesMaxRowCount = intValue;
                    if ( this.dgv.RowCount > this.dgv.ValuesMaxRowCount )
                    {
                        this.dgv.SetRowCount(intValue);
                    }
                    this.showRowInformation();

                    // Xmlの属性は変更するが上記設定が無効だった場合は本体にはLayout再実行されないのでここでLayout処理を行う
                    // 最大行数で表示行数より大きい数値をセットしても
                    // CurrentCell等が変更するわけではないので本体コントロールのLayoutは自動実行されない。
                    CommandForm.PerformParentLayout(this);
                    break;

                // Any integer is accepted with no range check, and unlike the other cases the
                // attribute is written before the parent layout is run.
                case "displayRowCount"
                    : // 「表示する行数」（常時スクロールバーを表示しない行数）
                    if ( !int.TryParse(value, out intValue) )
                    {
                        return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                    }

                    this.ValueElement.SetAttribute("displayRowCount",intValue.ToString());
                    CommandForm.PerformParentLayout(this); // 下記属性と異なりここでLayout処理が必要
                    break;

                // These settings are read only while the control is built or the log is written,
                // so they are all refused after construction and the value element is left
                // unchanged.
                case "showRowIndex"
                    : // 行番号の表示基準
                case "showRowSwapButton"
                    : // 行入れ替えボタン表示可否
                case "showRowInsertDeleteButton"
                    : // 行操作ボタン表示可否
                case "expandable"
                    : 
                    // コントロールが生成された後には変更を反映することはできない
                    return new ValidateResult(Properties.Resources.ReadOnly);

                // Any attribute name not listed above is refused and nothing is written.
                default
                    : // 設定対象外の属性
                      return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
            }

            ValueElement.SetAttribute(name, value);
            return new ValidateResult();
        }

        /// <summary>子孫要素（列・行・セル）の属性値を設定する</summary>
        /// <param name="attribute">属性</param>
        /// <param name="value">値</param>
        public ValidateResult SetDescendantAttribute(XmlAttribute attribute, String value)
        {
            bool isColumnAttribute = attribute.OwnerElement.ParentNode.Name == "columns";
            bool isRowAttribute = attribute.OwnerElement.Name == "row";
            bool isCellAttribute = attribute.OwnerElement.ParentNode.Name == "row";

            ValidateResult result;
            if ( isColumnAttribute )
            {
                result = this.dgv.SetColumnAttribute(attribute, value);
                // Only a column visibility change triggers parent layout here, since hiding or
                // showing a column changes the grid's width.
                if ( attribute.Name == "visible" )
                {
                    CommandForm.PerformParentLayout(this);
                }

                return result;
            }
            else if ( isRowAttribute )
            {
                return this.dgv.SetRowAttribute(attribute, value);
            }
            else if ( isCellAttribute )
            {
                return this.dgv.SetCellAttribute(attribute, value);
            }
            else
            {
                return new ValidateResult(Properties.Resources.UnsupportedAttributeName);
            }
        }

        /// <summary>コントロールのクラスを取得する</summary>
        public ControlType ControlClass
        {
            get
            {
                return this.controlClass;
            }
        }

        /// <summary>コントロールが画面上で表示されているかを取得する</summary>
        public bool IsVisibleToAncestorContainer
        {
            get
            {
                if (!this.Visible)
                    return false;

                for (Control current = this.Parent; current != null; current = current.Parent)
                {
                    if (current.Parent == null)
                        break;

                    if (!current.Parent.Visible)
                        return false;
                }
                return true;
            }
        }

        /// <summary>コントロールの有効/無効を切り替える</summary>
        /// <param name="value">有効か</param>
        public void SetEnabled(bool value)
        {
            this.dgv.IsEnabled = value;
            this.dgv.TabStop = value;

            if (commonButtonsToolStrip != null)
            {
                this.commonButtonsToolStrip.Enabled = value;
            }

            // 全てのセルの表示スタイルを変更する
            for (int rowCount = 0; rowCount < this.dgv.RowCount; rowCount++)
            {
                for (int colCount = 0; colCount < this.dgv.ColumnCount; colCount++)
                {
                    this.dgv.SetCellStyle(colCount, rowCount, false);
                }
            }
        }
        /// <summary>
        /// ラベルの表示文字列
        /// </summary>
        public String LabelText
        {
            get
            {
                return this.titleLabel.Text;
            }
            set
            {
                this.titleLabel.Text = string.Format("[{0}]", value);
            }
        }

        /// <summary>　フォーカスを得ているか</summary>
        public bool IsFocused
        {
            get
            {
                return isFocused;
            }
        }
        #endregion
        #region IGridControl member
        /// <summary>
        /// 列の見出しに表示するテキストを設定します
        /// </summary>
        /// <param name="colName">列名</param>
        /// <param name="text">見出しのテキスト</param>
        public void SetColumnHeaderText(string colName, string text)
        {
            (this.dgv.Columns[colName] as IGridColumn).LabelText = text;
        }

        /// <summary>
        /// 最上段の行ヘッダーに設定する値を設定します
        /// </summary>
        public void SetTopLeftColumnHeaderText(string text)
        {
            this.dgv.TopLeftHeaderCell.Value = text;
            this.dgv.ResizeRowHeadersWidth();
        }

        #endregion


        /// <summary>
        /// カラム幅を見出しの文字列に合わせて調整する
        /// </summary>
        public void AdjustAllColumnsWidth()
        {
            this.dgv.AdjustAllColumnsWidth();
        }

        /// <summary>
        /// 列のコントロール要素一覧を取得する
        /// </summary>
        public List<XmlElement> GetColumnControlElementList()
        {
            List<XmlElement> controlElementList = new List<XmlElement>();
            XmlNode columnsElement = this.controlElement.SelectSingleNode("keyColumns");
            if (columnsElement != null)
            {
                foreach (XmlNode node in columnsElement)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        controlElementList.Add((XmlElement)node);
                    }
                }
            }

            columnsElement = this.controlElement.SelectSingleNode("nonKeyColumns");
            if (columnsElement != null)
            {
                foreach (XmlNode node in columnsElement)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        controlElementList.Add((XmlElement)node);
                    }
                }
            }
            return controlElementList;
        }

        #region 値操作系メソッド群
        /// <summary>
        /// 値の強制指定（Execute::SetValue）
        /// </summary>
        /// <param name="valueNode">値ノード</param>
        /// <param name="value">値文字列</param>
        /// <returns>設定結果</returns>
        public ProcessResult DoSetNodeValue(XmlNode valueNode, string value)
        {
            // A negative row index means the node is not a cell value in a grid row, and this is
            // reported as an EXCEPTION result; otherwise the node's name selects the column.
            int rowIndex = GridControlDGV.GetRowIndex(valueNode);
            if (rowIndex < 0)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            return DoSetCellValue(valueNode.Name, rowIndex, value);
        }

        /// <summary>
        /// バリデーション処理
        /// </summary>
        /// <param name="valueNode">バリデーション対象のValueElement</param>
        public ProcessResult DoPerformValidateProcess(XmlNode valueNode)
        {
            int rowIndex = GridControlDGV.GetRowIndex(valueNode);
            if (rowIndex < 0)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            return dgv.DoCellValidateProcess(dgv.Columns[valueNode.Name].Index, rowIndex, true);
        }

        /// <summary>
        /// 値変更時処理
        /// </summary>
        /// <param name="valueNode">値変更時処理対象のValueElement</param>
        public ProcessResult DoPerformOnChangeProcess(XmlNode valueNode)
        {
            int rowIndex = GridControlDGV.GetRowIndex(valueNode);
            if (rowIndex < 0)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            // The on-change process receives the node's current InnerText as the value.
            return dgv.DoCellOnChangeProcess(dgv.Columns[valueNode.Name].Index, rowIndex, valueNode.InnerText);
        }

        /// <summary>
        /// セルの値をクリアする
        /// </summary>
        public ProcessResult DoClearCellValue(XmlNode valueNode)
        {
            int rowIndex = GridControlDGV.GetRowIndex(valueNode);
            if (rowIndex < 0)
            {
                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.Process_SelectedNodeDoesNotSupported);
            }

            // Succeeds unconditionally once the row index is found; whatever the grid's clear step
            // returns is not inspected.
            dgv.DoClearCellValue(dgv.Columns[valueNode.Name].Index, rowIndex);
            return new ProcessResult();
        }
        #endregion
 
        /// <summary>
        /// グリッドを初期化する
        /// </summary>
        public void Initialize()
        {
            // The grid is initialised before the handlers are attached, so rows it creates now
            // raise no row-information or layout calls; the explicit showRowInformation call at
            // the end fills in the label.
            this.dgv.Initialize();
            
            this.dgv.GotFocus += this.dgv_GotFocus;
            this.dgv.Validated += this.dgv_Validated;

            // Adding or removing rows changes both the label text and the grid's preferred height,
            // so both are refreshed; moving the current cell only changes the label.
            this.dgv.RowsAdded += (sender, e) => { this.showRowInformation();CommandForm.PerformParentLayout(this);  };
            this.dgv.RowsRemoved += (sender, e) => { this.showRowInformation();CommandForm.PerformParentLayout(this);};
            this.dgv.CurrentCellChanged += (sender, e) => { this.showRowInformation();};
            this.dgv.ColumnWidthChanged += (sender, e) => CommandForm.PerformParentLayout(this);
            this.VisibleChanged += (sender, e) => CommandForm.PerformParentLayout(this);
 
            if(this.customButtonsPanel != null)
            {
                // 配下の子コントロールの更新処理を受け取ってLayout再実行させるのは自前実装をする唯一の理由。
                this.customButtonsPanel.Layout += (sender, e) => { CommandForm.PerformParentLayout(this, e); };
            }
            this.showRowInformation();
        }

        /// <summary>
        /// コントロールのバリデーション処理を実施
        /// </summary>
        public ProcessResult DoValidateProcess()
        {
            // Cells still carrying old errors are reset to Changed and stripped of their messages
            // before every cell is validated again.
            this.ClearErrorStatus();
            return dgv.DoValidateAllCells();
        }

        /// <summary>指定列にて指定セルと同一値ごとに行をグルーピングし表示する</summary>
        /// <param name="processElement">グループ分けの条件を持つ処理要素</param>
        public void GroupRowsByCellValue(XmlElement processElement)
        {
            this.dgv.DoGroupRowsByCellValueProcess(processElement);
        }

        /// <summary>指定列の指定セルの値に基づき行を昇順ソートを実施</summary>
        /// <param name="processElement">ソート条件を持つ処理要素</param>
        public void SortRowsByCellValue(XmlElement processElement)
        {
            this.dgv.DoSortRowsByCellValueProcess(processElement);
        }
        
        /// <summary>現在フォーカスを保持する列の見出し文字列を取得</summary>
        /// <returns>現在フォーカスを保持する列の見出し文字列</returns>
        public string GetCurrentColumnHeaderText()
        {
            if (this.dgv.CurrentCell == null) return string.Empty;
            return this.dgv.CurrentCell.OwningColumn.HeaderText;
        }

        /// <summary>入力エラーを起こしているセルがあれば、一番最初のセルに戻す</summary>
        public void FocusFirstErrorCell()
        {
            foreach (DataGridViewRow r in this.dgv.Rows)
            {
                foreach (DataGridViewCell c in r.Cells)
                {
                    // 事前に作成済みのCEを取得して状態チェック
                    Evaluator eval = this.dgv.GetCellEvaluator(c.ColumnIndex, c.RowIndex);
                    if (eval.IsError)
                    {
                        // 非表示のセルにはフォーカスを移動しない
                        if (c.Visible)
                        {
                            this.dgv.CurrentCell = c;
                            this.dgv.Focus();
                        }
                        return;
                    }
                }
            }
        }

        #region OpLog保存

        /// <summary>
        /// 操作ログ格納リストにGridの情報を追加する。
        /// </summary>
        /// <param name="opLogList">操作ログ格納リスト</param>
        /// <param name="nestString">ネスト文字列</param>
        public void AppendOpLogText(ref List<string> opLogList, string nestString)
        {
            // -1 means no numbering column; "from0" and "from1" set the first number written, and
            // any other value also leaves the column out.
            int rowIndex = -1; // 行番号を生成する場合の初期値
            switch(ControlElement.GetAttribute("showRowIndex"))
            {
                case "from0":
                    rowIndex = 0;break;
                case "from1":
                    rowIndex=1;break;
            }

            // グリッドに表示されている情報を元にただのCSVを作る
            opLogList.Add(nestString + LabelText);

            List<string> headerList = new List<string>();
            List<bool> rightAlignList = new List<bool>();
            if (rowIndex >= 0)
            {
                // The numbering column uses the top-left header text, or an empty string when it
                // has none, and is always right-aligned.
                headerList.Add(this.dgv.TopLeftHeaderCell.Value != null ? this.dgv.TopLeftHeaderCell.Value.ToString() : string.Empty);
                rightAlignList.Add(true);
            }

            // 表示されている列（ボタン列を除く）の見出しと配置を格納する
            foreach (DataGridViewColumn c in this.dgv.Columns)
            {
                // Hidden columns and button columns are skipped here and with the same test in the
                // cell loop below, so each header lines up with its values.
                if (c.Visible && !(c is DataGridViewButtonColumn))
                {
                    headerList.Add(c.HeaderCell.Value.ToString());
                    rightAlignList.Add(c.DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight);
                }
            }

            List<List<string>> rowValueList = new List<List<string>>();
            foreach (DataGridViewRow r in this.dgv.Rows)
            {
                List<string> rowValue = new List<string>();

                // 行番号生成処理
                if (rowIndex >= 0)
                {
                    rowValue.Add(rowIndex.ToString());
                    rowIndex++;
                }

                foreach (DataGridViewCell c in r.Cells)
                {
                    // 非表示列・ボタン列は除外する
                    if (c.OwningColumn.Visible && !(c is DataGridViewButtonCell))
                    {
                        Evaluator eval = this.dgv.GetCellEvaluator(c.ColumnIndex, c.RowIndex);
                        // A cell whose value element has outputToOpLog set to "false" writes an
                        // empty string but keeps its position; a missing attribute or any other
                        // value writes the evaluator's log text.
                        rowValue.Add(eval.ValueElement.GetAttribute("outputToOpLog") != "false" ? eval.GetOpLogText() : string.Empty);
                    }
                }

                rowValueList.Add(rowValue);
            }

            // The title line is written first, then the header, alignment and row lists are passed
            // on to be formatted as a table under the same nest prefix.
            CommandProcessor.AppendTableStyleOpLogText(ref opLogList
                                                      ,nestString
                                                      ,rightAlignList
                                                      ,headerList
                                                      ,rowValueList);
        }

        #endregion

        /// <summary>コントロールのStatusを全てリセットし、強制的にErrorMessageを削除する</summary>
        public void ClearErrorStatus()
        {
            foreach (DataGridViewRow r in this.dgv.Rows)
            {
                foreach (DataGridViewCell c in r.Cells)
                {
                    // DataGridViewが保持しているValue（入力値）を判定する
                    Evaluator eval = this.dgv.GetCellEvaluator(c.ColumnIndex, c.RowIndex);

                    if (eval.IsError)
                    {
                        // エラーセルの場合はエラーメッセージを削除
                        dgv.ClearCellErrorMessage(c);
                        eval.Status = ControlStatus.Changed;    // 強制的に過去のエラーから状態を改める
                    }
                }
            }
        }

        /// <summary>
        /// 最初のセルにフォーカスを設定します
        /// </summary>
        public void FocusFirstCell()
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell.Visible && cell.OwningColumn.Visible && !cell.ReadOnly)
                    {
                        dgv.CurrentCell = cell;
                        return;
                    }
                }
            }
        }

        #region レイアウト処理（仮想クライアント領域の割り当てと割り当て可能高さなら本体DGV拡張）

        /// <summary>
        /// 仮想クライアント領域を割り当ててLayout処理を実行します
        /// </summary>
        /// <param name="size">仮想クライアント領域</param>
        public void LayoutWithinSpecifiedSize(Size size)
        {
            // The rectangles are computed once and used both for the panel's size and for each
            // child's bounds, so both are based on the same figures.
            var controlRectangleDictionary = this.GetAssumedControlRectangleDictionary(size);
            this.Size = this.GetPreferredSize(size, controlRectangleDictionary);
            foreach (var controlRectangle in controlRectangleDictionary)
            {
                controlRectangle.Key.Bounds = controlRectangle.Value;
            }

            // After the grid's bounds may have changed, the current cell is displayed again.
            dgv.DisplayCurrentCell();
        }

        /// <summary>
        /// 本来の領域サイズを取得します。
        /// </summary>
        /// <param name="proposedSize">割り当て仮想領域サイズ</param>
        /// <returns>本来必要な領域サイズ</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return this.GetPreferredSize(proposedSize, this.GetAssumedControlRectangleDictionary(proposedSize));
        }


        private Size GetPreferredSize(Size proposedSize, Dictionary<Control, Rectangle> assumedControlRectangleDictionary)
        {
            // GetAssumedControlRectangleDictionary always adds the title row and the grid, so an
            // empty dictionary only comes from other callers of this overload.
            if (assumedControlRectangleDictionary.Count == 0)
            {
                return Size.Empty;
            }

            // Width is the rightmost child edge plus its right margin plus the right padding, then
            // a border on each side. Example: right edge 200, margin 3, padding 3 gives 206, and
            // with a Border3DSize width of 2 the result is 210.
            int width = assumedControlRectangleDictionary.Max(kvp => kvp.Value.Right + kvp.Key.Margin.Right) + this.Padding.Right;
            int height = assumedControlRectangleDictionary.Max(kvp => kvp.Value.Bottom + kvp.Key.Margin.Bottom) + this.Padding.Bottom;
            return new Size(width + SystemInformation.Border3DSize.Width + SystemInformation.Border3DSize.Width,
                            height + SystemInformation.Border3DSize.Height + SystemInformation.Border3DSize.Height);
        }

        /// <summary>
        /// 割り当て領域に子コントロールを配置したらそれぞれどう見えるかを割り出して数値結果を返す
        /// </summary>
        /// <param name="proposedSize">割り当て仮想クライアント領域</param>
        /// <returns>割り当て仮想クライアント領域に子コントロールを配置した結果</returns>
        protected Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize)
        {
            var controlRectangleDictionary = new Dictionary<Control, Rectangle>();
            
            // 本体コントロールがsizeの幅を含めたFormのClientSize内から本体コントロールの枠自体の幅と足りなかったpaddingを減じて子コントロールに割り当てる
            int assignedWidth = proposedSize.Width - SystemInformation.Border3DSize.Width*2 - this.Padding.Horizontal;

            var topFlpRectangle= new Rectangle(new Point(this.Padding.Left + this.topFlp.Margin.Left, this.Padding.Top + this.topFlp.Margin.Top), 
                                           this.topFlp.GetPreferredSize(new Size(assignedWidth - this.topFlp.Margin.Horizontal, 0)));
            
            controlRectangleDictionary.Add(this.topFlp, topFlpRectangle);

            // dgvをタテヨコに拡張する
            var dgvPreferredSize = dgv.GetPreferredSize(new Size(assignedWidth
                                                                - this.dgv.Margin.Horizontal 
                                                                - (this.commonButtonsToolStrip==null ? 0 : this.commonButtonsToolStrip.PreferredSize.Width + this.commonButtonsToolStrip.Margin.Horizontal), 0));
            var dgvRectangle = new Rectangle(x:this.Padding.Left + this.dgv.Margin.Left
                                           , y:topFlpRectangle.Bottom + this.topFlp.Margin.Bottom + this.dgv.Margin.Top
                                           , width:dgvPreferredSize.Width
                                           , height:dgvPreferredSize.Height);
            controlRectangleDictionary.Add(this.dgv, dgvRectangle);

            // ボタン類はサイズを固定として右下に配置する
            Rectangle commonButtonStripRectangle = Rectangle.Empty;
            int commonButtonStripBottomMargin = 0;
            if (this.commonButtonsToolStrip != null)
            {
                // The strip sits just right of the grid and level with the grid's top, below the
                // title row, at its own preferred size.
                commonButtonStripRectangle = new Rectangle(new Point(dgvRectangle.Right + dgv.Margin.Right + this.commonButtonsToolStrip.Margin.Left
                                                                   , topFlpRectangle.Bottom + this.topFlp.Margin.Bottom + this.commonButtonsToolStrip.Margin.Top)
                                                                    , this.commonButtonsToolStrip.PreferredSize);
                controlRectangleDictionary.Add(this.commonButtonsToolStrip, commonButtonStripRectangle);
                commonButtonStripBottomMargin = this.commonButtonsToolStrip.Margin.Bottom;
            }

            Rectangle customButtonsPanelRectangle = Rectangle.Empty;
            if (this.customButtonsPanel != null)
            {
                // 本体コントロールがsizeの幅を含めたFormのClientSize並びにpaddingから割り出した割り当て可能幅を子コントロールに割り当てる
                customButtonsPanelRectangle = new Rectangle(new Point(this.Padding.Left + this.customButtonsPanel.Margin.Left
                                                                     , Math.Max(dgvRectangle.Bottom + this.dgv.Margin.Bottom
                                                                              , commonButtonStripRectangle.Bottom + commonButtonStripBottomMargin)
                                                                                 + this.customButtonsPanel.Margin.Top)
                                                          , this.customButtonsPanel.GetPreferredSize(new Size(assignedWidth - this.customButtonsPanel.Margin.Horizontal, 0)));
                controlRectangleDictionary.Add(this.customButtonsPanel, customButtonsPanelRectangle);
            }

            // Spare height is the proposed height minus the height already needed. Example:
            // proposed 500 and needed 350 leave 150; if the grid, offered its height plus 150,
            // asks for 130 more, it grows by 130 and the custom panel moves down by 130, while the
            // strip stays in place.
            if (this.IsHeightExpandable)
            {
                int addHeight = proposedSize.Height - this.GetPreferredSize(proposedSize, controlRectangleDictionary).Height;
                if (addHeight > 0)
                {
                    int dgvHeight = dgv.GetPreferredSize(new Size(dgvRectangle.Width, addHeight + dgvRectangle.Height)).Height;
                    int moveHeight = dgvHeight - dgvRectangle.Height;
                    if ( moveHeight > 0)
                    {
                        controlRectangleDictionary[dgv] = new Rectangle(dgvRectangle.X, dgvRectangle.Y, dgvRectangle.Width, dgvHeight);
                        if (customButtonsPanel != null)
                        {
                            controlRectangleDictionary[customButtonsPanel] = new Rectangle(customButtonsPanelRectangle.X
                                                                                          ,customButtonsPanelRectangle.Y + moveHeight
                                                                                          ,customButtonsPanelRectangle.Width
                                                                                          ,customButtonsPanelRectangle.Height);
                        }
                    }
                }
            }
            return controlRectangleDictionary;
        }
        #endregion

        /// <summary>
        /// テキストを改行するかどうか
        /// </summary>
        public bool Wrap { get; set; }

        /// <summary>
        /// コントロールの高さを指定された制約が許すのならば可能な範囲で拡張するか
        /// </summary>
        public bool IsHeightExpandable { get; protected set; }

        #region ツールチップ再表示
        /// <summary>
        /// Grid内の選択Cellのツールチップを表示する
        /// </summary>
        public void ShowLastToolTip()
        {
            if ((dgv.Focused && dgv.CurrentCell != null) ||
                 dgv.IsCurrentCellInEditMode)
            {
                // ツールチップを表示する
                dgv.ShowCellToolTip(dgv.CurrentCell);
            }
        }
        #endregion

        /// <summary>指定されたセルにフォーカスを移動する</summary>
        /// <param name="valueElement">フォーカスを当てたいValue要素</param>
        public void FocusControlObject(XmlElement valueElement)
        {
            CommandForm cf = (CommandForm)this.FindForm();
            if ( valueElement == this.valueElement )
            {
                // 親コントロールを要求された場合はGrid自身へフォーカスを設定する
                cf.FocusControlObject(this.dgv);
                return;
            }

            if ((valueElement.ParentNode as XmlElement) != null)
            {
                XmlElement parentElement = valueElement.ParentNode as XmlElement;
                if ( parentElement.Name == "row" )
                {
                    int rowIndex;
                    if (int.TryParse( parentElement.GetAttribute("index"),out rowIndex))
                    {
                        // Example: a row index attribute of "3" addresses Rows[2], since the
                        // prefix decrement runs before the lookup.
                        if (rowIndex <= this.dgv.RowCount)
                        {
                            // Xmlの行番号は1始まりだがセルへのアクセスは0始まりなので1減じる
                            cf.FocusControlObject(this.dgv.Rows[--rowIndex].Cells[valueElement.Name]);
                        }
                    }
                }
            }
        }

        /// <summary>指定されたセルにエラーメッセージを設定する</summary>
        /// <param name="valueElement">エラーメッセージを設定したいValue要素</param>
        /// <param name="message">エラーメッセージ</param>
        public void SetErrorMessage(XmlElement valueElement, string message)
        {
            if (( valueElement.ParentNode as XmlElement ) != null)
            {
                XmlElement parentElement = valueElement.ParentNode as XmlElement;
                if ( parentElement.Name == "row" )
                {
                    int rowIndex;
                    if ( int.TryParse(parentElement.GetAttribute("index"), out rowIndex) )
                    {
                        if ( rowIndex <= this.dgv.RowCount )
                        {
                            // Xmlの行番号は1始まりだがセルへのアクセスは0始まりなので1減じる
                            Evaluator eval = this.dgv.GetCellEvaluator(valueElement.Name, --rowIndex);
                            eval.ErrorMessage = message; // このエラーメッセージに基づいて自Grid::ValidatingでDataGridViewにエラーメッセージを反映する
                            eval.Status = ControlStatus.Changed;
                        }
                    }
                }
            }
        }
    }
}
