/*
 * Converts between strings and single-byte device codes, with an optional language table that
 * overrides the given encoding for characters outside a plain printable range. Both public methods
 * first ask LcdCharacter for the table of the chosen Lang. With no table, the whole value goes to
 * the encoding in one call; with a table, they work character by character or byte by byte. Per
 * item, UseDefaultEncode decides between encoding and table, and FallbackChar replaces anything
 * the table lacks. Nothing changes after type initialization, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Util {
    public static class ExtensionLangController {
        /// <summary>
        /// None keeps pure encoding behavior; Turkish switches both conversions to the per-item
        /// table path.
        /// </summary>
        public enum Lang {
            None,
            Turkish,
        }

        /// <summary>
        /// With the Turkish table, each character in 0x20–0x7D other than backslash goes through
        /// defaultEncoding, a table character becomes its one paired byte, and anything else
        /// becomes the encoded fallback. Example: "Ağ" gives the encoding's bytes for 'A' then
        /// 0xD5, while '~' (0x7E) is outside the range and not in the table, so it becomes the
        /// bytes for a space.
        /// </summary>
        public static byte[] ConvertLcdCharToHex(string value, Encoding defaultEncoding, Lang exLang) {
            var byteList = new List<byte>();
            var convertedList = LcdCharacter.ConvertChars(exLang);
            // A null table means no extra language, so the encoding's own handling of unmappable
            // characters applies.
            if (convertedList == null) {
                byteList.AddRange(defaultEncoding.GetBytes(value));
            } else {
                foreach (var charInfo in value) {
                    if (LcdCharacter.UseDefaultEncode(charInfo, exLang)) {
                        // Each character is encoded alone, so how many bytes it adds depends on
                        // defaultEncoding.
                        byteList.AddRange(defaultEncoding.GetBytes(new char[] { charInfo }));
                        continue;
                    }
                    // Linear search by character; if a character appears more than once, the first
                    // pair wins.
                    var resultData = convertedList.Where(info => info.Item2 == charInfo).FirstOrDefault();
                    if (resultData == null) {
                        // The fallback is encoded, not added as a raw byte, so its bytes also come
                        // from defaultEncoding.
                        byteList.AddRange(defaultEncoding.GetBytes(new char[] { LcdCharacter.FallbackChar(exLang) }));
                        continue;
                    }
                    byteList.Add(resultData.Item1);
                }
            }
            return byteList.ToArray();
        }

        /// <summary>
        /// Both paths stop at the first zero byte, so a zero-padded buffer yields only its text.
        /// With the Turkish table this mirrors ConvertLcdCharToHex. Example with an
        /// ASCII-compatible encoding: { 0x41, 0xD5, 0x5C, 0x00, 0x42 } gives "Ağ¥", and the 0x42
        /// after the zero is never read.
        /// </summary>
        public static string ConvertLcdCharFromHex(byte[] value, Encoding defaultEncoding, Lang exLang) {
            var result = string.Empty;
            var convertedList = LcdCharacter.ConvertChars(exLang);
            if (convertedList == null) {
                // Everything is decoded, then only the part before the first '\0' is kept; an
                // empty array gives an empty string.
                result = defaultEncoding.GetString(value).Split(new char[] { '\0' })[0];
            } else {
                foreach (var byteInfo in value) {
                    if (byteInfo == 0) {
                        break;
                    }
                    var strInfo = string.Empty;
                    // The byte is widened to a char only to reuse the encoding-side range test.
                    // The decoding itself still goes through defaultEncoding, one byte at a time.
                    if (LcdCharacter.UseDefaultEncode((char)byteInfo, exLang)) {
                        strInfo = defaultEncoding.GetString(new byte[] { byteInfo });
                    } else {
                        // Reverse lookup by byte code; the first pair with that code wins.
                        var resultData = convertedList.Where(info => info.Item1 == byteInfo).FirstOrDefault();
                        if (resultData == null) {
                            strInfo = LcdCharacter.FallbackChar(exLang).ToString();
                        } else {
                            strInfo = resultData.Item2.ToString();
                        }
                    }
                    result += strInfo;
                }
            }
            return result;
        }

        private static class LcdCharacter {
            /// <summary>
            /// Returns true for every character unless the language is Turkish. For Turkish, only
            /// 0x20–0x7D except backslash counts, so control codes, 0x7E and above, and backslash
            /// go to the table. Excluding 0x5C frees that code for the table's own pair. A
            /// backslash in the input has no pair, so it becomes the fallback.
            /// </summary>
            public static bool UseDefaultEncode(char value, Lang exLang) {
                if (exLang != Lang.Turkish || (value >= 0x20 && value <= 0x7D && value != '\\')) {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// A space for Turkish, '?' for any other language.
            /// </summary>
            public static char FallbackChar(Lang exLang) {
                if (exLang == Lang.Turkish) {
                    return ' ';
                }
                return '?';
            }
            /// <summary>
            /// Returns the shared array itself, so callers must not change it; null signals that no
            /// table applies.
            /// </summary>
            public static Tuple<byte, char>[] ConvertChars(Lang exLang) {
                if (exLang == Lang.Turkish) {
                    return turkishConvertChars;
                }
                return null;
            }
            /// <summary>
            /// Pairs of device byte and character, searched in both directions. Only codes below
            /// 0x20, 0x5C and 0x7E upward ever reach this table, because the encoding handles the
            /// rest first.
            /// </summary>
            private static readonly Tuple<byte, char>[] turkishConvertChars = new[] {
                Tuple.Create((byte)0x2, 'À'),
                Tuple.Create((byte)0x3, 'Á'),
                Tuple.Create((byte)0x4, 'Â'),
                Tuple.Create((byte)0x5, 'Ã'),
                Tuple.Create((byte)0x6, 'Ê'),
                Tuple.Create((byte)0x7, 'Õ'),
                Tuple.Create((byte)0x12, 'á'),
                Tuple.Create((byte)0x13, 'í'),
                Tuple.Create((byte)0x14, 'ó'),
                Tuple.Create((byte)0x15, 'ú'),
                Tuple.Create((byte)0x16, 'ñ'),
                Tuple.Create((byte)0x17, 'Ñ'),
                Tuple.Create((byte)0x18, 'ª'),
                Tuple.Create((byte)0x19, 'º'),
                Tuple.Create((byte)0x1A, '¿'),
                Tuple.Create((byte)0x1C, '¬'),
                Tuple.Create((byte)0x1D, 'İ'),
                Tuple.Create((byte)0x1E, '«'),
                Tuple.Create((byte)0x1F, '»'),
                Tuple.Create((byte)0x5C, '¥'),
                Tuple.Create((byte)0x80, 'Ç'),
                Tuple.Create((byte)0x81, 'ü'),
                Tuple.Create((byte)0x82, 'é'),
                Tuple.Create((byte)0x83, 'â'),
                Tuple.Create((byte)0x84, 'ä'),
                Tuple.Create((byte)0x85, 'à'),
                Tuple.Create((byte)0x86, 'å'),
                Tuple.Create((byte)0x87, 'ç'),
                Tuple.Create((byte)0x88, 'ê'),
                Tuple.Create((byte)0x89, 'ë'),
                Tuple.Create((byte)0x8A, 'è'),
                Tuple.Create((byte)0x8B, 'ï'),
                Tuple.Create((byte)0x8C, 'î'),
                Tuple.Create((byte)0x8D, 'ì'),
                Tuple.Create((byte)0x8E, 'Ä'),
                Tuple.Create((byte)0x8F, 'Å'),
                Tuple.Create((byte)0x90, 'É'),
                Tuple.Create((byte)0x91, 'ə'),
                Tuple.Create((byte)0x92, 'Ə'),
                Tuple.Create((byte)0x93, 'ô'),
                Tuple.Create((byte)0x94, 'ö'),
                Tuple.Create((byte)0x95, 'ò'),
                Tuple.Create((byte)0x96, 'û'),
                Tuple.Create((byte)0x97, 'ù'),
                Tuple.Create((byte)0x98, 'ÿ'),
                Tuple.Create((byte)0x99, 'Ö'),
                Tuple.Create((byte)0x9A, 'Ü'),
                Tuple.Create((byte)0x9B, '¢'),
                Tuple.Create((byte)0x9C, '£'),
                Tuple.Create((byte)0x9E, '‚'),
                Tuple.Create((byte)0x9F, 'ƒ'),
                Tuple.Create((byte)0xA0, '„'),
                Tuple.Create((byte)0xA1, '…'),
                Tuple.Create((byte)0xA2, '†'),
                Tuple.Create((byte)0xA3, '‡'),
                Tuple.Create((byte)0xA4, 'Æ'),
                Tuple.Create((byte)0xA5, '‰'),
                Tuple.Create((byte)0xA6, '‹'),
                Tuple.Create((byte)0xA7, 'Ś'),
                Tuple.Create((byte)0xA8, 'Ť'),
                Tuple.Create((byte)0xA9, 'Ź'),
                Tuple.Create((byte)0xAA, '“'),
                Tuple.Create((byte)0xAB, '”'),
                Tuple.Create((byte)0xAC, '•'),
                Tuple.Create((byte)0xAD, '–'),
                Tuple.Create((byte)0xAE, '—'),
                Tuple.Create((byte)0xAF, 'æ'),
                Tuple.Create((byte)0xB0, '™'),
                Tuple.Create((byte)0xB1, '›'),
                Tuple.Create((byte)0xB2, 'ś'),
                Tuple.Create((byte)0xB3, 'ť'),
                Tuple.Create((byte)0xB4, 'ź'),
                Tuple.Create((byte)0xB5, 'ˇ'),
                Tuple.Create((byte)0xB6, '˘'),
                Tuple.Create((byte)0xB7, 'Ł'),
                Tuple.Create((byte)0xB8, 'Ą'),
                Tuple.Create((byte)0xB9, 'Ż'),
                Tuple.Create((byte)0xBA, '˛'),
                Tuple.Create((byte)0xBB, 'ł'),
                Tuple.Create((byte)0xBC, 'ą'),
                Tuple.Create((byte)0xBD, 'Ľ'),
                Tuple.Create((byte)0xBE, '˝'),
                Tuple.Create((byte)0xBF, 'ľ'),
                Tuple.Create((byte)0xC0, 'ż'),
                Tuple.Create((byte)0xC1, 'Ŕ'),
                Tuple.Create((byte)0xC2, 'Ă'),
                Tuple.Create((byte)0xC3, 'Ĺ'),
                Tuple.Create((byte)0xC4, 'Ć'),
                Tuple.Create((byte)0xC5, 'Č'),
                Tuple.Create((byte)0xC6, 'Ę'),
                Tuple.Create((byte)0xC7, 'Ě'),
                Tuple.Create((byte)0xC8, 'Ď'),
                Tuple.Create((byte)0xC9, 'Đ'),
                Tuple.Create((byte)0xCA, 'Ń'),
                Tuple.Create((byte)0xCB, 'Ň'),
                Tuple.Create((byte)0xCC, 'Ő'),
                Tuple.Create((byte)0xCD, 'Ř'),
                Tuple.Create((byte)0xCE, 'Ů'),
                Tuple.Create((byte)0xCF, 'Ű'),
                Tuple.Create((byte)0xD0, 'Ţ'),
                Tuple.Create((byte)0xD1, 'ŕ'),
                Tuple.Create((byte)0xD2, 'Ğ'),
                Tuple.Create((byte)0xD5, 'ğ'),
                Tuple.Create((byte)0xD6, 'ı'),
                Tuple.Create((byte)0xD7, 'ş'),
                Tuple.Create((byte)0xD8, '€'),
                Tuple.Create((byte)0xD9, 'ă'),
                Tuple.Create((byte)0xDA, 'ĺ'),
                Tuple.Create((byte)0xDB, 'ć'),
                Tuple.Create((byte)0xDC, 'č'),
                Tuple.Create((byte)0xDD, 'ę'),
                Tuple.Create((byte)0xDE, 'ě'),
                Tuple.Create((byte)0xDF, 'ď'),
                Tuple.Create((byte)0xE0, 'đ'),
                Tuple.Create((byte)0xE2, 'Ş'),
                Tuple.Create((byte)0xE3, 'ň'),
                Tuple.Create((byte)0xE4, 'ő'),
                Tuple.Create((byte)0xE5, 'ř'),
                Tuple.Create((byte)0xE6, 'ů'),
                Tuple.Create((byte)0xE7, 'ű'),
                Tuple.Create((byte)0xE8, 'ţ'),
                Tuple.Create((byte)0xE9, '˙'),
                Tuple.Create((byte)0xEA, 'ń'),
                Tuple.Create((byte)0xEB, '¡'),
                Tuple.Create((byte)0xED, '₤'),
                Tuple.Create((byte)0xF0, 'ɒ'),
                Tuple.Create((byte)0xF1, 'ɑ'),
                Tuple.Create((byte)0xF2, 'θ'),
                Tuple.Create((byte)0xF4, 'Ω'),
                Tuple.Create((byte)0xF6, 'Σ'),
                Tuple.Create((byte)0xF7, 'π'),
                Tuple.Create((byte)0xF9, 'у'),
                Tuple.Create((byte)0xFD, '÷'),
            };
        }
    }
}
