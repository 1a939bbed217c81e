/*
 * Holds one menu entry as a tree-view node whose tag is a MenuNodeTag, picks its icon from that
 * tag, and searches its subtree for command entries. GetCommandNode finds the first command with
 * an exact name, and FindCommandNodes gathers every command whose text contains a keyword. Both
 * recurse depth-first through child Nodes, which must all be MenuNode objects, because the foreach
 * casts each child.
 */
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace MenuNodeLib
{
    /// <summary>
    /// メニューのノード
    /// </summary>
    public class MenuNode : TreeNode
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tag">ノードタグ</param>
        /// <param name="text">ノードのテキスト</param>
        /// <param name="name">ノードの名前</param>
        public MenuNode(MenuNodeTag tag, string text, string name)
        {
            Tag = tag;
            Text = text;
            Name = name;

            // Nodes with ExecuteType.None get a folder icon, using the prerelease variant when
            // IsPrerelease is set. Every executable node gets Telephone.
            var image = tag.ExecuteType == ExecuteType.None
                ? (tag.IsPrerelease ? MenuImage.PrereleaseFolderClosed : MenuImage.FolderClosed) : MenuImage.Telephone;

            // The enum value is the image index itself. For example, PrereleaseFolderClosed gives
            // 3 for both the selected and the normal image, so the icon does not change on
            // selection.
            var index = (int)image;
            SelectedImageIndex = index;
            ImageIndex = index;
        }

        /// <summary>
        /// ノードタグ
        /// </summary>
        public new MenuNodeTag Tag
        {
            // Any non-null tag that is not a MenuNodeTag throws InvalidCastException here.
            get => (MenuNodeTag)base.Tag;
            set => base.Tag = value;
        }

        /// <summary>
        /// コマンドとして実行可能なノードか？
        /// ※メニュー・区切り線はfalse
        /// </summary>
        public bool IsExecutable => Tag.ExecuteType != ExecuteType.None;

        /// <summary>
        /// 指定されたノード名を持つコマンドのノードを検索し返却する
        /// </summary>
        /// <param name="name">ノード名</param>
        /// <returns></returns>
        public MenuNode GetCommandNode(string name)
        {
            MenuNode result = null;
            // A node whose name matches but is not a Command returns null, and its children are
            // not searched.
            if (string.Equals(Name, name))
            {
                // このノードが見つかった
                if (Tag.NodeType == NodeType.Command) result = this;
            }
            else if (Nodes.Count > 0)
            {
                // このノードは違ったので子ノードで検索する
                foreach (MenuNode node in Nodes)
                {
                    // The first match in child order wins, so a later node with the same name is
                    // never returned.
                    result = node.GetCommandNode(name);
                    if (result != null) break;
                }
            }

            return result;
        }

        /// <summary>
        /// 指定された文字列にマッチするノードをすべて返却する。
        /// 半角全角と大文字小文字は無視して判定する。
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="isJp"></param>
        /// <returns>見つかったノードの配列</returns>
        public MenuNode[] FindCommandNodes(string keyword, bool isJp)
        {
            var result = new List<MenuNode>();

            // A command node is tested only against itself. Only non-command nodes recurse into
            // their children.
            if (Tag.NodeType == NodeType.Command)
            {
                // Uppercasing both strings makes the match case-insensitive.
                var key = keyword.ToUpper();
                var text = Text.ToUpper();

                if (isJp)
                {
                    // Narrow conversion turns full-width characters into half-width ones, so "ＡＢＣ"
                    // matches "abc".
                    key = Strings.StrConv(key, VbStrConv.Narrow);
                    text = Strings.StrConv(text, VbStrConv.Narrow);
                }

                const string delimiter = " : ";
                // For "FOO : BAR", name is "FOO" and title is "BAR". The separator is dropped, so
                // a keyword like "O : B" matches only text without the separator.
                var colonPos = text.IndexOf(delimiter);
                var isFind = false;

                if (colonPos >= 0)
                {
                    var name = text.Substring(0, colonPos);
                    var title = text.Substring(colonPos + delimiter.Length);
                    // コマンドの説明にマッチしたとき、ファイル名にもマッチしたとき
                    // どっちも見つかったとする
                    if (name.IndexOf(key) >= 0 || title.IndexOf(key) >= 0) isFind = true;
                }
                // 区切りがないとき、テキスト全体にマッチしたか？
                else if (text.IndexOf(key) >= 0) isFind = true;

                // このノードが見つかった
                if (isFind) result.Add(this);

            }
            else if (Nodes.Count > 0)
            {
                // このノードは違ったので子ノードで検索する
                foreach (MenuNode node in Nodes)
                {
                    var findResult = node.FindCommandNodes(keyword, isJp);
                    // Matches are appended in tree order.
                    if (findResult.Length > 0) result.AddRange(findResult);
                }
            }

            return result.ToArray();
        }
    }
}
