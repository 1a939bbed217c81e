/*
 * Loads the menu database from four XML files in a DB subfolder into typed lists, and converts
 * old-format command bitmaps. Each Read method asks ReadEachData to load a file and check its
 * DataSet name, table name and columns. It then parses every row into a record and sorts the list
 * by numeric id. It returns false at the first row that fails to parse. ConvertNewFormat maps
 * command names to ids through AllCommandDatas, so ReadCommandData must have run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace PbxCommunicator.DataController
{
    public class MenuDataController
    {
        /// <summary>
        /// メニュー用プロシージャ設定データ項目
        /// </summary>
        private enum MenuDataColumn
        {
            Id,
            ParentId,
            Content,
        }

        /// <summary>
        ///  MCI指令データ項目
        /// </summary>
        private enum CommandDataColumn
        {
            Id,
            Name,
            Content,
            MenuId,
            UsedApp,
            Permission,
        }

        /// <summary>
        ///  MCI端末の詳細情報
        /// </summary>
        private enum DetailDataColumn
        {
            Id,
            CommandId,
            UsedPbx,
            StartFid, 
            EndFid,
            ChangeContent,
            ExecuteType,
            Divided,
            Folder,
        }

        /// <summary>
        /// 分割指令のデータ
        /// </summary>
        private enum DivideDataColumn
        {
            Id,
            ParentId,
            DetailId,
            Divided,
            Content,
            File,
        }

        private readonly string Folder;
        /// <summary>
        /// The Read methods only append, so calling one twice leaves duplicate records in its list.
        /// </summary>
        public MenuDataList AllMenuDatas;
        public CommandDataList AllCommandDatas;
        public DetailDataList AllDetailDatas;
        public DivideDataList AllDivideDatas;

        public MenuDataController(string regionDirPath)
        {
            this.Folder = Path.Combine(regionDirPath, "DB");
            this.AllMenuDatas = new MenuDataList();
            this.AllCommandDatas = new CommandDataList();
            this.AllDetailDatas = new DetailDataList();
            this.AllDivideDatas = new DivideDataList();
        }

        /// <summary>
        /// Reads only commands and details and stops at the first failure, leaving any list already
        /// read filled.
        /// </summary>
        public bool ReadPrereleaseMenuData()
        {
            if (!ReadCommandData())
            {
                return false;
            }

            if (!ReadDetailData())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads in a fixed order and stops at the first failure, so the lists after the failing
        /// one stay as they were.
        /// </summary>
        public bool ReadAllData()
        {
            if (!ReadMenuData())
            {
                return false;
            }

            if (!ReadCommandData())
            {
                return false;
            }

            if (!ReadDetailData())
            {
                return false;
            }

            if (!ReadDivideData())
            {
                return false;
            }

            return true;
        }

        public bool ReadMenuData()
        {
            DataTable table = new DataTable();

            string fileName = this.Folder + @"\Menus.xml";
            if (!ReadEachData(
                    fileName,
                    "Menus",
                    "Menu",
                    Enum.GetNames(typeof(MenuDataColumn)),
                    ref table))
            {
                return false;
            }

            // A failing row returns false at once, leaving earlier rows of this file in the list
            // and the list unsorted.
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        string id = GetColumnValue(row, MenuDataColumn.Id);
                        string parentId = GetColumnValue(row, MenuDataColumn.ParentId);
                        string content = GetColumnValue(row, MenuDataColumn.Content);

                        this.AllMenuDatas.Add(new MenuData(id, parentId, content));
                    }
                    catch
                    {
                        return false;
                    }
                }

                // Sorting is by numeric id, so "9" comes before "10".
                this.AllMenuDatas.Sort();
            }
            return true;
        }

        public bool ReadCommandData()
        {
            DataTable table = new DataTable();

            string fileName = this.Folder + @"\Commands.xml";
            if (!ReadEachData(
                    fileName,
                    "Commands",
                    "Command",
                    Enum.GetNames(typeof(CommandDataColumn)),
                    ref table))
            {
                return false;
            }
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        string id = GetColumnValue(row, CommandDataColumn.Id);
                        string name = GetColumnValue(row, CommandDataColumn.Name);
                        string content = GetColumnValue(row, CommandDataColumn.Content);
                        string menuId = GetColumnValue(row, CommandDataColumn.MenuId);
                        // UsedApp is hex, while Permission on the next line is decimal, so "0A" is
                        // accepted here but would fail there.
                        byte usedApp = byte.Parse(GetColumnValue(row, CommandDataColumn.UsedApp), System.Globalization.NumberStyles.HexNumber);
                        byte permission = byte.Parse(GetColumnValue(row, CommandDataColumn.Permission));

                        this.AllCommandDatas.Add(new CommandData(id, name, content, menuId, usedApp, permission));
                    }
                    catch
                    {
                        return false;
                    }
                }

                this.AllCommandDatas.Sort();
            }
            return true;
        }

        public bool ReadDetailData()
        {
            DataTable table = new DataTable();

            string fileName = this.Folder + @"\Details.xml";
            if (!ReadEachData(
                    fileName,
                    "Details",
                    "Detail",
                    Enum.GetNames(typeof(DetailDataColumn)),
                    ref table))
            {
                return false;
            }

            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        string id = GetColumnValue(row, DetailDataColumn.Id);
                        string commandId = GetColumnValue(row, DetailDataColumn.CommandId);
                        // Parsed as hex, so a value such as "10" sets bit 4, not bits 1 and 3.
                        UInt32 usedPbx = UInt32.Parse(GetColumnValue(row, DetailDataColumn.UsedPbx), System.Globalization.NumberStyles.HexNumber);
                        string startFid = GetColumnValue(row, DetailDataColumn.StartFid);
                        string endFid = GetColumnValue(row, DetailDataColumn.EndFid);
                        string changeContent = GetColumnValue(row, DetailDataColumn.ChangeContent);
                        byte executeType = byte.Parse(GetColumnValue(row, DetailDataColumn.ExecuteType));
                        // bool.Parse accepts only "True" or "False", in any case and with
                        // surrounding spaces. Any other text throws, and the whole read fails.
                        bool divided = bool.Parse(GetColumnValue(row, DetailDataColumn.Divided));
                        string folder = GetColumnValue(row, DetailDataColumn.Folder);

                        this.AllDetailDatas.Add(new DetailData(
                                                        id, commandId, usedPbx, startFid, endFid,
                                                        changeContent, executeType, divided, folder));
                    }
                    catch
                    {
                        return false;
                    }
                }

                this.AllDetailDatas.Sort();
            }
            return true;
        }

        public bool ReadDivideData()
        {
            DataTable table = new DataTable();

            string fileName = this.Folder + @"\Divides.xml";
            // Divides are optional: a missing file counts as success with an empty list, whereas
            // the other three files fail when missing.
            if (!File.Exists(fileName))
            {
                return true;
            }

            if (!ReadEachData(
                    fileName,
                    "Divides",
                    "Divide",
                    Enum.GetNames(typeof(DivideDataColumn)),
                    ref table))
            {
                return false;
            }

            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        string id = GetColumnValue(row, DivideDataColumn.Id);
                        string parentId = GetColumnValue(row, DivideDataColumn.ParentId);
                        string detailId = GetColumnValue(row, DivideDataColumn.DetailId);
                        bool divided = bool.Parse(GetColumnValue(row, DivideDataColumn.Divided));
                        string content = GetColumnValue(row, DivideDataColumn.Content);
                        string file = GetColumnValue(row, DivideDataColumn.File);

                        this.AllDivideDatas.Add(new DivideData(id, parentId, detailId, divided, content, file));
                    }
                    catch
                    {
                        return false;
                    }
                }

                this.AllDivideDatas.Sort();
            }

            return true;
        }

        /// <summary>
        /// Loads a file into a DataSet and returns false if the root name differs from dsName or a
        /// required column is absent. If the file has no tables, or none named dtName, it still
        /// returns true and leaves table as passed in. The caller then sees zero rows.
        /// </summary>
        private bool ReadEachData(string fileName, string dsName, string dtName, string[] columns, ref DataTable table)
        {
            bool result = true;
            FileStream fileStream = null;
            XmlTextReader textReader = null;

            try
            {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                textReader = new XmlTextReader(fileStream);
                // With no resolver the reader does not fetch external resources, such as DTDs,
                // that the file refers to.
                textReader.XmlResolver = null;

                DataSet datSet = new DataSet();
                datSet.ReadXml(textReader);

                // DataSetName comes from the XML root element, and the comparison is
                // case-sensitive.
                if (!string.Equals(datSet.DataSetName, dsName))
                {
                    result = false;
                }
                else if (datSet.Tables.Count > 0)
                {
                    DataTable datTable = datSet.Tables[dtName];

                    if (datTable != null)
                    {
                        foreach (string column in columns)
                        {
                            // Every name in the column enum must exist, and extra columns in the
                            // file are allowed.
                            if (datTable.Columns[column] == null)
                            {
                                result = false;
                                break;
                            }
                        }

                        if (result)
                        {
                            // The caller's table is replaced only when every required column is
                            // present.
                            table = datTable;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from opening, reading or parsing the file is reported only as
                // false.
                result = false;
            }

            // The readers are closed after the try rather than in a finally, which works because
            // the catch swallows every exception.
            if (textReader != null)
            {
                textReader.Close();
            }

            if (fileStream != null)
            {
                fileStream.Close();
            }

            return result;
        }

        private string GetColumnValue(DataRow row, object column)
        {
            // The enum member's name is the column name. A DBNull value becomes an empty string,
            // and a missing column throws ArgumentException, which the Read methods catch.
            return row[column.ToString()].ToString();
        }

        /// <summary>
        /// 17未満バージョンの指令エイリアスファイルデータを新フォーマットに変換して返す
        /// </summary>
        public CommandBitmap ConvertNewFormat(CommandBitmap oldData, UInt32 formatId)
        {
            // Starts from a plain bitmap: the FF marker is set and no command is executable.
            CommandBitmap newFormat = new CommandBitmap();

            //全コマンドを実行不可にする
            newFormat.MakePlainData();

            // Each old block holds a command name, not bits, and the name sets the matching
            // command's bit.
            foreach (string block in oldData)
            {
                string commandName;
                //global formatの場合のみutf-8
                if (formatId >= 70)
                {
                    // Example: "4142000000" gives bytes 0x41 and 0x42, stops at 0x00 and decodes
                    // as "AB". A non-hex pair also ends the name.
                    List<byte> byteList = new List<byte>();
                    for (int valueIndex = 0; valueIndex < block.Length; valueIndex += 2)
                    {
                        string value = block.Substring(valueIndex, 2);

                        byte num;
                        try
                        {
                            num = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                            break;
                        }

                        if (num == 0x00)
                        {
                            break;
                        }

                        byteList.Add(num);
                    }
                    commandName = Encoding.UTF8.GetString(byteList.ToArray(), 0, byteList.Count);
                }
                else
                {
                    // Below 70 the block text itself is taken as the name.
                    commandName = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(block));
                }

                // Empty names and names with no matching command are skipped, leaving those bits
                // cleared.
                if (!string.IsNullOrEmpty(commandName))
                {
                    string commandId = AllCommandDatas.GetIdByName(commandName);
                    if (!string.IsNullOrEmpty(commandId))
                    {
                        // SetExecutableCommand throws if the id is not numeric or maps past the
                        // last block, and nothing here catches it.
                        newFormat.SetExecutableCommand(commandId, true);
                    }
                }
            }

            return newFormat;
        }
    }
}
