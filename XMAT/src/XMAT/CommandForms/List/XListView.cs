/*
 * Turns a ListView into a details-mode, single-select grid configured from XML: a control element
 * supplies check boxes, click-sorting and the row-index mode, and a value element supplies the
 * visible row count and the column list. Callers fill cells through SetItemText, which tracks the
 * widest text per column name. ResizeColumnsByCharWidthAsNeeded then replays those texts in an
 * off-screen ListView to size the real columns. WndProc and ProcessCmdKey adjust mouse, scroll,
 * Enter-key and header-drag behaviour, and SetAllowUserToReorderColumn timestamps changes so
 * header drags begun earlier are rejected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using Util;

namespace XMAT.CommandForms.List
{
	class XListView : ListView
	{
		private const int WM_NOTIFY = 0x004E;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const uint HDN_BEGINDRAG = 0xFFFFFECA;
		private const uint HDN_ENDDRAG = 0xFFFFFEC9;

		public readonly int? ShowRowIndexFrom;
		public bool NeedResizeColumnsByCharWidth = true;

		/// <summary>
		/// Kept as the attribute node rather than a parsed number, so GetPreferredSize re-reads
		/// displayRowCount and sees any later change to the attribute.
		/// </summary>
		private readonly XmlAttribute displayRowCountAttribute;

		/// <summary>
		/// Measured once in the constructor: the top of the first item is the header height and the
		/// item's bounds give the row height, both used by GetPreferredSize.
		/// </summary>
		private readonly int columnHeaderHeight;
		private readonly int itemHeight;

		/// <summary>
		/// Off-screen ListView with the same font and style, used only to let AutoResizeColumns
		/// compute widths. It is disposed together with this control.
		/// </summary>
		private readonly ListView listViewForMesureColumnWidths;
		/// <summary>
		/// Keyed by column Name ("#" plus each child of the columns element): the largest measure
		/// seen so far and the text that produced it.
		/// </summary>
		private readonly Dictionary<string, int> itemMaxWidthDictionary;
		private readonly Dictionary<string, string> itemMaxWidthTextDictionary;

		public readonly bool UseHiddenColumn;

		/// <summary>
		/// Created in OnCreateControl once the control exists and held for the control's lifetime.
		/// </summary>
		XHeaderControl headerCtrl;

		/// <summary>
		/// Set by SetAllowUserToReorderColumn. Any header drag whose begin time is earlier than
		/// this is refused in WndProc.
		/// </summary>
		DateTime lastColumnHeaderReorderChangedDateTime;
		/// <summary>
		/// One entry per HDN_BEGINDRAG since the last HDN_ENDDRAG. The list is cleared at every
		/// end-drag.
		/// </summary>
		List<DateTime> columnHeaderBeginDragDateTimeList = new List<DateTime>();
		bool  allowUserToReorderColumns = true;

		public XListView(XmlElement controlElement, XmlElement valueElement)
		{
			// The value element must carry displayRowCount as an integer, or int.Parse below
			// throws.
			displayRowCountAttribute = valueElement.GetAttributeNode("displayRowCount");

			Font = CommandForm.GetControlFont(this);

			BorderStyle = BorderStyle.FixedSingle;
			View = View.Details;
			GridLines = true;
			FullRowSelect = true;
			MultiSelect = false;
			CheckBoxes = Boolean.Parse(controlElement.GetAttribute("checkBoxes"));
			AllowColumnReorder = true;
			DoubleBuffered = true;

			HeaderStyle = Boolean.Parse(controlElement.GetAttribute("columnClickSort"))
							? ColumnHeaderStyle.Clickable
							: ColumnHeaderStyle.None;

			int displayRowCount = int.Parse(displayRowCountAttribute.Value);

			listViewForMesureColumnWidths = new ListView {
				Font = Font,
				View = View,
				GridLines = GridLines,
				CheckBoxes = CheckBoxes
			};

			Disposed += (sender, e) => listViewForMesureColumnWidths.Dispose();

			// Adds a temporary column and item so their bounds can be read, then removes both
			// before the real columns are added.
			Columns.Add(String.Empty);
			Items.Add(String.Empty);
			columnHeaderHeight = Items[0].Bounds.Top;
			itemHeight = Items[0].Bounds.Height;
			Items.Clear();
			Columns.Clear();

			// "#" is reserved for the row-index column. Column element names must be unique and
			// differ from "#", or Add throws ArgumentException.
			itemMaxWidthDictionary =  new Dictionary<string, int> { { "#", 0 } };
			itemMaxWidthTextDictionary = new Dictionary<string, string> { { "#", String.Empty } };

			foreach (XmlElement node in valueElement.SelectSingleNode("columns").SelectNodes("*"))
			{
				if (node.GetAttribute("hidden") == "true")
				{
					UseHiddenColumn = true;
				}
				itemMaxWidthDictionary.Add(node.Name, 0);
				itemMaxWidthTextDictionary.Add(node.Name, String.Empty);
			}

			ShowRowIndexFrom = null;
			// A missing attribute reads as an empty string, so the default is numbering from 1.
			// Any value other than "from0", "from1" or empty leaves ShowRowIndexFrom null and no
			// "#" column is added.
			switch (controlElement.GetAttribute("showRowIndex"))
			{
				case "from0":
					ShowRowIndexFrom = 0;
					break;
				case "from1":
				case "":
					ShowRowIndexFrom = 1;
					break;
			}

			if (ShowRowIndexFrom != null)
			{
				// A width of -2 makes WinForms size the column to its header text.
				Columns.Add(new NumericColumnHeader()
				{
					Text = "#",
					Width = -2,
					Name = "#"
				});
			}

			GotFocus += XListView_GotFocus;

			// Once any column is marked hidden, every user resize is cancelled by restoring the
			// current width.
			ColumnWidthChanging += (sender, e) =>
			{
				if (UseHiddenColumn)
				{
					e.NewWidth = Columns[e.ColumnIndex].Width;
					e.Cancel = true;
				}
			};
			lastColumnHeaderReorderChangedDateTime = DateTime.MinValue;
		}

		/// <summary>
		/// Zeroes the per-column maxima while keeping the keys, so the next round of SetItemText
		/// calls measures from scratch.
		/// </summary>
		public void ResetColumnItemMaxCharWidthDictionary()
		{
			foreach (string key in itemMaxWidthDictionary.Keys.ToArray())
			{
				itemMaxWidthDictionary[key] = 0;
				itemMaxWidthTextDictionary[key] = String.Empty;
			}
		}

		void XListView_GotFocus(object sender, EventArgs e)
		{
			// Gives keyboard users a selected row on entry. An empty list or an existing selection
			// is left as it is.
			if (SelectedItems.Count == 0 && Items.Count > 0)
			{
				Items[0].Focused = true;
				Items[0].Selected = true;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			headerCtrl = new XHeaderControl(this);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				// Ctrl+Add auto-sizes all ListView columns, so it is swallowed when hidden columns
				// exist, matching the resize block above.
				case Keys.Control | Keys.Add:
					if (UseHiddenColumn) e.Handled = true;
					break;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// The measure is text length plus GetWideGlyphCharCount(text). For a 4-character text
		/// where that call returns 2, the measure is 6 and replaces a stored 5. A tie keeps the
		/// earlier text. The column's Name must be a key in the dictionaries.
		/// </summary>
		public void SetItemText(int columnIndex, int itemIndex, string text)
		{
			Items[itemIndex].SubItems[columnIndex].Text = text;
			string columnName = Columns[columnIndex].Name;
			int measureCount = text.Length + CommandProcessor.GetWideGlyphCharCount(text);
			if (measureCount > itemMaxWidthDictionary[columnName])
			{
				itemMaxWidthDictionary[columnName] = measureCount;
				itemMaxWidthTextDictionary[columnName] = text;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				// Enter moves down one row and Shift+Enter moves up one row. Past either end, or
				// on an empty list, a Tab is sent so focus leaves the list. Returning true stops
				// further handling of the key.
				case Keys.Return:
				case Keys.Return | Keys.Shift:
					if (Items.Count == 0)
					{
						SendKeys.SendWait("{TAB}");
					}
					else
					{
						// With nothing focused, row 0 is focused first, so Enter then lands on row
						// 1.
						if (FocusedItem == null)
						{
							Items[0].Focused = true;
							Items[0].Selected = true;
						}

						// Example: with 3 rows and row 2 focused, Enter gives 3, which is not
						// below 3, so a Tab is sent.
						int newIndex = FocusedItem.Index + (keyData == Keys.Return ? 1 : -1);

						if (newIndex < 0 || newIndex >= Items.Count)
						{
							SendKeys.SendWait("{TAB}");
						}
						else
						{
							Items[newIndex].Focused = true;
							Items[newIndex].Selected = true;
						}
					}

					return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// Every column is cast to TypedColumnHeader here and in
			// ResizeColumnsByCharWidthAsNeeded.
			int visibleColCount = Columns.Cast<TypedColumnHeader>().Where(col => !col.Hidden).Count();

			if (visibleColCount == 0)
			{
				return Size.Empty;
			}

			// Width is at least the first visible column plus a vertical scrollbar, and otherwise
			// the sum of all column widths plus 2 per visible column plus a scrollbar, capped at
			// the proposed width. Height is at least header + horizontal scrollbar +
			// displayRowCount rows. For example, 24 + 17 + 5 × 17 = 126.
			return new Size(
				Math.Max(
					Columns.Cast<TypedColumnHeader>().Where(col => !col.Hidden).FirstOrDefault().Width + WindowsAPI.VerticalScrollBarWidth,
					Math.Min(
						proposedSize.Width,
						Columns.Cast<ColumnHeader>().Sum(columnHeader => columnHeader.Width) + visibleColCount * 2 + WindowsAPI.VerticalScrollBarWidth
					)
				),
				Math.Max(
					columnHeaderHeight + WindowsAPI.HorizontalScrollBarHeight + int.Parse(displayRowCountAttribute.Value) * itemHeight,
					proposedSize.Height
				)
			);
		}

		/// <summary>
		/// Runs only while NeedResizeColumnsByCharWidth is true and clears it at the end. Each
		/// column gets the larger of its header width and the width of its widest recorded text,
		/// both measured in the off-screen list.
		/// </summary>
		public void ResizeColumnsByCharWidthAsNeeded()
		{
			if (!NeedResizeColumnsByCharWidth)
			{
				return;
			}

			listViewForMesureColumnWidths.Items.Clear();
			listViewForMesureColumnWidths.Columns.Clear();

			foreach (ColumnHeader columnHeader in Columns)
			{
				listViewForMesureColumnWidths.Columns.Add(columnHeader.Text);
			}
			listViewForMesureColumnWidths.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

			int[] columnWidths = new int[Columns.Count];

			foreach (ColumnHeader columnHeader in listViewForMesureColumnWidths.Columns)
			{
				columnWidths[columnHeader.Index] = columnHeader.Width;
			}

			if (Items.Count > 0)
			{
				// The new item already has one sub-item, so Count − 1 more are added to give one
				// per column.
				ListViewItem item = listViewForMesureColumnWidths.Items.Add(String.Empty);

				foreach (int columnIndex in Enumerable.Range(0, columnWidths.Length - 1))
				{
					item.SubItems.Add(String.Empty);
				}

				foreach (int columnIndex in Enumerable.Range(0, columnWidths.Length))
				{
					item.SubItems[columnIndex].Text = itemMaxWidthTextDictionary[Columns[columnIndex].Name];
				}

				// The row-index column is measured with the last row's number, taken from that
				// item's text.
				if (ShowRowIndexFrom != null)
				{
					item.SubItems[0].Text = Items[Items.Count - 1].Text;
				}

				listViewForMesureColumnWidths.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

				foreach (int columnIndex in Enumerable.Range(0, columnWidths.Length))
				{
					columnWidths[columnIndex] = Math.Max(columnWidths[columnIndex], listViewForMesureColumnWidths.Columns[columnIndex].Width);
				}
			}

			foreach (int columnIndex in Enumerable.Range(0, columnWidths.Length))
			{
				var col = (TypedColumnHeader)Columns[columnIndex];

				// Hidden columns keep their width, and unchanged widths are not reassigned.
				if (!col.Hidden && columnWidths[columnIndex] != col.Width)
				{
					Columns[columnIndex].Width = columnWidths[columnIndex];
				}
			}

			NeedResizeColumnsByCharWidth = false;
		}

		/// <summary>
		/// Records the time as well as the flag, so a drag that began before this call is refused
		/// at its end even if reordering is allowed again.
		/// </summary>
		public void SetAllowUserToReorderColumn(bool value)
		{
			allowUserToReorderColumns = value;
			lastColumnHeaderReorderChangedDateTime = DateTime.Now;
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_HSCROLL:
				case WM_VSCROLL:
					// Repaints on each scroll message before the ListView handles it.
					Refresh();
					break;

				case WM_RBUTTONDOWN:
				case WM_LBUTTONDOWN:
					// The low 16 bits of lParam give x and the next 16 give y. For example,
					// 0x00280010 gives x 16 and y 40. The clicked row is focused and selected
					// before default handling, for both mouse buttons.
					int lParam = m.LParam.ToInt32();
					ListViewItem targetItem = HitTest(lParam & 0xffff, (int)((lParam & 0xffff0000) >> 16)).Item;
					if (targetItem != null)
					{
						targetItem.Focused = true;
						targetItem.Selected = true;
					}

					break;

				case WM_NOTIFY:
					// The notification header is read from lParam only for its code. Other notify
					// codes pass through to the base handler.
					uint code = ((WindowMessage.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(WindowMessage.NMHDR))).Code;
					switch (code)
					{
						case HDN_ENDDRAG:
							bool isInvalidDrag = !allowUserToReorderColumns
												|| columnHeaderBeginDragDateTimeList.Any(columnHeaderBeginDragDateTime =>  columnHeaderBeginDragDateTime < lastColumnHeaderReorderChangedDateTime);

							columnHeaderBeginDragDateTimeList.Clear();
							if (isInvalidDrag)
							{
								// A nonzero result for HDN_ENDDRAG stops the header from
								// reordering the column. Returning here skips base handling, so
								// the ListView never sees the drop.
								m.Result = (IntPtr)Convert.ToInt32(true);
								return;
							}
							break;

						case HDN_BEGINDRAG:
							columnHeaderBeginDragDateTimeList.Add(DateTime.Now);
							break;
					}

					break;
			}

			base.WndProc(ref m);
		}

	}
}
