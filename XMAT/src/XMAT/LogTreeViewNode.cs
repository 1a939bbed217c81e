/*
 * Defines the tree node type shown by LogTreeView and the data each node carries. Each node wraps
 * a BatchProcessLogNodeTag, and its constructor picks the node's icon index from that tag's type
 * and result. The optional selection colors stay Color.Empty until set, and LogTreeView's drawing
 * then falls back to the system highlight colors.
 */
using System.Drawing;

using System.Windows.Forms;

namespace XMAT
{
    public class LogTreeViewNode : TreeNode
    {
        //選択されている際の前景色
        public Color SelectionForeColor
        {
            get { return this.selectionForeColor; }
            set { this.selectionForeColor = value; }
        }
        //選択されている際の背景色
        public Color SelectionBackColor
        {
            get { return this.selectionBackColor; }
            set { this.selectionBackColor = value; }
        }

        private Color selectionForeColor = Color.Empty;
        private Color selectionBackColor = Color.Empty;

        public enum LogNodeImage
        {
            FolderClosed = 0,       ///< 開いていないフォルダ
            FolderOpened = 1,       ///< 開いているフォルダ
            FileNormal = 2,         ///< 正常なファイル
            FileError = 3,          ///< エラーがあるファイル
            FileWarning = 4,        ///< 警告があるファイル
        }

        public enum NodeType
        {
            Folder = 0,     ///< フォルダ
            File = 1,       ///< ファイル
        }

        /// <summary>
        /// tag must not be null, and for a file its Result is read as well. Errors are tested
        /// before warnings, so a file with both shows FileError.
        /// </summary>
        public LogTreeViewNode(BatchProcessLogNodeTag tag, string text, string name)
        {
            this.Tag = tag;
            this.Text = text;
            this.Name = name;

            LogNodeImage image;

            if (tag.NodeType == NodeType.Folder)
            {
                image = LogNodeImage.FolderClosed;
            }
            else if (tag.Result.HasError)
            {
                image = LogNodeImage.FileError;
            }
            else if (tag.Result.HasWarning)
            {
                image = LogNodeImage.FileWarning;
            }
            else
            {
                image = LogNodeImage.FileNormal;
            }

            // Both indices are the same, so the icon does not change when the node gets focus.
            // They index the owning TreeView's ImageList.
            ImageIndex = SelectedImageIndex = (int)image;
        }
        /// <summary>
        /// TreeNodeのTagをBatchProcessLogNodeTagにキャストしたものを取得・設定する
        /// </summary>
        public new BatchProcessLogNodeTag Tag
        {
            get { return (BatchProcessLogNodeTag)base.Tag; }
            set { base.Tag = value; }
        }
    }

    public class BatchProcessLogNodeTag
    {
        public readonly LogTreeViewNode.NodeType NodeType;
        public readonly string FolderPath;
        public readonly string FilePath;
        public readonly string Size;
        public readonly BatchProcLogResult Result;

        /// <summary>
        /// Uses a newly created BatchProcLogResult when none is passed.
        /// </summary>
        public BatchProcessLogNodeTag(LogTreeViewNode.NodeType nodeType, string folderPath, string filePath, string size)
            : this(nodeType, folderPath, filePath, size, new BatchProcLogResult())
        {
        }
        public BatchProcessLogNodeTag(LogTreeViewNode.NodeType nodeType, string folderPath, string filePath, string size, BatchProcLogResult result)
        {
            this.NodeType = nodeType;
            this.FolderPath = folderPath;
            this.FilePath = filePath;
            this.Size = size;
            this.Result = result;
        }
    }
}
