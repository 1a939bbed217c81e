/*
 * Turns list-report records into paged XPS form views, draws multi-level headers for the
 * field-view data grid, and reads TSV records by record number for both. The XPS writer reads one
 * record at a time through RecordReader, builds its form control and flattens it into indented
 * rows on a scratch page by walking the column XML recursively. It then moves those rows onto
 * output pages one by one, starting a new page when the content height overflows and splitting
 * grids row by row under repeated headings. RecordDataGridViewColumn walks its XML element up to
 * the key or non-key container to collect labels, field indices and visibility, and paints header
 * levels by scanning neighbouring columns that share an ancestor. RecordReader turns a record
 * number into a byte offset through a position file holding 8 bytes per record, and can keep a
 * 200-line cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;
using CommandLogViewer;
using XMAT.CommandProcessors;
using MenuNodeLib;
using PbxCommunicator;
using Util;
using DataGridViewAutoFilter;
using XMAT.Properties;
using Panel = System.Windows.Controls.Panel;
using GroupBox = System.Windows.Controls.GroupBox;

namespace XMAT.CommandForms
{
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        /// <summary>
        /// XPSドキュメント形式リストレポート書き出し機能
        /// </summary>
        private partial class TextViewXpsReportExporter : FormViewXpsReportExporter
        {
            /// <summary>
            /// フォーム表示形式でレコードコントロールをXPSドキュメント形式のページに書き込む
            /// </summary>
            protected override void WritePages()
            {
                // Page numbers are taken with post-increment each time a page object is created,
                // so the first page is numbered 1 and each later page gets the next number.
                int pageNumber = 1;

                // 1ページ目を初期化
                ExportDocumentFormViewPage outputPage = new ExportDocumentFormViewPage()
                {
                    FontFamily = FixedFontFamily,
                    ConnectionAccountName = AccountNameString,
                    CommandName = CommandNameString,
                    OfficeName = OfficeNameString,
                    StartDateText = DateTimeReportString,
                    Nombre = pageNumber++,
                    SplittedFileIndexAndCountString = SplittedFileIndexAndCountString
                };

                // 検索条件を出力
                CreateListupConditionControls(outputPage);

                // レイアウト確認用のページを初期化
                var layoutPage = new ExportDocumentFormViewPage() { FontFamily = FixedFontFamily };
                // layoutPage is only used to measure rows and group them, and it is never passed
                // to WriteOnePage; only outputPage is written.
                layoutPage.ContentScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;

                // Both bounds are inclusive, so From 10 and To 12 export three records. Every
                // record ends with a WriteOnePage call and a reset of outputPage to null, so each
                // record starts on a fresh page. Only the first record shares its page with the
                // search-condition controls.
                for (int recordIndex = ExportFromRecordIndex; recordIndex <= ExportToRecordIndex; recordIndex++)
                {
                    // The abort callback is polled once per record, before any work on it;
                    // returning here leaves the page in progress unwritten.
                    if (AbortConsiderFunc())
                    {
                        return;
                    }

                    // Both the counter and the progress callback are advanced before the record is
                    // read, so they also count an index whose read returns null.
                    ExportedRecordNumber++;
                    IncrementExportedCountAction();

                    // outputPage is null after the write at the end of every iteration, so only
                    // the first iteration reuses the page built above.
                    if (outputPage == null)
                    {
                        // 出力用ページが省略されていたら再作成
                        outputPage = new ExportDocumentFormViewPage()
                        {
                            FontFamily = FixedFontFamily,
                            ConnectionAccountName = AccountNameString,
                            CommandName = CommandNameString,
                            OfficeName = OfficeNameString,
                            StartDateText = DateTimeReportString,
                            Nombre = pageNumber++,
                            SplittedFileIndexAndCountString = SplittedFileIndexAndCountString
                        };
                    }

                    // レコードデータを取得
                    string[] recordFieldArray = RecordReader.ReadRecordFieldArrayWithoutCache(recordIndex);
                    // The uncached reader returns null when the line at the recorded offset lies
                    // past the end of the TSV file, and the export stops there.
                    if (recordFieldArray == null)
                    {
                        break;
                    }

                    // レコードコントロールを作成
                    Panel recordPanel = CreateRecordPanel();

                    // レイアウト確認用ページにレコードコントロールを出力する
                    layoutPage.ContentStackPanel.Children.Add(recordPanel);

                    // レコードの値を書く
                    SetRecordValue(recordPanel, recordFieldArray);

                    // レイアウト確認用ページを初期化
                    layoutPage.ContentStackPanel.Children.Clear();

                    // 検索キーの項目と非検索キーの項目を行ごとにレイアウト確認用ページに並べる
                    layoutElementsInOnePage(
                        layoutPage, recordPanel, (XmlElement)ListupDataColumnsElement.ChildNodes[0], 0);
                    // Child 0 and then child 1 of ListupDataColumnsElement are flattened at nest
                    // depth 0. Each call detaches the visible controls from recordPanel and
                    // appends them as row StackPanels to the scratch page, which was cleared just
                    // before after SetRecordValue filled the panel. After both calls the page
                    // holds the whole record as a flat sequence of rows in display order.
                    layoutElementsInOnePage(
                        layoutPage, recordPanel, (XmlElement)ListupDataColumnsElement.ChildNodes[1], 0);

                    // 出力候補の行スタックパネルをすべて取得
                    List<StackPanel> allSplittedElementList = new List<StackPanel>();
                    // The rows are first copied into a list because the loop below removes each
                    // one from layoutPage, and a collection cannot be modified while it is being
                    // enumerated. Every child is a StackPanel because layoutElementsInOnePage adds
                    // only createRowStackPanel results.
                    foreach (StackPanel splittedPanel in layoutPage.ContentStackPanel.Children)
                    {
                        allSplittedElementList.Add(splittedPanel);
                    }

                    // 出力候補コントールを1つ選んで確認用ページから取り除く
                    foreach (StackPanel columnStackPanel in allSplittedElementList)
                    {
                        // A WPF element can have only one parent, so the row leaves the scratch
                        // page before it joins the output page.
                        layoutPage.ContentStackPanel.Children.Remove(columnStackPanel);

                        // 出力候補コントールを1つづつ出力して出力用ページのレイアウトを確認する
                        outputPage.ContentStackPanel.Children.Add(columnStackPanel);
                        // The page is laid out again after every added row, so the overflow flag
                        // shows whether this row is the first one that does not fit.
                        LayoutOnePage(outputPage);

                        // 改ページが発生したときの処理
                        if (outputPage.IsContentHeightOverflowed == true)
                        {
                            // 出力していた候補コントールを出力用ページから取り除く
                            // （次のページに先頭から出力するため）
                            outputPage.ContentStackPanel.Children.Remove(columnStackPanel);

                            // 出力候補がグリッドだった場合の処理
                            if ((columnStackPanel.Children[0] as Border) != null
                                && ((columnStackPanel.Children[0] as Border).Child as Grid) != null)
                            {
                                // Only rows built for grid-type controls begin with a Border
                                // around a Grid. Its Tag holds the grid's column XML element,
                                // which was set in layoutElementsInOnePage.
                                Border layoutGridBorder = columnStackPanel.Children[0] as Border;
                                Grid layoutGrid = (layoutGridBorder.Child as Grid);
                                XmlElement gridColumnElement = (XmlElement)layoutGridBorder.Tag;
                                // Key status is passed on so the heading grids rebuilt for each
                                // page fragment match the key or non-key styling.
                                bool isKey = XmlUtil.HasAncestorNode(gridColumnElement, "keyColumns");

                                // グリッドの見出し行以外の行ごとの要素を取得
                                int layoutGridRowCount = layoutGrid.RowDefinitions.Count;
                                // Grid rows 0 and 1 are treated as headings and data starts at row
                                // 2, so there is one list per data row, indexed by grid row minus
                                // 2. For example, five row definitions give three lists, for rows
                                // 2, 3 and 4.
                                List<List<FrameworkElement>> layoutGridRowElementListList =
                                    new List<List<FrameworkElement>>();
                                for (int rowIndex = 0; rowIndex < layoutGridRowCount - 2; rowIndex++)
                                {
                                    layoutGridRowElementListList.Add(new List<FrameworkElement>());
                                }
                                foreach (FrameworkElement frameworkElement in layoutGrid.Children)
                                {
                                    // Heading elements get a negative index here and stay in
                                    // layoutGrid.
                                    int row = Grid.GetRow(frameworkElement) - 2;
                                    if (row >= 0)
                                    {
                                        layoutGridRowElementListList[row].Add(frameworkElement);
                                    }
                                }

                                // 列見出しでないコントロールをすべて取り除く
                                layoutGridRowElementListList.ForEach(rowElements =>
                                {
                                    rowElements.ForEach(frameworkElement =>
                                    {
                                        // Data elements are detached from the layout grid so they
                                        // can be re-parented into the output grids. The heading
                                        // cells remain behind, and each output grid gets fresh
                                        // headings from CreateHeaderOnlyGridForSplit.
                                        layoutGrid.Children.Remove(frameworkElement);
                                    });
                                });

                                // 改ページしたときの出力用グリッドを作成
                                Grid outputGrid = CreateHeaderOnlyGridForSplit(
                                    gridColumnElement, isKey);
                                // The first fragment copies all four border sides of the original
                                // grid border. Later fragments drop the top or bottom side where
                                // the grid continues across a page break.
                                Border outputGridBorder = new Border()
                                {
                                    BorderThickness = new Thickness(
                                        layoutGridBorder.BorderThickness.Left,
                                        layoutGridBorder.BorderThickness.Top,
                                        layoutGridBorder.BorderThickness.Right,
                                        layoutGridBorder.BorderThickness.Bottom),
                                    BorderBrush = CreateBorderBrush(),
                                    Child = outputGrid
                                };

                                // 改ページしたときの出力用行スタック出力を作成
                                StackPanel outputRowStackPanel
                                    = createRowStackPanel(0, outputGridBorder);
                                // Copying the margin keeps the nesting indentation of the original
                                // row.
                                CopyMargin(columnStackPanel, outputRowStackPanel);
                                // The heading-only grid goes onto the current page first, and data
                                // rows are then appended to it one at a time.
                                outputPage.ContentStackPanel.Children.Add(outputRowStackPanel);

                                // 出力候補グリッドのレイアウトを行ごとに確認しながら出力する
                                int layoutGridRowIndex = 0;
                                // The lambda reassigns outputPage, outputGrid, outputGridBorder
                                // and outputRowStackPanel. Because these are captured variables,
                                // the new values carry over to later rows and to the code after
                                // this ForEach.
                                layoutGridRowElementListList.ForEach(rowElements =>
                                {
                                    // The row count taken before the Add is the index of the new
                                    // row. With two heading rows, the first data row goes to index
                                    // 2.
                                    int outputGridRowCount = outputGrid.RowDefinitions.Count;
                                    outputGrid.RowDefinitions.Add(new RowDefinition());
                                    rowElements.ForEach(frameworkElement =>
                                    {
                                        outputGrid.Children.Add(frameworkElement);
                                        Grid.SetRow(frameworkElement, outputGridRowCount);
                                    });

                                    // ここで出力用ページのレイアウトを確認
                                    LayoutOnePage(outputPage);

                                    // The current data row pushed the page past its height, so it
                                    // must move to the next page together with a heading.
                                    if (outputPage.IsContentHeightOverflowed)
                                    {
                                        // 最初の行を出力できなかったときの処理
                                        if (layoutGridRowIndex == 0)
                                        {
                                            // If even the first data row does not fit, the whole
                                            // heading-plus-row panel is taken off this page. It is
                                            // re-added unchanged to the new page below, so a
                                            // heading is never left alone at the bottom of a page.
                                            outputPage.ContentStackPanel.Children.Remove(outputRowStackPanel);
                                        }

                                        // 最初の行以外の改ページのときの処理
                                        else
                                        {
                                            // 出力用ページのレイアウトを確認したときに出力した出力用グリッドの行を
                                            // すべて取り除く
                                            rowElements.ForEach(frameworkElement =>
                                            {
                                                outputGrid.Children.Remove(frameworkElement);
                                            });
                                            // The overflowing row's elements and its row
                                            // definition are removed. The bottom border of this
                                            // fragment is then set to zero so the grid appears to
                                            // continue on the next page.
                                            outputGrid.RowDefinitions.RemoveAt(outputGridRowCount);

                                            // 形を整える
                                            outputGridBorder.BorderThickness = new Thickness(
                                                outputGridBorder.BorderThickness.Left,
                                                outputGridBorder.BorderThickness.Top,
                                                outputGridBorder.BorderThickness.Right,
                                                0);
                                        }

                                        // 出力用ページを出力
                                        WriteOnePage(outputPage, recordIndex, recordIndex);

                                        // 改ページを実施
                                        outputPage = new ExportDocumentFormViewPage()
                                        {
                                            FontFamily = FixedFontFamily,
                                            ConnectionAccountName = AccountNameString,
                                            CommandName = CommandNameString,
                                            OfficeName = OfficeNameString,
                                            StartDateText = DateTimeReportString,
                                            Nombre = pageNumber++,
                                            SplittedFileIndexAndCountString = SplittedFileIndexAndCountString
                                        };

                                        // 出力候補グリッドを改ページしたときの出力用グリッドを作る
                                        if (layoutGridRowIndex > 0)
                                        {
                                            // For any row after the first, a new heading grid with
                                            // a zero top border starts the next page. The
                                            // overflowing row is placed in grid row 2, below the
                                            // headings, and a RowDefinition is added so that row
                                            // exists. For example, if the third data row
                                            // overflows, the page is written with two data rows
                                            // and the new page starts with the headings and the
                                            // third row.
                                            outputGrid = CreateHeaderOnlyGridForSplit(
                                                gridColumnElement, isKey);
                                            outputGridBorder = new Border()
                                            {
                                                BorderThickness = new Thickness(
                                                    layoutGridBorder.BorderThickness.Left,
                                                    0,
                                                    layoutGridBorder.BorderThickness.Right,
                                                    layoutGridBorder.BorderThickness.Bottom),
                                                BorderBrush = CreateBorderBrush(),
                                                Child = outputGrid
                                            };

                                            // The new fragment is indented like the original row
                                            // and becomes the target for the remaining data rows.
                                            outputRowStackPanel = createRowStackPanel(0, outputGridBorder);
                                            CopyMargin(columnStackPanel, outputRowStackPanel);
                                            rowElements.ForEach(frameworkElement =>
                                            {
                                                outputGrid.Children.Add(frameworkElement);
                                                Grid.SetRow(frameworkElement, 2);
                                            });
                                            outputGrid.RowDefinitions.Add(new RowDefinition());
                                        }
                                        // In the first-row case this re-adds the existing panel,
                                        // and otherwise it adds the new fragment. The new page is
                                        // measured again only when the next data row is added.
                                        outputPage.ContentStackPanel.Children.Add(outputRowStackPanel);
                                    }

                                    // The counter only separates the first data row from later
                                    // ones; it is not an index into outputGrid.
                                    layoutGridRowIndex++;
                                });
                            }
                            else
                            {
                                // A row that is not a grid cannot be split. The current page is
                                // written and the whole row is placed at the top of a new page.
                                WriteOnePage(outputPage, recordIndex, recordIndex);

                                outputPage = new ExportDocumentFormViewPage()
                                {
                                    FontFamily = FixedFontFamily,
                                    ConnectionAccountName = AccountNameString,
                                    CommandName = CommandNameString,
                                    OfficeName = OfficeNameString,
                                    StartDateText = DateTimeReportString,
                                    Nombre = pageNumber++,
                                    SplittedFileIndexAndCountString = SplittedFileIndexAndCountString
                                };

                                // This row is not measured again on the new page; the next row's
                                // layout check decides the next break.
                                outputPage.ContentStackPanel.Children.Add(columnStackPanel);
                            }
                        }
                    }

                    // All of the record's rows are placed, so its last page is written. Both
                    // record arguments are the same index because every page here holds parts of a
                    // single record.
                    WriteOnePage(outputPage, recordIndex, recordIndex);

                    outputPage = null;
                }
            }

            /// <summary>
            /// Recursively flattens the controls under columnElement into row StackPanels on
            /// layoutPage, indented by nestCount. Group and grid controls each get a heading row,
            /// with their contents one level deeper. Plain controls are packed side by side into a
            /// row until the page width overflows, and then a new row starts.
            /// </summary>
            private void layoutElementsInOnePage(
                ExportDocumentFormViewPage layoutPage, Panel recordPanel, XmlElement columnElement, int nestCount)
            {
                // Null means the next plain control starts a new row; group and grid branches
                // reset it so later controls never join a row that came before them.
                StackPanel columnsStackPanel = null;

                // フォームレイアウトの各要素を確認する
                foreach (XmlElement childColumnElement in columnElement.ChildNodes)
                {
                    // Every child column element needs an entry in the dictionary, because the
                    // indexer throws KeyNotFoundException for a missing key.
                    FrameworkElement outputElement = ColumnElementAndFrameworkElementDictionary[childColumnElement];
                    // A hidden group or grid is skipped with its whole subtree, since the
                    // recursion below is never reached for it.
                    if (outputElement.Visibility != Visibility.Visible)
                    {
                        // 非表示の要素は出力しない
                        continue;
                    }

                    // 各要素をレコードコントロールから除去しておく
                    ((Panel)outputElement.Parent).Children.Remove(outputElement);

                    // The control has already been detached from the record panel, so it and the
                    // parts taken from it below can be re-parented into row panels.
                    switch (childColumnElement.GetAttribute("controlType"))
                    {
                        case "group":
                        case "selectGroup":
                        case "checkBoxGroup":
                        case "tab":
                        case "page":
                            // グループ系のコントロールは見出しを1行で出力し、子要素を1段深く出力する
                            GroupBox childGroupBox = ((GroupBox)outputElement);
                            // The header element becomes the sole content of its own row at the
                            // current depth.
                            FrameworkElement groupBoxHeader = (FrameworkElement)childGroupBox.Header;
                            // Clearing Header detaches the header element from the GroupBox,
                            // because it cannot join a row panel while it still has that parent.
                            childGroupBox.Header = null;
                            layoutPage.ContentStackPanel.Children.Add(
                                createRowStackPanel(nestCount, groupBoxHeader));

                            Panel groupBoxContentPanel = (Panel)childGroupBox.Content;
                            // Detaching the content lets the recursion re-parent the nested
                            // controls, which it finds through the dictionary and then removes
                            // from their own parents.
                            childGroupBox.Content = null;

                            // Children of a group are laid out one level deeper, directly after
                            // the group's heading row.
                            layoutElementsInOnePage(layoutPage, recordPanel, childColumnElement, nestCount + 1);
                            // Content after the group must not join a row started before it.
                            columnsStackPanel = null;
                            continue;
                        case "grid":
                        case "horizontalGrid":
                        case "cdnGrid":
                        case "tableGrid":
                            // グリッドコントロールを出力用ページに出力するときは
                            // グリッドを囲む外枠を出力する
                            childGroupBox = ((GroupBox)outputElement);
                            groupBoxHeader = (FrameworkElement)childGroupBox.Header;
                            childGroupBox.Header = null;
                            layoutPage.ContentStackPanel.Children.Add(
                                createRowStackPanel(nestCount, groupBoxHeader));

                            // A grid-type control is expected to hold a WrapPanel whose first
                            // child is the Grid; the casts throw otherwise.
                            WrapPanel gridParentWrapPanel = (WrapPanel)childGroupBox.Content;
                            childGroupBox.Content = null;

                            Grid grid = (Grid)gridParentWrapPanel.Children[0];
                            // Clearing the WrapPanel frees the Grid so the new Border can take it
                            // as its child.
                            gridParentWrapPanel.Children.Clear();
                            // The Tag carries the column element so WritePages can rebuild
                            // headings and read key status when this grid is split across pages.
                            Border gridBorder = new Border()
                            {
                                BorderThickness = new Thickness(0.5),
                                BorderBrush = CreateBorderBrush(),
                                Child = grid,
                                Tag = childColumnElement
                            };

                            // The grid is indented one level below its heading row.
                            layoutPage.ContentStackPanel.Children.Add(
                                createRowStackPanel(nestCount + 1, gridBorder));
                            columnsStackPanel = null;

                            continue;
                    }

                    // 次の要素の出力用行スタックパネルをまだ作っていなければ作る
                    if (columnsStackPanel == null)
                    {
                        // The row panel is created lazily, so a run of plain controls after a
                        // group or grid starts a new row.
                        columnsStackPanel = createRowStackPanel(nestCount, null);
                        layoutPage.ContentStackPanel.Children.Add(columnsStackPanel);
                    }

                    columnsStackPanel.Children.Add(outputElement);
                    // The scratch page is laid out after each control to detect width overflow.
                    LayoutOnePage(layoutPage);

                    if (layoutPage.IsContentWidthOverflowed)
                    {
                        // An overflowing control is moved to the start of a new row, and later
                        // controls join that row. For example, if the fourth field of a row does
                        // not fit, it starts the next row. A single control wider than the page
                        // still stays in its row, because the new row is not measured again.
                        columnsStackPanel.Children.Remove(outputElement);
                        columnsStackPanel = createRowStackPanel(nestCount, outputElement);
                        layoutPage.ContentStackPanel.Children.Add(columnsStackPanel);
                    }
                }
            }

            /// <summary>
            /// The body is empty, so this exporter never splits grids by display row count; grids
            /// are split only in WritePages, by page height.
            /// </summary>
            protected override void SplitGridSeriesControlByDisplayRowCount(
                System.Xml.XmlElement gridColumnElement,
                System.Windows.Controls.WrapPanel gridParentWrapPanel,
                System.Windows.Controls.Grid grid,
                int gridHeaderRowCount)
            {
            }

            /// <summary>
            /// The label is wrapped in brackets, so "Address" is shown as "[Address]".
            /// </summary>
            protected override TextBlock CreateGroupBoxLabelTextBlock(string text, bool isKey = false, object tag = null)
            {
                return CreateBasicLabelTextBlock(string.Format("[{0}]", text), isKey, tag);
            }
        }

        /// <summary>
        /// フィールド表示形式リストレポートでの列見出しテキストを表す
        /// Windowsフォームにおけるデータグリッドビューの列オブジェクト
        /// </summary>
        public class RecordDataGridViewColumn : DataGridViewTextBoxColumn
        {
            /// <summary>
            /// True when the column element lies under a keyColumns element.
            /// </summary>
            public readonly bool IsKey;
            /// <summary>
            /// True unless the element itself or any ancestor has modeCoverageBatch="false".
            /// </summary>
            public readonly bool ModeCoverageBatch;
            public readonly XmlElement ColumnElement;
            /// <summary>
            /// TSVファイルにおける表示可否フィールドを出力するフィールドのインデックス
            /// </summary>
            public readonly int VisibleFieldIndex;
            /// <summary>
            /// TSVファイルにおける表示値フィールドを出力するフィールドのインデックス
            /// </summary>
            public readonly int ValueFieldIndex;
            /// <summary>
            /// TSVファイルにおける表示前値フィールドを出力するフィールドのインデックス
            /// </summary>
            public readonly int? RawValueFieldIndex;

            /// <summary>
            /// このコントロールおよび祖先にあたるそれぞれの要素の短い項目名
            /// </summary>
            public readonly List<string> ShortNameLabelTextList;

            /// <summary>
            /// このコントロールに対応する要素の祖先および自身にあたるレイアウト要素
            /// </summary>
            private readonly List<XmlElement> ancestorOrSelfColumnElementList;
            /// <summary>
            /// このコントロールに対応する要素の祖先もしくは自身が
            /// データを持つ要素であるか
            /// </summary>
            private readonly List<bool> ancestorOrSelfIsContainerWithValueList;
            /// <summary>
            /// このコントロールに対応する要素の祖先および自身のラベルテキスト
            /// </summary>
            private readonly List<string> regularNameLabelTextList;
            /// <summary>
            /// このコントロールに対応する要素の
            /// 表示不要の判断に必要な情報を含んだツリーノード
            /// </summary>
            private readonly TreeNode visibilityTreeNode;

            /// <summary>
            /// このコントロールに対応する要素にデータがあるか
            /// </summary>
            private readonly bool isContainerWithValue;

            /// <summary>
            /// フィールド表示形式リストレポートでの列見出しテキストを表す
            /// Windowsフォームにおけるデータグリッドビューの列オブジェクトを初期化する
            /// 列見出しの値や表示属性を決めるのに使う情報は
            /// 原則としてプロセッサーのレイアウト要素から得るが表示可否の決定にはツリーノードを併用する
            /// </summary>
            /// <param name="columnNode">レイアウト要素</param>
            /// <param name="tsvFieldStartIndex">TSVファイルのレコードにおけるこの列に対応する
            /// 表示可否フィールドのインデックス</param>
            /// <param name="shortNameRowIndex">行グリッドにおける見出し行番号</param>
            /// <param name="regularNameRowIndex">行グリッドにおける見出し行番号</param>
            /// <param name="visibilityTreeNode">表示可否の決定に必要な情報を含んだツリーノード</param>
            /// <param name="hasRawField">表示前値フィールドがあるか</param>
            public RecordDataGridViewColumn(
                XmlNode columnNode, int tsvFieldStartIndex, string shortNameRowIndex, string regularNameRowIndex,
                TreeNode visibilityTreeNode, bool hasRawField)
            {
                // The XPath ancestor axis finds a keyColumns element at any depth above the node.
                IsKey = columnNode.SelectSingleNode(string.Format("ancestor::{0}", "keyColumns")) != null;

                // Every column gets the same fill weight, so leftover width is shared equally.
                FillWeight = 1;

                VisibleFieldIndex = tsvFieldStartIndex;
                // The raw-value field, when present, sits between the visibility field and the
                // value field. For example, with start 5 and a raw field, visibility is field 5,
                // raw is 6 and value is 7; without a raw field, the value is field 6 and
                // RawValueFieldIndex is null.
                ValueFieldIndex = tsvFieldStartIndex + (hasRawField ? 2 : 1);
                RawValueFieldIndex = !hasRawField ? (int?)null : tsvFieldStartIndex + 1;

                ShortNameLabelTextList = new List<string>();
                regularNameLabelTextList = new List<string>();

                DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                ColumnElement = (XmlElement)columnNode;
                ModeCoverageBatch = ColumnElement.SelectNodes(
                        string.Format("ancestor-or-self::*[@{0}='false']", "modeCoverageBatch")).Count == 0;
                ancestorOrSelfColumnElementList = new List<XmlElement>();
                ancestorOrSelfIsContainerWithValueList = new List<bool>();

                bool visibleValue;

                // Visible starts true and can only be switched off by the walk below.
                Visible = true;
                XmlElement ancestorOrSelfColumnElement = ColumnElement;
                // The walk climbs from the column element until it reaches keyColumns or
                // nonKeyColumns. One of them must be an ancestor, or the cast of the document node
                // to XmlElement throws.
                for (; ; )
                {
                    if (ancestorOrSelfColumnElement.Name == "keyColumns")
                    {
                        // Key columns are painted pink only when the walk left them visible.
                        if (!Visible)
                        {
                            break;
                        }

                        // 検索キー列はピンクに塗る
                        DefaultCellStyle.BackColor = Color.Pink;
                        break;
                    }

                    if (ancestorOrSelfColumnElement.Name == "nonKeyColumns")
                    {
                        break;
                    }

                    // Only elements with a controlType add a level of labels; other elements are
                    // passed through on the way up.
                    if (ancestorOrSelfColumnElement.HasAttribute("controlType"))
                    {
                        if (((XmlElement)ancestorOrSelfColumnElement.ParentNode)
                            .GetAttribute("controlType") == "range")
                        {
                            // Children of a range control take the start label when named "start"
                            // and the end label for any other name.
                            if (ancestorOrSelfColumnElement.Name == "start")
                            {
                                ShortNameLabelTextList.Add(Resources.Range_Start);
                                regularNameLabelTextList.Add(Resources.Range_Start);
                            }
                            else
                            {
                                ShortNameLabelTextList.Add(Resources.Range_End);
                                regularNameLabelTextList.Add(Resources.Range_End);
                            }
                        }
                        else
                        {
                            ShortNameLabelTextList.Add(ancestorOrSelfColumnElement.GetAttribute("shortNameLabelText"));
                            regularNameLabelTextList.Add(ancestorOrSelfColumnElement.GetAttribute("regularNameLabelText"));
                        }
                        ancestorOrSelfColumnElementList.Add(ancestorOrSelfColumnElement);
                        // The four lists are filled in step, so equal indices always describe the
                        // same element.
                        ancestorOrSelfIsContainerWithValueList.Add(isElementContainerWithValue(ancestorOrSelfColumnElement));

                        // A missing or unparsable visible attribute leaves the column visible. Any
                        // element on the path with visible="false" hides it.
                        if (Visible && bool.TryParse(ancestorOrSelfColumnElement.GetAttribute("visible"), out visibleValue)
                            && !visibleValue)
                        {
                            Visible = false;
                        }
                    }
                    ancestorOrSelfColumnElement = (XmlElement)ancestorOrSelfColumnElement.ParentNode;
                }

                // Before the reverse, index 0 is the column's own label, so "Qty" with row index
                // "2" becomes "Qty[2]". At least one label must have been collected, or the index
                // throws.
                if (!string.IsNullOrEmpty(shortNameRowIndex))
                {
                    ShortNameLabelTextList[0] = string.Format("{0}[{1}]", ShortNameLabelTextList[0], shortNameRowIndex);
                }

                if (!string.IsNullOrEmpty(regularNameRowIndex))
                {
                    regularNameLabelTextList[0] = string.Format("{0}[{1}]", regularNameLabelTextList[0], regularNameRowIndex);
                }

                // Reversing makes index 0 the outermost ancestor and the last index the column
                // itself, the order in which the header levels are painted from top to bottom.
                ShortNameLabelTextList.Reverse();
                regularNameLabelTextList.Reverse();
                ancestorOrSelfColumnElementList.Reverse();
                ancestorOrSelfIsContainerWithValueList.Reverse();

                // The tooltip lists the full labels from outermost to innermost, one per line.
                ToolTipText = string.Join("\n", regularNameLabelTextList.ToArray());

                // Integer-valued columns are right-aligned and all others left-aligned.
                DefaultCellStyle.Alignment =
                    CommandProcessors.ListupCommandFormProcessor.GetRecordColumnValueType(
                            ColumnElement.GetAttribute("controlType")) == RecordColumnValueType.IntValue ?
                    DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;

                this.visibilityTreeNode = visibilityTreeNode;

                // Also used by getVisibleTreeNodeMaxLevel and by the right-border choice in
                // PaintColumnHeader.
                isContainerWithValue = isElementContainerWithValue(ColumnElement);
            }

            /// <summary>
            /// 列見出しテキストの寸法から列の最小幅を設定する
            /// </summary>
            /// <param name="graphics">データグリッドビューのコンテナのグラフィックスオブジェクト</param>
            public void Initialize(Graphics graphics)
            {
                // The column must already belong to a DataGridView, whose font is used to measure
                // the leaf label. A measured width of 41.2 gives a minimum of 42 + 6 = 48 pixels.
                MinimumWidth = (int)System.Math.Ceiling(
                    graphics.MeasureString(
                        ShortNameLabelTextList[ShortNameLabelTextList.Count - 1],
                        DataGridView.DefaultCellStyle.Font).Width) + 6;
            }

            /// <summary>
            /// A select group, a check-box group, or a tab without validateAllPages="true" carries
            /// its own value. Every other control type does not.
            /// </summary>
            private static bool isElementContainerWithValue(XmlElement columnElement)
            {
                switch (columnElement.GetAttribute("controlType"))
                {
                    case "selectGroup":
                    case "checkBoxGroup":
                        return true;
                    case "tab":
                        return columnElement.GetAttribute("validateAllPages") != "true";
                    default:
                        return false;
                }
            }

            /// <summary>
            /// データグリッドビューの列ヘッダーのテキストをツリー表示する
            /// </summary>
            /// <param name="e">ペイントイベント引数</param>
            public void PaintColumnHeader(DataGridViewCellPaintingEventArgs e)
            {
                // The header cell is filled and its top line drawn before the header levels are
                // drawn over it.
                e.Graphics.FillRectangle(recordsDataGridViewColumnHeaderCellBackColorBrush, e.CellBounds);
                e.Graphics.DrawLine(recordsDataGridViewCellBorderPen,
                    e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Top);

                // The depth of the deepest visible leaf in the tree fixes how many header levels
                // every column shares. A result of 0 makes the division below throw
                // DivideByZeroException.
                int visibleTreeNodeMaxLevel = getVisibleTreeNodeMaxLevel(visibilityTreeNode.TreeView.Nodes[0].Nodes);
                // Integer division gives equal level heights: a 61-pixel cell with 3 levels gives
                // 20 pixels per level.
                int levelHeight = (e.CellBounds.Height - 1) / visibleTreeNodeMaxLevel;
                int spannedCellLeft = e.CellBounds.X - 1;
                int spannedCellWidth = e.CellBounds.Width;
                // The first column's rectangle is shifted one pixel right so its left border stays
                // inside the control.
                if (spannedCellLeft == 0)
                {
                    spannedCellLeft = 1;
                    spannedCellWidth -= 1;
                }
                // The leaf label starts at the column's own level and reaches to the bottom of the
                // cell. With 3 levels, 2 labels and 20-pixel levels, it starts 20 pixels down and
                // is 40 pixels high.
                Rectangle spannedCellRectangle = new Rectangle(
                    spannedCellLeft,
                    e.CellBounds.Y + (ShortNameLabelTextList.Count - 1) * levelHeight,
                    spannedCellWidth,
                    levelHeight * (visibleTreeNodeMaxLevel - ShortNameLabelTextList.Count + 1));

                // The last visible column always draws its right border so the header is closed on
                // the right.
                bool isLastVisibleColumn = true;
                for (int i = Index + 1; i < DataGridView.Columns.Count; i++)
                {
                    if (DataGridView.Columns[i].Visible)
                    {
                        isLastVisibleColumn = false;
                        break;
                    }
                }

                // A container column does not draw its right edge, so it can merge visually with
                // the column beside it.
                bool drawsRightBorder = !isContainerWithValue;
                drawColumnHeader(e.Graphics, spannedCellRectangle, visibilityTreeNode.Text, true, drawsRightBorder || isLastVisibleColumn);

                int topPosition = 1;
                // Each ancestor level except the last, which is the leaf drawn above, gets its own
                // band, painted from the top.
                for (int recordColumnIndex = 0; recordColumnIndex < ancestorOrSelfColumnElementList.Count - 1; recordColumnIndex++)
                {
                    XmlElement ancestorOrSelfColumnElement = ancestorOrSelfColumnElementList[recordColumnIndex];
                    // An ancestor that carries its own value gets no label in its band.
                    string ancestorOrSelfshortNameLabelText
                        = ancestorOrSelfIsContainerWithValueList[recordColumnIndex] ?
                            string.Empty : ShortNameLabelTextList[recordColumnIndex];

                    bool isFirstVisibleColumn = true;
                    int minLabelLeft = spannedCellLeft;
                    int minLabelWidth = spannedCellWidth;
                    // Columns to the left that share this ancestor form its group. The scan stops
                    // at the first column that does not, so a group must be contiguous. Every
                    // column in the grid must be a RecordDataGridViewColumn for the cast to
                    // succeed.
                    for (int otherColumnIndex = Index - 1; otherColumnIndex >= 0; otherColumnIndex--)
                    {
                        RecordDataGridViewColumn otherRecordDataGridViewColumn
                            = (RecordDataGridViewColumn)DataGridView.Columns[otherColumnIndex];
                        if (!otherRecordDataGridViewColumn.ancestorOrSelfColumnElementList.Contains(ancestorOrSelfColumnElement))
                        {
                            break;
                        }

                        if (otherRecordDataGridViewColumn.Visible)
                        {
                            isFirstVisibleColumn = false;
                            // Widening the label rectangle to the left makes every column of the
                            // group draw the label from the same starting point, the group's first
                            // visible column.
                            minLabelLeft -= otherRecordDataGridViewColumn.Width;
                            minLabelWidth += otherRecordDataGridViewColumn.Width;
                        }
                    }

                    bool isLastVisibleColumnInGroup = true;
                    // The same scan to the right widens the label and tells whether this column
                    // closes the group.
                    for (int i = Index + 1; i < DataGridView.ColumnCount; i++)
                    {
                        RecordDataGridViewColumn otherRecordDataGridViewColumn
                            = (RecordDataGridViewColumn)DataGridView.Columns[i];

                        if (!otherRecordDataGridViewColumn.ancestorOrSelfColumnElementList.Contains(ancestorOrSelfColumnElement))
                        {
                            break;
                        }

                        if (otherRecordDataGridViewColumn.Visible)
                        {
                            isLastVisibleColumnInGroup = false;
                            minLabelWidth += otherRecordDataGridViewColumn.Width;
                        }
                    }

                    // Each column draws only its own slice of the band, with a left border only
                    // where the group's first visible column starts and a right border where the
                    // group or the whole header ends.
                    drawColumnHeader(
                        e.Graphics, new Rectangle(spannedCellLeft, topPosition, spannedCellWidth, levelHeight),
                        string.Empty, isFirstVisibleColumn, isLastVisibleColumnInGroup || isLastVisibleColumn);

                    if (!string.IsNullOrEmpty(ancestorOrSelfshortNameLabelText))
                    {
                        // The text rectangle covers the whole visible group, not just this cell.
                        drawColumnHeaderText(
                            e.Graphics, new Rectangle(minLabelLeft, topPosition, minLabelWidth, levelHeight),
                            ancestorOrSelfshortNameLabelText);
                    }

                    // Bands are stacked downward, one level height each.
                    topPosition += levelHeight;
                }
            }

            /// <summary>
            /// Returns the largest TreeNode.Level among visible leaves, with checked nodes counting
            /// as visible. For example, a checked leaf at depth 2 under the root gives 2; if
            /// nothing qualifies, 0 is returned.
            /// </summary>
            private int getVisibleTreeNodeMaxLevel(TreeNodeCollection treeNodeCollection)
            {
                int maxLevel = 0;

                foreach (TreeNode treeNode in treeNodeCollection)
                {
                    // For a container column every node counts, whether checked or not.
                    if (treeNode.Checked || isContainerWithValue)
                    {
                        if (treeNode.Nodes.Count > 0)
                        {
                            maxLevel = System.Math.Max(maxLevel, getVisibleTreeNodeMaxLevel(treeNode.Nodes));
                        }
                        else
                        {
                            maxLevel = System.Math.Max(maxLevel, treeNode.Level);
                        }
                    }
                }
                return maxLevel;
            }

            private void drawColumnHeader(
                Graphics graphics, Rectangle rectangle, string text, bool drawLeftBorder, bool drawRightBorder)
            {
                // The bottom line is always drawn, so it separates each band from the one below.
                graphics.DrawLine(recordsDataGridViewCellBorderPen,
                    rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);

                if (!string.IsNullOrEmpty(text))
                {
                    drawColumnHeaderText(graphics, rectangle, text);
                }

                if (drawLeftBorder)
                {
                    graphics.DrawLine(recordsDataGridViewCellBorderPen,
                        rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
                }

                if (drawRightBorder)
                {
                    graphics.DrawLine(recordsDataGridViewCellBorderPen,
                        rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                }
            }

            private void drawColumnHeaderText(
                Graphics graphics, Rectangle rectangle, string text)
            {
                // Text is inset 2 pixels on the left and centred vertically using integer
                // arithmetic. For a 20-pixel band and a 12-pixel font, (20 - 2 - 12 - 2) / 2 = 2,
                // so the text starts 5 pixels below the band top. NoWrap with ellipsis trimming
                // keeps long labels on one line.
                graphics.DrawString(text, DataGridView.ColumnHeadersDefaultCellStyle.Font,
                        Brushes.Black,
                        new RectangleF(
                            rectangle.X + (float)2,
                            rectangle.Y + 3
                                + (rectangle.Height - 2 - DataGridView.ColumnHeadersDefaultCellStyle.Font.Height - 2) / 2,
                            rectangle.Width - 2,
                            rectangle.Height - 2),
                        new StringFormat()
                        {
                            FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
                            Trimming = StringTrimming.EllipsisCharacter
                        });
            }
        }

        /// <summary>
        /// リストレポート出力で使用する
        /// レコードリストファイルからレコードを読み込む機能
        /// </summary>
        public class RecordReader : IDisposable
        {
            /// <summary>
            /// Kept together with the position file info; each record number maps to one line of
            /// the records file.
            /// </summary>
            public readonly FileInfo RecordsFileInfo;
            public readonly FileInfo RecordPositionsFileInfo;

            /// <summary>
            /// レコードキャッシュの大きさ
            /// </summary>
            private const int recordCacheSize = 200;

            /// <summary>
            /// 要求されたレコードより前側に存在するレコードを
            /// レコードキャッシュに含める数
            /// </summary>
            private const int upstreamRecordCacheSize = 100;

            /// <summary>
            /// レコードキャッシュ
            /// </summary>
            private readonly string[] recordCache;

            /// <summary>
            /// Both the cached and uncached reads seek these two shared readers, so the calls must
            /// not interleave across threads.
            /// </summary>
            private readonly StreamReader recordsTsvReader;
            private readonly BinaryReader recordPositionsDatReader;

            /// <summary>
            /// TSVファイルにおけるフィールドの区切り文字
            /// </summary>
            private readonly char[] fieldDelimiterCharArray;

            /// <summary>
            /// -1 marks an empty cache; otherwise it is the record number held in slot 0.
            /// </summary>
            private int recordCacheStartIndex = -1;

            /// <summary>
            /// リストレポート出力において
            /// レコードを読み込むための機能を初期化する
            /// </summary>
            /// <param name="recordsFileInfo">レコードリストファイルを読み込む
            /// StreamReaderオブジェクトを作るためのFileInfo</param>
            /// <param name="recordPositionsFileInfo">レコードポジションファイルを読み込む
            /// BinaryReaderオブジェクトを作るためのFileInfo</param>
            public RecordReader(FileInfo recordsFileInfo, FileInfo recordPositionsFileInfo)
            {
                RecordsFileInfo = recordsFileInfo;
                RecordPositionsFileInfo = recordPositionsFileInfo;

                recordCache = new string[recordCacheSize];
                // Tab is the only field separator.
                fieldDelimiterCharArray = new char[] { '\t' };

                // OpenText decodes the file as UTF-8, and the offsets in the position file must be
                // byte offsets into it.
                recordsTsvReader = recordsFileInfo.OpenText();
                recordPositionsDatReader = new BinaryReader(
                    recordPositionsFileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read));

            }

            /// <summary>
            /// キャッシュからレコードを取得し、
            /// フィールドの文字列配列にして返却する
            /// </summary>
            /// <param name="recordIndex">レコード番号</param>
            /// <returns>フィールドの文字列配列</returns>
            public string[] ReadRecordFieldArray(int recordIndex)
            {
                // The cache is reloaded when empty or when the record lies outside the 200-record
                // window starting at recordCacheStartIndex.
                if (recordCacheStartIndex < 0
                    || recordIndex < recordCacheStartIndex
                    || recordIndex > recordCacheStartIndex + recordCacheSize - 1)
                {
                    readRecordToCache(recordIndex);
                }

                // StringSplitOptions.None keeps empty fields, so positions match VisibleFieldIndex
                // and the other field indices. A slot read past the end of the file is null, and
                // Split on it throws.
                return recordCache[recordIndex - recordCacheStartIndex].Split(
                        fieldDelimiterCharArray, StringSplitOptions.None);
            }

            private void readRecordToCache(int recordIndex)
            {
                // The window starts up to 100 records before the request: record 350 loads 250 to
                // 449, and record 30 loads 0 to 199.
                int startRecordIndex = recordIndex - upstreamRecordCacheSize;
                if (startRecordIndex < 0)
                {
                    startRecordIndex = 0;
                }
                recordCacheStartIndex = startRecordIndex;

                // Each record has an 8-byte Int64 offset in the position file, so record n's
                // offset is at byte n * 8; the product is computed as an int.
                recordPositionsDatReader.BaseStream.Seek(startRecordIndex * 8, SeekOrigin.Begin);

                // StreamReader reads ahead into its buffer, so the buffer must be discarded after
                // the base stream is moved, or stale text from the old position would be returned.
                recordsTsvReader.DiscardBufferedData();
                recordsTsvReader.BaseStream.Seek(recordPositionsDatReader.ReadInt64(), SeekOrigin.Begin);
                // The 200 lines are read in sequence from the first record's offset; slots past
                // the end of the file get null.
                for (int recordCachetIndex = 0; recordCachetIndex < recordCacheSize; recordCachetIndex++)
                {
                    recordCache[recordCachetIndex] = recordsTsvReader.ReadLine();
                }
            }

            /// <summary>
            /// キャッシュを使わずにシークでレコードを取得し、
            /// フィールドの文字列配列にして返却する
            /// </summary>
            /// <param name="recordIndex">レコード番号</param>
            /// <returns>フィールドの文字列配列</returns>
            public string[] ReadRecordFieldArrayWithoutCache(int recordIndex)
            {
                // Same offset lookup as the cached path, but only one line is read. This does not
                // disturb the cache, which holds copies of the strings.
                recordPositionsDatReader.BaseStream.Seek(recordIndex * 8, SeekOrigin.Begin);

                recordsTsvReader.DiscardBufferedData();
                recordsTsvReader.BaseStream.Seek(recordPositionsDatReader.ReadInt64(), SeekOrigin.Begin);
                string tsvLine = recordsTsvReader.ReadLine();
                // ReadLine returns null at the end of the file, and the caller treats that as the
                // end of the records.
                if (tsvLine == null)
                {
                    return null;
                }
                return tsvLine.Split(fieldDelimiterCharArray, StringSplitOptions.None);
            }

            public void Dispose()
            {
                // Closing each reader also closes its underlying file stream.
                recordsTsvReader.Close();

                recordPositionsDatReader.Close();
            }

        }

        /// <summary>
        /// リストレポート3つ形式共通の機能
        /// </summary>
        public abstract partial class ReportExporter
        {
            /// <summary>
            /// リストレポートボディを作成する実装が参照するレコードリーダー
            /// </summary>
            protected readonly RecordReader RecordReader;

            /// <summary>
            /// リストレポートの列を表すデータグリッドビュー見出し
            /// </summary>
            protected readonly List<RecordDataGridViewColumn> OutputRecordDataGridViewColumnList;

            /// <summary>
            /// リストレポート見出しで出力するコマンド名称テキスト
            /// </summary>
            protected readonly string CommandNameString;

            /// <summary>
            /// リストレポート見出しで出力するコマンド名称およびコマンド説明テキスト
            /// </summary>
            protected readonly string CommandNameWithDescriptionString;

            /// <summary>
            /// リストレポート見出しで出力する接続アカウントテキスト
            /// </summary>
            protected readonly string AccountNameString;

            /// <summary>
            /// リストレポート見出しで出力する営業所名称テキスト
            /// </summary>
            protected readonly string OfficeNameString;

            /// <summary>
            /// リストレポート見出しで出力する日時テキスト
            /// </summary>
            protected readonly string DateTimeReportString;

            /// <summary>
            /// 日時と処理時間テキスト
            /// </summary>
            protected readonly string DateTimeWithElapsedTimeReportString;

            /// <summary>
            /// 状態テキスト
            /// </summary>
            protected readonly string StatusReportString;

            /// <summary>
            /// The parsed list-up data document that the exporters read their layout from.
            /// </summary>
            protected readonly XmlDocument ListupDataXmlDocument;
            protected readonly XmlElement ListupDataDocumentElement;
            protected readonly XmlElement ListupDataKeyElement;
            /// <summary>
            /// WritePages uses its first two children as the key and non-key column containers, in
            /// that order.
            /// </summary>
            protected readonly XmlElement ListupDataColumnsElement;

            /// <summary>
            /// Advanced once per record before it is read, so it tracks records attempted rather
            /// than records written.
            /// </summary>
            protected int ExportedRecordNumber;

            /// <summary>
            /// エクスポートを中断するか否かを判断するコールバック
            /// </summary>
            protected Func<bool> AbortConsiderFunc;

            /// <summary>
            /// エクスポート画面を表わすフォームにある処理中のレコード件数を
            /// 更新するコールバック
            /// </summary>
            protected Action IncrementExportedCountAction;

            /// <summary>
            /// XPSドキュメント形式のファイルのページ数
            /// </summary>
            protected int XpsPageCountInFixedDocument;

            /// <summary>
            /// リストレポートファイルを書き出す
            /// </summary>
            /// <param name="fileName"></param>
            protected abstract void WriteReportFile(string fileName);
        }
    }
}
