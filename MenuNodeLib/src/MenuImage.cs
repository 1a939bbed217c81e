namespace MenuNodeLib
{
    /// <summary>
    /// メニューの画像リソースのindex
    /// </summary>
    public enum MenuImage
    {
        /// <summary>
        /// フォルダ
        /// </summary>
        FolderClosed = 0,

        /// <summary>
        /// フォルダ（開いた状態）
        /// </summary>
        FolderOpened = 1,

        /// <summary>
        /// コマンド
        /// </summary>
        Telephone = 2,

        /// <summary>
        /// プレリリース確認フォルダ
        /// </summary>
        PrereleaseFolderClosed = 3,

        /// <summary>
        /// プレリリース確認フォルダ（開いた状態）
        /// </summary>
        PrereleaseFolderOpened = 4
    }
}
