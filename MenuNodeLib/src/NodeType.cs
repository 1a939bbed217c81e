namespace MenuNodeLib
{
    /// <summary>
    /// メニュー上の要素の種別
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// メニュー（サブメニューを持つ）
        /// </summary>
        Menu = 0,

        /// <summary>
        /// コマンド
        /// </summary>
        Command = 1,

        /// <summary>
        /// 区切り線
        /// </summary>
        Divide = 2
    }
}
