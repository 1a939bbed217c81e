namespace MenuNodeLib
{
    /// <summary>
    /// 型アサインツールのモード種別。
    /// メニュー配置の列の定義とあわせておくこと
    /// </summary>
    public enum ExecuteType
    {
        /// <summary>
        /// 型アサインツールのMAT・XMLモード
        /// </summary>
        MAT = 0,

        /// <summary>
        /// 型アサインツールのアサインモード
        /// </summary>
        XML_Assign = 1,

        /// <summary>
        /// 型アサインツールのXML出力モード
        /// </summary>
        XML_Listup = 2,

        /// <summary>
        /// 型アサインツールのメンテナンスモード
        /// </summary>
        XML_Maintenance = 3,

        /// <summary>
        /// 実行不可
        /// </summary>
        None = 4,

        /// <summary>
        /// 一括処理（データファイルの設定）
        /// </summary>
        Batch = 5,

        /// <summary>
        /// 一括処理（リストアップ）
        /// </summary>
        BatchListup = 6
    }
}
