using System;
using System.Windows.Forms;

namespace CommandLogViewer
{
    static class Program
    {
        /// <summary>
        /// Without an argument the viewer asks for the CDL mode and a log file; with one it
        /// follows that log file (as XMATTest opens it on the live command log).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(args.Length > 0 ? new CommandLogViewerForm(args[0]) : new CommandLogViewerForm());
        }
    }
}
