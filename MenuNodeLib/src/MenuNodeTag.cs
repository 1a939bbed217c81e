/*
 * Stores a menu entry's kind, execution mode, folder, file and prerelease flag so MenuNode can
 * read them from its tag at any time. Every field is readonly and set once by a constructor, so a
 * tag cannot change after it is attached.
 */
namespace MenuNodeLib
{
    /// <summary>
    /// メニューのノードタグ。いつでもこの情報が参照できるように
    /// TreeViewのnodeのtagに保持させている。
    /// </summary>
    public class MenuNodeTag
    {
        public readonly NodeType NodeType;
        public readonly ExecuteType ExecuteType;
        public readonly string Folder;
        public readonly string File;
        public readonly bool IsPrerelease;

        /// <summary>
        /// 通常のコンストラクタ
        /// </summary>
        /// <param name="nodeType">区切り線・メニュー・コマンド</param>
        /// <param name="executeType">コマンドの場合、型アサインツールのモード</param>
        /// <param name="folder">コマンドの場合、実行フォルダ</param>
        /// <param name="file">コマンドの場合、実行ファイル</param>
        public MenuNodeTag(NodeType nodeType, ExecuteType executeType, string folder, string file)
        {
            // IsPrerelease keeps its default of false here, so a non-executable node built with
            // this constructor shows the plain folder icon.
            NodeType = nodeType;
            ExecuteType = executeType;
            Folder = folder;
            File = file;
        }

        /// <summary>
        /// プレリリースかどうかを記録するコンストラクタ
        /// </summary>
        /// <param name="nodeType">区切り線・メニュー・コマンド</param>
        /// <param name="executeType">コマンドの場合、型アサインツールのモード</param>
        /// <param name="folder">コマンドの場合、実行フォルダ</param>
        /// <param name="file">コマンドの場合、実行ファイル</param>
        /// <param name="isPrerelease">プレリリースコマンド確認メニュー以下の要素か</param>
        public MenuNodeTag(NodeType nodeType, ExecuteType executeType, string folder, string file, bool isPrerelease)
        {
            NodeType = nodeType;
            ExecuteType = executeType;
            Folder = folder;
            File = file;
            // Only this constructor can set IsPrerelease to true. MenuNode reads the flag only
            // when ExecuteType is None, to choose the prerelease folder icon.
            IsPrerelease = isPrerelease;
        }
    }
}
