/*
 * Read-only records loaded from the menu XML files. BaseData supplies a string Id, and the four
 * derived records add the fields that MenuDataController reads from each file's columns. Every
 * field is set once in the constructor. Ids stay strings, and BaseDataList.Sort parses them as
 * integers only when ordering.
 */
using System;

namespace PbxCommunicator.DataController
{
    public abstract class BaseData
    {
        public readonly string Id;

        public BaseData(string id)
        {
            this.Id = id;
        }
    }

    public class MenuData : BaseData
    {
        public readonly string ParentId;
        public readonly string Content;

        public MenuData(string id, string parentId, string content)
            : base(id)
        {
            this.ParentId = parentId;
            this.Content = content;
        }

        public Boolean IsHidden
        {
            get
            {
                // Only the exact string "-1" counts as hidden, so a value such as " -1" or "-01"
                // does not.
                return this.Id == "-1";
            }
        }
    }

    public class CommandData : BaseData
    {
        public readonly string Name;
        public readonly string Content;
        public readonly string MenuId;
        /// <summary>
        /// A bit set of ApplicationKind values, parsed from hex. For example "0A" holds both the
        /// Web and Activate bits.
        /// </summary>
        public readonly byte UsedApp;
        public readonly byte Permission;

        /// <summary>
        /// MCI指令メニューＤＢ取得用コンストラクタ
        /// </summary>
        public CommandData(string id, string name, string content, string menuId, byte usedApp, byte permission)
            : base(id)
        {
            this.Name = name;
            this.Content = content;
            this.MenuId = menuId;
            this.UsedApp = usedApp;
            this.Permission = permission;
        }
    }

    public class DetailData : BaseData
    {
        public readonly string CommandId;
        /// <summary>
        /// A bit mask tested against a PBXType with a bitwise AND, and parsed from hex.
        /// </summary>
        public readonly UInt32 UsedPbx;
        /// <summary>
        /// StartFid and EndFid are inclusive format-id bounds kept as text, and an empty bound is
        /// treated as open by DetailDataList.
        /// </summary>
        public readonly string StartFid;
        public readonly string EndFid;
        public readonly string ChangeContent;
        /// <summary>
        /// Compared as MenuNodeLib.ExecuteType by DetailDataList after a cast.
        /// </summary>
        public readonly byte ExecuteType;
        public readonly bool Divided;
        public readonly string Folder;

        public DetailData(
                string id,
                string commandId,
                UInt32 usedPbx,
                string startFid,
                string endFid,
                string changeContent,
                byte executeType,
                bool divided,
                string folder)
            : base(id)
        {
            this.CommandId = commandId;
            this.UsedPbx = usedPbx;
            this.StartFid = startFid;
            this.EndFid = endFid;
            this.ChangeContent = changeContent;
            this.ExecuteType = executeType;
            this.Divided = divided;
            this.Folder = folder;
        }
    }

    public class DivideData : BaseData
    {
        public readonly string ParentId;
        /// <summary>
        /// DetailId links a top-level divide to a DetailData, and ParentId links a nested divide to
        /// another DivideData. DivideDataList.Filter matches on exactly these two fields.
        /// </summary>
        public readonly string DetailId;
        public readonly bool Divided;
        public readonly string Content;
        public readonly string File;

        public DivideData(string id, string parentId, string detailId, bool divided, string content, string file)
            : base(id)
        {
            this.ParentId = parentId;
            this.DetailId = detailId;
            this.Divided = divided;
            this.Content = content;
            this.File = file;
        }
    }
}
