using System;
using System.Windows.Forms;

namespace XMAT_Test
{
	static class Program
	{
		/// <summary>
		/// The program's start: runs the test build of the main window with the program's
		/// arguments (read by MainForm's constructor, as in XMAT).
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm_Test(args));
		}
	}
}
