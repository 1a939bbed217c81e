/*
 * Builds menu trees from the menu, command, detail and divide data of a MenuDataController, either
 * as MenuNode trees through MakeMenuNodes or as WinForms TreeNode trees through MakeTreeNode. Both
 * start from the menus returned by Filter(""), recurse through child menus by parent ID, and add
 * command nodes sorted by name after each menu's submenus. Any menu whose subtree ends up empty is
 * dropped. A command becomes a node only when a DetailData exists for the FilterCondition's PBX
 * type and format ID, and the command's permission value decides whether it is shown. When a
 * second, prerelease controller was given, MakeMenuNodes also puts a prerelease menu first and
 * removes same-named commands from the other trees.
 */
using MenuNodeLib;
using PbxCommunicator.DataController;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// ツリー生成メソッド群
    /// </summary>
    public class MenuController
    {
        /// <summary>
        /// Source of every menu, command, detail and divide lookup in both tree builders.
        /// </summary>
        protected readonly MenuDataController MenuDataController;
        /// <summary>
        /// Stays null when the two-argument constructor is used, and MakeMenuNodes checks it to
        /// decide whether a prerelease menu is added at all.
        /// </summary>
        private readonly MenuDataController PrereleaseMenuDataController;
        /// <summary>
        /// Supplies the used app, PBX type, format ID, manager flag and command bitmap that decide
        /// which commands become nodes.
        /// </summary>
        protected readonly FilterCondition FilterCondition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="menuDataController">PBXメニューデータコントローラ</param>
        /// <param name="filterCondition">絞り込み条件クラス</param>
        public MenuController(MenuDataController menuDataController, FilterCondition filterCondition)
        {
            // This overload leaves PrereleaseMenuDataController null, so no prerelease menu is
            // ever built from this instance.
            this.MenuDataController = menuDataController;
            this.FilterCondition = filterCondition;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="menuDataController">PBXメニューデータコントローラ</param>
        /// <param name="prereleaseMenuDataController">検証用PBXメニューデータコントローラ</param>
        /// <param name="filterCondition">絞り込み条件クラス</param>
        public MenuController(MenuDataController menuDataController, MenuDataController prereleaseMenuDataController, FilterCondition filterCondition)
        {
            this.MenuDataController = menuDataController;
            this.PrereleaseMenuDataController = prereleaseMenuDataController;
            this.FilterCondition = filterCondition;
        }

        /// <summary>
        /// ツリーノードを作成する
        /// </summary>
        /// <param name="hiddenMenuNode">非表示化されたノード</param>
        /// <returns>作成したツリーのノード群</returns>
        public MenuNode[] MakeMenuNodes(ref MenuNode hiddenMenuNode)
        {
            List<MenuNode> toplevelMenuNodeList = new List<MenuNode>();

            // Reset before the loop, so the caller gets null when no hidden top menu has content;
            // if several hidden menus have content, the last one processed is the one returned.
            hiddenMenuNode = null;

            //親メニューの表示テキスト設定
            foreach (MenuData md in MenuDataController.AllMenuDatas.Filter(""))
            {
                //メニュー単位のツリーのトップノードを作成
                MenuNode topNode = new MenuNode(
                    new MenuNodeTag(NodeType.Menu, ExecuteType.None, "", ""), md.Content, "");

                //指定されたIDを親IDに持つ子ノードを作成する
                AppendChildNode(md.Id, topNode);

                // Commands are appended after the recursive submenu pass, so within a node the
                // submenus come first and the name-sorted commands follow.
                AppendCommandNode(md.Id, topNode);

                // A top menu with neither kept submenus nor visible commands is discarded, whether
                // it is hidden or not.
                if (topNode.Nodes.Count > 0)
                {
                    if (md.IsHidden)
                    {
                        // Hidden menus go back through the ref parameter instead of the returned
                        // array, so the caller receives them separately from the visible trees.
                        hiddenMenuNode = topNode;
                    }
                    else
                    {
                        //作成したツリーをノード群に格納
                        toplevelMenuNodeList.Add(topNode);
                    }
                }
            }

            // 検証用の場合、検証用のMenuDataControllerが設定されているので、
            // そこにアクセスして検証用ノードを先頭に挿入。
            if (this.PrereleaseMenuDataController != null)
            {
                // Must run after every regular tree and the hidden node exist, because it removes
                // matching commands from them.
                InsertPrereleaseMenuNode(toplevelMenuNodeList, hiddenMenuNode);
            }

            return toplevelMenuNodeList.ToArray();
        }
        /// <summary>
        /// 指定された親IDを持つメニューを子ノードとして作る
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="parentNode"></param>
        private void AppendChildNode(string parentId, MenuNode parentNode)
        {
            //親IDから子IDを解決し後述する作業を繰り返す
            foreach (MenuData md in MenuDataController.AllMenuDatas.Filter(parentId))
            {
                //子ノードのツリーを作成
                MenuNode childNode = new MenuNode(
                    new MenuNodeTag(NodeType.Menu, ExecuteType.None, "", ""), md.Content, "");

                //ノードへの作成を再帰的に呼び出し
                AppendChildNode(md.Id, childNode);

                // The emptiness check below sees both the kept submenus and these commands, so a
                // branch survives only if some descendant produced a command node.
                AppendCommandNode(md.Id, childNode);

                //子ツリーを持っていれば追加する(子ツリーを持っていなかったら追加しない)
                if (childNode.Nodes.Count > 0)
                {
                    parentNode.Nodes.Add(childNode);
                }
            }
        }

        /// <summary>
        /// 指定されたIDを親IDに持つコマンドノードを作成する
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="menuNode"></param>
        protected virtual void AppendCommandNode(string menuId, MenuNode menuNode)
        {
            //指定のIDを親IDに持つコマンドノードを作成する
            CommandDataList commandDataList = MenuDataController.AllCommandDatas.Filter(menuId, this.FilterCondition.UsedApp);
            // Nodes are added in list order, so this sort fixes the display order by command name.
            commandDataList.SortByName();

            foreach (CommandData cd in commandDataList)
            {
                //管理者権限でない場合は権限に応じて除外する
                if (FilterCondition.IsManager == false)
                {
                    // For non-managers, permission 0 commands are never shown and permission 1
                    // commands are shown only if the command bitmap allows their ID; any other
                    // permission value passes. Managers skip the whole check.
                    if (cd.Permission.Equals((byte)0))
                    {
                        //継続
                        continue;
                    }
                    //実行が許可されていない制限付きコマンドは無視する
                    if (cd.Permission.Equals((byte)1))
                    {
                        if (this.FilterCondition.CommandBitmap.IsExecutableCommand(cd.Id) == false)
                        {
                            continue;
                        }
                    }
                }

                // A command with no detail for the current PBX type and format gets no node at
                // all, whatever its permission.
                DetailData detailData = MenuDataController.AllDetailDatas.Find(cd.Id, FilterCondition.UsedPbxType, this.FilterCondition.FormatId);
                if (detailData != null)
                {
                    //使用している機種、かつ使用している仕向けのみ
                    MenuNodeTag tag = new MenuNodeTag(NodeType.Command, (detailData.Divided ? ExecuteType.None : (ExecuteType)detailData.ExecuteType),
                        detailData.Folder, "");

                    // Only the label text can be replaced by ChangeContent; the node Name stays
                    // cd.Name, which RemoveChildNode later matches on.
                    string content = cd.Content;
                    //コマンドのラベルを作成する前に、表示値が書き換わるか確認する
                    if (!String.IsNullOrEmpty(detailData.ChangeContent))
                    {
                        content = detailData.ChangeContent;
                    }
                    //操作実行ノードを作成
                    MenuNode commandNode = new MenuNode(tag, GetNodeLabelText(cd.Name, content), cd.Name);

                    // A divided command already carries ExecuteType.None in its tag, and its
                    // runnable entries become divide child nodes built from the detail.
                    if (detailData.Divided)
                    {
                        AppendDivideNode(detailData, commandNode);
                    }

                    menuNode.Nodes.Add(commandNode);
                }
            }
        }

        /// <summary>
        /// Label format shared by both tree builders, e.g. command name "A1" with content "Setup"
        /// gives "A1 : Setup".
        /// </summary>
        public static string GetNodeLabelText(string commandName, string content)
        {
            return string.Format("{0} : {1}", commandName, content);
        }

        /// <summary>
        /// parentData is a DetailData on the first call and a DivideData when recursing; entries
        /// are nested while Divided is true. Each divide node inherits the parent tag's folder, and
        /// a leaf gets ExecuteType.MAT with its file as both tag file and node name.
        /// </summary>
        private void AppendDivideNode(object parentData, MenuNode parentNode)
        {
            foreach (DivideData divideData in MenuDataController.AllDivideDatas.Filter(parentData))
            {
                //分割したファイルのノードを生成
                MenuNode divNode = new MenuNode(
                    new MenuNodeTag(NodeType.Divide, (divideData.Divided ? ExecuteType.None : ExecuteType.MAT), parentNode.Tag.Folder, divideData.File),
                    divideData.Content, divideData.File);

                if (divideData.Divided)
                {
                    AppendDivideNode(divideData, divNode);
                }

                //操作登録ノードに追加
                parentNode.Nodes.Add(divNode);
            }
        }

        /// <summary>
        /// 表示ツリーを作成する
        /// </summary>
        /// <returns>作成したツリーのノード群</returns>
        public TreeNode[] MakeTreeNode()
        {
            List<TreeNode> toplevelTreeNodeList = new List<TreeNode>();
            //親メニューの表示テキスト設定

            foreach (MenuData md in MenuDataController.AllMenuDatas.Filter(""))
            {
                // Unlike MakeMenuNodes, hidden top menus are skipped entirely and no prerelease
                // menu is added.
                if (md.IsHidden == false)
                {
                    //メニュー単位のツリーのトップノードを作成
                    TreeNode topNode = new TreeNode(md.Content);

                    //指定されたIDを親IDに持つ子ノードを作成する
                    AppendChildTreeNode(md.Id, topNode);

                    AppendCommandTreeNode(md.Id, topNode);

                    if (topNode.Nodes.Count > 0)
                    {
                        //作成したツリーをノード群に格納
                        toplevelTreeNodeList.Add(topNode);
                    }
                }
            }
            return toplevelTreeNodeList.ToArray();
        }

        /// <summary>
        /// 指定された親IDを持つメニューを子ノードとして作る
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="parentNode"></param>
        private void AppendChildTreeNode(String parentId, TreeNode parentNode)
        {
            //親IDから子IDを解決し後述する作業を繰り返す
            foreach (MenuData md in MenuDataController.AllMenuDatas.Filter(parentId))
            {
                //子ノードのツリーを作成
                TreeNode childNode = new TreeNode(md.Content);

                //ノードへの作成を再帰的に呼び出し
                AppendChildTreeNode(md.Id, childNode);

                AppendCommandTreeNode(md.Id, childNode);

                //子ツリーを持っていれば追加する(子ツリーを持っていなかったら追加しない)
                if (childNode.Nodes.Count > 0)
                {
                    parentNode.Nodes.Add(childNode);
                }
            }
        }

        /// <summary>
        /// 指定されたIDを親IDに持つコマンドノードを作成する
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="menuNode"></param>
        private void AppendCommandTreeNode(String menuId, TreeNode menuNode)
        {
            //指定のIDを親IDに持つノードを作成する
            CommandDataList commandDataList = MenuDataController.AllCommandDatas.Filter(menuId, this.FilterCondition.UsedApp);
            // Sorted by name so the tree shows commands in the same order as the MenuNode trees.
            commandDataList.SortByName();

            foreach (CommandData cd in commandDataList)
            {
                //許可部署のみの機能以外は無視する
                if (cd.Permission.Equals((byte)1) == false)
                {
                    // Unlike AppendCommandNode, neither IsManager nor the command bitmap is
                    // consulted here.
                    continue;
                }

                DetailData detailData = MenuDataController.AllDetailDatas.Find(cd.Id, FilterCondition.UsedPbxType, this.FilterCondition.FormatId);
                if (detailData != null)
                {
                    //使用している機種、かつ使用している仕向けのみ
                    string text = cd.Content;
                    //コマンドのラベルを作成する前に、表示値が書き換わるか確認する
                    if (!String.IsNullOrEmpty(detailData.ChangeContent))
                    {
                        text = detailData.ChangeContent;
                    }

                    //操作実行ノードを作成
                    TreeNode commandNode = new TreeNode(GetNodeLabelText(cd.Name, text));
                    // Name holds the command name and Tag the command ID, so a caller can identify
                    // the command from a selected TreeNode; no divide children are added in this
                    // tree.
                    commandNode.Name = cd.Name;
                    commandNode.Tag = cd.Id;
                    menuNode.Nodes.Add(commandNode);
                }
            }
        }

        #region 検証用ノード作成
        /// <summary>
        /// 検証用メニューを先頭に挿入します。
        /// </summary>
        /// <param name="menuNodes"></param>
        private void InsertPrereleaseMenuNode(List<MenuNode> menuNodes, MenuNode hiddenNode)
        {
            // The regular controller's top-level menus are used only to pick an ID for the
            // prerelease menu.
            MenuDataList menuDataList = this.MenuDataController.AllMenuDatas.Filter("");
            int id = 0;

            // ID = 0が存在するか分からないので、未使用IDを探す
            menuDataList.Sort();  // ID順で並び変え
            // After sorting, the count rises while the IDs read "0", "1", "2" in turn and stops at
            // the first gap, e.g. IDs "0", "1", "3" give id 2 and IDs "1", "2" give 0.
            foreach (MenuData md in menuDataList)
            {
                if (md.Id != id.ToString()) break;
                id++;
            }

            //親メニューの表示テキスト設定
            //メニュー単位のツリーのトップノードを作成
            MenuNode prereleaseTopNode = new MenuNode(
                new MenuNodeTag(NodeType.Menu, ExecuteType.None, "", "", true), Resources.PrereleaseNodeLabel, "");

            AppendPrereleaseCommandNode(id.ToString(), prereleaseTopNode);

            // Only a prerelease menu that received commands is inserted first and deduplicated
            // against; otherwise the regular trees stay untouched.
            if (prereleaseTopNode.Nodes.Count > 0)
            {
                // 先頭に追加
                menuNodes.Insert(0, prereleaseTopNode);

                //検証用の処理に重複する処理を削除
                RemoveCommandNode(menuNodes, hiddenNode);
            }
        }

        /// <summary>
        /// 検証用の操作ノードを作成
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="menuNode"></param>
        private void AppendPrereleaseCommandNode(string menuId, MenuNode menuNode)
        {
            //指定のIDを親IDに持つコマンドノードを作成する
            CommandDataList commandDataList = this.PrereleaseMenuDataController.AllCommandDatas.Filter(this.FilterCondition.UsedApp);
            // Commands come from the prerelease controller filtered only by the used app and go
            // directly under the single prerelease menu, sorted by name.
            commandDataList.SortByName();

            foreach (CommandData cd in commandDataList)
            {
                // The detail lookup uses only the command ID, so prerelease commands are not
                // narrowed by PBX type or format, which is why their labels get the prerelease
                // prefix below.
                DetailData detailData = this.PrereleaseMenuDataController.AllDetailDatas.Find(cd.Id);

                // The folder is rooted under the UI directory of
                // MainForm.PrereleaseEnvBaseDirInfo. The tag takes the same extra true argument as
                // the prerelease top node, and divided details get ExecuteType.None with no divide
                // children added.
                if (detailData != null)
                {
                    //使用している機種、かつ使用している仕向けのみ
                    MenuNodeTag tag = new MenuNodeTag(NodeType.Command, (detailData.Divided ? ExecuteType.None : (ExecuteType)detailData.ExecuteType),
                        Path.Combine(Path.Combine(MainForm.PrereleaseEnvBaseDirInfo.FullName, "UI"), detailData.Folder), "", true);

                    string content = cd.Content;
                    //コマンドのラベルを作成する前に、表示値が書き換わるか確認する
                    if (!String.IsNullOrEmpty(detailData.ChangeContent))
                    {
                        content = detailData.ChangeContent;
                    }
                    // 検証用は機種特定不可であるため[検証用]の文字列を付与。
                    content = String.Format("[{0}] {1}", Resources.PrereleaseNodeLabel, content);

                    //操作実行ノードを作成
                    MenuNode commandNode = new MenuNode(tag, GetNodeLabelText(cd.Name, content), cd.Name);
                    menuNode.Nodes.Add(commandNode);
                }
            }
        }

        /// <summary>
        /// 既存の一般ノードから検証用のノード名に一致するものを削除します。
        /// </summary>
        /// <param name="topNodes"></param>
        /// <param name="hiddenMenuNode">非表示化されたノード</param>
        private void RemoveCommandNode(List<MenuNode> topNodes, MenuNode hiddenMenuNode)
        {
            List<String> prereleaseNames = new List<string>();

            // 検証用ノードの名前を参照
            foreach (MenuNode topNode in topNodes)
            {
                // Prerelease top nodes are recognized by text equal to
                // Resources.PrereleaseNodeLabel, and only their direct children's names are
                // collected.
                if (topNode.Text == Resources.PrereleaseNodeLabel)
                {
                    foreach (MenuNode node in topNode.Nodes)
                    {
                        prereleaseNames.Add(node.Name);
                    }
                }
            }

            // 参照した名前から一般ノードを検索して削除
            foreach (MenuNode topNode in topNodes)
            {
                if (topNode.Text == Resources.PrereleaseNodeLabel) continue;

                RemoveChildNode(topNode, prereleaseNames);
            }

            // The hidden tree is not in the list, so it is cleaned separately; it is null when no
            // hidden menu had content.
            if (hiddenMenuNode != null)
            {
                RemoveChildNode(hiddenMenuNode, prereleaseNames);
            }
        }

        /// <summary>
        /// Recurses through Menu-type nodes and removes any direct non-menu child whose Name is in
        /// commandList; divide nodes under a command are not examined.
        /// </summary>
        private void RemoveChildNode(MenuNode parentNode, List<String> commandList)
        {
            // Matches are collected first and removed after the loop, so the collection being
            // enumerated is not changed mid-loop.
            List<MenuNode> list = new List<MenuNode>();

            foreach (MenuNode child in parentNode.Nodes)
            {
                if (child.Tag.NodeType.Equals(NodeType.Menu))
                {
                    RemoveChildNode(child, commandList);
                }
                else
                {
                    foreach (string command in commandList)
                    {
                        if (command == child.Name)
                        {
                            list.Add(child);
                        }
                    }
                }
            }

            foreach (MenuNode node in list)
            {
                node.Remove();
            }
        }

        #endregion
    }
}
