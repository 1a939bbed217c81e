using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Util
{
    public static class ClipboardUtil
    {
        /// <summary>
        /// Returns null when the clipboard holds no text, and otherwise one list of cells per row.
        /// </summary>
        public static List<List<string>> GetClipBoardStringList()
        {
            var clipboardText = Clipboard.GetText();

            if (string.IsNullOrEmpty(clipboardText))
            {
                return null;
            }

            // NOTE: end of data contains "\r\n" so it produces extra List<string> which is empty.

            var lines = clipboardText.Replace("\r\n", "\n").Replace('\r', '\n').Split(new char[] { '\n' });
            var result = new List<List<string>>();

            foreach (var line in lines)
            {
                result.Add(new List<string>(line.Split(new char[] { '\t' })));
            }

            var count = result.Count;
            // Only a single trailing empty row is dropped, so blank rows in the middle stay. For
            // "a\tb\r\n" the split gives ["a","b"] and [""], and the last one is removed.
            if (count > 0)
            {
                if (result[count - 1].Count == 0 || (result[count - 1].Count == 1 && result[count - 1][0].Length == 0))
                {
                    result.RemoveAt(count - 1);
                }
            }

            return result;
        }
    }
}
