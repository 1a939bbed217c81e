/*
 * Provides ListView column header types that turn stored element values into display text and
 * compare display texts for sorting, plus a comparer and a header-window hook.
 * ListViewItemComparer takes the sort column's TypedColumnHeader, applies its Compare to the two
 * sub-item texts and negates the result for descending order. Subclasses change display text,
 * ordering or drawing by overriding GetDisplayValue, Compare or DrawListViewSubItem.
 * XHeaderControl attaches to the list view's native header window to intercept its cursor
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Util;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.List
{
    class ListViewItemComparer : IComparer
    {
        private readonly TypedColumnHeader ColumnHeader;

        public ListViewItemComparer(ColumnHeader header)
        {
            // The header must be a TypedColumnHeader, or the cast throws InvalidCastException here
            // rather than during sorting.
            this.ColumnHeader = (TypedColumnHeader)header;
        }

        #region IComparer member

        public int Compare(object x, object y)
        {
            ListViewItem item1 = (ListViewItem)x;
            ListViewItem item2 = (ListViewItem)y;

            // The column's Index picks the sub-item to compare; SortOrder.None is treated like
            // ascending.
            int target = this.ColumnHeader.Index;
            int internalResult = this.ColumnHeader.Compare(item1.SubItems[target].Text, item2.SubItems[target].Text);
            int result = 0;
            switch (this.ColumnHeader.SortOrder)
            {
                case SortOrder.None:
                case SortOrder.Ascending:
                    result = internalResult;
                    break;
                case SortOrder.Descending:
                    result = -internalResult;
                    break;
            }
            return result;
        }

        #endregion IComparer member
    }

    class XHeaderControl : NativeWindow
    {
        XListView parentListView;

        public XHeaderControl(XListView lv)
        {
            parentListView = lv;

            // LVM_GETHEADER returns the header control's window handle; AssignHandle routes that
            // window's messages through WndProc below.
            IntPtr hWnd = WindowMessage.SendMessage(lv.Handle, WindowMessage.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            this.AssignHandle(hWnd);
        }

        protected override void WndProc(ref Message m)
        {

            switch (m.Msg)
            {
                case WindowMessage.SETCURSOR:
                    // When hidden columns are in use, SETCURSOR is answered with true and base
                    // handling is skipped, so the header's default cursor handling does not run.
                    if (parentListView.UseHiddenColumn)
                    {
                        m.Result = (IntPtr)Convert.ToInt32(true);
                        return;
                    }
                    break;
            }

            base.WndProc(ref m);
        }
    }

    abstract class TypedColumnHeader : ColumnHeader
    {
        public bool Hidden { get; set; }

        /// <summary>
        /// Starts as None, which ListViewItemComparer treats as ascending.
        /// </summary>
        public SortOrder SortOrder;

        public TypedColumnHeader()
        {
            SortOrder = SortOrder.None;
        }

        public virtual string GetDisplayValue(string elementValue)
        {
            return elementValue;
        }

        public virtual void DrawListViewSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        public void SetEnabledStyle(int itemIndex, bool enabled)
        {
            // Colour-box sub-items are skipped so they keep the colours set by
            // ColorBoxColumnHeader.SetStyle; others turn gray when disabled. The header must
            // already belong to a ListView.
            if (!(this is ColorBoxColumnHeader))
            {
                ListView.Items[itemIndex].SubItems[Index].ForeColor = enabled ? SystemColors.ControlText : SystemColors.GrayText;
            }
        }

        public abstract int Compare(string displayValue1, string displayValue2);
    }

    class NumericColumnHeader : TypedColumnHeader
    {
        public NumericColumnHeader()
        {
            TextAlign = HorizontalAlignment.Right;
        }

        public override string GetDisplayValue(string elementValue)
        {
            return elementValue;
        }

        public override int Compare(string displayValue1, string displayValue2)
        {
            // TryParse sets the value to 0 on failure, so non-numeric text sorts as 0; e.g. "abc"
            // against "5" gives -5.
            int i1;
            int.TryParse(displayValue1, out i1);
            int i2;
            int.TryParse(displayValue2, out i2);
            return i1 - i2;
        }
    }

    class MaidColumnHeader : NumericColumnHeader
    {
        public override string GetDisplayValue(string elementValue)
        {
            // Pads to at least four digits, e.g. "7" shows "0007"; longer values are unchanged and
            // still parse to the same number for sorting.
            return elementValue.PadLeft(4, '0');
        }
    }

    class StringColumnHeader : TypedColumnHeader
    {
        public StringColumnHeader()
        {
        }

        public override string GetDisplayValue(string elementValue)
        {
            return elementValue;
        }

        public override int Compare(string displayValue1, string displayValue2)
        {
            // Uses the current culture's comparison rules.
            return string.Compare(displayValue1, displayValue2);
        }
    }

    class SelectColumnHeader : StringColumnHeader
    {
        protected readonly IValueConverter ValueConverter;
        private static readonly string unknownValueFormat = @"Unknown Value : {0}";

        public SelectColumnHeader(IValueConverter valueConverter)
        {
            ValueConverter = valueConverter;
        }

        public override string GetDisplayValue(string elementValue)
        {
            // This fallback text stays when a SelectValueConverter gets a non-integer value or an
            // option it reports as hidden; any other converter is always used.
            string displayValue = string.Format(unknownValueFormat, elementValue);

            SelectValueConverter selectValueConverter = ValueConverter as SelectValueConverter;
            if (selectValueConverter != null)
            {
                int intvalue;
                if (int.TryParse(elementValue, out intvalue))
                {
                    if (selectValueConverter.IsOptionVisible(intvalue))
                    {
                        displayValue = ValueConverter.GetDisplayValue(elementValue);
                    }
                }
            }
            else
            {
                displayValue = ValueConverter.GetDisplayValue(elementValue);
            }
            
            return displayValue;
        }
    }

    class CheckBoxColumnHeader : StringColumnHeader
    {
        private string onValue;
        private string offValue;

        public CheckBoxColumnHeader(string onValue, string offValue)
        {
            this.onValue = onValue;
            this.offValue = offValue;
        }

        public override string GetDisplayValue(string elementValue)
        {
            // Any value other than onValue, including unknown ones, shows OFF.
            return (onValue == elementValue) ? @"ON" : @"OFF";
        }
    }

    class DcColumnHeader : TypedColumnHeader
    {
        public override int Compare(string displayValue1, string displayValue2)
        {
            // Characters are mapped before the ordinal compare: '*' to 'A' and '#' to 'B' so they
            // sort among uppercase letters after digits, and 'T' to '~', which is above letters
            // and digits in ordinal order.
            string convertedVal1 = convertDcCharForSort(displayValue1);
            string convertedVal2 = convertDcCharForSort(displayValue2);

            if (convertedVal1.Length < convertedVal2.Length)
            {
                convertedVal1.PadRight(convertedVal2.Length, ' ');
            }
            else if (convertedVal1.Length > convertedVal2.Length)
            {
                convertedVal2.PadRight(convertedVal1.Length, ' ');
            }


            return string.CompareOrdinal(convertedVal1, convertedVal2);
        }

        private string convertDcCharForSort(string dc)
        {
            return new System.Text.StringBuilder(dc)
                .Replace('*', 'A')
                .Replace('#', 'B')
                .Replace('T', '~')
                .ToString();
        }
    }

    class IpAddressColumnHeader : StringColumnHeader
    {
        public override string GetDisplayValue(string elementValue)
        {
            List<byte> address = SplitIpAddress(elementValue);

            return string.Format(@"{0,3}.{1,3}.{2,3}.{3,3}", address[0], address[1], address[2], address[3]);
        }

        private List<byte> SplitIpAddress(string ipAddress)
        {
            List<byte> ip = new List<byte>();
            foreach (string elem in ipAddress.Split(new char[] { '.' }))
            {
                // byte.Parse throws on a non-numeric part or one above 255, and any count other
                // than four parts throws ApplicationException, so invalid text fails here.
                ip.Add(byte.Parse(elem));
            }
            if (ip.Count != 4)
                throw new ApplicationException();
            return ip;
        }
    }

    class IpV6AddressColumnHeader : StringColumnHeader
    {
        public override string GetDisplayValue(string elementValue)
        {
            string ipV6Address = IpV6AddressConverter.ToString(elementValue);
            // A null result from the converter is shown as an empty cell.
            return (ipV6Address == null) ? string.Empty : ipV6Address;
        }
    }

    class ColorBoxColumnHeader : SelectColumnHeader
    {
        private readonly ColorBoxValueConverter colorBoxValueConverter;

        public ColorBoxColumnHeader(ColorBoxValueConverter colorBoxValueConverter)
            : base(colorBoxValueConverter)
        {
            this.colorBoxValueConverter = colorBoxValueConverter;
        }

        public override void DrawListViewSubItem(DrawListViewSubItemEventArgs e)
        {
            // The background uses the BackColor set by SetStyle; the text is then drawn by hand
            // with a 4-pixel left margin.
            e.DrawBackground();

            // 左に少し余白を付ける
            Rectangle bounds = new Rectangle(e.Bounds.X + 4, e.Bounds.Y, e.Bounds.Width - 4, e.Bounds.Height);

            TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, bounds, e.SubItem.ForeColor,
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix |
                TextFormatFlags.NoFullWidthCharacterBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }

        public void SetStyle(ListViewItem.ListViewSubItem subItem, string value)
        {
            subItem.BackColor = colorBoxValueConverter.GetBackColor(value);
            // With descriptions off, the text colour equals the background, so only a colour
            // swatch is visible.
            subItem.ForeColor = !colorBoxValueConverter.IsShowDescription
                ? subItem.BackColor
                : colorBoxValueConverter.GetForeColor(value);
        }
    }

    class PasswordColumnHeader : StringColumnHeader
    {
        private readonly int maxBytes;

        public PasswordColumnHeader(int maxBytes)
        {
            this.maxBytes = maxBytes;
        }

        public override string GetDisplayValue(string elementValue)
        {
            // Display text is the masked string from TextEvaluator, given maxBytes, in place of
            // the stored value.
            return TextEvaluator.GetMaskedPasswordString(elementValue, maxBytes);
        }
    }
}
