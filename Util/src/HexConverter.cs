/*
 * Converts between hex text of signal bytes and display strings, in both directions. The named
 * types first validate the hex through toBytes and then branch per type. The numbered LENS types
 * pack module group, unit, group and level into two bytes and pad them to the type's byte size.
 * The character types pick their encoding from the current thread's culture at each call, and the
 * class holds no state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Util {
    /// <summary>
    /// 16進文字列(信号のバイト列、例: "0A1B")と各種の値の文字列とを相互に変換する。
    /// Every TryParse method returns false, with result null, when the text does not fit the type.
    /// </summary>
    public static class HexConverter {
        /// <summary>
        /// 名前で指定する変換の種類
        /// </summary>
        public enum ConvertTypes {
            /// <summary>符号なし10進数(例: "1A" は "26")</summary>
            DEC,
            /// <summary>ビット列、上位ビットから(例: "01" は "00000001")</summary>
            BIT,
            /// <summary>ビット列、各バイトを下位ビットから(例: "01" は "10000000")</summary>
            BIT_LE,
            /// <summary>文字列(日本語環境は 932、他は 1252。最初の 0x00 まで)</summary>
            CHAR,
            /// <summary>LCD 文字列(拡張言語の LCD 文字表による)</summary>
            LCD_CHAR,
        }

        /// <summary>
        /// 番号で指定する変換の種類(番号は CDL の属性の型番号)
        /// </summary>
        public enum ConvertSpecialTypes {
            /// <summary>LENS "MMUGGL"、4 バイト</summary>
            LENS = 10,
            /// <summary>LENS "MMUGGL"、2 バイト</summary>
            LENS_2BYTE = 38,
            /// <summary>LENS "MMUGG"、4 バイト</summary>
            LENS_5DIG = 39,
            /// <summary>LENS "MMUGG"、2 バイト</summary>
            LENS_5DIG_2BYTE = 40,
        }

        /// <summary>
        /// 16進文字列を type の値の文字列に変換する
        /// </summary>
        public static bool TryParseFromHexString(string value, ConvertTypes type, ExtensionLangController.Lang exLang, out string result) {
            result = null;
            // Every named type first needs even-length hex text, so "A" fails even for DEC.
            var bytes = toBytes(value);
            if (bytes == null) {
                return false;
            }
            uint number;
            switch (type) {
                case ConvertTypes.DEC:
                    // The whole text is read as one hex number: "1A2B" gives "6699". More than 8
                    // hex digits overflow uint and return false.
                    if (!uint.TryParse(value, NumberStyles.AllowHexSpecifier, null, out number)) {
                        return false;
                    }
                    result = number.ToString();
                    break;
                case ConvertTypes.BIT:
                case ConvertTypes.BIT_LE:
                    // Example: "0180" gives "0000000110000000"; BIT_LE reverses each 8-digit
                    // group, giving "1000000000000001".
                    result = string.Concat(bytes.Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
                    if (type == ConvertTypes.BIT_LE) {
                        result = string.Concat(result.SplitCharCnt(8).Select(str => new string(str.Reverse().ToArray())));
                    }
                    break;
                case ConvertTypes.CHAR:
                    // Text after the first 0x00 is dropped, so NUL padding does not appear in the
                    // result.
                    result = getEncoding().GetString(bytes).Split('\0')[0];
                    break;
                case ConvertTypes.LCD_CHAR:
                    result = ExtensionLangController.ConvertLcdCharFromHex(bytes, getEncoding(), exLang);
                    break;
            }
            // LCD_CHAR returns false when the LCD conversion returns null.
            return result != null;
        }

        /// <summary>
        /// 16進文字列を type の値の文字列に変換する。size はバイト数(省略時は型のバイト数)
        /// </summary>
        public static bool TryParseFromHexString(string value, ConvertSpecialTypes type, int formatId, int? size, out string result) {
            result = null;
            var bytes = toBytes(value);
            // The length must equal size, or else 4 bytes for LENS and LENS_5DIG and 2 bytes
            // otherwise; only the first two bytes are decoded.
            if (bytes == null || bytes.Length < 2 || bytes.Length != (size ?? getByteSize(type))) {
                return false;
            }
            // byte 0: Group(上位 5bit) Level(下位 3bit)、byte 1: ModuleGroup(上位 6bit) Unit(下位 2bit)
            result = string.Format("{0:D2}{1:D1}{2:D2}", bytes[1] >> 2, bytes[1] & 0x03, bytes[0] >> 3);
            if (type == ConvertSpecialTypes.LENS || type == ConvertSpecialTypes.LENS_2BYTE) {
                result += (bytes[0] & 0x07).ToString("D1");
            }
            return true;
        }

        /// <summary>
        /// type の値の文字列を16進文字列(大文字)に変換する
        /// </summary>
        public static bool TryParseToHexString(string value, ConvertTypes type, ExtensionLangController.Lang exLang, out string result) {
            result = null;
            byte[] bytes = null;
            uint number;
            switch (type) {
                case ConvertTypes.DEC:
                    // Text that does not parse as a uint gives false.
                    if (!uint.TryParse(value, out number)) {
                        return false;
                    }
                    result = number.ToString("X");
                    // Pads to whole bytes: 300 is 12C, which becomes "012C"; 26 gives "1A".
                    result = result.PadLeft(result.Length + result.Length % 2, '0');
                    return true;
                case ConvertTypes.BIT:
                case ConvertTypes.BIT_LE:
                    // Bit text must be non-empty, a multiple of 8 long and only 0 and 1.
                    // "00000001" gives "01" for BIT and "80" for BIT_LE.
                    if (value.Length == 0 || value.Length % 8 != 0 || value.Any(c => c != '0' && c != '1')) {
                        return false;
                    }
                    bytes = value.SplitCharCnt(8).Select(str => Convert.ToByte(type == ConvertTypes.BIT_LE ? new string(str.Reverse().ToArray()) : str, 2)).ToArray();
                    break;
                case ConvertTypes.CHAR:
                    // No terminating 0x00 is added.
                    bytes = getEncoding().GetBytes(value);
                    break;
                case ConvertTypes.LCD_CHAR:
                    bytes = ExtensionLangController.ConvertLcdCharToHex(value, getEncoding(), exLang);
                    break;
            }
            if (bytes == null) {
                return false;
            }
            result = string.Concat(bytes.Select(b => b.ToString("X2")));
            return true;
        }

        /// <summary>
        /// type の値の文字列を16進文字列(大文字)に変換する。size はバイト数(省略時は型のバイト数、余りは 00)
        /// </summary>
        public static bool TryParseToHexString(string value, ConvertSpecialTypes type, int formatId, int? size, out string result) {
            result = null;
            bool hasLevel = type == ConvertSpecialTypes.LENS || type == ConvertSpecialTypes.LENS_2BYTE;
            byte moduleGroup, unit, group, level = 0;
            // The digit positions are fixed as MM, U, GG and, for the level types, L. Example:
            // "063012" as LENS_2BYTE packs to "0A1B".
            if (value.Length != (hasLevel ? 6 : 5) ||
                !byte.TryParse(value.Substring(0, 2), out moduleGroup) ||
                !byte.TryParse(value.Substring(2, 1), out unit) ||
                !byte.TryParse(value.Substring(3, 2), out group) ||
                (hasLevel && !byte.TryParse(value.Substring(5, 1), out level))) {
                return false;
            }
            // A value too large for its bits is cut by the byte cast. The text is right-padded
            // with zeros to the byte count, e.g. "0A1B0000" for LENS; a size below 2 leaves the
            // four digits.
            result = string.Format("{0:X2}{1:X2}", (byte)((group << 3) | level), (byte)((moduleGroup << 2) | unit)).PadRight((size ?? getByteSize(type)) * 2, '0');
            return true;
        }

        /// <summary>
        /// 16進文字列をバイト配列に変換する。2文字ずつの16進数でない場合は null
        /// </summary>
        private static byte[] toBytes(string value) {
            // Null, empty and odd-length text give null, as does any pair of characters that is
            // not hex.
            if (string.IsNullOrEmpty(value) || value.Length % 2 != 0) {
                return null;
            }
            var bytes = new byte[value.Length / 2];
            for (int index = 0; index < bytes.Length; index++) {
                if (!byte.TryParse(value.Substring(index * 2, 2), NumberStyles.AllowHexSpecifier, null, out bytes[index])) {
                    return null;
                }
            }
            return bytes;
        }

        private static int getByteSize(ConvertSpecialTypes type) {
            return (type == ConvertSpecialTypes.LENS || type == ConvertSpecialTypes.LENS_5DIG) ? 4 : 2;
        }

        /// <summary>
        /// 日本語環境は 932、他は 1252(信号の文字列と同じ)
        /// </summary>
        private static Encoding getEncoding() {
            // The culture is read from the calling thread at each call, so the same bytes can
            // decode differently on threads with other cultures.
            return Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252);
        }
    }
}
