/*
 * Hosts an owner-drawn list view whose rows and cells mirror a `rows` element inside an XML value
 * element, built from a separate XML control element that describes columns, buttons and event
 * processes. The constructor builds the title label, the list view, an optional panel of common
 * buttons and an optional panel of custom buttons. `Initialize` attaches the selection, check,
 * focus and layout handlers. `AppendRow`, `DoSetNodeValue`, `SetDescendantAttribute` and the event
 * handlers write to both the XML and the list view, so that the order of `rowsElement` children
 * matches item order and a dictionary maps each row element to its item index. Sizing is computed
 * in one place, `GetAssumedControlRectangleDictionary`, and both `GetPreferredSize` and
 * `LayoutWithinSpecifiedSize` use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using XMAT.CommandProcessors;
using System.IO;

namespace XMAT.CommandForms.List
{
        internal class ListViewControl : System.Windows.Forms.Panel, CommandProcessors.IControl, IXContainerPanel
        {
                #region Members

                /// <summary>
                /// When true, `DoSetNodeValue` never selects the changed row, even with the
                /// auto-scroll check box on. `ScrollToLastRow` does not read this field.
                /// </summary>
                public bool SuppressAutoScroll;

                /// <summary>
                /// Shared by every instance. Buttons pick images by position: 0 for uncheck all, 1
                /// for check all, 2 for auto scroll and 3 for clearing rows, so the order of images
                /// in the static constructor must stay as it is.
                /// </summary>
                static readonly ImageList buttonImageList;

                /// <summary>
                /// Definition element: the source of the `columns` and `buttons` children, the
                /// `selectedChangedProcess` and `checkedChangedProcess` children, and the
                /// `autoScrollCheckBox` and `clearButton` attributes.
                /// </summary>
                readonly XmlElement controlElement;
                /// <summary>
                /// State element: holds `expandable`, `checkBoxes`, `displayRowCount` and `wrap`,
                /// plus the `rows` and `columns` children that carry the data.
                /// </summary>
                readonly XmlElement valueElement;
                /// <summary>
                /// Its child order must equal list view item order, because the selection and check
                /// handlers reach a row with `ChildNodes[itemIndex]`. `AppendRow` appends in step
                /// with the items, and column sorting re-appends children in display order.
                /// </summary>
                readonly XmlElement rowsElement;
                /// <summary>
                /// Value-side column list. Its child element names become the cell names of every
                /// new row and decide column insertion order when a column is made visible.
                /// </summary>
                readonly XmlElement columnsElement;
                /// <summary>
                /// Null when the definition has no such child; `doEventProcess` then does nothing
                /// for selection changes.
                /// </summary>
                readonly XmlElement selectedChangedProcessElement;
                /// <summary>
                /// Null when the definition has no such child; check changes then only update the
                /// XML and notify the form.
                /// </summary>
                readonly XmlElement checkedChangedProcessElement;
                /// <summary>
                /// Row element to current item index. Filled by `AppendRow`, rewritten after each
                /// column sort and emptied by `ClearRows`. `GetItemIndex` reads it with the
                /// indexer, which throws `KeyNotFoundException` for a row that was not appended
                /// through this control.
                /// </summary>
                readonly Dictionary<XmlElement, int> rowElementAndItemIndexDictionary;
                /// <summary>
                /// Shows the label in brackets. Its `Enabled` value is also the enabled flag that
                /// the check-all buttons, column sorting and the `ItemCheck` handler consult.
                /// </summary>
                readonly XHeaderLabel titleLabel;
                readonly XListView listView;
                /// <summary>
                /// Created only when check boxes, the auto-scroll box or the clear button are
                /// wanted, and null otherwise; layout code treats null as zero width.
                /// </summary>
                readonly FlowLayoutPanel commonButtonsPanel;
                /// <summary>
                /// Null unless the list view has check boxes.
                /// </summary>
                readonly XButton clearCheckAllButton;
                /// <summary>
                /// Null unless the list view has check boxes.
                /// </summary>
                readonly XButton checkAllButton;
                /// <summary>
                /// Null unless the `autoScrollCheckBox` attribute is "true". Every reader checks
                /// for null before reading `Checked`.
                /// </summary>
                readonly XCheckBox autoScrollCheckBox;
                /// <summary>
                /// Null unless the `clearButton` attribute is "true".
                /// </summary>
                readonly XButton clearRowsButton;
                /// <summary>
                /// Null when the definition has no `buttons` child.
                /// </summary>
                readonly FlowLayoutPanel customButtonsPanel;

                /// <summary>
                /// Raised around programmatic `Checked` changes in `SetRowAttribute`, so the
                /// `ItemCheck` handler does not revert them for disabled rows or a disabled
                /// control.
                /// </summary>
                bool checkedChangingProgrammatically;

                /// <summary>
                /// Raised only while `AppendRow` adds the item, so any `ItemChecked` raised during
                /// the add neither writes to the XML nor runs the check process.
                /// </summary>
                bool rowAppending;

                /// <summary>
                /// True while `ResizeColumnsByCharWidthAsNeeded` runs. The `ColumnWidthChanged`
                /// handler then skips its parent layout, giving one layout at the end instead of
                /// one per resized column.
                /// </summary>
                bool isColumnsResizing;

                /// <summary>
                /// Fixed at construction from `CommandProcessor.IsKeyControl`.
                /// </summary>
                readonly ControlType controlClass;

            /// <summary>
            /// Unbracketed label text; `titleLabel` shows the bracketed form.
            /// </summary>
            string labelText;

            /// <summary>
            /// Form passed to the constructor. It is used for value-change notices and custom
            /// button creation, while `doEventProcess`, `FocusControlObject` and
            /// `SetColumnAttribute` look the form up with `FindForm` instead.
            /// </summary>
            CommandForm commandForm;

                #endregion

                #region Life Cycle Functions

                /// <summary>
                /// Runs once per type, so all instances share one image list. Magenta pixels in the
                /// resource images are drawn transparent.
                /// </summary>
                static ListViewControl()
                {
                        buttonImageList = new ImageList
                        {
                                TransparentColor = Color.Magenta,
                                Images =
                                {
                                        Properties.Resources.ClearCheckAll,
                                        Properties.Resources.CheckAll,
                                        Properties.Resources.AutoScroll,
                                        Properties.Resources.Delete,
                                }
                        };
                }

                /// <summary>
                /// Builds the children in the order title, list view, common buttons, custom
                /// buttons; `Controls.Add` order therefore matches this sequence. No selection,
                /// check or focus handler is attached here, so XML syncing of user actions starts
                /// only after `Initialize`.
                /// </summary>
                public ListViewControl(XmlElement controlElement, XmlElement valueElement, CommandForm commandForm)
                {
                    this.commandForm = commandForm;

                    this.controlElement = controlElement;
                        this.valueElement = valueElement;

                        // Either of these is null when the value element lacks the child; later
                        // methods dereference both without checks.
                        rowsElement = (XmlElement)valueElement.SelectSingleNode("rows");
                        columnsElement = (XmlElement)valueElement.SelectSingleNode("columns");

                        selectedChangedProcessElement = (XmlElement)this.controlElement.SelectSingleNode("selectedChangedProcess");
                        checkedChangedProcessElement = (XmlElement)this.controlElement.SelectSingleNode("checkedChangedProcess");

                        // Computed once; `ControlClass` returns this value for the control's
                        // lifetime.
                        controlClass = CommandProcessor.IsKeyControl(controlElement) ? ControlType.KeyControl : ControlType.NonKeyControl;

                        // `bool.Parse` throws `FormatException` unless the `expandable` attribute
                        // reads "true" or "false" in any letter case.
                        IsHeightExpandable = bool.Parse(this.valueElement.GetAttribute("expandable"));

                        // システムスタイル Border3D適用
                        Padding = new Padding(3);
                        // The 3D border's thickness is accounted for with
                        // `SystemInformation.Border3DSize` in the size calculations below.
                        BorderStyle = BorderStyle.Fixed3D;

                        // Not auto-sized. `LayoutWithinSpecifiedSize` gives it its bounds from its
                        // preferred size at the content width.
                        titleLabel = new XHeaderLabel
                        {
                                AutoSize = false,
                                BottomMarginFactor = 0
                        };
                        // Added first, so it is the first child.
                        Controls.Add(titleLabel);

                        // `OwnerDraw` hands painting to the three handlers attached below.
                        // `MultiSelect` off keeps one selected row, which the single `selected`
                        // attribute per row reflects.
                        listView = new XListView(controlElement, valueElement)
                        {
                                HideSelection = false,
                                MultiSelect = false,
                                OwnerDraw = true,
                        };
                        // Added second, after the title label.
                        Controls.Add(listView);

                        // Items draw only a focus rectangle, while every cell is painted by its
                        // column's `TypedColumnHeader`, so every column must be one;
                        // `createTypedColumnHeader` is the only source of columns here.
                        listView.DrawItem += listView_DrawItem;
                        // Headers are drawn by the system.
                        listView.DrawColumnHeader += listView_DrawColumnHeader;
                        // Each cell is painted by the `TypedColumnHeader` of its column.
                        listView.DrawSubItem += listView_DrawSubItem;

                        // Only element children whose `visible` attribute parses to true become
                        // columns, in definition order. `bool.Parse` throws when a column lacks a
                        // valid `visible` attribute, and a missing `columns` child makes
                        // `SelectSingleNode` return null and this line throw.
                        foreach (XmlNode nod in this.controlElement.SelectSingleNode("columns").ChildNodes)
                        {
                                // Skips comments and whitespace nodes.
                                if (nod.NodeType != XmlNodeType.Element)
                                        continue;
                                // Cast is safe because non-element nodes were skipped above.
                                var e = (XmlElement)nod;
                                // Columns defined as not visible get no list view column;
                                // `SetColumnAttribute` can insert them later.
                                if (!bool.Parse(e.GetAttribute("visible")))
                                        continue;
                                // Column name, hidden state and width come from
                                // `createTypedColumnHeader`.
                                listView.Columns.Add(createTypedColumnHeader(e));
                        }

                        // オートスクロールチェックボックス表示
                        var autoScrollCheckBoxVisible = controlElement.GetAttribute("autoScrollCheckBox") == "true";

                        // クリアボタンの表示
                        var clearButtonVisible = controlElement.GetAttribute("clearButton") == "true";

                        // For example, a list with check boxes but neither the auto-scroll box nor
                        // the clear button still gets the panel, holding only the two check
                        // buttons.
                        if (listView.CheckBoxes || autoScrollCheckBoxVisible || clearButtonVisible)
                        {
                                // Stacks its buttons vertically;
                                // `GetAssumedControlRectangleDictionary` places it to the right of
                                // the list view.
                                commonButtonsPanel = new FlowLayoutPanel
                                {
                                        AutoSize = true,
                                        AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                        WrapContents = false,
                                        FlowDirection = FlowDirection.TopDown,
                                        Margin = Padding.Empty
                                };

                                // One tooltip serves every button in the panel.
                                var toolTip = new ToolTip();

                                // Only a list view with check boxes gets the two check buttons.
                                if (listView.CheckBoxes)
                                {
                                        // Image 0 of the shared list.
                                        clearCheckAllButton = new XButton
                                        {
                                                AutoSize = true,
                                                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                                ImageList = buttonImageList,
                                                ImageIndex = 0,
                                                ImageAlign = ContentAlignment.BottomRight
                                        };
                                        // The handler is held in a local so the `Disposed` lambda
                                        // can detach the exact same delegate.
                                        EventHandler clearCheckAllButtonClickEventHandler = clearCheckAllButton_Click;
                                        // Clicking unchecks every item.
                                        clearCheckAllButton.Click += clearCheckAllButtonClickEventHandler;
                                        // Added to the common panel before the check-all button.
                                        commonButtonsPanel.Controls.Add(clearCheckAllButton);
                                        // Tooltip text comes from the resources.
                                        toolTip.SetToolTip(clearCheckAllButton, Properties.Resources.ListUncheckAllRows);

                                        // Image 1 of the shared list.
                                        checkAllButton = new XButton
                                        {
                                                AutoSize = true,
                                                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                                ImageList = buttonImageList,
                                                ImageIndex = 1,
                                                ImageAlign = ContentAlignment.BottomRight
                                        };
                                        // Held in a local for the same detaching reason as above.
                                        EventHandler checkAllButtonClickEventHandler = checkAllButton_Click;
                                        // Clicking checks every item.
                                        checkAllButton.Click += checkAllButtonClickEventHandler;
                                        // Placed below the uncheck-all button.
                                        commonButtonsPanel.Controls.Add(checkAllButton);
                                        // Tooltip text comes from the resources.
                                        toolTip.SetToolTip(checkAllButton, Properties.Resources.ListCheckAllRows);

                                        // Cleans up when this panel is disposed: clears the
                                        // tooltip's entries and detaches both click handlers.
                                        Disposed += (sender, e) =>
                                        {
                                                // Clears every tooltip text set on the shared
                                                // tooltip.
                                                toolTip.RemoveAll();

                                                // Removes the handler stored at 147.
                                                clearCheckAllButton.Click -= clearCheckAllButtonClickEventHandler;
                                                // Removes the handler stored at 160.
                                                checkAllButton.Click -= checkAllButtonClickEventHandler;
                                        };
                                }

                                // Controlled by the definition's `clearButton` attribute.
                                if (clearButtonVisible)
                                {
                                    // Image 3 of the shared list.
                                    clearRowsButton = new XButton
                                    {
                                        AutoSize = true,
                                        AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                        ImageList = buttonImageList,
                                        ImageIndex = 3,
                                        ImageAlign = ContentAlignment.BottomRight
                                    };
                                    // Clears both the items and the XML rows through `ClearRows`.
                                    EventHandler clearRowsEventHandler = (sender, e) => { ClearRows(); };
                                    // Attaches the stored delegate.
                                    clearRowsButton.Click += clearRowsEventHandler;
                                    // Detaches the same delegate when the panel is disposed.
                                    Disposed += (sender, e) =>{ clearRowsButton.Click -= clearRowsEventHandler; };
                                    // Placed after the check buttons, if those exist.
                                    commonButtonsPanel.Controls.Add(clearRowsButton);
                                    // Tooltip text comes from the resources.
                                    toolTip.SetToolTip(clearRowsButton, Properties.Resources.Clear);
                                }
                                // Controlled by the definition's `autoScrollCheckBox` attribute.
                                if (autoScrollCheckBoxVisible)
                                {
                                        // Starts checked, so value updates and `ScrollToLastRow`
                                        // select rows, and thereby scroll to them, until the user
                                        // clears it.
                                        autoScrollCheckBox = new XCheckBox
                                        {
                                                AutoSize = true,
                                                Padding = new Padding(2),
                                                FlatStyle = FlatStyle.Flat,
                                                ImageList = buttonImageList,
                                                ImageIndex = 2,
                                                Checked = true
                                        };
                                        // Placed last in the common panel.
                                        commonButtonsPanel.Controls.Add(autoScrollCheckBox);
                                        // Tooltip text comes from the resources.
                                        toolTip.SetToolTip(autoScrollCheckBox, Properties.Resources.ListAutoScroll);
                                }

                                // Added only when at least one button was requested.
                                Controls.Add(commonButtonsPanel);
                        }

                        // Custom buttons are optional and come from the definition.
                        var buttonsElement = this.controlElement.SelectSingleNode("buttons");

                        // Without a `buttons` child, `customButtonsPanel` stays null and layout
                        // skips it.
                        if (buttonsElement != null)
                        {
                                // Flows its buttons in the default direction; layout places it
                                // below the list view and the common panel.
                                customButtonsPanel = new FlowLayoutPanel
                                {
                                        AutoSize = true,
                                        AutoSizeMode = AutoSizeMode.GrowAndShrink
                                };
                                // Added before the buttons are created inside it.
                                Controls.Add(customButtonsPanel);

                                // The form builds the buttons from the definition's `buttons`
                                // element and the matching `buttons` child of the value element,
                                // placing them in the panel.
                                commandForm.CreateBasicControls(buttonsElement, this.valueElement.SelectSingleNode("buttons"), customButtonsPanel);
                        }

                        // Starts empty; filled row by row in `AppendRow`.
                        rowElementAndItemIndexDictionary = new Dictionary<XmlElement, int>();
                }

                /// <summary>
                /// Item backgrounds and text are not drawn here: `DrawDefault` stays false, and
                /// cells are painted by `listView_DrawSubItem`.
                /// </summary>
                void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
                {
                        // フォーカスのあるアイテムの外枠表示（SelectedItemの描画を抑制することでフォーカスでの選択を好き放題制御する）
                        if (e.Item.Focused)
                                e.DrawFocusRectangle();
                }

                /// <summary>
                /// `e.ColumnIndex` selects the column whose header decides how the cell is painted.
                /// </summary>
                void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
                {
                        // Cast is safe because every column is created by
                        // `createTypedColumnHeader`.
                        var typedColumnHeader = (TypedColumnHeader)listView.Columns[e.ColumnIndex];
                        // The header draws the cell itself.
                        typedColumnHeader.DrawListViewSubItem(e);
                }

                /// <summary>
                /// Column headers are left to the system.
                /// </summary>
                void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
                {
                        // Lets the system paint the header normally.
                        e.DrawDefault = true;
                }

                /// <summary>
                /// Sets the flag on focus. It is cleared only in `listView_Validated`, not on focus
                /// loss, so it stays true until validation after leaving.
                /// </summary>
                void listView_GotFocus(object sender, EventArgs e)
                {
                        // Read through the public `IsFocused` property.
                        IsFocused = true;

                        // フォーカスを持ったときに選択アイテムの可視化処理を行う
                        if (listView.FocusedItem != null)
                                listView.EnsureVisible(listView.FocusedItem.Index);
                }

                /// <summary>
                /// Runs after the list view passes validation when focus leaves it.
                /// </summary>
                void listView_Validated(object sender, EventArgs e)
                {
                        // Ends the focused state set in `listView_GotFocus`.
                        IsFocused = false;
                }

                /// <summary>
                /// Each `Checked` assignment goes through the `ItemCheck` handler, which keeps rows
                /// whose `enabled` attribute is not "true" unchanged, and then through
                /// `ItemChecked`, which writes the row's `checked` attribute and runs the check
                /// process once per changed row.
                /// </summary>
                void checkAllButton_Click(object sender, EventArgs e)
                {
                    // `titleLabel.Enabled` is the control's enabled flag set by `SetEnabled`;
                    // while disabled, clicks are ignored.
                    if (!titleLabel.Enabled)
                                return;

                        foreach (ListViewItem item in listView.Items)
                                item.Checked = true;
                }

                /// <summary>
                /// Same path as `checkAllButton_Click`, but unchecks rows; rows that are not
                /// enabled keep their state.
                /// </summary>
                void clearCheckAllButton_Click(object sender, EventArgs e)
                {
                    // Ignored while the control is disabled.
                    if (!titleLabel.Enabled)
                                return;

                        foreach (ListViewItem item in listView.Items)
                                item.Checked = false;
                }

                #endregion

                #region Private Functions

                /// <summary>
                /// Picks a `TypedColumnHeader` subclass from the column element's name. The name
                /// must match one of the cases, otherwise `typedColumnHeader` stays null and the
                /// `Name` assignment after the switch throws.
                /// </summary>
                TypedColumnHeader createTypedColumnHeader(XmlElement columnElement)
                {
                        // Stays null only when no case below matches.
                        TypedColumnHeader typedColumnHeader = null;

                        // Several names can share one header class.
                        switch (columnElement.Name)
                        {
                                #region Numeric Quantity

                                case "tn":
                                case "ugn":
                                case "fpc":
                                case "rt":
                                case "internalRt":
                                case "lgrt":
                                case "mixedRt":
                                case "connectionRt":
                                case "pc":
                                case "attn":
                                case "lp":
                                case "tk":
                                case "dec":
                                case "ipV6SubnetMask":
                                        // Used for every name listed in this region.
                                        typedColumnHeader = new NumericColumnHeader();
                                        break;

                                #endregion

                                case "maid":
                                        // Used only for "maid".
                                        typedColumnHeader = new MaidColumnHeader();
                                        break;

                                case "ipAddress":
                                        // Used only for "ipAddress".
                                        typedColumnHeader = new IpAddressColumnHeader();
                                        break;

                                case "ipV6Address":
                                        // Used only for "ipV6Address".
                                        typedColumnHeader = new IpV6AddressColumnHeader();
                                        break;

                                #region String Quantity

                                case "lens":
                                case "date":
                                case "time":
                                case "macAddress":
                                case "hex":
                                        // Used for every name listed in this case group.
                                        typedColumnHeader = new StringColumnHeader();
                                        break;

                                // A "text" column becomes a password column only when `password`
                                // is exactly "true"; `maxBytes` is then required and `int.Parse`
                                // throws if it is not an integer.
                                case "text":
                                        if (columnElement.GetAttribute("password") == "true")
                                                typedColumnHeader = new PasswordColumnHeader(int.Parse(columnElement.GetAttribute("maxBytes")));
                                        else
                                                typedColumnHeader = new StringColumnHeader();
                                        break;

                                #endregion

                                #region Station Number

                                // These three names share one header class.
                                case "stn":
                                case "teln":
                                case "dc":
                                        // Used for every name listed in this region.
                                        typedColumnHeader = new DcColumnHeader();
                                        break;

                                #endregion

                                #region Complicated

                                // The converter gets both the column definition and the whole
                                // value element.
                                case "select":
                                        typedColumnHeader = new SelectColumnHeader(new SelectValueConverter(columnElement, valueElement));
                                        break;

                                // Built like "select", but with a colour converter;
                                // `DoSetNodeValue` later also calls `SetStyle` on its cells.
                                case "colorBox":
                                        typedColumnHeader = new ColorBoxColumnHeader(new ColorBoxValueConverter(columnElement, valueElement));
                                        break;

                                // Reuses the select header with a converter that takes no XML
                                // input.
                                case "subnetMask":
                                        typedColumnHeader = new SelectColumnHeader(new SubnetMaskValueConverter());
                                        break;

                                // Passes the column's on and off strings, read from its
                                // attributes, to the header.
                                case "checkBox":
                                        var onValue = columnElement.GetAttribute("onValue");
                                        var offValue = columnElement.GetAttribute("offValue");
                                        typedColumnHeader = new CheckBoxColumnHeader(onValue, offValue);
                                        break;

                                        #endregion
                        }

                        // The `id` becomes the column key used by `Columns[name]` and
                        // `ContainsKey`. `DoSetNodeValue` and `GetColumnIndex` look columns up by
                        // the cell element name, so a cell is shown only when its element name
                        // equals a column id.
                        typedColumnHeader.Name = columnElement.GetAttribute("id");
                        // Only the exact string "true" hides the column.
                        typedColumnHeader.Hidden = columnElement.GetAttribute("hidden") == "true";

                        // A hidden column keeps its place and its cells with zero width.
                        // `AppendOpLogText` leaves it out, while `WriteDisplayString` still
                        // includes it.
                        if (typedColumnHeader.Hidden)
                                typedColumnHeader.Width = 0;
                        // デザイナでの見た目から、ヘッダーサイズに優先的に合わせることにする。
                        else
                                typedColumnHeader.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

                        // Returned to the constructor or to `SetColumnAttribute`, which adds it to
                        // the list view.
                        return typedColumnHeader;
                }

                /// <summary>
                /// Sorts the items by the clicked column and then rewrites the XML so the row order
                /// matches the new display order. Ignored while the control is disabled.
                /// </summary>
                void listView_ColumnClick(object sender, ColumnClickEventArgs e)
                {
                        if(!titleLabel.Enabled)
                            return;

                        // Cast is safe because every column is a `TypedColumnHeader`.
                        var typedColumnHeader = (TypedColumnHeader)listView.Columns[e.Column];
                        // A new comparer is built for each click.
                        listView.ListViewItemSorter = new ListViewItemComparer(typedColumnHeader);
                        // Sorts the items using the comparer built for the clicked column.
                        listView.Sort();

                        // Toggles the column's stored order after sorting: a column at None or
                        // Ascending becomes Descending, and Descending becomes Ascending. For
                        // example, clicks on a fresh column leave it at Descending, then
                        // Ascending, then Descending.
                        switch (typedColumnHeader.SortOrder)
                        {
                                case SortOrder.None:
                                case SortOrder.Ascending:
                                        typedColumnHeader.SortOrder = SortOrder.Descending;
                                        break;
                                case SortOrder.Descending:
                                        typedColumnHeader.SortOrder = SortOrder.Ascending;
                                        break;
                        }

                        // After sorting, item indexes are in display order. Appending an already
                        // present child moves it to the end, so walking the items in order leaves
                        // the children of `rowsElement` in the same order. The `ChildNodes[index]`
                        // lookups and the dictionary then agree with the display again.
                        foreach (ListViewItem item in listView.Items)
                        {
                                // `Tag` was set to the row element in `AppendRow`.
                                var rowElement = (XmlElement)item.Tag;
                                // 末尾要素にすることで実質的な並び替え
                                rowsElement.AppendChild(rowElement);
                                // 辞書も更新
                                rowElementAndItemIndexDictionary[rowElement] = item.Index;
                        }
                }

                /// <summary>
                /// Mirrors selection into the row's `selected` attribute as "true" or "false". With
                /// single selection, a change of row may raise this handler once for the old row's
                /// deselection and once for the new row's selection, and each call runs the
                /// selection process.
                /// </summary>
                void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
                {
                        // Relies on the rows element's children being in item order.
                        var rowElement = (XmlElement)rowsElement.ChildNodes[e.ItemIndex];

                        // `bool.ToString` gives "True" or "False", so `ToLower` stores "true" or
                        // "false".
                        rowElement.SetAttribute("selected", e.IsSelected.ToString().ToLower());

                        if (e.IsSelected)
                        {
                                // Keeps the focus rectangle drawn by `listView_DrawItem` on the
                                // selected row.
                                listView.FocusedItem = e.Item;
                                //デザイナにはなかったが、いずれにしてもValidate->ItemSelectionChanged->EnsureVisibleが行われ
                                //実機ではフォーカス時に再度EnsureVisibleすることで補正（F5→復活の待ち受け画面からの動作）が行われるので。
                                listView.EnsureVisible(e.ItemIndex);
                        }
                        else
                        {
                                // Without a selection no item keeps the focus rectangle.
                                listView.FocusedItem = null;
                        }

                        // Runs for both selecting and deselecting; the current node is the
                        // affected row.
                        doEventProcess(selectedChangedProcessElement, rowElement);
                }

                /// <summary>
                /// Runs the event element's child nodes through the owning form's `DoProcess`, with
                /// `currentNode` as context. With no event element it returns a default
                /// `ProcessResult`; the callers in this class discard the result either way.
                /// </summary>
                ProcessResult doEventProcess(XmlElement eventElement, XmlNode currentNode)
                {
                        // The form is found from the list view, not taken from the `commandForm`
                        // field.
                        if (eventElement != null)
                                return ((CommandForm)listView.FindForm()).DoProcess(eventElement.ChildNodes, currentNode);

                        // 他の通常の処理とは挙動が違う。通常は例外内容を見て処理を対応させているので。
                        return new ProcessResult();
                }

                /// <summary>
                /// Changes header text by column name. Does nothing when the column is not
                /// currently shown.
                /// </summary>
                public void SetColumnText(string colName, string text)
                {
                        // `Columns[string]` looks up by key, which is the column id set in
                        // `createTypedColumnHeader`.
                        var colHeader = listView.Columns[colName];

                        // Null when no shown column has this name.
                        if (colHeader != null)
                                colHeader.Text = text;
                }

                /// <summary>
                /// Forces the list view to re-measure column widths by content and then lays out
                /// the parent once. The `isColumnsResizing` flag brackets the work so that
                /// `ColumnWidthChanged` does not start a layout for each column.
                /// </summary>
                public void ResizeColumnsByCharWidthAsNeeded()
                {
                        // 列幅拡張通知。薄い割に効力が大きいので取りあえずこの場所で。
                        isColumnsResizing = true;

                        // 呼ぶだけ呼ぶ。事前のスクロールバー表示の関係上、場所が悪い上に条件分岐させると見逃しが起こるので、
                        // ここは無条件に呼んで都度判定する仕様とする。
                        listView.NeedResizeColumnsByCharWidth = true;
                        // Widths change here, so each `ColumnWidthChanged` during this call sees
                        // `isColumnsResizing` set.
                        listView.ResizeColumnsByCharWidthAsNeeded();

                        # region 再レイアウト

                        // 適切なサイズに調整する
                        // 自身のサイズ通知処理だけ発生させたいのでInvokeはしない
                        CommandForm.PerformParentLayout(this);

                        #endregion

                        // 列幅拡張通知終わり
                        isColumnsResizing = false;
                }

                #endregion

                #region IControl / IXContainerPanel Members

            /// <summary>
            /// Empties the list view, the XML rows and the index dictionary together, keeping all
            /// three consistent, then lays out again. The form is notified of the value change
            /// before anything is cleared.
            /// </summary>
            public void ClearRows()
                {
                        // The notice happens before the rows are removed.
                        commandForm.ReflectControlValueChanged(this);

                        // 必要案件が到達し得ない処理だが。コードは実装しておくことにした。・・基本的にやらないかと思ったが…
                        listView.NeedResizeColumnsByCharWidth = true;

                        // Drops the recorded per-column maximum widths, so the next measurement
                        // starts from the new contents only.
                        listView.ResetColumnItemMaxCharWidthDictionary();

                        // Removes every item from the list view.
                        listView.Items.Clear();
                        // `XmlElement.RemoveAll` removes every child row and also any attributes
                        // on the rows element.
                        rowsElement.RemoveAll();
                        // Keeps the dictionary empty alongside the emptied rows.
                        rowElementAndItemIndexDictionary.Clear();

                        // 再表示かかることは分かっていても、場所だけ移動しても見た目にあんまり影響ないから、これでいいや・・
                        // （UIThreadで呼んでるから見た目変になる訳ではないようだし。パフォーマンスはちょっと悪くなるけど）
                        CommandForm.PerformParentLayout(this);
                }

                /// <summary>新規に行を追加し、行の添字を返す。</summary>
                public int AppendRow()
                {
                        // Sorting is turned off before adding, so the new item lands last and its
                        // index matches the new row element, which is also appended last to
                        // `rowsElement`.
                        listView.NeedResizeColumnsByCharWidth = true;

                        // ソートを解除
                        listView.ListViewItemSorter = null;

                        // エレメントを用意
                        var rowElement = valueElement.OwnerDocument.CreateElement("row");
                        // Every new row starts unselected, unchecked and enabled. Only an
                        // `enabled` of exactly "true" lets the `ItemCheck` handler accept user
                        // check changes.
                        rowElement.SetAttribute("selected", "false");
                        rowElement.SetAttribute("checked", "false");
                        rowElement.SetAttribute("enabled", "true");
                        // One empty cell for every value column, including columns not currently
                        // shown, so `SetColumnAttribute` can later fill a newly shown column from
                        // these cells.
                        foreach (XmlNode nod in columnsElement.ChildNodes)
                        {
                                // The cell takes the column element's name, which must equal the
                                // column id for `DoSetNodeValue` to find it.
                                var cell = rowElement.OwnerDocument.CreateElement(nod.Name);
                                rowElement.AppendChild(cell);
                        }
                        // The XML row exists before the item is added, so handlers raised during
                        // the add can already find it.
                        rowsElement.AppendChild(rowElement);

                        // コントロールに行を追加
                        int rowIndex = 0;
                        // `Invoke` runs the block synchronously on the UI thread, so `rowIndex` is
                        // set before the method returns it.
                        Invoke(new MethodInvoker(() =>
                        {
                                // Switching off the item style lets each column give its own cell
                                // a style, for example the colour box background.
                                var lvi = new ListViewItem { UseItemStyleForSubItems = false };

                                // The flag is raised only around `Items.Add`.
                                rowAppending = true;
                                // With no sorter, the new index is the previous item count; for
                                // example, two existing rows give index 2.
                                rowIndex = listView.Items.Add(lvi).Index;
                                rowAppending = false;

                                // The form is notified after the item exists.
                                commandForm.ReflectControlValueChanged(this);

                                // Numbers rows in the first column. For example, with
                                // `ShowRowIndexFrom` 1, the item at index 0 shows "1".
                                if (listView.ShowRowIndexFrom != null)
                                        lvi.Text = string.Format("{0}", rowIndex + listView.ShowRowIndexFrom.Value);

                                // The item already holds cell 0, so `Count - 1` more cells are
                                // added; for example, 4 columns give the item text plus 3 sub
                                // items.
                                for (var i = 0; i < listView.Columns.Count - 1; i++)
                                {
                                        // Each added cell starts empty.
                                        lvi.SubItems.Add(new ListViewItem.ListViewSubItem());
                                }

                                // すでにスクリプトで制御された得体のしれない行番号属性が付いていたらリセットする。
                                rowElement.SetAttribute("index", string.Format("{0}", rowIndex + 1));

                                // `listView_ColumnClick` reads this back to reorder the XML after
                                // sorting.
                                lvi.Tag = rowElement;
                                // `Add` throws if the same element were already present; each call
                                // creates a fresh element.
                                rowElementAndItemIndexDictionary.Add(rowElement, rowIndex);
                        }));

                        // Zero-based item index of the new row.
                        return rowIndex;
                }

            /// <summary>
            /// Writes a cell value into the XML and, if its column is shown, into the list view.
            /// `valueNode` must be a non-null cell element whose parent is a `row`; any other node
            /// returns an exception result without changing anything.
            /// </summary>
            public ProcessResult DoSetNodeValue(XmlNode valueNode, string value)
                {
                    // 整列に大きな影響を与えない場合を考える必要もないかな。取りあえず整列し直すようにしておく。
                    listView.NeedResizeColumnsByCharWidth = true;

                    // Only cells, whose parent is a `row`, can be written here.
                    if (valueNode.ParentNode.Name != "row")
                                return new ProcessResult(ProcessResultType.EXCEPTION, Properties.Resources.CannotSetNodeValueToNonCell);

                        ((XmlElement)valueNode).InnerText = value;

                        // Throws for a row element that was not added through `AppendRow`.
                        var itemIndex = GetItemIndex((XmlElement)valueNode.ParentNode);
                        // -1 when the column is not shown; then only the XML is updated.
                        int columnIndex = GetColumnIndex(valueNode.Name);
                        // Skips display updates for columns that are not shown.
                        if (columnIndex >= 0)
                        {
                                // Cast is safe because every column is a `TypedColumnHeader`.
                                var typedColumnHeader = (TypedColumnHeader)listView.Columns[columnIndex];
                                // The header converts the stored text into the text shown in the
                                // cell.
                                var displayValue = typedColumnHeader.GetDisplayValue(((XmlElement)valueNode).InnerText);
                                // Updates the visible cell through the list view.
                                listView.SetItemText(columnIndex, itemIndex, displayValue);

                                // ColorBoxだったらさらに背景色を設定する。
                                var typedColumnHeaderAsColorBoxColumnHeader = typedColumnHeader as ColorBoxColumnHeader;
                                // Only colour box columns restyle the cell, using the raw value.
                                if (typedColumnHeaderAsColorBoxColumnHeader != null)
                                        typedColumnHeaderAsColorBoxColumnHeader.SetStyle(listView.Items[itemIndex].SubItems[columnIndex], value);

                                // Selecting the changed row goes through
                                // `listView_ItemSelectionChanged`, which scrolls it into view and
                                // runs the selection process.
                                if (!SuppressAutoScroll && autoScrollCheckBox != null && autoScrollCheckBox.Checked)
                                    listView.Items[itemIndex].Selected = true;
                        }

                        // Reached when the cell was written, whether or not its column is shown.
                        return new ProcessResult();
                }

                /// <summary>
                /// Addresses a cell by column name and zero-based row position. XPath positions
                /// start at 1, so `rowIndex` 0 with column "x" becomes "rows/row[1]/x". Positions
                /// follow the document order of `rowsElement`, which is display order after a sort.
                /// When no node matches, `SelectSingleNode` returns null and `DoSetNodeValue`
                /// throws reading `ParentNode`.
                /// </summary>
                public void DoSetCellValue(string colName, int rowIndex, string value)
                {
                        // Marks the columns for re-measuring before the write.
                        listView.NeedResizeColumnsByCharWidth = true;

                        DoSetNodeValue(valueElement.SelectSingleNode(string.Format("{0}/{1}[{2}]/{3}", 
                    "rows", "row", rowIndex + 1, colName)), value);
                }


            /// <summary>
            /// Dispatches by the grandparent of the attribute: an attribute on a child of `columns`
            /// goes to the column path, one on a child of `rows` goes to the row path, and all
            /// others are rejected.
            /// </summary>
            public ValidateResult SetDescendantAttribute(XmlAttribute attribute, string value)
                {
                        // Set by exactly one branch below.
                        ValidateResult result;
                        // Grandparent name of the attribute, which tells column attributes from
                        // row attributes.
                        switch (attribute.OwnerElement.ParentNode.Name)
                        {
                    case "columns":
                        // Column elements: only `visible` is accepted.
                        result = SetColumnAttribute(attribute, value);
                        break;
                    case "rows":
                        // Row elements: `checked`, `selected` and `enabled` are accepted.
                        result = SetRowAttribute(attribute, value);
                        break;
                    default:
                        // Any other owner is rejected.
                        result = new ValidateResult(Properties.Resources.UnsupportedAttributeName);
                        break;
                }
                // The result comes from the chosen branch.
                return result;
            }

            /// <summary>
            /// visible以外のカラムの属性は変更できない。
            /// </summary>
            ValidateResult SetColumnAttribute(XmlAttribute attribute, string value)
                {
                        // Only `visible` may change.
                        if (attribute.Name != "visible")
                                return new ValidateResult(Properties.Resources.UnsupportedAttributeName);

                        // Filled by `TryParse` below.
                        bool visible;
                        // A value that does not parse is rejected before anything changes.
                        if (!bool.TryParse(value, out visible))
                                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);

                        // Position of the column in the list view, or -1 if it is not shown.
                        var columnIndex = GetColumnIndex(attribute.OwnerElement.Name);
                        // Showing an already shown column, or hiding an already hidden one,
                        // changes only the attribute value.
                        if (columnIndex >= 0)    // 可視 → 不可視に遷移する。コントロールからカラムを取り除く。
                        {
                                // Only hiding changes the list view here.
                                if (!visible)
                                {
                                        // Layout is suspended while the column and its cells are
                                        // removed.
                                        listView.SuspendLayout();
                                        // Removes the column from the list view.
                                        listView.Columns.Remove(listView.Columns[columnIndex]);

                                        // 取り除いたカラムに相当するサブアイテムを取り除く
                                        foreach (ListViewItem item in listView.Items)
                                                item.SubItems.Remove(item.SubItems[columnIndex]);

                                        // Layout resumes once the column and its cells are gone.
                                        listView.ResumeLayout();
                                }
                        }
                        else if (visible) // 不可視 → 可視に遷移する。コントロールにカラムを追加する。
                        {
                                // Layout is suspended while the column and its cells are inserted.
                                listView.SuspendLayout();

                                // コントロールに追加するカラムインデックスを特定
                                columnIndex = listView.ShowRowIndexFrom == null ? 0 : 1;
                                // Walks the value columns in their XML order.
                                foreach (XmlNode columnElement in valueElement.SelectSingleNode("columns").ChildNodes)
                                {
                                        // Stops at the column being shown.
                                        if (columnElement.Name == attribute.OwnerElement.Name)
                                                break;
                                        // Counts only columns already in the list view.
                                        if (listView.Columns.ContainsKey(columnElement.Name))
                                                columnIndex++;
                                }

                                // コントロールにカラムを追加する
                                var columnElementFromControl = (XmlElement)controlElement.SelectSingleNode(string.Format("{0}/*[@id='{1}']", "columns", attribute.OwnerElement.Name));
                                // Built the same way as the columns created in the constructor.
                                var newColumnHeader = createTypedColumnHeader(columnElementFromControl);
                                // Inserts the column at the computed position.
                                listView.Columns.Insert(columnIndex, newColumnHeader);

                                // カラムヘッダーのテキストを設定する
                                SetColumnText(newColumnHeader.Name, ((CommandForm)FindForm()).GetLabelText(columnElementFromControl));

                                // 追加したカラムに相当するサブアイテムを追加する
                                var valueCells = rowsElement.SelectNodes(string.Format("{0}/{1}", "row", newColumnHeader.Name));
                                // One cell per row.
                                for (var i = 0; i < valueCells.Count; i++)
                                {
                                        // A new cell for this column in row i.
                                        var newSubItem = new ListViewItem.ListViewSubItem();
                                        // Converted by the new column's header, as in
                                        // `DoSetNodeValue`.
                                        newSubItem.Text = newColumnHeader.GetDisplayValue(valueCells[i].InnerText);
                                        // Inserted at the same position as the column.
                                        listView.Items[i].SubItems.Insert(columnIndex, newSubItem);
                                }

                                // Layout resumes once the column and its cells are in.
                                listView.ResumeLayout();

                                // カラムの追加は行内容が脇に押しやられるかもしれないカラム幅変更。
                                ResizeColumnsByCharWidthAsNeeded();
                        }

                        // The stored attribute keeps the text as given.
                        attribute.Value = value;

                        # region 再レイアウト

                        // Runs for every accepted value, whether or not the column set changed.
                        CommandForm.PerformParentLayout(this);

                        #endregion

                        // Returned for every accepted value.
                        return new ValidateResult();
                }

            ValidateResult SetRowAttribute(XmlAttribute attribute, string value)
                {
                        // show系コマンドで利用であろうとも、外部から行進退指定された場合は整列させていないわけにはいかない。
                        listView.NeedResizeColumnsByCharWidth = true;

                        // Defaults to success; each invalid value replaces it with an error and
                        // changes nothing.
                        var result = new ValidateResult();
                        // Filled by `TryParse` in each case.
                        bool flag;
                        // Throws for a row not added through `AppendRow`.
                        var itemIndex = GetItemIndex(attribute.OwnerElement);

                        // Each branch parses the value as a boolean first.
                        switch (attribute.Name)
                        {
                            // Sets the item's check state.
                            case "checked":
                                // A value that is not a boolean is rejected.
                                if (!bool.TryParse(value, out flag))
                                {
                                    // Error for a value that does not parse.
                                    result = new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                                    // Leaves the switch without changing anything.
                                    break;
                                }
                                // The item for this row.
                                var lviToCheck = listView.Items[itemIndex];
                                // No change, no events. A real change raises `ItemChecked`, which
                                // writes the attribute, runs the check process and notifies the
                                // form, so the attribute is not written here directly.
                                if (lviToCheck.Checked != flag)
                                {
                                    // Stops the `ItemCheck` handler from reverting the change for
                                    // a disabled row or control.
                                    checkedChangingProgrammatically = true;
                                    // Raises `ItemCheck` and then `ItemChecked`.
                                    lviToCheck.Checked = flag;
                                    // Lowered right after the change.
                                    checkedChangingProgrammatically = false;
                                }
                                // The `ItemChecked` handler has already written the attribute.
                                break;
                            // Sets the item's selection.
                            case "selected":
                                // A value that is not a boolean is rejected.
                                if (!bool.TryParse(value, out flag))
                                {
                                    // Error for a value that does not parse.
                                    result = new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                                    // Leaves the switch without changing anything.
                                    break;
                                }
                                // Written before selecting; `listView_ItemSelectionChanged` then
                                // rewrites it in lower case.
                                attribute.Value = value;
                                // "false" deselects the row; the change also runs the selection
                                // process.
                                listView.Items[itemIndex].Selected = flag;
                                break;
                            // Sets the row's enabled state.
                            case "enabled":
                                // A value that is not a boolean is rejected.
                                if (!bool.TryParse(value, out flag))
                                {
                                    // Error for a value that does not parse.
                                    result = new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                                    // Leaves the switch without changing anything.
                                    break;
                                }
                                // Besides setting the style, this attribute decides whether the
                                // `ItemCheck` handler accepts user checks on the row.
                                attribute.Value = value;
                                // Every shown column restyles its cell in this row.
                                foreach (TypedColumnHeader columnHeader in listView.Columns)
                                    columnHeader.SetEnabledStyle(itemIndex, flag);
                                // The attribute was written before the restyling.
                                break;
                            // Any other row attribute is rejected.
                            default:
                                // Error for an attribute that cannot be set here.
                                result = new ValidateResult(Properties.Resources.UnsupportedAttributeName);
                                // Nothing changes for an unsupported attribute.
                                break;
                        }
                        // Success, or the error set by a branch above.
                        return result;
                }

                /// <summary>
                /// Looks up by column key. Columns that are not shown return -1, and callers treat
                /// that as "XML only".
                /// </summary>
                int GetColumnIndex(string colName)
                {
                        // `ContainsKey` and the indexer both use the key, which is the column id.
                        return listView.Columns.ContainsKey(colName) ? listView.Columns[colName].Index : -1;
                }

                /// <summary>
                /// Callers must pass a row element that was added through `AppendRow`.
                /// </summary>
                int GetItemIndex(XmlElement rowValueElement)
                {
                        // The dictionary indexer throws `KeyNotFoundException` for an unknown row.
                        return rowElementAndItemIndexDictionary[rowValueElement];
                }

                /// <summary>
                /// Reads `checkBoxes` from the value element on every call, and `bool.Parse` throws
                /// if the attribute is not a boolean. `AppendOpLogText` uses this value, not
                /// `listView.CheckBoxes`.
                /// </summary>
                bool CheckBoxes
                {
                        // Parsed from the value element on each read.
                        get { return bool.Parse(valueElement.GetAttribute("checkBoxes")); }
                }

                #region Size & Anchor Controls

                /// <summary>
                /// Computes every child rectangle once, sizes this panel from them and then applies
                /// each rectangle to its child.
                /// </summary>
                public void LayoutWithinSpecifiedSize(Size size)
                {
                        // One calculation serves both the panel size and the child bounds.
                        var assumedControlRectangleDictionary = GetAssumedControlRectangleDictionary(size);

                        // Sized from the same rectangles that are applied below.
                        Size = GetPreferredSize(size, assumedControlRectangleDictionary);

                        // Applies each computed rectangle to its child.
                        foreach (var kvp in assumedControlRectangleDictionary)
                                kvp.Key.Bounds = kvp.Value;
                }

                /// <summary>
                /// Runs the same calculation as `LayoutWithinSpecifiedSize` but applies nothing.
                /// </summary>
                public override Size GetPreferredSize(Size proposedSize)
                {
                        // Uses the same rectangles as `LayoutWithinSpecifiedSize`.
                        return GetPreferredSize(proposedSize, GetAssumedControlRectangleDictionary(proposedSize));
                }

                /// <summary>
                /// Width is the largest child right edge plus that child's right margin, plus right
                /// padding, plus twice the 3D border. For example, a right edge of 200, margin 3,
                /// padding 3 and border 2 give 200 + 3 + 3 + 4 = 210. Height is derived the same
                /// way from the bottom edges.
                /// </summary>
                Size GetPreferredSize(Size proposedSize, Dictionary<Control, Rectangle> assumedControlRectangleDictionary)
                {
                        // `Size` plus `Size` adds widths and heights separately, so the two border
                        // terms add the border twice in each direction.
                        return assumedControlRectangleDictionary.Count == 0 ?
                                Size.Empty :
                                new Size(
                                        assumedControlRectangleDictionary.Max(kvp => kvp.Value.Right + kvp.Key.Margin.Right) + Padding.Right,
                                        assumedControlRectangleDictionary.Max(kvp => kvp.Value.Bottom + kvp.Key.Margin.Bottom) + Padding.Bottom)
                                        + SystemInformation.Border3DSize + SystemInformation.Border3DSize;
                }

                /// <summary>
                /// Stacks the children: the title at the top, the list view below it, narrowed by
                /// the common button panel that sits to its right, and the custom buttons below
                /// whichever of those two ends lower. An expandable control then hands spare height
                /// to the list view and moves the custom buttons down by the same amount.
                /// </summary>
                protected Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize)
                {
                        // Keyed by child control.
                        var ret = new Dictionary<Control, Rectangle>();

                        // Width left inside the borders and padding. For example, 400 minus 2 × 2
                        // minus a horizontal padding of 6 gives 390.
                        var contentWidth = proposedSize.Width
                                - SystemInformation.Border3DSize.Width * 2
                                - Padding.Horizontal;

                        // Placed at the top-left, inside the padding and the label's margin.
                        var locTitleLabel = new Rectangle(
                                new Point(Padding.Left + titleLabel.Margin.Left, Padding.Top + titleLabel.Margin.Top),
                                titleLabel.GetPreferredSize(new Size(contentWidth - titleLabel.Margin.Horizontal, 0)));
                        // Always present in the result.
                        ret.Add(titleLabel, locTitleLabel);

                        // The list view gets the content width minus its own margins and the width
                        // of the common panel with its margins; height 0 lets it choose its own
                        // height.
                        var listViewPreferredSize = listView.GetPreferredSize(new Size(contentWidth
                                - listView.Margin.Horizontal - (commonButtonsPanel == null ? 0 : commonButtonsPanel.PreferredSize.Width + commonButtonsPanel.Margin.Horizontal), 0));

                        // Placed below the title, at the preferred size computed above.
                        var locListView = new Rectangle(
                                Padding.Left + listView.Margin.Left,
                                locTitleLabel.Bottom + listView.Margin.Bottom + listView.Margin.Top,
                                listViewPreferredSize.Width,
                                listViewPreferredSize.Height);
                        // Always present in the result, together with the title.
                        ret.Add(listView, locListView);

                        // Stays empty when there is no common panel, so its bottom counts as 0 in
                        // the `Math.Max` below.
                        Rectangle locCommonButtonsPanel = Rectangle.Empty;
                        // Stays 0 when there is no common panel.
                        var locCommonButtonsPanelMarginBottom = 0;
                        // The common panel exists only when buttons were requested.
                        if (commonButtonsPanel != null)
                        {
                                // The panel sizes itself to its buttons.
                                var commonButtonsPanelPreferredSize = commonButtonsPanel.PreferredSize;

                                // Placed just right of the list view, starting below the title.
                                locCommonButtonsPanel = new Rectangle(
                                        new Point(locListView.Right + listView.Margin.Right + commonButtonsPanel.Margin.Left, locTitleLabel.Bottom + titleLabel.Margin.Bottom + commonButtonsPanel.Margin.Top),
                                        commonButtonsPanelPreferredSize);
                                // Added only when the panel exists.
                                ret.Add(commonButtonsPanel, locCommonButtonsPanel);

                                // Kept for placing the custom buttons below.
                                locCommonButtonsPanelMarginBottom = commonButtonsPanel.Margin.Bottom;
                        }

                        // Stays empty when there is no custom panel.
                        Rectangle locCustomButtonsPanel = Rectangle.Empty;
                        // Placed only when the definition has buttons.
                        if (customButtonsPanel != null)
                        {
                                // Goes below the lower of the list view and the common panel. For
                                // example, a list bottom of 150 with margin 3 beats a panel bottom
                                // of 120, so the top is 153 plus the custom panel's top margin.
                                locCustomButtonsPanel = new Rectangle(
                                        new Point(Padding.Left + customButtonsPanel.Margin.Left, Math.Max(locListView.Bottom + listView.Margin.Bottom, locCommonButtonsPanel.Bottom + locCommonButtonsPanelMarginBottom) + customButtonsPanel.Margin.Top),
                                        customButtonsPanel.GetPreferredSize(new Size(contentWidth - customButtonsPanel.Margin.Horizontal, 0)));
                                // Added only when the panel exists.
                                ret.Add(customButtonsPanel, locCustomButtonsPanel);
                        }

                        // Only an expandable control hands spare height to the list view.
                        if (IsHeightExpandable)
                        {
                                // Spare height is the proposed height minus the height these
                                // rectangles need so far.
                                var surplusHeight = proposedSize.Height - GetPreferredSize(proposedSize, ret).Height;
                                // Nothing grows when there is no spare height.
                                if (surplusHeight > 0)
                                {
                                        // Asks the list view for its height when given its current
                                        // height plus the spare. It grows only if the answer is
                                        // taller; for example, a spare of 200 over a 150 list asks
                                        // for 350, and an answer of 340 grows it by 190.
                                        var listViewPreferredHeight = listView.GetPreferredSize(new Size(locListView.Width, surplusHeight + locListView.Height)).Height;
                                        // Only a taller answer changes the rectangles.
                                        if (listViewPreferredHeight > locListView.Height)
                                        {
                                                // The amount by which the list view grows.
                                                var extendedHeight = listViewPreferredHeight - locListView.Height;
                                                // Same position and width, new height.
                                                ret[listView] = new Rectangle(locListView.X, locListView.Y, locListView.Width, listViewPreferredHeight);
                                                // The custom buttons move down by the same amount so
                                                // they stay below the list.
                                                if (customButtonsPanel != null)
                                                        ret[customButtonsPanel] = new Rectangle(locCustomButtonsPanel.X, locCustomButtonsPanel.Y + extendedHeight, locCustomButtonsPanel.Width, locCustomButtonsPanel.Height);
                                        }
                                }
                        }

                        // Always holds at least the title and the list view.
                        return ret;
                }

                #endregion

                #region Public Members

                #region IControl Implimentation

                /// <summary>
                /// The definition element given to the constructor.
                /// </summary>
                public XmlElement ControlElement { get { return controlElement; } }

                /// <summary>
                /// The value element given to the constructor.
                /// </summary>
                public XmlElement ValueElement { get { return valueElement; } }

                /// <summary>
                /// Set once in the constructor.
                /// </summary>
                public ControlType ControlClass { get { return controlClass; } }
                    
                /// <summary>
                /// False if this control is hidden. Otherwise it checks the `Visible` of each
                /// ancestor above the immediate parent, which itself is never tested. For example,
                /// in a panel inside a form, only the form's `Visible` is read.
                /// </summary>
                public bool IsVisibleToAncestorContainer
                {
                    get
                    {
                        // A hidden control is never visible to its ancestors.
                        if (!Visible)
                            return false;
                        // Walks up from the immediate parent.
                        for (Control parent = Parent; parent != null; parent = parent.Parent)
                        {
                            // Stops at the top of the parent chain.
                            if (parent.Parent == null)
                                break;
                            // Any hidden ancestor above the immediate parent makes the result
                            // false.
                            if (!parent.Parent.Visible)
                                return false;
                        }

                        // No checked ancestor was hidden.
                        return true;
                    }
                }

                /// <summary>
                /// Reads from the value element, not the definition.
                /// </summary>
                public string GetAttribute(string name)
                {
                    // Missing attributes are returned as the value element gives them.
                    return this.ValueElement.GetAttribute(name);
                }

                /// <summary>
                /// Accepts `visible`, `enabled` and `displayRowCount`, rejects the read-only
                /// attributes and unknown names, and on success stores the given text in the value
                /// element.
                /// </summary>
                public virtual ValidateResult SetAttribute(string name, string value)
                {
                    // Marks the columns for re-measuring on every call, even a rejected one.
                    listView.NeedResizeColumnsByCharWidth = true;

                    switch (name)
                    {
                        // Shows or hides the whole control.
                        case "visible":
                            // Filled by `TryParse` below.
                            bool visible;
                            // A value that does not parse is rejected before anything changes.
                            if (!bool.TryParse(value, out visible))
                                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                            // Changing `Visible` raises `VisibleChanged`; once `Initialize` has
                            // run, that lays out the parent.
                            Visible = visible;
                            break;
                        // Enables or disables the control through `SetEnabled`.
                        case "enabled":
                            // Filled by `TryParse` below.
                            bool enabled;
                            // A value that does not parse is rejected before anything changes.
                            if (!bool.TryParse(value, out enabled))
                                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                            // Applies the new state to the children.
                            SetEnabled(enabled);
                            break;
                        // Changes the number of rows to display.
                        case "displayRowCount":
                            // Filled by `TryParse` below.
                            var displayRowCount = 0;
                            // A value that does not parse is rejected before anything changes.
                            if (!int.TryParse(value, out displayRowCount))
                                return new ValidateResult(Properties.Resources.InvalidCharacterOrFormat);
                            // Stored before the layout so the layout can read the new count.
                            this.valueElement.SetAttribute("displayRowCount", displayRowCount.ToString());
                            // Lays out the parent with the new count.
                            CommandForm.PerformParentLayout(this);
                            break;
                        // These three are fixed once the control is built.
                        case "checkBoxes":
                        case "showRowIndex":
                        case "columnClickSort":
                            // Read-only attributes are rejected.
                            return new ValidateResult(Properties.Resources.ReadOnly);
                        default:
                            // Unknown names are rejected.
                            return new ValidateResult(Properties.Resources.NoSpecifiedAttribute);
                    }
                    // Reached only by the three accepted names.
                    this.ValueElement.SetAttribute(name, value);
                    // Success for an accepted name and value.
                    return new ValidateResult();
                }

                /// <summary>
                /// The title label's `Enabled` doubles as the control's enabled flag. While it is
                /// false, the check-all buttons and column clicks do nothing and the `ItemCheck`
                /// handler blocks user checks. The list view itself is not disabled; it only leaves
                /// the tab order, and the auto-scroll box is not touched.
                /// </summary>
                public void SetEnabled(bool value)
                {
                        // Read as the enabled flag elsewhere in this class.
                        titleLabel.Enabled = value;
                        // The list view leaves or rejoins the tab order.
                        listView.TabStop = value;

                        // Each button is null when it was not created.
                        if (checkAllButton != null)
                                checkAllButton.Enabled = value;
                        if (clearCheckAllButton != null)
                                clearCheckAllButton.Enabled = value;
                        if (clearRowsButton != null)
                                clearRowsButton.Enabled = value;

                        // Turns user column reordering on or off with the enabled state.
                        listView.SetAllowUserToReorderColumn(value);
                }

                /// <summary>
                /// The title shows the text in brackets: "Name" becomes "[Name]".
                /// </summary>
                public string LabelText
                {
                    // Returns the unbracketed text.
                    get { return labelText; }
                    set
                    {
                        labelText = value;
                        // Shows the bracketed form in the title.
                        titleLabel.Text = string.Format("[{0}]", value);
                    }
                }

                /// <summary>
                /// Set by `listView_GotFocus` and cleared by `listView_Validated`.
                /// </summary>
                public bool IsFocused { get; protected set; }

                /// <summary>
                /// Appends the bracketed label line, then a table of the shown columns. With check
                /// boxes, a leading blank header column marks checked rows with "*". Hidden columns
                /// are left out of both the header and the rows, and right-aligned columns are
                /// flagged so the table keeps their alignment.
                /// </summary>
                public void AppendOpLogText(ref List<string> opLogList, string nestString)
                {
                        // The label line uses the same brackets as the title.
                        opLogList.Add(string.Format("{0}[{1}]", nestString, LabelText));

                        // Header texts for the table.
                        var header = new List<string>();
                        // One alignment flag per header column.
                        var align = new List<bool>();

                        // The check mark column comes first.
                        if (CheckBoxes)
                        {
                                // Blank header over the check mark column.
                                header.Add(string.Empty);
                                // The check mark column is not right-aligned.
                                align.Add(false);
                        }

                        // Walks the columns in display order.
                        foreach (TypedColumnHeader ct in listView.Columns)
                        {
                                // Hidden columns are left out.
                                if (!ct.Hidden)
                                {
                                        // The shown header text.
                                        header.Add(ct.Text);
                                        // True for right-aligned columns.
                                        align.Add(ct.TextAlign == HorizontalAlignment.Right);
                                }
                        }

                        // One list of cell texts per item.
                        var rowValueList = new List<List<string>>();

                        // One table row per item, in display order.
                        foreach (ListViewItem lvi in listView.Items)
                        {
                                // Cell texts for this item.
                                var row = new List<string>();

                                // "*" marks a checked row, an empty string an unchecked one.
                                if (CheckBoxes)
                                        row.Add(lvi.Checked ? "*" : "");

                                // Walks this item's cells.
                                foreach (ListViewItem.ListViewSubItem it in lvi.SubItems)
                                {
                                        // A cell's position in its item equals its column's
                                        // position, so this finds the cell's header.
                                        if (!((TypedColumnHeader)listView.Columns[lvi.SubItems.IndexOf(it)]).Hidden)
                                                row.Add(it.Text);
                                }

                                // Adds the finished row.
                                rowValueList.Add(row);
                        }

                        // Formatting is left to `CommandProcessor.AppendTableStyleOpLogText`.
                        CommandProcessor.AppendTableStyleOpLogText(ref opLogList, nestString, align, header, rowValueList);
                }

                /// <summary>
                /// Attaches the event handlers that keep the XML and layout in step. Each call adds
                /// another set, so it is meant to run once after construction.
                /// </summary>
                public void Initialize()
                {
                        // このコントロールの表示・非表示が切り替わったら親を再レイアウトさせる
                        VisibleChanged += (sender, e) =>
                        {
                                // 自身のサイズ通知処理だけ発生させたいのでInvokeはしない
                                CommandForm.PerformParentLayout(this);
                        };

                        // Mirrors selection changes into the XML.
                        listView.ItemSelectionChanged += listView_ItemSelectionChanged;
                        // Reverts a user's check change while the control is disabled or when the
                        // row's `enabled` attribute is not exactly "true". Changes made by
                        // `SetRowAttribute` pass through because that method raises
                        // `checkedChangingProgrammatically`.
                        listView.ItemCheck += (sender, e) =>
                                {
                                        // Programmatic changes skip the veto.
                                        if (!checkedChangingProgrammatically)
                                        {
                                                // The row at the same position as the item.
                                                var rowElement = (XmlElement)rowsElement.ChildNodes[e.Index];
                                                // Keeping the current value cancels the change.
                                                if (!titleLabel.Enabled || rowElement.GetAttribute("enabled") != "true")
                                                        e.NewValue = e.CurrentValue;
                                        }
                                };
                        // Writes the row's new check state, runs the check process with the row as
                        // context and notifies the form. It is skipped while `AppendRow` adds an
                        // item.
                        listView.ItemChecked += (sender, e) =>
                                {
                                        // Skipped while `AppendRow` adds an item.
                                        if (!rowAppending)
                                        {
                                                // The row at the same position as the item.
                                                var rowElement = (XmlElement)rowsElement.ChildNodes[e.Item.Index];
                                                // Stored as lower-case "true" or "false".
                                                rowElement.SetAttribute("checked", e.Item.Checked ? "true" : "false");
                                                // Runs the check process with the row as context.
                                                doEventProcess(checkedChangedProcessElement, rowElement);

                                                // Notifies the form after the XML is updated.
                                                commandForm.ReflectControlValueChanged(this);
                                        }
                                };
                        // Sorts by the clicked column and reorders the XML.
                        listView.ColumnClick += listView_ColumnClick;
                        // Marks the control focused and scrolls to the focused item.
                        listView.GotFocus += listView_GotFocus;
                        // Clears the focused mark.
                        listView.Validated += listView_Validated;
                        
                        // これが飛ぶ時点で既に解放されていて、applyの時にnull reference例外が発生する場合がある、要注意。
                        // でもそれはそもそもそんな設定を設けるのがおかしいことだと思う。
                        listView.ColumnWidthChanged += (sender, e) =>
                        {
                            // Skipped while the batched resize runs.
                            if (!isColumnsResizing)
                                CommandForm.PerformParentLayout(this);
                        };
                        
                        // A layout inside the custom panel triggers a parent layout and passes its
                        // event arguments along.
                        if (customButtonsPanel != null)
                                customButtonsPanel.Layout += (sender, e) => { CommandForm.PerformParentLayout(this, e); };
                }

                #endregion

                #region Services

                /// <summary>
                /// True only when `wrap` is exactly "always". Setting false stores "ifNeeded", and
                /// any other stored value reads as false.
                /// </summary>
                public bool Wrap
                {
                        get { return this.valueElement.GetAttribute("wrap") == "always"; }
                        set { this.valueElement.SetAttribute("wrap", value ? "always" : "ifNeeded"); }
                }

                /// <summary>
                /// Set in the constructor from the `expandable` attribute;
                /// `GetAssumedControlRectangleDictionary` reads it.
                /// </summary>
                public bool IsHeightExpandable { get; protected set; }

                /// <summary>
                /// Focuses the whole control when given this control's value element. For a cell,
                /// it focuses the item given by the row's one-based `index` attribute; for example,
                /// "3" focuses `Items[2]`. The parameter and the local `commandForm` hide the
                /// fields of the same names, so `this.valueElement` is the field.
                /// </summary>
                public void FocusControlObject(XmlElement valueElement)
                {
                        // The form is taken from `FindForm`, not from the field.
                        var commandForm = (CommandForm)FindForm();

                        // Compares against the field, not the parameter.
                        if (valueElement == this.valueElement)
                        {
                                // The form focuses the control as a whole.
                                commandForm.FocusControlObject(this);
                        }
                        else
                        {
                                // A cell's parent is its row.
                                var rowElement = valueElement.ParentNode as XmlElement;
                                // Only cells inside a row are handled.
                                if(rowElement != null && rowElement.Name == "row")
                                        Invoke(new MethodInvoker(() =>
                                        {
                                                // Filled from the row's `index` attribute.
                                                int rowIndex;
                                                // Nothing happens when `index` is not an integer or
                                                // is greater than the item count.
                                                if(int.TryParse(rowElement.GetAttribute("index"), out rowIndex)
                                                        && rowIndex <= listView.Items.Count)
                                                {
                                                        // Converts the one-based index to an item position.
                                                        commandForm.FocusControlObject(listView.Items[rowIndex - 1]);
                                                }
                                        }));
                        }
                }

                public void SetErrorMessage(XmlElement valueElement, string message)
                {
                }

                /// <summary>
                /// Selects the last item on the UI thread when there are items and auto scroll is
                /// on. The selection goes through `listView_ItemSelectionChanged`, which scrolls it
                /// into view and runs the selection process. `SuppressAutoScroll` is not consulted
                /// here.
                /// </summary>
                public void ScrollToLastRow()
                {
                        // `Invoke` runs the block synchronously on the UI thread.
                        Invoke(new MethodInvoker(() =>
                        {
                                // Needs at least one item and the auto-scroll box checked.
                                if (listView.Items.Count > 0 && autoScrollCheckBox != null && autoScrollCheckBox.Checked)
                                        listView.Items[listView.Items.Count - 1].Selected = true;
                        }));
                }

                /// <summary>
                /// Writes one tab-separated header line with every column, hidden ones included,
                /// followed by one line per item with all of its cell texts. Check states are not
                /// written.
                /// </summary>
                public void WriteDisplayString(StreamWriter writer)
                {
                        // Header texts in column order.
                        List<string> items = listView.Columns.Cast<ColumnHeader>().Select(item => item.Text).ToList();
                        // Writes the header line.
                        writer.WriteLine(string.Join("\t", items));

                        // One line per item, in display order.
                        foreach (ListViewItem row in listView.Items)
                        {
                                // The same list is reused for each row.
                                items.Clear();
                                // All of this item's cell texts, in order.
                                items.AddRange(row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(subItem => subItem.Text).ToList());
                                // Writes the item's line.
                                writer.WriteLine(string.Join("\t", items));
                        }
                }

                #endregion

                #endregion

                #endregion
        }
}
