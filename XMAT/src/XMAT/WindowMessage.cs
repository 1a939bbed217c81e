/*
 * Gathers Win32 window message and notification codes, the user32 SendMessage and PostMessage
 * imports, and managed layouts of NMHDR and WINDOWPOS for code that handles raw window messages.
 */
using System;
using System.Runtime.InteropServices;

namespace XMAT
{
    public static class WindowMessage
    {
        public const int CHAR = 0x0102;
        public const int PASTE = 0x0302;
        public const int KEYDOWN = 0x0100;
        public const int SYSKEYDOWN = 0x0104;
        public const int LBUTTONDBLCLK = 0x0203;
        public const int MOUSEWHEEL = 0x020A;
        public const int IME_CHAR = 0x0286;
        public const int ERASEBKGND = 0x0014;
        public const int LBUTTONDOWN = 0x0201;
        public const int RBUTTONDOWN = 0x0204;
        public const int SYSCOMMAND = 0x0112;
        public const int CLOSE = 0x0010;
        public const int HSCROLL = 0x0114;
        public const int VSCROLL = 0x0115;
        public const int SETCURSOR = 0x0020;
        public const int WINDOWPOSCHANGING = 0x00046;
        public const int NOTIFY = 0x004E;
        /// <summary>
        /// This is LVM_FIRST (0x1000) plus 31, and the list view replies with its header control's
        /// handle.
        /// </summary>
        public const uint LVM_GETHEADER = 0x1000 + 31;
        /// <summary>
        /// Header notification codes are negative (HDN_FIRST is -300), so the unchecked cast keeps
        /// the two's complement bits that NMHDR.Code carries as a uint.
        /// </summary>
        public const uint HDN_BEGINDRAG = unchecked((uint)-310);
        public const uint HDN_ENDDRAG = unchecked((uint)-311);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Unlike SendMessage, which waits until the window has processed the message, this only
        /// queues it and returns.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        public static class SystemCommand
        {
            public const int RESTORE = 0xF120;
            public const int MAXIMIZE = 0xF030;
            public const int MINIMIZE = 0xF020;
            public const int CLOSE = 0xF060;
        }

        public struct NMHDR
        {
            public IntPtr hwnd;
            /// <summary>
            /// This field is kept pointer-sized so the struct matches native NMHDR in 32-bit and
            /// 64-bit processes, and IdFrom narrows it to uint.
            /// </summary>
            private UIntPtr idFrom;
            public uint Code; // NM_ code

            public uint IdFrom
            {
                get { return (uint)idFrom; }
                set { idFrom = (UIntPtr)value; }
            }
        }

        public struct WindowPos
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public uint flags;
        }
    }
}
