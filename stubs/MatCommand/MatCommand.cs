// Stand-in for a MAT command: a separate Windows program (not part of this project) that the main window starts
// with the command name and the PBX name as its arguments. It shows one window for that command until it is closed.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MatCommand
{
    public static class Program
    {
        /// <summary>args: the command name, the PBX name.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            string command = args.Length > 0 ? args[0] : string.Empty;
            string pbxName = args.Length > 1 ? args[1] : string.Empty;

            Form form = new Form { Text = string.Format("{0} - {1}", command, pbxName), ClientSize = new Size(320, 120) };
            Label label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = string.Format("{0}\nPBX: {1}\n{2:yyyy/MM/dd HH:mm:ss}", command, pbxName, DateTime.Now),
            };
            Button closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom };
            closeButton.Click += delegate { form.Close(); };
            form.Controls.Add(label);
            form.Controls.Add(closeButton);
            form.CancelButton = closeButton;
            Application.Run(form);
        }
    }
}
