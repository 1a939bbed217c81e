/*
 * Builds the WPF grid controls that lay out list-valued report fields for XPS export, driven by
 * XML column descriptors. Four layouts are built: "grid" (one column per field, one row per
 * record), a transposed horizontal grid, "cdnGrid" (fixed CDN/FUNC/DATA columns) and "tableGrid"
 * (columns taken from the first row element). Every body builder emits the same two leading rows,
 * a header row and a thin separator row, then value rows, and can stop after those two rows when
 * only a header is needed for page splitting. A shared ref counter, recordFieldIndex, is advanced
 * for each group box, cell panel and value text block, so the order of creation decides which
 * index each control receives. After the controls are built, AdjustRecordPanel removes borders
 * from empty groups, drops empty "grid" rows and hands grid controls to the page splitter.
 */
#region using

using CommandLogViewer;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using PbxCommunicator;
using Brush = System.Windows.Media.Brush;
using Panel = System.Windows.Controls.Panel;
using GroupBox = System.Windows.Controls.GroupBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

#endregion

namespace XMAT.CommandForms {
    /// <summary>
    /// CONFIG(ID)、SLT Port Statusの結果をバインディングする。
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable {

        #region XpsReportExporter

        /// <summary>
        /// <see cref="XpsReportExporter"/> の基本クラスです。
        /// </summary>
        private abstract partial class XpsReportExporter : ReportExporter {

            #region create***Control

            /// <summary>
            /// グリッド系コントロールの本体(<see cref="Grid"/>) を生成します。
            /// </summary>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="isHeaderOnly"> ヘッダのみの生成の場合はtrue、 そうでないならfalse </param>
            /// <returns> <see cref="Grid"/> </returns>
            private Grid createGridFieldControlBodyGrid(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool isHeaderOnly) {

                // Layout of the returned grid: row 0 holds the column headers, row 1 the separator
                // line, and rows 2 onward hold one value row per record, which is why the later
                // helpers treat the first two rows as header rows.
                var grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };

                // Column cursor for placing children; it is reset to 0 at the start of every value
                // row so each row fills the same columns as the header.
                var columnIndex = 0;
                var rowIndex = 0;
                // 列データ要素一覧
                var columnElementList = columnElement.FirstChild.ChildNodes;
                // 行インデックスを表示する場合は、その値の開始位置
                int rowIndexFrom;
                // Only "from0" and "from1" turn on the row-number column; a missing attribute or
                // any other value gives -1, which means no index column and no top-left header
                // cell.
                switch (columnElement.GetAttribute("showRowIndex")) {
                    case "from0":
                        rowIndexFrom = 0;
                        break;
                    case "from1":
                        rowIndexFrom = 1;
                        break;
                    default:
                        rowIndexFrom = -1;
                        break;
                }
                // 基準行
                grid.RowDefinitions.Add(new RowDefinition());

                // The index column is added before the field columns, so when row numbers are
                // shown every field column is shifted one place to the right.
                if (rowIndexFrom != -1) {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());

                    var label = CreateBasicLabelTextBlock(columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText"), isKey);
                    Grid.SetColumn(label, columnIndex++);
                    Grid.SetRow(label, rowIndex);
                    grid.Children.Add(label);
                }
                // 基準列
                foreach (XmlElement childElement in columnElementList) {

                    // Hidden fields keep their column but it is collapsed to zero width, so column
                    // positions and the record indices consumed below stay the same whether a
                    // field is visible or not.
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { MaxWidth = childElement.GetAttribute("visible") == "true" ? double.PositiveInfinity : 0 });

                    // Key columns get a leading "*" in their header text, for example
                    // shortNameLabelText "ID" becomes "*ID".
                    var labelPrefix = childElement.GetAttribute("isKeyColumn") == "true" ? "*" : string.Empty;
                    var labelText = $"{labelPrefix}{childElement.GetAttribute("shortNameLabelText")}";

                    // 枠線付きのラベル
                    var border = new System.Windows.Controls.Border() {
                        // 最初の要素には左枠線を引かない
                        BorderThickness = new Thickness(rowIndexFrom == -1 && childElement == columnElementList[0] ? 0 : 1, 0, 0, 0),
                        BorderBrush = CreateBorderBrush(),
                        Child = CreateGridLabelTextBlock(labelText, isKey)
                    };
                    // The column is taken from the shared cursor, so header cells land in the same
                    // order as the child elements of the first child.
                    Grid.SetColumn(border, columnIndex++);
                    Grid.SetRow(border, rowIndex);
                    // The header cell gets the same text-box width limit as the value cells of
                    // this field, so the header and the values line up.
                    SetDescendantTextBoxMaxWidth(childElement, border);
                    grid.Children.Add(border);
                }
                // 段組の区切りを明瞭にするための境界行
                rowIndex++;
                // Separator row: one half-thickness border spanning every column defined so far,
                // including the index column if one was added.
                grid.RowDefinitions.Add(new RowDefinition());
                var rowBorder = new Border() { BorderThickness = new Thickness(.5), BorderBrush = CreateBorderBrush() };
                Grid.SetColumn(rowBorder, 0);
                // The span is read after all header columns exist, so it covers the full width of
                // the grid.
                Grid.SetColumnSpan(rowBorder, grid.ColumnDefinitions.Count);
                Grid.SetRow(rowBorder, rowIndex++);
                grid.Children.Add(rowBorder);

                // ヘッダーの行数のみを取得したい場合、中断する
                if (isHeaderOnly) {
                    // Header-only mode returns here with exactly two rows and never touches
                    // recordFieldIndex, matching the header row count of 2 used by
                    // AdjustRecordPanel.
                    return grid;
                }

                // The number of value rows comes from the maxRowCount attribute, not from how many
                // row elements exist; int.Parse throws if the attribute is missing or not numeric,
                // and rows with no data still render as empty cells.
                var numberOfRows = int.Parse(columnElement.GetAttribute("maxRowCount"));
                // r is zero-based; it is turned into the displayed number by adding rowIndexFrom
                // and into the XML row index by adding 1.
                for (var r = 0; r < numberOfRows; r++) {
                    // 値の行
                    grid.RowDefinitions.Add(new RowDefinition());
                    columnIndex = 0;
                    // 行インデックス
                    if (rowIndexFrom != -1) {

                        // The row number is shifted by the configured start, for example with
                        // "from1" the first row (r = 0) shows "[1]" and with "from0" it shows
                        // "[0]".
                        var label = CreateBasicValueTextBlock($"[{(r + rowIndexFrom)}]", isKey);
                        label.TextAlignment = TextAlignment.Right;
                        Grid.SetColumn(label, columnIndex++);
                        Grid.SetRow(label, rowIndex);
                        grid.Children.Add(label);
                    }
                    // 値の列
                    foreach (XmlElement childElement in columnElementList) {

                        // 枠線付きの値
                        var wrapPanel = new WrapPanel() { Margin = new Thickness(0), Tag = recordFieldIndex++ };
                        var border = new Border() {
                            // 最初の要素には左枠線を引かない
                            BorderThickness = new Thickness(rowIndexFrom == -1 && childElement == columnElementList[0] ? 0 : 1, 0, 0, 0),
                            BorderBrush = CreateBorderBrush(),
                            Child = wrapPanel
                        };
                        // Each cell uses two record indices, one as the WrapPanel Tag and one
                        // passed with the value text block, or three when the field has a raw
                        // field.
                        Grid.SetColumn(border, columnIndex++);
                        Grid.SetRow(border, rowIndex);
                        grid.Children.Add(border);

                        // A raw field reserves one extra index that no control here receives. For
                        // example, starting at 5 with plain field A and raw field B: A uses 5 and
                        // 6, B's panel takes 7, 8 is skipped and B's value takes 9, so the next
                        // row starts at 10.
                        if (HasRawField(childElement)) {
                            recordFieldIndex++;
                        }
                        // The XPath looks up the row whose index attribute equals r + 1, so XML
                        // rows are always numbered from 1 whatever rowIndexFrom is; a missing row
                        // or field gives an empty cell.
                        var valueNode = columnElement.SelectSingleNode($"{"rows"}/{"row"}[@{"index"}='{r + 1}']/{childElement.Name}");
                        // The value text block receives the next record index after the panel Tag
                        // and any skipped raw index.
                        var value = CreateGridValueTextBlock(valueNode == null ? string.Empty : valueNode.InnerText, isKey, recordFieldIndex++);

                        // The alignment comes from the field's descriptor and also decides which
                        // side the surrounding WrapPanel hugs.
                        value.TextAlignment = GetControlTextAlignment(childElement);
                        wrapPanel.Children.Add(value);
                        // 子孫のTextBoxの MaxWidth を設定する
                        SetDescendantTextBoxMaxWidth(childElement, wrapPanel);
                        // text-align:right の代替え
                        wrapPanel.HorizontalAlignment = value.TextAlignment == TextAlignment.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                    }
                    // Moves to the next grid row; the value rows follow the two header rows
                    // directly.
                    rowIndex++;
                }
                // Returns the full grid; the caller places it inside the group box's WrapPanel.
                return grid;
            }

            /// <summary>
            /// 横方向グリッド系コントロールの親 (<see cref="FrameworkElement"/>) を生成します。
            /// </summary>
            /// <remarks>
            /// 最初の列は列属性、その他の列は行データを保持し、列は属性名でソートしています
            /// (ハッシュのkey属性のみ横方向に伸びます)。
            /// </remarks>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="currentVisible"> 現在有効(データグリッドビューで参照可能である)カラムならtrue、 そうでないならfalse </param>
            /// <param name="labelText"> ループ中のコントロールのラベルテキスト </param>
            /// <returns> <see cref="FrameworkElement"/> </returns>
            private FrameworkElement createHorizontalGridFieldControl(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool currentVisible, string labelText) {
                // The body grid is placed in this WrapPanel, and AdjustRecordPanel later reads the
                // grid from the panel's children for this family of controls.
                var wrapPanel = new WrapPanel();
                // The group box consumes one record index before the body grid, so the grid's
                // cells start numbering one place later.
                var groupBox = CreateGroupBox(CreateGroupBoxLabelTextBlock(labelText, isKey), wrapPanel, recordFieldIndex++);
                // Visibility is applied to the outer group box only; the cells inside are built
                // the same way whether the box is shown or not.
                SetElementVisibility(groupBox, currentVisible);
                // recordFieldIndex is passed on by ref, so on return it sits just past the last
                // cell index used by the body grid.
                wrapPanel.Children.Add(createHorizontalGridFieldControlBodyGrid(columnElement, ref recordFieldIndex, isKey, false));

                return groupBox;
            }

            /// <summary>
            /// 横方向グリッド系コントロールの本体(<see cref="Grid"/>)を生成します。
            /// </summary>
            /// <remarks>
            /// 最初の列は列属性、その他の列は行データを保持し、列は属性名でソートしています
            /// (ハッシュのkey属性のみ横方向に伸びます)。
            /// </remarks>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="isHeaderOnly"> ヘッダのみの生成の場合はtrue、 そうでないならfalse </param>
            /// <returns> <see cref="Grid"/> </returns>
            private Grid createHorizontalGridFieldControlBodyGrid(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool isHeaderOnly) {

                // Transposed layout: here each XML row becomes a grid column and each visible
                // field becomes a grid row, the reverse of createGridFieldControlBodyGrid.
                var grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };

                var columnIndex = 0;
                var rowIndex = 0;
                // 行データ要素一覧
                var rowElementList = columnElement.SelectSingleNode("rows").SelectNodes("row");
                // 行インデックスを表示する有無により、値の開始位置をかえる
                var rowIndexFrom = columnElement.GetAttribute("showRowIndex") == "from0" ? 0 : 1;

                // 基準行
                grid.RowDefinitions.Add(new RowDefinition());

                // This layout always has a top-left label column, whatever showRowIndex says; only
                // the starting number depends on it ("from0" starts at 0, anything else at 1).
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                var label = CreateBasicLabelTextBlock(columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText"), isKey);
                Grid.SetColumn(label, columnIndex++);
                Grid.SetRow(label, rowIndex);
                grid.Children.Add(label);
                // 枠線表示の値の文字列長も合わせたい
                int numberOfRows = rowElementList.Count;
                // The column numbers are left-padded to the digit count of the row total so they
                // have the same width. For example, 12 rows with a start of 1 give labels " 1" to
                // " 9" followed by "10", "11", "12".
                var digit = numberOfRows.ToString().Length;

                // 値の列
                foreach (XmlElement rowElement in rowElementList) {

                    // One grid column is added per XML row element, in document order.
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    // 枠線付きのラベル
                    var border = new System.Windows.Controls.Border() {
                        BorderThickness = new Thickness(1, 0, 0, 0),
                        BorderBrush = CreateBorderBrush(),
                        Child = CreateGridLabelTextBlock(rowIndexFrom.ToString().PadLeft(digit), isKey)
                    };
                    // Each numbered header cell has a left border because the top-left label
                    // column always sits before it.
                    Grid.SetColumn(border, columnIndex++);
                    Grid.SetRow(border, rowIndex);
                    // The width limit is taken from the row element here, whereas the value cells
                    // below take it from the field's child elements.
                    SetDescendantTextBoxMaxWidth(rowElement, border);
                    grid.Children.Add(border);
                    // The displayed number increases by one for each column, so the numbers follow
                    // the order of the row elements.
                    rowIndexFrom++;
                }

                // 段組の区切りを明瞭にするための境界行
                rowIndex++;
                // The separator row spans every column, meaning the label column plus one column
                // per XML row.
                grid.RowDefinitions.Add(new RowDefinition());
                var rowBorder = new Border() { BorderThickness = new Thickness(.5), BorderBrush = CreateBorderBrush() };
                Grid.SetColumn(rowBorder, 0);
                Grid.SetColumnSpan(rowBorder, grid.ColumnDefinitions.Count);
                Grid.SetRow(rowBorder, rowIndex++);
                grid.Children.Add(rowBorder);

                // ヘッダーの行数のみを取得したい場合、中断する
                if (isHeaderOnly) {
                    // Header-only mode stops after the header and separator rows without consuming
                    // any record index.
                    return grid;
                }

                // 見える(visibleが"true"の)要素だけ
                foreach (XmlElement childElement in columnElement.SelectNodes($"{"columns"}/*[@{"visible"}='true']")) {

                    // 値の行
                    grid.RowDefinitions.Add(new RowDefinition());
                    // Each visible field under "columns" becomes one value row. Hidden fields are
                    // left out entirely rather than collapsed, so only fields with visible "true"
                    // use record indices in this layout.
                    columnIndex = 0;

                    // The field's short name is the row header in column 0, aligned left.
                    label = CreateBasicValueTextBlock(childElement.GetAttribute("shortNameLabelText"), isKey);
                    label.TextAlignment = TextAlignment.Left;
                    Grid.SetColumn(label, columnIndex++);
                    Grid.SetRow(label, rowIndex);
                    grid.Children.Add(label);

                    // 値の列
                    foreach (XmlElement subChildElement in childElement.ChildNodes) {

                        // 枠線付きの値
                        var wrapPanel = new WrapPanel() { Margin = new Thickness(0), Tag = recordFieldIndex++ };
                        var border = new Border() {
                            BorderThickness = new Thickness(subChildElement == childElement ? 0 : 1, 0, 0, 0),
                            BorderBrush = CreateBorderBrush(),
                            Child = wrapPanel
                        };
                        // The values are the field element's own child nodes, placed left to right
                        // after the label column in document order.
                        Grid.SetColumn(border, columnIndex++);
                        Grid.SetRow(border, rowIndex);
                        grid.Children.Add(border);

                        // As in the vertical grid, a raw field reserves an extra record index
                        // between the panel Tag and the value.
                        if (HasRawField(subChildElement)) {
                            recordFieldIndex++;
                        }
                        // The value text block gets the index after the panel Tag and any reserved
                        // raw index.
                        var value = CreateGridValueTextBlock(subChildElement.InnerText == null ? string.Empty : subChildElement.InnerText, isKey, recordFieldIndex++);

                        value.TextAlignment = GetControlTextAlignment(subChildElement);
                        wrapPanel.Children.Add(value);
                        SetDescendantTextBoxMaxWidth(subChildElement, wrapPanel);
                        // The WrapPanel hugs the left edge only for left-aligned text; any other
                        // alignment pushes it to the right edge.
                        wrapPanel.HorizontalAlignment = value.TextAlignment == TextAlignment.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                    }
                    // Each visible field advances one grid row.
                    rowIndex++;
                }
                return grid;
            }

            /// <summary>
            /// カード番号グリッド系コントロールの親 (<see cref="FrameworkElement"/>) を生成します。
            /// </summary>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="currentVisible"> 現在有効(データグリッドビューで参照可能である)カラムならtrue、 そうでないならfalse </param>
            /// <param name="labelText"> ループ中のコントロールのラベルテキスト </param>
            /// <returns> <see cref="FrameworkElement"/> </returns>
            private FrameworkElement createCdnGridFieldControl(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool currentVisible, string labelText) {
                // The CDN grid is hosted the same way as the other grid controls: a group box
                // whose content is a WrapPanel holding the body grid.
                var wrapPanel = new WrapPanel();
                // The group box takes one record index before any cell of the body grid.
                var groupBox = CreateGroupBox(CreateGroupBoxLabelTextBlock(labelText, isKey), wrapPanel, recordFieldIndex++);
                SetElementVisibility(groupBox, currentVisible);
                // This body builder takes isKey as its first argument, unlike the other builders.
                wrapPanel.Children.Add(createCdnGridFieldControlBodyGrid(isKey, columnElement, ref recordFieldIndex, false));
                return groupBox;
            }

            /// <summary>
            /// カード番号グリッド系コントロールの本体(<see cref="Grid"/>)を生成します。
            /// </summary>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 データテーブルカラムの値であるならfalse </param>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isHeaderOnly"> ヘッダのみの生成の場合はtrue、 そうでないならfalse </param>
            /// <returns> <see cref="Grid"/> </returns>
            private Grid createCdnGridFieldControlBodyGrid(bool isKey, XmlElement columnElement, ref int recordFieldIndex, bool isHeaderOnly) {

                // The grid starts with three fixed columns (CDN, FUNC, DATA) and two rows, the
                // header and the separator, so header-only mode needs no further row definitions.
                var grid = new Grid() {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    ColumnDefinitions = {
                        new ColumnDefinition(),
                        new ColumnDefinition(),
                        new ColumnDefinition()
                    },
                    RowDefinitions = {
                        new RowDefinition(),
                        new RowDefinition()
                    }
                };

                // The header texts are the names of the CdnGridControlDGV.ColumnNames members, so
                // they match the column names of that grid view.
                var label = CreateGridLabelTextBlock(CdnGridControlDGV.ColumnNames.CDN.ToString(), isKey);
                label.TextAlignment = TextAlignment.Right;
                Grid.SetColumn(label, 0);
                Grid.SetRow(label, 0);
                grid.Children.Add(label);

                // The FUNC header cell gets a left border to separate it from the CDN column.
                var border = new Border() {
                    BorderThickness = new Thickness(1, 0, 0, 0),
                    BorderBrush = CreateBorderBrush(),
                    Child = CreateGridLabelTextBlock(CdnGridControlDGV.ColumnNames.FUNC.ToString(), isKey)
                };
                Grid.SetColumn(border, 1);
                Grid.SetRow(border, 0);
                grid.Children.Add(border);

                // The DATA header is right-aligned to sit over the right-aligned data values.
                var dataLabel = CreateGridLabelTextBlock(CdnGridControlDGV.ColumnNames.DATA.ToString(), isKey);
                dataLabel.TextAlignment = TextAlignment.Right;
                border = new Border() {
                    BorderThickness = new Thickness(1, 0, 0, 0),
                    BorderBrush = CreateBorderBrush(),
                    Child = dataLabel
                };
                Grid.SetColumn(border, 2);
                Grid.SetRow(border, 0);
                grid.Children.Add(border);

                // 段組の区切りを明瞭にするための境界行
                var rowBorder = new Border() { BorderThickness = new Thickness(.5), BorderBrush = CreateBorderBrush() };
                // The separator sits in row 1 and spans all three columns.
                Grid.SetColumn(rowBorder, 0);
                Grid.SetColumnSpan(rowBorder, grid.ColumnDefinitions.Count);
                Grid.SetRow(rowBorder, 1);
                grid.Children.Add(rowBorder);

                // ヘッダーの行数のみを取得したい場合、中断する
                if (isHeaderOnly) {
                    // Header-only mode returns the two-row grid without consuming record indices.
                    return grid;
                }

                // rowIndex is the 1-based number shown in brackets, and gridRow is the grid row to
                // fill, starting after the two header rows.
                var rowIndex = 1;
                var gridRow = 2;
                // Each direct child element of the column element is one entry, and nothing is
                // read from a nested rows element here.
                foreach (XmlElement childElement in columnElement.ChildNodes) {

                    // 行
                    grid.RowDefinitions.Add(new RowDefinition());

                    // 行インデックス
                    label = CreateGridValueTextBlock($"[{rowIndex++}]", isKey);
                    // The bracketed entry number, for example "[1]" for the first child, carries
                    // no record index.
                    label.TextAlignment = TextAlignment.Right;
                    Grid.SetColumn(label, 0);
                    Grid.SetRow(label, gridRow);
                    grid.Children.Add(label);

                    // 値の機能部分
                    border = new Border() {
                        BorderThickness = new Thickness(1, 0, 0, 0),
                        BorderBrush = CreateBorderBrush(),
                        Child = new WrapPanel() { Margin = new Thickness(0), Children = { CreateGridValueTextBlock(childElement.GetAttribute("shortNameLabelText"), isKey) } }
                    };
                    // The FUNC cell shows the child's shortNameLabelText attribute, and its width
                    // limit comes from the column element as a whole.
                    Grid.SetColumn(border, 1);
                    Grid.SetRow(border, gridRow);
                    SetDescendantTextBoxMaxWidth(columnElement, (FrameworkElement)border.Child);
                    grid.Children.Add(border);

                    // データ
                    dataLabel = CreateGridValueTextBlock(childElement.InnerText, isKey);
                    // The DATA cell shows the child's inner text, right-aligned.
                    dataLabel.TextAlignment = TextAlignment.Right;
                    // The data WrapPanel takes the next record index as its Tag and is aligned to
                    // the right edge of its cell.
                    border = new Border() {
                        BorderThickness = new Thickness(1, 0, 0, 0),
                        BorderBrush = CreateBorderBrush(),
                        Child = new WrapPanel() { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0), Children = { dataLabel }, Tag = recordFieldIndex++ }
                    };

                    // zeroPadding "true" reserves one extra index. For example, starting at 10:
                    // the panel Tag is 10, 11 is skipped and the label gets 12, so the next entry
                    // starts at 13; without zero padding the label gets 11.
                    if (childElement.GetAttribute("zeroPadding") == "true") {
                        recordFieldIndex++;
                    }
                    // Unlike the other builders, the data label stores its index directly in its
                    // Tag rather than passing it to CreateGridValueTextBlock.
                    dataLabel.Tag = recordFieldIndex++;
                    Grid.SetColumn(border, 2);
                    // gridRow is advanced only after the last cell of the entry has been placed in
                    // it.
                    Grid.SetRow(border, gridRow++);
                    SetDescendantTextBoxMaxWidth(columnElement, (FrameworkElement)border.Child);
                    grid.Children.Add(border);
                }
                return grid;
            }

            /// <summary>
            /// テーブル化グリッド系コントロールの親 (<see cref="FrameworkElement"/>) を生成します。
            /// </summary>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="currentVisible"> 現在有効(データグリッドビューで参照可能である)カラムならtrue、 そうでないならfalse </param>
            /// <param name="labelText"> ループ中のコントロールのラベルテキスト </param>
            /// <returns> <see cref="FrameworkElement"/> </returns>
            private FrameworkElement createTableGridFieldControl(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool currentVisible, string labelText) {
                // Table grids use the same group-box-and-WrapPanel hosting as the other grid
                // controls.
                var wrapPanel = new WrapPanel();
                // One record index is used by the group box before the body grid numbers its
                // cells.
                var groupBox = CreateGroupBox(CreateGroupBoxLabelTextBlock(labelText, isKey), wrapPanel, recordFieldIndex++);
                SetElementVisibility(groupBox, currentVisible);
                // The body grid continues from the updated recordFieldIndex through the ref
                // parameter.
                wrapPanel.Children.Add(createTableGridFieldControlBodyGrid(columnElement, ref recordFieldIndex, isKey, false));

                return groupBox;
            }

            /// <summary>
            /// テーブル化グリッド系コントロールの本体(<see cref="Grid"/>)を生成します。
            /// </summary>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="recordFieldIndex"> <see cref="DataRow"/> の参照インデックス </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 -ドテーブルカラムの値であるならfalse </param>
            /// <param name="isHeaderOnly"> ヘッダのみの生成の場合はtrue、 そうでないならfalse </param>
            /// <returns> <see cref="Grid"/> </returns>
            private Grid createTableGridFieldControlBodyGrid(XmlElement columnElement, ref int recordFieldIndex, bool isKey, bool isHeaderOnly) {

                // Here columnElement's children are row elements, and the first row's children
                // define the columns for every row.
                var grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
                var columnIndex = 0;
                var rowIndex = 0;

                // Row 0 holds the header cells.
                grid.RowDefinitions.Add(new RowDefinition());

                // The first row's shortNameLabelText decides whether a row-label column exists,
                // and all rows share that choice. The first child is cast to XmlElement, so it
                // must be an element.
                var hasTopLeftHeaderCell = ((XmlElement)columnElement.FirstChild).GetAttribute("shortNameLabelText").Length > 0;
                if (hasTopLeftHeaderCell) {

                    // The top-left cell takes column 0 and shifts every field column one place to
                    // the right.
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    var label = CreateBasicLabelTextBlock(columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText"), isKey);
                    Grid.SetColumn(label, columnIndex++);
                    Grid.SetRow(label, rowIndex);
                    grid.Children.Add(label);
                }
                // Maps each column name to whether any row shows that field (visible "true"),
                // because visibility is set per cell rather than per column.
                var hasVisibleElement = new Dictionary<string, bool>();
                var visibleElementName = string.Empty;

                // Column order and names come from the first row only; other rows are later
                // matched to columns by element name.
                foreach (XmlElement childElement in columnElement.FirstChild.ChildNodes) {

                    var elementName = childElement.Name;

                    // Dictionary.Add throws if the first row contains two children with the same
                    // name.
                    hasVisibleElement.Add(elementName, columnElement.SelectNodes($"*/{elementName}[@{"visible"}='true']").Count > 0);

                    // Finds the first column, among those processed so far, that is visible in
                    // some row. For columns a (hidden), b (visible) and c (visible): at a nothing
                    // is found, and at b and c the result is b, so b alone drops its left border.
                    foreach (var he in hasVisibleElement) {
                        if (he.Value) {
                            visibleElementName = he.Key;
                            break;
                        }
                    }
                    // A column that no row shows collapses to zero width but keeps its position.
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { MaxWidth = hasVisibleElement[elementName] ? double.PositiveInfinity : 0 });

                    // 枠線付きのラベル
                    var border = new System.Windows.Controls.Border() {
                        // 表示要素列ができるだけ左にくるよう最初の要素には左枠線を引かない
                        BorderThickness = new Thickness(!hasTopLeftHeaderCell && elementName == visibleElementName ? 0 : 1, 0, 0, 0),
                        BorderBrush = CreateBorderBrush(),
                        Child = CreateGridLabelTextBlock(childElement.GetAttribute("shortNameLabelText"), isKey)
                    };
                    // Header cells are placed one per column in first-row order.
                    Grid.SetColumn(border, columnIndex++);
                    Grid.SetRow(border, rowIndex);
                    // Each header cell gets the width limit of its field element.
                    SetDescendantTextBoxMaxWidth(childElement, border);
                    grid.Children.Add(border);
                }

                // 段組の区切りを明瞭にするための境界行
                rowIndex++;
                // The separator row spans all columns, including the optional row-label column.
                grid.RowDefinitions.Add(new RowDefinition());
                var rowBorder = new Border() { BorderThickness = new Thickness(.5), BorderBrush = CreateBorderBrush() };
                Grid.SetColumn(rowBorder, 0);
                Grid.SetColumnSpan(rowBorder, grid.ColumnDefinitions.Count);
                Grid.SetRow(rowBorder, rowIndex++);
                grid.Children.Add(rowBorder);

                // ヘッダーの行数のみを取得したい場合、中断する
                if (isHeaderOnly) {
                    // Header-only mode returns the two-row grid without consuming record indices.
                    return grid;
                }

                // Each child element is a data row. A row with no visible child gets a zero
                // MaxHeight, so it takes no space but still uses record indices.
                foreach (XmlElement rowElement in columnElement.ChildNodes) {

                    // 表示要素のみが有効
                    var visibleRowElement = rowElement.SelectNodes($"*[@{"visible"}='true']");

                    // 値の行
                    grid.RowDefinitions.Add(new RowDefinition() { MaxHeight = visibleRowElement.Count > 0 ? double.PositiveInfinity : 0 });
                    // Every row fills the same column positions as the header.
                    columnIndex = 0;

                    // 行インデックス
                    if (hasTopLeftHeaderCell) {

                        // The row label is the row element's own shortNameLabelText in brackets,
                        // shown only when the top-left header cell exists.
                        var label = CreateBasicValueTextBlock($"[{rowElement.GetAttribute("shortNameLabelText")}]", isKey);
                        label.TextAlignment = TextAlignment.Right;
                        Grid.SetColumn(label, columnIndex++);
                        Grid.SetRow(label, rowIndex);
                        grid.Children.Add(label);
                    }
                    // 値の列
                    foreach (XmlElement columnElm in columnElement.FirstChild.ChildNodes) {

                        // 枠線付きの値
                        var wrapPanel = new WrapPanel() { Margin = new Thickness(0), Tag = recordFieldIndex++ };
                        var border = new Border() {
                            // 表示要素列ができるだけ左にくるよう最初の要素には左枠線を引かない
                            BorderThickness = new Thickness(!hasTopLeftHeaderCell && columnElm.Name == visibleElementName ? 0 : 1, 0, 0, 0),
                            BorderBrush = CreateBorderBrush(),
                            Child = wrapPanel
                        };
                        // Cells follow the first row's column order even when this row lists its
                        // children in another order.
                        Grid.SetColumn(border, columnIndex++);
                        Grid.SetRow(border, rowIndex);
                        grid.Children.Add(border);

                        // A raw field reserves one extra index between the panel Tag and the
                        // value.
                        if (HasRawField(columnElm)) {
                            recordFieldIndex++;
                        }
                        // The value is matched by element name within the current row; a row
                        // without that element gives an empty cell.
                        var v = rowElement.SelectSingleNode(columnElm.Name);
                        var value = CreateGridValueTextBlock(v == null ? string.Empty : v.InnerText, isKey, recordFieldIndex++);

                        // The alignment comes from the first row's descriptor for this column.
                        value.TextAlignment = GetControlTextAlignment(columnElm);
                        wrapPanel.Children.Add(value);
                        // 子孫のTextBoxの MaxWidth を設定する
                        SetDescendantTextBoxMaxWidth(columnElm, wrapPanel);
                        // text-align:right の代替え
                        wrapPanel.HorizontalAlignment = value.TextAlignment == TextAlignment.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                    }
                    // Each row element takes exactly one grid row, whether it is collapsed or not.
                    rowIndex++;
                }
                return grid;
            }

            #endregion

            #region others

            /// <summary>
            /// グリッド系コントロールのヘッダ <see cref="Grid"/> を生成します。
            /// </summary>
            /// <param name="columnElement"> 列要素 </param>
            /// <param name="isKey"> キー値カラムの値であるならtrue、 データテーブルカラムの値であるならfalse </param>
            /// <returns> <see cref="Grid"/> </returns>
            protected Grid CreateHeaderOnlyGridForSplit(XmlElement columnElement, bool isKey) {

                // The counter is local and never advanced, because header-only builds stop before
                // any code that consumes indices.
                var recordFieldIndex = 0;

                // Only "grid", "cdnGrid" and "tableGrid" are handled; any other controlType,
                // including an empty one, throws ApplicationException.
                switch (columnElement.GetAttribute("controlType")) {
                    case "grid":
                        return createGridFieldControlBodyGrid(columnElement, ref recordFieldIndex, isKey, true);
                    case "cdnGrid":
                        return createCdnGridFieldControlBodyGrid(isKey, columnElement, ref recordFieldIndex, true);
                    case "tableGrid":
                        return createTableGridFieldControlBodyGrid(columnElement, ref recordFieldIndex, isKey, true);
                    default:
                        throw new ApplicationException();
                }
            }

            /// <summary>
            /// 指定された <see cref="Panel"/> 以下を要素を調整する。
            /// <list type="bullet">
            /// <item><see cref="GroupBox"/> において表示することがない値を持つ場合は罫線(<see cref="GroupBox.BorderThickness"/>) を削除します</item>
            /// <item><see cref="GroupBox"/> 系コントロールにおいて splitToPages 属性が T の場合は nPr1ListupGrid をページ単位で分割します</item>
            /// </list>
            /// </summary>
            /// <param name="recordPanel"> 調整対象の <see cref="Panel"/> </param>
            /// <param name="columnAndFrameworkElementDiciotnary"> 列データと <see cref="FrameworkElement"/> のディクショナリ </param>
            protected void AdjustRecordPanel(Panel recordPanel, Dictionary<XmlElement, FrameworkElement> columnAndFrameworkElementDiciotnary) {

                // Each entry pairs a column descriptor with the control built for it.
                foreach (var pair in columnAndFrameworkElementDiciotnary) {

                    var element = pair.Value;
                    // コントロールが非表示では何も行わない
                    if (element == null || element.Visibility != Visibility.Visible) {
                        // Entries with no control, or with a hidden or collapsed control, are
                        // skipped.
                        continue;
                    }

                    var columnElement = pair.Key;
                    // 列要素の表示形式毎に、分割を行う
                    switch (columnElement.GetAttribute("controlType")) {
                        // Group controls keep their value labels as children of the group box's
                        // Panel content, and the border is cleared only when none of them is
                        // Visible.
                        case "selectGroup":
                        case "checkBoxGroup":
                            var groupBox = (GroupBox)element;
                            var panel = (Panel)groupBox.Content;
                            var visibleValueLabelExists = false;
                            foreach (UIElement subElement in panel.Children) {
                                if (subElement.Visibility == Visibility.Visible) {
                                    visibleValueLabelExists = true;
                                    break;
                                }
                            }
                            if (!visibleValueLabelExists) {
                                groupBox.BorderThickness = new Thickness(0);
                            }
                            continue;
                        // The grid controls are expected to be a GroupBox whose content is a
                        // WrapPanel whose first child is the body Grid, as the
                        // create*GridFieldControl methods build them.
                        case "grid":
                        case "cdnGrid":
                        case "tableGrid":
                            var wrapPanel = (WrapPanel)((GroupBox)element).Content;
                            var grid = (Grid)wrapPanel.Children[0];
                            // Empty-row removal is applied only to "grid"; cdnGrid and tableGrid
                            // keep every row.
                            if (columnElement.GetAttribute("controlType") == "grid") {
                                removeEmptyRowInGridSeriesControl(columnElement, grid, 2);

                            }
                            // The 2 passed here is the header row plus the separator row that
                            // every body builder creates.
                            SplitGridSeriesControlByDisplayRowCount(columnElement, wrapPanel, grid, 2);
                            continue;
                    }
                }
            }

            /// <summary>
            /// 値ラベルを持つグループボックス系コントロールにおいて
            /// ヘッダのみである場合はその枠線を消し、
            /// そうでないならヘッダの下罫線を消します(.NET 上では当初枠線が存在しない)。
            /// </summary>
            /// <param name="groupBox"> ボックス </param>
            private void adjustRecordValuedGroupSeriesControl(GroupBox groupBox) {

                // Does the same check as the selectGroup/checkBoxGroup branch of
                // AdjustRecordPanel: the box keeps its border if any child of its panel is
                // Visible.
                var panel = (Panel)groupBox.Content;

                // 行ラベルが一つでも表示属性なら、罫線はそのままで中断する
                foreach (UIElement element in panel.Children) {
                    // Returns as soon as one visible label is found, leaving the border unchanged.
                    if (element.Visibility == Visibility.Visible) {
                        return;
                    }
                }
                // 中断してないのだからラベルが0なら枠線を削除する
                groupBox.BorderThickness = new Thickness(0);
            }

            /// <summary>
            /// 見えない行を削除します
            /// </summary>
            /// <param name="gridSeriesControlElement"> ヘッダ <see cref="Grid"/> を持つコントロールのXML要素 </param>
            /// <param name="grid"> 指定されたコントロールの <see cref="Grid"/> </param>
            /// <param name="gridHeaderRowCount"> <see cref="Grid"/> のヘッダ行数 </param>
            private static void removeEmptyRowInGridSeriesControl(XmlElement gridSeriesControlElement, Grid grid, int gridHeaderRowCount) {

                // 1.行インテックスを表示する設定の場合は「実質的に行が空」という判定は使わない
                // 2.発着歴など詳細ユーザカスタマイズとの一貫性により行インデックスつき表示では実質的に空の行が削除されなくなっていたため、
                //   1.の場合はこの削除を行わず、2.の場合はExcel出力において、そまま表示するとデータが空欄になるため、非表示にする。
                // 行インデックス

                var showRowIndex = gridSeriesControlElement.GetAttribute("showRowIndex");
                // SMDR は hideEmptyRow=true
                if (showRowIndex.StartsWith("from") && !bool.Parse(gridSeriesControlElement.GetAttribute("hideEmptyRow"))) {
                    // With row numbers shown, rows are kept unless hideEmptyRow is "true".
                    // bool.Parse is reached only in that case and throws if the attribute is
                    // missing or not "true"/"false".
                    return;
                }

                // rows groups the grid's children by row, and existValueRowIndexes records for
                // each row whether it is kept.
                var rows = new List<List<UIElement>>();
                var existValueRowIndexes = new List<bool>();
                // Header rows (those below gridHeaderRowCount) start as kept, and every other row
                // starts as empty.
                for (int r = 0; r < grid.RowDefinitions.Count; r++) {
                    rows.Add(new List<UIElement>());
                    // ヘッダ行はデフォルトで、表示対象とする
                    existValueRowIndexes.Add(r < gridHeaderRowCount);
                }
                // When row numbers are shown, column 0 holds the number label, which is a bare
                // TextBlock rather than a Border, so it is skipped both by the emptiness check and
                // by the cast below.
                var minimumColumnIndex = showRowIndex == string.Empty || showRowIndex == "false" ? 0 : 1;
                // 左上原点の行列に各コントロールを保存する
                foreach (UIElement gridChild in grid.Children) {

                    // Every child, including header cells and the separator, is grouped by row so
                    // it can be moved or removed together with its row.
                    var row = Grid.GetRow(gridChild);

                    rows[row].Add(gridChild);

                    // 列の位置が先頭列より後の列かつ、ヘッダ行でない
                    if (row >= gridHeaderRowCount && Grid.GetColumn(gridChild) >= minimumColumnIndex) {

                        // In value rows of a "grid" control, each field cell is a Border around a
                        // WrapPanel whose first child is the value TextBlock.
                        var wrapPanel = (WrapPanel)((Border)gridChild).Child;

                        // 表示要素かつ子要素数が 0 でないならこの行は空白行ではない
                        if (wrapPanel.Visibility == Visibility.Visible && ((TextBlock)wrapPanel.Children[0]).Text.Length > 0) {
                            // A row counts as non-empty if at least one visible cell has non-empty
                            // text; the check looks at the panel's visibility, not at the column's
                            // zero width.
                            existValueRowIndexes[row] = true;
                        }
                    }
                }

                // 一つでも値が未定のままの行がある列は、未定のままの行を削除します
                var actualRowIndex = 0;
                // Kept rows are renumbered without gaps. For example, with header rows 0 and 1,
                // values in rows 2 and 4 and an empty row 3: row 2 stays at 2, row 3's children
                // are removed, row 4 moves to 3, and five row definitions become four.
                for (int i = 0; i < existValueRowIndexes.Count; i++) {

                    if (existValueRowIndexes[i]) {
                        foreach (var element in rows[i]) {
                            Grid.SetRow(element, actualRowIndex);
                        }
                        actualRowIndex++;

                    }
                    else {
                        foreach (var element in rows[i]) {
                            grid.Children.Remove(element);
                        }
                        // Every row definition in a "grid" control is a default RowDefinition, so
                        // removing the first one only reduces the count to match the kept rows.
                        grid.RowDefinitions.RemoveAt(0);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
