/*
 * Builds XPS list-up report pages as WPF visuals in one of two layouts: a table, with one grid row
 * per record under header rows built from the column definitions, or a form, with one panel of key
 * and non-key field controls per record. Each WritePages walks the inclusive record range, honours
 * the abort callback, reads a record, adds its controls to the current page and measures the page
 * with LayoutOnePage. On overflow, the full page goes to WriteOnePage with its record range, and a
 * new page numbered one higher takes the controls that did not fit. The page in progress is
 * written after the loop.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows;
using System.Windows.Xps;
using XMAT.CommandProcessors;
using System.Xml;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Panel = System.Windows.Controls.Panel;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace XMAT.CommandForms
{
    /// <summary>
    /// 応答データ表示フォームクラス
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        /// <summary>
        /// XPSレポート出力処理の抽象クラス
        /// </summary>
        private abstract partial class XpsReportExporter : ReportExporter
        {
            /// <summary>
            /// 主キー列の値を表示するフォントのサイズ
            /// </summary>
            private static readonly double keyFontSize = 14;
            /// <summary>
            /// 主キー列でない列の値を表示するフォントのサイズ
            /// </summary>
            private static readonly double nonKeyFontSize = 12;

            /// <summary>
            /// グリッド線を跨らないように出力分割を行うメソッド
            /// </summary>
            /// <param name="gridColumnElement">グリッド列要素</param>
            /// <param name="gridParentWrapPanel">グリッドの親要素WrapPanel</param>
            /// <param name="grid">対象グリッド</param>
            /// <param name="gridHeaderRowCount">グリッドのヘッダ行数</param>
            protected virtual void SplitGridSeriesControlByDisplayRowCount(XmlElement gridColumnElement, WrapPanel gridParentWrapPanel, Grid grid, int gridHeaderRowCount)
            {
                // 1行あたりの最大表示数
                int displayRowCountInOnePage = int.Parse(gridColumnElement.GetAttribute("displayRowCount"));
                // 分割したグリッドの個数
                int gridCount = (int)Math.Ceiling((double)(grid.RowDefinitions.Count - gridHeaderRowCount) / (double)displayRowCountInOnePage);

                // gridCount is the number of data rows divided by displayRowCount, rounded up. For
                // example, 24 row definitions with 1 header row give 23 data rows, and with
                // displayRowCount 10 that makes ceil(2.3) = 3 split grids. At one grid or fewer,
                // the grid and its parent WrapPanel are left exactly as they were.
                if (gridCount <= 1)
                {
                    // グリッドを表示する行数が一行あたりの最大表示数以下の場合は何もしない
                    return;
                }

                // 行ごとのUIElementを保持するリストのリスト
                List<List<UIElement>> rowElementListList = new List<List<UIElement>>();
                // すべての行を対象に
                grid.RowDefinitions.ToList<RowDefinition>().ForEach((RowDefinition rowDefinition) =>
                {
                    // 行ごとにUIElementを保持するリストを行数確保する
                    rowElementListList.Add(new List<UIElement>());
                });

                // すべてのUIElementについて
                foreach (UIElement childUiElement in grid.Children)
                {
                    // 対応する行のリストに追加する
                    rowElementListList[Grid.GetRow(childUiElement)].Add(childUiElement);
                }

                // ヘッダ行数を除いて
                for (int rowIndex = gridHeaderRowCount; rowIndex < rowElementListList.Count; rowIndex++)
                {
                    // すべての行について対象グリッドの子から登録を解除する
                    rowElementListList[rowIndex].ForEach((UIElement uiElement) =>
                    {
                        // Every data-row element is detached from the original grid here, because
                        // a WPF element can be a child of only one panel and would otherwise throw
                        // when added to a split grid. One row definition is dropped per data row,
                        // so only the header row definitions remain afterwards.
                        grid.Children.Remove(uiElement);
                    });

                    // 行を対象グリッドから削除する
                    grid.RowDefinitions.Remove(grid.RowDefinitions.Last<RowDefinition>());
                }

                // もとの親のWrapPanelから対象グリッドを削除する
                gridParentWrapPanel.Children.Remove(grid);

                // ヘッダ行の分割グリッドを作成する
                // 主キー列の有無を取得する
                bool isContainingKeyColumns = XmlUtil.HasAncestorNode(gridColumnElement, "keyColumns");

                // Each pass builds a header-only grid and moves in the data rows from gridIndex *
                // displayRowCount + headerCount up to the next block or the end. For example, with
                // 1 header row, displayRowCount 10 and 24 rows, gridIndex 2 takes rows 21 to 23
                // into new rows 1 to 3. The emptied original grid is not re-added, and the split
                // grids are appended at the end of the WrapPanel's children.
                for (int gridIndex = 0; gridIndex < gridCount; gridIndex++)
                {
                    // ヘッダ行のみの分割グリッドを作成する
                    Grid splitGrid = CreateHeaderOnlyGridForSplit(gridColumnElement, isContainingKeyColumns);

                    // 該当するUIElementを移動する
                    // 対象グリッドの開始行のインデックス
                    int rowStartIndex = gridIndex * displayRowCountInOnePage + gridHeaderRowCount;
                    // 新規グリッドの行インデックス
                    int newRowIndex = gridHeaderRowCount;

                    // 対象グリッドに属するUIElementを
                    for (; rowStartIndex < rowElementListList.Count && rowStartIndex < (gridIndex + 1) * displayRowCountInOnePage + gridHeaderRowCount; rowStartIndex++)
                    {
                        // 分割グリッドに行を追加する
                        splitGrid.RowDefinitions.Add(new RowDefinition());

                        // 新規グリッドの行数と同じフィールド名行の分
                        // すべての対象グリッドの行について
                        rowElementListList[rowStartIndex].ForEach((UIElement uiElement) =>
                        {
                            // 分割グリッドの子として追加する
                            splitGrid.Children.Add(uiElement);

                            // 分割グリッドの行インデックスを設定する
                            Grid.SetRow(uiElement, newRowIndex);
                        });

                        // 新規グリッドの行インデックスを進める
                        newRowIndex++;
                    }

                    // もとの親のWrapPanelに分割グリッドを追加する
                    gridParentWrapPanel.Children.Add(splitGrid);
                }
            }
        }

        /// <summary>
        /// 表形式によるレポート出力処理クラス
        /// </summary>
        private class TableViewXpsReportExporter : XpsReportExporter
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="listupDataXmlDocument">一覧データのXMLドキュメント</param>
            /// <param name="recordReader">レコードの値を読み込むインスタンス</param>
            /// <param name="columnList">出力対象データグリッドビュー列のリスト</param>
            /// <param name="pageOrientation">出力する帳票の用紙向き</param>
            public TableViewXpsReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, PageOrientation pageOrientation)
                : base(listupDataXmlDocument, recordReader, columnList, pageOrientation)
            {
            }

            /// <summary>
            /// 内容表示用のグリッドコントロールを作成するメソッド
            /// </summary>
            /// <returns>作成したグリッドコントロール</returns>
            private Grid createContentGrid()
            {
                // 一覧の内容を表すグリッドコントロールを作成する
                Grid contentGrid = new Grid()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(5),
                };

                // 一覧データ列定義ファイルを基にフィールド行リストを取得する
                DataFileFormatter df = new DataFileFormatter(this.ListupDataColumnsElement.SelectNodes("*/*"));
                // Each inner list is one header label row, and an item's position in that list is
                // taken as its column index, both in the grid and in
                // OutputRecordDataGridViewColumnList below.
                List<List<string>> fieldRowListList = df.GetHeaderLabelRowList(false);

                // フィールド行の行数 == グリッドの行数
                int contentRowCount = fieldRowListList.Count;
                // 出力するフィールド列の数 == グリッドの列数
                int contentColumnCount = 0;

                // フィールド行ごとに
                for (int rowIndex = 0; rowIndex < fieldRowListList.Count; rowIndex++)
                {
                    // グリッドの列の数が多いものを保持する
                    contentColumnCount = Math.Max(contentColumnCount, fieldRowListList[rowIndex].Count);

                    // 各フィールド行の表示する列ごとに
                    for (int columnindex = 0; columnindex < fieldRowListList[rowIndex].Count; columnindex++)
                    {
                        // 内容文字列を取得する
                        string contentText = fieldRowListList[rowIndex][columnindex];

                        // 内容文字列がnullまたは空文字でなければ
                        if (!string.IsNullOrEmpty(contentText))
                        {
                            // 内容文字列からTextBloxkを作成する
                            TextBlock contentTb = CreateGridLabelTextBlock(contentText);

                            // This lookup relies on the header label columns lining up with the
                            // output column list by position; a label row longer than that list
                            // would go past its end and throw.
                            RecordDataGridViewColumn recordDataGridViewColumn = OutputRecordDataGridViewColumnList[columnindex];

                            // 列要素から列幅の最大値を取得する
                            double columnMaxWidth;

                            // 出力データグリッドビュー列の列要素に列幅の最大値属性がある場合は
                            if (double.TryParse(recordDataGridViewColumn.ColumnElement.GetAttribute("columnMaxWidth"), out columnMaxWidth) && columnMaxWidth > 0)
                            {
                                // ラベルのTextBlockに最大値を設定する
                                contentTb.MaxWidth = columnMaxWidth;

                                // 枠内幅を超す場合は折り返して表示する
                                contentTb.TextWrapping = TextWrapping.Wrap;
                            }

                            // TextBlockをクランプするTextBlockを作成する
                            Border tbParentBorder = new Border()
                            {
                                // 左側の周囲線幅
                                BorderThickness = new Thickness(columnindex == 0 ? 0 : 1, rowIndex == 0 ? 0 : 1, 0, 0),
                                BorderBrush = CreateBorderBrush(),
                                Child = contentTb
                            };

                            // TextBlockをクランプするTextBlockをグリッドの行/列位置に配置する
                            Grid.SetColumn(tbParentBorder, columnindex);
                            // The border draws a left line except in column 0 and a top line
                            // except in row 0, so lines appear only between cells. The same column
                            // element that supplied columnMaxWidth is then passed with this border
                            // to the base helper.
                            Grid.SetRow(tbParentBorder, rowIndex);

                            // 最大列幅属性
                            SetDescendantTextBoxMaxWidth(recordDataGridViewColumn.ColumnElement, tbParentBorder);

                            // グリッドへのTextBlockをクランプするTextBlockを追加する
                            contentGrid.Children.Add(tbParentBorder);
                        }
                    }
                }

                // フィールド行から作成したグリッドの列数だけ列定義コントロールを作成する
                for (int columnCount = 0; columnCount < contentColumnCount; columnCount++)
                {
                    // グリッドに列定義コントロールを追加する
                    contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                // フィールド行から作成したグリッド行数だけ行定義コントロールを作成する
                for (int rowCount = 0; rowCount < contentRowCount; rowCount++)
                {
                    // グリッドに行定義コントロールを追加する
                    contentGrid.RowDefinitions.Add(new RowDefinition());
                }

                // グリッドに追加済みのすべてのUIElementついて格子状に配置する
                UIElement[,] uiElementLattice = new UIElement[contentColumnCount, contentRowCount];

                // The lattice is indexed [column, row] and holds one border for each non-empty
                // label. Empty labels stay null, and the merge pass below treats them as free
                // space that a neighbouring cell may span into.
                foreach (UIElement uiElement in contentGrid.Children)
                {
                    // グリッド内の列, 行位置から
                    uiElementLattice[Grid.GetColumn(uiElement), Grid.GetRow(uiElement)] = uiElement;
                }

                // グリッドに格子状に追加したすべての行, 列ごとに
                for (int rowIndex = 0; rowIndex < contentRowCount; rowIndex++)
                {
                    // Cells are visited row by row, left to right, so a cell's right and down
                    // spans are worked out from the lattice as it was filled, not from spans set
                    // earlier.
                    for (int columnIndex = 0; columnIndex < contentColumnCount; columnIndex++)
                    {
                        // A null here is an empty label, which gets no span of its own and may be
                        // covered by a cell to its left or above.
                        UIElement uiElement = uiElementLattice[columnIndex, rowIndex];

                        // UIElementが存在していれば
                        if (uiElement != null)
                        {
                            // 右方向に結合するセルの数を1で初期化する
                            int mergeRightCellCount = 1;

                            // 列数 > 列インデックス + 隣のセルインデックスの間
                            for (int i = columnIndex + 1; i < contentColumnCount; i++)
                            {
                                // 右隣の列の現在行以上のセルがすべてnullならセル結合を行う
                                bool isMerge = true;
                                // A column to the right can be merged only if it is empty in the
                                // current row and in every row above it. For example, with rows
                                // ["Name","",""] and ["First","Last",""], "Name" spans 3 columns
                                // and "Last" spans 2, because column 2 is empty in both rows.
                                for (int k = rowIndex; k >= 0; k--)
                                {
                                    // The first non-null cell found while walking upward blocks
                                    // the merge, so the rest of that column need not be checked.
                                    if (uiElementLattice[i, k] != null)
                                    {
                                        // 対象行の階層をひとつでも遡ってnul以外発見したら結合不可
                                        isMerge = false;

                                        // 以降の行の遡りは不要
                                        break;
                                    }
                                }

                                // 結合不可なら隣のセルの走査を終了する
                                if (isMerge == false)
                                {
                                    // Stopping at the first blocked column keeps each span
                                    // contiguous; empty columns beyond a blocked one are never
                                    // joined.
                                    break;
                                }

                                // 結合するセルの数を一つ追加する
                                mergeRightCellCount++;
                            }

                            // 右方向に結合するセルの数が2以上であれば
                            if (mergeRightCellCount > 1)
                            {
                                // 結合対象のセル数を指定する
                                Grid.SetColumnSpan(uiElement, mergeRightCellCount);

                                // 結合対象が境界線付きの場合
                                Border tbParentBorder = uiElement as Border;
                                // Every lattice entry was created above as a Border wrapping a
                                // TextBlock, so this cast is expected to succeed. The null checks
                                // simply skip the width reset for anything else.
                                if (tbParentBorder != null)
                                {
                                    // テキスト書式を設定する子のコントロール
                                    FrameworkElement textControl = tbParentBorder.Child as FrameworkElement;

                                    // 結合対象のセルに最大の列幅を割り当てたので最大幅属性を外す
                                    if (textControl != null)
                                    {
                                        // PositiveInfinity is the WPF default for MaxWidth, so
                                        // this removes any width cap on the child, including one
                                        // set from columnMaxWidth. The spanned text can then use
                                        // the combined width of the merged columns.
                                        textControl.MaxWidth = Double.PositiveInfinity;
                                    }
                                }
                            }

                            // 下方向に結合するセルの数を1で初期化する
                            int mergeDownCellCount = 1;

                            // 行数 > 行インデックス + 下のセルインデックスの間
                            for (int i = rowIndex + 1; i < contentRowCount; i++)
                            {
                                // 下のセルがUIElementを保持していれば
                                if (uiElementLattice[columnIndex, i] != null)
                                {
                                    // 下のセルの結合走査をやめる
                                    break;
                                }
                                else
                                {
                                    // UIElement保持していなければ
                                    // 結合するセルの数を一つ追加する
                                    mergeDownCellCount++;
                                }
                            }

                            // 下方向に結合するセルの数が2以上であれば
                            if (mergeDownCellCount > 1)
                            {
                                // UIElementが右に結合されている場合
                                if (mergeRightCellCount > 1)
                                {
                                    // 定義が縦に連続している場合の区切り線を作る
                                    Border rowSeparatorLine = new Border()
                                    {
                                        // 左側の周囲線幅
                                        BorderThickness = new Thickness(columnIndex == 0 ? 0 : 1, 0, 0, 0),
                                        BorderBrush = CreateBorderBrush()
                                    };

                                    // 定義が縦に連続している場合の区切り線の位置設定
                                    Grid.SetColumn(rowSeparatorLine, columnIndex);
                                    // A cell that already spans right does not also span down;
                                    // instead, a left-edge line is drawn through the empty cells
                                    // below it. For example, a cell at row 0 with 3 free rows gets
                                    // a line starting at row 1 that spans 2 rows, continuing the
                                    // column divider except in column 0.
                                    Grid.SetRow(rowSeparatorLine, rowIndex + 1);
                                    // The span is mergeDownCellCount - 1 because the cell's own
                                    // row is excluded; only the empty rows beneath it are covered.
                                    Grid.SetRowSpan(rowSeparatorLine, mergeDownCellCount - 1);

                                    // 定義が縦に連続している場合の区切り線を追加する
                                    contentGrid.Children.Add(rowSeparatorLine);
                                }
                                else
                                {
                                    // 縦に結合する
                                    Grid.SetRowSpan(uiElement, mergeDownCellCount);
                                }
                            }
                        }
                    }
                }

                // フィールド行のグリッドの最終行に区切り線を作成する
                Border footerSeparatorLine = new Border()
                {
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    BorderBrush = CreateBorderBrush()
                };

                // フィールド行のグリッドの最終行に区切り線が収められるように設定する
                Grid.SetColumn(footerSeparatorLine, 0);
                // The bottom-border line spans every column, so one horizontal rule closes the
                // whole header block.
                Grid.SetColumnSpan(footerSeparatorLine, contentGrid.ColumnDefinitions.Count);
                // RowDefinitions.Count is read before the next line adds a row, so the line lands
                // in that new last row, directly under the label rows.
                Grid.SetRow(footerSeparatorLine, contentGrid.RowDefinitions.Count);

                // 一覧データファイル列定義ファイルの最終行を対象グリッドに区切り線を作成して追加する
                contentGrid.RowDefinitions.Add(new RowDefinition());
                // The grid now has the label rows plus this footer row. WritePages takes that
                // total as its header row count, so record rows start right after the footer line.
                contentGrid.Children.Add(footerSeparatorLine);

                // The returned grid contains only header rows. Record rows are appended later by
                // WritePages, and a fresh copy is built whenever record rows must move to a new
                // grid.
                return contentGrid;
            }

            /// <summary>
            /// ページの書き出し処理を実装するメソッド
            /// </summary>
            protected override void WritePages()
            {
                // 文書通し番号
                int nombre = 1;
                // ページの開始レコードのインデックス
                int fromRecordIndexInPage = this.ExportFromRecordIndex;

                // フィールド内容テキストブロックのグリッドを作成する
                Grid contentGrid = createContentGrid();

                // 内容グリッドのヘッダ行数を保持する
                int contentGridRowHeaderCount = contentGrid.RowDefinitions.Count;

                // ページのコントロールを作成する
                ExportDocumentTableViewPage exDocPage = new ExportDocumentTableViewPage(contentGrid)
                {
                    FontFamily = FixedFontFamily,
                    ConnectionAccountName = AccountNameString,
                    CommandName = CommandNameString,
                    OfficeName = OfficeNameString,
                    StartDateText = DateTimeReportString,
                    Nombre = nombre++,
                    SplittedFileIndexAndCountString = SplittedFileIndexAndCountString,
                };

                // 一覧条件文書コントロールを作成する
                CreateListupConditionControls(exDocPage);

                // 出力データファイルからレコードの個数分繰り返す
                int contentColumnIndex = 0;

                // 一覧データファイルの列数
                int outputDataGridColumnCount = OutputRecordDataGridViewColumnList.Count;

                // Both ends of the export range are included. Each record adds one row of bordered
                // cells to the current content grid before the page is measured.
                for (int i = ExportFromRecordIndex; i <= ExportToRecordIndex; i++)
                {
                    // ページ出力の停止が呼ばれていれば書き出し処理を終了する
                    if (AbortConsiderFunc.Invoke())
                    {
                        // Returning here bypasses the WriteOnePage call after the loop, so the
                        // page being filled is not written.
                        return;
                    }

                    // 出力済みレコード数を加算する
                    ExportedRecordNumber++;

                    // ページ出力のプログレスバーのインクリメントを呼び出す
                    IncrementExportedCountAction.Invoke();

                    // レコードを読み込む
                    string[] recordValueAr = this.RecordReader.ReadRecordFieldArrayWithoutCache(i);

                    // レコードの値がない場合は終了する
                    if (recordValueAr == null)
                    {
                        // A null record ends the loop early, but control still reaches the final
                        // WriteOnePage, which passes ExportToRecordIndex as the page's last index.
                        break;
                    }

                    // 出力対象列ごとの値をフィールド内容テキストブロック
                    contentColumnIndex = 0;
                    // One cell is created per output column, and contentColumnIndex advances
                    // together with columnIndex, so both give the same grid column.
                    for (int columnIndex = 0; columnIndex < outputDataGridColumnCount; columnIndex++)
                    {
                        // ValueFieldIndex maps the output column to its position in the record's
                        // field array, so the column order in the report can differ from the field
                        // order in the record.
                        RecordDataGridViewColumn recordDataGridViewColumn = OutputRecordDataGridViewColumnList[columnIndex];

                        // フィールド内容テキストブロックを作成する
                        TextBlock fieldContentTb = CreateGridValueTextBlock(recordValueAr[recordDataGridViewColumn.ValueFieldIndex]);

                        // 列要素から内容の表示位置を取得する
                        fieldContentTb.TextAlignment = XpsReportExporter.GetControlTextAlignment(recordDataGridViewColumn.ColumnElement);

                        // テキストブロックをクランプするその境界線付きのTextBlockを作成する
                        Border tbParentBorder = new Border()
                        {
                            // 左側の周囲線幅
                            BorderThickness = new Thickness(columnIndex == 0 ? 0 : 1, 0, 0, 0),
                            BorderBrush = CreateBorderBrush(),
                            Child = fieldContentTb
                        };

                        // TextBlockをクランプするTextBlockをグリッドの行/列位置に配置する
                        Grid.SetRow(tbParentBorder, contentGrid.RowDefinitions.Count);
                        // The row index is the current row count, which points at the row
                        // definition added right after this loop. The cells are positioned first
                        // and their row is created afterwards.
                        Grid.SetColumn(tbParentBorder, contentColumnIndex++);

                        // 最大列幅属性
                        SetDescendantTextBoxMaxWidth(recordDataGridViewColumn.ColumnElement, tbParentBorder);

                        // 内容グリッドに値のTextBlockをクランプするTextBlockを追加する
                        contentGrid.Children.Add(tbParentBorder);
                    }

                    // フィールド内容行を追加する
                    contentGrid.RowDefinitions.Add(new RowDefinition());

                    // 次のレコードのための一覧表とページ数を更新してしないとサイズ制限超えるかを調べる
                    if (!layoutOnePageWithPageFeed(ref nombre, ref fromRecordIndexInPage, contentGrid, contentGridRowHeaderCount, ref exDocPage, i) && exDocPage.IsContentHeightOverflowed)
                    {
                        // ページ送りも行っていない（フィールド内容行を内容にに追加していない）のに, ページがあふれたら
                        // フィールド内容をページないに収まるようにする処理が必要

                        // フィールド内容行のUIElementは末尾の列数だけの末尾（ページから見れば近い方）から外した列のElementを保持するリスト
                        List<UIElement> elementListAtMovedColumn = new List<UIElement>();

                        // フィールド行の列数分
                        for (contentColumnIndex = 0; contentColumnIndex < contentGrid.ColumnDefinitions.Count; contentColumnIndex++)
                        {
                            // The newest record's cells are the last children of the grid, so one
                            // element per grid column is taken from the end. They come off in
                            // reverse order, which the Reverse call below undoes before they are
                            // placed again.
                            int elementIndex = contentGrid.Children.Count - 1;

                            // 外す列のエレメントをリストに保持
                            elementListAtMovedColumn.Add(contentGrid.Children[elementIndex]);

                            // グリッド列からデータ行の末尾のエレメント（リストに入れたエレメントの前のエレメント）を削除する
                            contentGrid.Children.RemoveAt(elementIndex);
                        }

                        // 外した列の順序を元に戻す
                        elementListAtMovedColumn.Reverse();

                        // フィールド内容行を削除する
                        contentGrid.RowDefinitions.RemoveAt(contentGrid.RowDefinitions.Count - 1);

                        // 新しい内容グリッドを作成してページに追加する
                        exDocPage.AddContentGrid(contentGrid = createContentGrid());

                        // フィールド内容行を移す
                        // 移す列ごとに
                        for (contentColumnIndex = 0; contentColumnIndex < elementListAtMovedColumn.Count; contentColumnIndex++)
                        {
                            // The moved cells go into a fresh grid that createContentGrid builds
                            // with header and footer rows, and that grid is added to the same page
                            // rather than a new one.
                            UIElement uiElement = elementListAtMovedColumn[contentColumnIndex];
                            // After the reverse, list position equals the original column, so each
                            // cell keeps its column in the new grid.
                            Grid.SetColumn(uiElement, contentColumnIndex);
                            // The new grid's row count equals its header row count at this point,
                            // so the record becomes its first data row. The row definition is
                            // added right after.
                            Grid.SetRow(uiElement, contentGrid.RowDefinitions.Count);
                            //　列ごとの値のエレメントをフィールド内容表コントロールに追加する
                            contentGrid.Children.Add(uiElement);
                        }

                        // フィールド内容行を追加する
                        contentGrid.RowDefinitions.Add(new RowDefinition());

                        // 前のレコードで収まらなかったフィールド内容行の再度のサイズ判定であふれれば改行する
                        // ただし, ページの書き出し継続フラグは考慮しない
                        layoutOnePageWithPageFeed(ref nombre, ref fromRecordIndexInPage, contentGrid, contentGridRowHeaderCount, ref exDocPage, i);
                    }
                }

                // 出力判定のためにページを確定する
                // 必ず出力する
                WriteOnePage(exDocPage, fromRecordIndexInPage, ExportToRecordIndex);
            }

            /// <summary>
            /// ページ送りも行いページの溢れ具合に応じてページ送り先にフィールド内容行の追加も行うメソッド
            /// </summary>
            /// <param name="nombre">文書番号</param>
            /// <param name="fromRecordIndexInPage">ページ送り直前のページのデータ文字列のリストの[0]番目に対応するレコードのインデックス</param>
            /// <param name="contentGrid">一覧データファイルのデータ行の表コントロール</param>
            /// <param name="contentGridRowHeaderCount">一覧データファイルのデータ行の表コントロールのヘッダ行の数</param>
            /// <param name="page">出力処理対象のページ</param>
            /// <param name="recordIndex">対象のレコードのインデックス</param>
            /// <returns>ページ送りが起こったか</returns>
            private bool layoutOnePageWithPageFeed(
                ref int nombre,
                ref int fromRecordIndexInPage,
                Grid contentGrid,
                int contentGridRowHeaderCount,
                ref ExportDocumentTableViewPage page,
                int recordIndex)
            {
                // サイズを決定する
                LayoutOnePage(page);

                // 要素が2個以上あって, 内容が溢れていればページ送りする
                if (page.ContentGridStackPanel.Children.Count > 1 && page.IsContentWidthOverflowed)
                {
                    // The current grid holds the rows from the first record in the grid through
                    // recordIndex, so the last record left on the previous page is recordIndex
                    // minus the data-row count. For example, with 3 header rows and 7 rows in
                    // total after adding record 10, this gives 10 - 7 + 3 = 6, so records 7 to 10
                    // move on.
                    int toRecordIndexInPage = recordIndex - contentGrid.RowDefinitions.Count + contentGridRowHeaderCount;

                    //　溢れた行の削除する
                    page.RemoveContentGrid(contentGrid);

                    // サイズを固定する
                    LayoutOnePage(page);

                    // ページをXPSファイルに出力する
                    WriteOnePage(
                        page,
                        fromRecordIndexInPage,
                        toRecordIndexInPage);

                    // ページ送り部分のケアをする
                    page = new ExportDocumentTableViewPage(contentGrid)
                    {
                        FontFamily = FixedFontFamily,
                        ConnectionAccountName = AccountNameString,
                        CommandName = CommandNameString,
                        OfficeName = OfficeNameString,
                        StartDateText = DateTimeReportString,
                        Nombre = nombre++,
                        SplittedFileIndexAndCountString = SplittedFileIndexAndCountString,
                    };

                    // 溢れた行の値を出力しているので１を足して開始行を設定する
                    fromRecordIndexInPage = toRecordIndexInPage + 1;

                    // The page argument now refers to the new page, which already contains the
                    // moved grid. Its record range starts after the written page, and the caller
                    // uses true to skip its own height-overflow handling.
                    return true;
                }
                // No page was written, and the page, page number and start index are unchanged;
                // the caller then checks for height overflow on its own.
                return false;
            }
        }

        /// <summary>
        /// 画面形式によるレポート出力処理クラス
        /// </summary>
        private class FormViewXpsReportExporter : XpsReportExporter
        {
            /// <summary>
            /// 列要素と対応するコントロールを保持するディクショナリ
            /// </summary>
            protected readonly Dictionary<XmlElement, FrameworkElement> ColumnElementAndFrameworkElementDictionary;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="listupDataXmlDocument">一覧データのXMLドキュメント</param>
            /// <param name="recordReader">レコードの値を読み込むインスタンス</param>
            /// <param name="columnList">出力対象データグリッドビュー列のリスト</param>
            /// <param name="pageOrientation">出力する帳票の用紙向き</param>
            public FormViewXpsReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, PageOrientation pageOrientation)
                : base(listupDataXmlDocument, recordReader, columnList, pageOrientation)
            {
                // A single dictionary is kept per exporter and cleared by CreateRecordPanel. It
                // therefore only describes the most recently built panel, so SetRecordValue, which
                // passes it to AdjustRecordPanel, must follow the CreateRecordPanel call for that
                // same panel.
                this.ColumnElementAndFrameworkElementDictionary = new Dictionary<XmlElement, FrameworkElement>();
            }

            /// <summary>
            /// 一覧条件部を作成するメソッド
            /// </summary>
            /// <returns>作成した一覧条件部のパネルコントロール</returns>
            public Panel CreateListupReportConditionPanel()
            {
                // 帳票文書のコントロールを作成する
                ExportDocumentFormViewPage exDocPage = new ExportDocumentFormViewPage()
                {
                    FontFamily = FixedFontFamily,
                    ConnectionAccountName = AccountNameString,
                    CommandName = CommandNameString,
                    OfficeName = OfficeNameString,
                    StartDateText = DateTimeReportString
                };

                // 一覧日時情報要素を得る
                XmlElement listupDateTimeElement = this.ListupDataDocumentElement.SelectSingleNode("dateTime") as XmlElement;

                // 日付と時刻の期間情報を設定する
                exDocPage.StartDateTextBlock.Text = string.Format("{0} ({1})", listupDateTimeElement.GetAttribute("start"), listupDateTimeElement.GetAttribute("timeSpan"));

                // The content area and the footer area are taken out of TopGrid, leaving only the
                // header and condition parts.
                exDocPage.TopGrid.Children.Remove(exDocPage.ContentScrollViewer);
                // HooterGrid is removed together with the scroll viewer, so the returned panel has
                // no footer.
                exDocPage.TopGrid.Children.Remove(exDocPage.HooterGrid);

                // 一覧条件文書のコントロールを作成する
                CreateListupConditionControls(exDocPage);

                // コントロールのビジュアルツリーを外す
                Grid returnControl = exDocPage.TopGrid;
                // Clearing Content detaches TopGrid from the page, because a WPF element can have
                // only one parent and the caller places the returned panel elsewhere.
                exDocPage.Content = null;

                // Returned as a Panel, which is valid because TopGrid is a Grid and Grid derives
                // from Panel.
                return returnControl;
            }

            /// <summary>
            /// 一覧データファイルのレコードのフィールド表示部のコントロールを作成するメソッド
            /// </summary>
            /// <returns>一覧データファイルのレコードのフィールド表示部のパネルコントロール</returns>
            public Panel CreateRecordPanel()
            {
                // レコードのフィールドの序列番号
                int recordFieldIndex = 0;

                // ディクショナリにUIと内容データを保持する構造を前提とするので都度生成する
                ColumnElementAndFrameworkElementDictionary.Clear();

                // 主キーのスタックパネルを作成する
                WrapPanel keyStackPanel = new WrapPanel();

                // 内容のスタックパネルを作成する
                WrapPanel valueStackPanel = new WrapPanel();

                // 一覧条件とレコードのコンテンツコントロールを作成する
                StackPanel recordPanel = new StackPanel();
                // The key-field WrapPanel is added first, so within the vertical StackPanel the
                // key values sit above the other fields.
                recordPanel.Children.Add(keyStackPanel);
                // recordFieldIndex is shared by ref across both CreateFieldControls calls below,
                // so the non-key call starts from whatever value the key call leaves.
                recordPanel.Children.Add(valueStackPanel);

                // 主キー列定義を得る
                CreateFieldControls(
                    keyStackPanel,
                    this.ListupDataColumnsElement.SelectNodes(string.Format("{0}/*", "keyColumns")),
                    ref recordFieldIndex,
                    ColumnElementAndFrameworkElementDictionary, true, true);

                // 内容列定義を設定する
                CreateFieldControls(
                    valueStackPanel,
                    this.ListupDataColumnsElement.SelectNodes(string.Format("{0}/*", "nonKeyColumns")),
                    ref recordFieldIndex,
                    ColumnElementAndFrameworkElementDictionary, false, true);

                // コンテンツコントロールを返す
                return recordPanel;
            }

            /// <summary>
            /// ページの書き出し処理を実装するメソッド
            /// </summary>
            protected override void WritePages()
            {
                // 文書通し番号
                int nombre = 1;
                // ページの開始レコードのインデックス
                int fromRecordIndexInPage = this.ExportFromRecordIndex;

                // Holds the index of the record reached most recently, and supplies the last index
                // of the final page written after the loop.
                int toRecordIndexInPage = 0;

                // ページのコントロールを作成する
                ExportDocumentFormViewPage exDocPage = new ExportDocumentFormViewPage()
                {
                    FontFamily = FixedFontFamily,
                    ConnectionAccountName = AccountNameString,
                    CommandName = CommandNameString,
                    OfficeName = OfficeNameString,
                    StartDateText = DateTimeReportString,
                    Nombre = nombre++,
                    SplittedFileIndexAndCountString = SplittedFileIndexAndCountString
                };

                // 一覧条件文書コントロールを作成する
                CreateListupConditionControls(exDocPage);

                // 出力データファイルからレコードの個数分繰り返す
                for (int i = ExportFromRecordIndex; i <= ExportToRecordIndex; i++)
                {
                    // ページ出力の停止が呼ばれていれば書き出し処理を終了する
                    if (AbortConsiderFunc.Invoke())
                    {
                        // Returning here skips the final WriteOnePage, so the page in progress is
                        // not written.
                        return;
                    }

                    // 出力済みレコード数を加算する
                    ExportedRecordNumber++;

                    // ページ出力のプログレスバーのインクリメントを呼び出す
                    IncrementExportedCountAction.Invoke();

                    // Recorded before the read, so a page written on overflow ends at i - 1, the
                    // record before the one that did not fit.
                    toRecordIndexInPage = i;

                    // レコードを読み込む
                    string[] recordValueAr = this.RecordReader.ReadRecordFieldArrayWithoutCache(i);

                    // レコードの値がない場合は終了する
                    if (recordValueAr == null)
                    {
                        // A break still reaches the final WriteOnePage after the loop, with
                        // toRecordIndexInPage as set above.
                        break;
                    }

                    // フィールド内容表示部のパネルを作成する
                    Panel recordPanel = this.CreateRecordPanel();

                    // フィールド内容表示部のパネルにレコードの現在の値を設定する
                    SetRecordValue(recordPanel, recordValueAr);

                    // コンテンツ部にフィールド内容表コントロールを追加する
                    exDocPage.ContentStackPanel.Children.Add(recordPanel);

                    // レコードの区切り線を作成する
                    Border recordBorder = new Border()
                    {
                        BorderThickness = new Thickness(0.5),
                        BorderBrush = CreateBorderBrush()
                    };

                    // 区切り線をコンテンツ部に追加する
                    exDocPage.ContentStackPanel.Children.Add(recordBorder);

                    // ページを調べる
                    LayoutOnePage(exDocPage);

                    // When the new record and its separator make the content too tall, they are
                    // taken off, the page is written through record i - 1, and they become the
                    // first content of a fresh page.
                    if (exDocPage.IsContentHeightOverflowed)
                    {
                        // Removing the record panel detaches it so it can be added to the new
                        // page's content panel, since a WPF element can have only one parent.
                        exDocPage.ContentStackPanel.Children.Remove(recordPanel);
                        // The separator border is detached as well, so it moves to the new page
                        // together with its record.
                        exDocPage.ContentStackPanel.Children.Remove(recordBorder);

                        // 1つ前のページを出力する
                        WriteOnePage(
                            exDocPage,
                            fromRecordIndexInPage,
                            toRecordIndexInPage - 1);

                        // 次のページにコントロールを回す
                        exDocPage = new ExportDocumentFormViewPage()
                        {
                            FontFamily = FixedFontFamily,
                            ConnectionAccountName = AccountNameString,
                            CommandName = CommandNameString,
                            OfficeName = OfficeNameString,
                            StartDateText = DateTimeReportString,
                            Nombre = nombre++,
                            SplittedFileIndexAndCountString = SplittedFileIndexAndCountString,
                        };

                        // Only the first page gets the list-up condition controls; later pages
                        // start directly with the carried-over record.
                        exDocPage.ContentStackPanel.Children.Add(recordPanel);

                        // レコードの区切り線を追加する
                        exDocPage.ContentStackPanel.Children.Add(recordBorder);

                        // The new page starts at record i because the record that did not fit is
                        // its first entry.
                        fromRecordIndexInPage = i;
                    }
                }

                // 出力判定のためにページを確定する
                // 必ず出力する
                WriteOnePage(
                    exDocPage,
                    fromRecordIndexInPage,
                    toRecordIndexInPage);
            }

            /// <summary>
            /// フィールド表フィールド値を設定するメソッド
            /// </summary>
            /// <param name="panel">指定対象のパネル</param>
            /// <param name="recordValueArray">レコードの値の配列</param>
            public void SetRecordValue(Panel panel, string[] recordValueArray)
            {
                // パネルを走査してフィールドインデックスに対応するコントロールを探す
                Dictionary<int, FrameworkElement> fieldIndexedElementDictionary = GetFieldIndexedElementDictionary(panel);

                // Each position in the record array is checked against the field-index map built
                // from the panel; positions with no matching control are skipped.
                for (int i = 0; i < recordValueArray.Length; i++)
                {
                    // TextBlock, テキストブロックの表示フラグを設定するUIを取得する
                    FrameworkElement frameworkElement;
                    // Keys are field indices taken from the panel's controls, so only fields that
                    // have a control on the panel receive values.
                    if (fieldIndexedElementDictionary.TryGetValue(i, out frameworkElement))
                    {
                        // TextBlock, テキストブロックの表示フラグを設定するUIだった場合
                        string fieldValue = recordValueArray[i];

                        // A TextBlock shows the raw field value. Any other element is a visibility
                        // flag that stays shown only if the value is exactly "T" and the element
                        // is still visible. For example, "T" on a visible element keeps it shown,
                        // "F" hides it, and a hidden element stays hidden.
                        if (frameworkElement is TextBlock)
                        {
                            // 値を代入する
                            ((TextBlock)frameworkElement).Text = fieldValue;
                        }
                        else
                        {
                            // テキストブロックの表示フラグを設定するUIの場合

                            // 値が"T"でかつ表示中ならば表示する
                            SetElementVisibility(frameworkElement, fieldValue == "T" && frameworkElement.Visibility == Visibility.Visible);
                        }
                    }
                }

                // 値を設定したレコードに対して
                AdjustRecordPanel(panel, this.ColumnElementAndFrameworkElementDictionary);
            }
        }

        /// <summary>
        /// 縦並び一項目形式によるレポート出力処理クラス
        /// </summary>
        private partial class TextViewXpsReportExporter : FormViewXpsReportExporter
        {
            /// <summary>
            /// ネストごとのマージン左方向加算値
            /// </summary>
            private const int MARGIN_LEFT_PER_NEST_COUNT = 40;

            /// <summary>
            /// 行ごとの垂直方向のオフセット値
            /// </summary>
            private const int ROW_STACK_PANEL_MARGIN_TOP_ADDITION = 5;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="listupDataXmlDocument">一覧データのXMLドキュメント</param>
            /// <param name="recordReader">レコードの値を読み込むインスタンス</param>
            /// <param name="columnList">出力対象データグリッドビュー列のリスト</param>
            /// <param name="pageOrientation">出力する帳票の用紙向き</param>
            public TextViewXpsReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, PageOrientation pageOrientation)
                : base(listupDataXmlDocument, recordReader, columnList, pageOrientation)
            {
            }

            /// <summary>
            /// インデントを行う行のスタックパネルを作成するメソッド
            /// </summary>
            /// <param name="nestCount">行コンテンツのネスト数</param>
            /// <param name="contentElement">コンテンツのコントルール</param>
            /// <returns>作成した行のスタックパネル</returns>
            private static StackPanel createRowStackPanel(int nestCount, FrameworkElement contentElement = null)
            {
                // 行のスタックパネルを作成して
                StackPanel rowStackPanel = new StackPanel()
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top
                };

                // When contentElement is omitted, the row is returned empty so the caller can add
                // children later.
                if (contentElement != null)
                {
                    // コンテンツを行に追加する
                    rowStackPanel.Children.Add(contentElement);
                }

                // ネスト数に応じて左マージンを, 一定値だけ上マージンを大きくする
                rowStackPanel.Margin = new Thickness(rowStackPanel.Margin.Left + nestCount * MARGIN_LEFT_PER_NEST_COUNT, rowStackPanel.Margin.Top + ROW_STACK_PANEL_MARGIN_TOP_ADDITION, rowStackPanel.Margin.Right, rowStackPanel.Margin.Bottom);

                // StackPanel starts with a zero margin, so nestCount 2 gives a left margin of 2 *
                // 40 = 80 and a top margin of 5.
                return rowStackPanel;
            }
        }
    }
}
