using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Util {
    /// <summary>
    /// IPv6 アドレスの文字列・バイト配列・セクション(16bit × 8)の相互変換。
    /// Every method returns null when the text is not an IPv6 address.
    /// </summary>
    public static class IpV6AddressConverter {
        /// <summary>
        /// 文字列を 16 バイトの配列(ネットワークバイトオーダー)に変換する
        /// </summary>
        public static byte[] ToBytes(string value) {
            IPAddress address;
            if (value == null || !IPAddress.TryParse(value, out address) || address.AddressFamily != AddressFamily.InterNetworkV6) {
                return null;
            }
            return address.GetAddressBytes();
        }

        /// <summary>
        /// 16 バイトの配列を正規化された文字列(小文字、連続する 0 は "::" に省略)に変換する
        /// </summary>
        public static string ToString(byte[] value) {
            return new IPAddress(value).ToString();
        }

        /// <summary>
        /// 文字列を正規化する。例: "2001:0DB8:0000:0000:0000:0000:0000:0001" は "2001:db8::1"
        /// </summary>
        public static string ToString(string value) {
            var bytes = ToBytes(value);
            return (bytes == null) ? null : ToString(bytes);
        }

        /// <summary>
        /// 文字列を 8 つのセクションの値に変換する
        /// </summary>
        public static ushort[] ToSections(string value) {
            var bytes = ToBytes(value);
            return (bytes == null) ? null : Enumerable.Range(0, 8).Select(index => (ushort)(bytes[index * 2] << 8 | bytes[index * 2 + 1])).ToArray();
        }
    }
}
