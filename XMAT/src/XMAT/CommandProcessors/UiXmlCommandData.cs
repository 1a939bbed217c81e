/*
 * Pairs a command name with its directory and classifies the command by loading the XML file that
 * CommandProcessor picks for a given format id. Instances sort and compare by command name.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// 各UiXmlCommandのデータを保持するクラス
    /// </summary>
    public class UiXmlCommandData : System.IComparable
    {
        public enum CommandType { None, AssignOnly, AssignAndListup, Maintenance };
        public readonly DirectoryInfo DirectoryInfo;
        public readonly string CommandName;

        public UiXmlCommandData(DirectoryInfo directoryInfo, string fileNamePrefix)
        {
            DirectoryInfo = directoryInfo;
            CommandName = fileNamePrefix;
        }

        public UiXmlCommandData.CommandType GetCommandType(byte adoptiveFormatId)
        {
            // No matching file gives None.
            var fileInfo = CommandProcessor.GetAdoptiveXmlFileInfo(CommandName, DirectoryInfo, adoptiveFormatId);
            if (fileInfo == null) { return UiXmlCommandData.CommandType.None; }

            var doc = new XmlDocument();
            try
            {
                // DTD processing is enabled with a URL resolver, so a DTD the file references is
                // loaded and parsed.
                var xtr = XmlReader.Create(fileInfo.FullName, new XmlReaderSettings()
                {
                    DtdProcessing = DtdProcessing.Parse,
                    XmlResolver = new XmlUrlResolver()
                });

                doc.Load(xtr);
            }
            catch (System.Xml.XmlException e)
            {
                // A parse error is shown to the user in a message box and the command counts as
                // None.
                MessageBox.Show(string.Format("XmlException at {0}\n{1}", fileInfo.FullName, e.Message));
                return UiXmlCommandData.CommandType.None;
            }

            // Only direct children of the root are checked. Any "assign" makes it AssignOnly, or
            // AssignAndListup if a "listup" is also present. No "assign" makes it Maintenance.
            if(0 < doc.DocumentElement.SelectNodes("assign").Count)
            {
                return 0 < doc.DocumentElement.SelectNodes("listup").Count ?
                    UiXmlCommandData.CommandType.AssignAndListup : UiXmlCommandData.CommandType.AssignOnly;
            }
            else
            {
                return UiXmlCommandData.CommandType.Maintenance;
            }
        }

        #region IComparable

        public int CompareTo(object value)
        {
            // Compares against value.ToString(), so either a string or another instance, whose
            // ToString is its name, can be passed.
            return CommandName.CompareTo(value.ToString());
        }

        #endregion

        public override int GetHashCode() {return base.GetHashCode();}
        /// <summary>
        /// Equality is by command name through CompareTo.
        /// </summary>
        public override bool Equals(object obj) { return CompareTo(obj) == 0; } 
        public override string ToString() { return CommandName; } 
    }
}
