/*
 * Base WPF page for exported documents that shows header details through write-only properties and
 * leaves the overflow checks to derived pages. The constructor loads the XAML under a lock, sets
 * the page language from the current thread culture, then fills the fixed label texts from
 * resources.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace XMAT.CommandForms {
    public abstract partial class ExportDocumentBasePage : UserControl {
        /// <summary>
        /// Static, so it is shared by every derived page and InitializeComponent runs on only one
        /// thread at a time across all pages.
        /// </summary>
        private static object syncObject = new object();

        #region Properties

        public string ConnectionAccountName { set { ConnectionAccountNameTextBlock.Text = value; } }
        public string CommandName { set { CommandNameTextBlock.Text = value; } }
        public string OfficeName { set { OfficeNameTextBlock.Text = value; } }
        public string StartDateText { set { StartDateTextBlock.Text = value; } }
        public string SplittedFileIndexAndCountString { set { FileIndexTextBlock.Text = value; } }

        /// <summary>
        /// The number is turned into text with ToString under the calling thread's current culture.
        /// </summary>
        public int Nombre { set { NombreTextBlock.Text = value.ToString(); } }
        public string RecordCount { set { RecordTextBlock.Text = value; } }
        #endregion
        protected ExportDocumentBasePage() {
            lock (syncObject) {
                InitializeComponent();
            }
            this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);

            PageLabelTextBlock.Text = Properties.Resources.Listup_Page;
            RecordLabelTextBlock.Text = Properties.Resources.Listup_Records;
            FileLabelTextBlock.Text = Properties.Resources.Listup_File;
        }

        /// <summary>
        /// Overrideして固有の判定処理を実装する
        /// </summary>
        public abstract bool IsContentHeightOverflowed { get; }

        /// <summary>
        /// Overrideして固有の判定処理を実装する
        /// </summary>
        public abstract bool IsContentWidthOverflowed { get; }

    }
}
