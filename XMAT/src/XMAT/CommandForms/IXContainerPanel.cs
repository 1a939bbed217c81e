using System.Drawing;

namespace XMAT.CommandForms
{
    /// <summary>
    /// 子コントロールを持つことができるパネル
    /// </summary>
    interface IXContainerPanel
    {
        /// <summary>コンテナサイズを再計算し、コントロールのレイアウトを行う。</summary>
        /// <param name="size">パネルが配置可能なサイズ</param>
        void LayoutWithinSpecifiedSize(Size size);

        /// <summary>コントロールの２行目以降のレイアウトが必要な場合はtrue。</summary>
        bool Wrap { get; set; }
        /// <summary>デフォルトサイズより大きくできる場合はtrue。</summary>
        bool IsHeightExpandable { get; }
    }
}
