// Stand-in for LogBrowser.exe (another program, not part of this project): its start, with the PBX name as argument.
using System;
using System.Windows.Forms;

namespace LogBrowser
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new LogBrowserForm(args.Length > 0 ? args[0] : string.Empty));
        }
    }
}
