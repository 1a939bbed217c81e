using System;
using System.Windows.Forms;

namespace CommandLogViewer
{
    /// <summary>
    /// Asks what File > Open does with the chosen log: view it, or dump it as SiMAT signal
    /// definitions (joined or separated). OK closes with DialogResult.OK, Cancel with Cancel.
    /// </summary>
    public partial class SelectOperationForm : Form
    {
        public enum Operations
        {
            View,
            Dump,
            Dump_Seperated,
        }

        public SelectOperationForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The operation of the checked radio button; View unless a dump is checked.
        /// </summary>
        public Operations SelectedOperation
        {
            get
            {
                if (this.dumpRadioButton.Checked) return Operations.Dump;
                if (this.dumpSeperatedRadioButton.Checked) return Operations.Dump_Seperated;
                return Operations.View;
            }
        }
    }
}
