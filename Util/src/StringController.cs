using System.Collections.Generic;

namespace Util {
    public static class StringController {
        /// <summary>
        /// 文字列を指定文字数ごとに分割する(最後の要素は指定文字数より短い場合がある)
        /// For example, "1234567890" by 4 gives "1234", "5678" and "90". An empty string gives no
        /// element.
        /// </summary>
        public static List<string> SplitCharCnt(this string value, int count) {
            var result = new List<string>();
            for (int index = 0; index < value.Length; index += count) {
                result.Add(value.Substring(index, System.Math.Min(count, value.Length - index)));
            }
            return result;
        }
    }
}
