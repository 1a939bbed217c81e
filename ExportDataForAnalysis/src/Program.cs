using System;
using System.Windows.Forms;

namespace ExportDataForAnalysis
{
	static class Program
	{
		/// <summary>
		/// The program's start: runs the export form.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new ExportDataForAnalysisForm());
		}
	}
}
