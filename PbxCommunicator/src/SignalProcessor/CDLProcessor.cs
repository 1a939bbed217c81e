/*
 * Parses a binary signal-definition file into lookup tables and then answers queries about signal
 * layouts from the in-memory bytes. The constructor reads the whole file once, decodes a fixed
 * header of sixteen 32-bit values, and builds three tables from it: the text index, the
 * description index and the signal index keyed by name. Later calls such as GetCDLRecords and
 * GetSignalName re-read the same byte array through short-lived readers, with header offsets as
 * base addresses. The nested table classes call back into the processor to resolve text and
 * description indexes into Shift_JIS strings, so they depend on the constructor having finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Util;

namespace PbxCommunicator.SignalProcessor
{
	public class CDLProcessor
	{
		#region Static Members
		private static Encoding ShiftJisEncoding = Encoding.GetEncoding("shift_jis");
		#endregion
		#region Static Method
		/// <summary>
		/// ProcessIDのシグナルか（オブジェクト系シグナルか）を返します。
		/// </summary>
		public static bool IsObjectSignal(ProcessIDs processID)
		{
			// Six process IDs are treated as non-object signals and every other value, including
			// ones not named in the enum, counts as an object signal.
			switch (processID)
			{
				case ProcessIDs.NONE:
				case ProcessIDs.SYS_DATA:
				case ProcessIDs.STATUS:
				case ProcessIDs.FORMAT_ID:
				case ProcessIDs.LOGIN:
				case ProcessIDs.LOGOUT:
					return false;
				default:
					return true;
			}
		}
		#endregion
		#region Members
		/// <summary>
		/// Holds the whole definition file. The nested classes and every query method read from it
		/// at header-relative offsets, so it must stay unchanged after loading.
		/// </summary>
		private byte[] CDLBinData;
		/// <summary>
		/// Holds one value for each CDLHeaderAttributes member, read in enum value order from the
		/// start of the file.
		/// </summary>
		private Dictionary<CDLHeaderAttributes, uint> CDLHeaderDictionary;
		private DateTime buildDate;
		public DateTime BuildDate { get { return this.buildDate; } }

		private uint formatVersion;
		public uint FormatVersion { get { return this.formatVersion; } }

		/// <summary>
		/// Maps a sequential entry number (0..n-1) to a byte offset that is relative to the
		/// TextDataOffset region, not to the file start.
		/// </summary>
		private Dictionary<uint, uint> CDLTextIndex;
		private Dictionary<uint, uint> CDLDescriptionIndex;

		/// <summary>
		/// Maps a signal name to the object ID and signal-table range that
		/// GetCdlSignalTableDictionary expands on demand.
		/// </summary>
		public Dictionary<string, CDLSignalLayoutIndex> CDLSignalIndexDictionary;

		public readonly ErrorMessage ErrorMessage;

		public static ExtensionLangController.Lang ExtentionLang { get; set; } = default(ExtensionLangController.Lang);
		#endregion

		#region Method
		/// <summary>
		/// Collects bytes from offset+position up to, but not including, the next 0x00 and decodes
		/// them as Shift_JIS. With no zero byte before the end of the buffer, the array index
		/// throws IndexOutOfRangeException.
		/// </summary>
		private string ReadStringToNull(uint offset, uint position)
		{
			List<Byte> bytes = new List<Byte>();
			UInt64 ptr = offset + position;
			while (true)
			{
				Byte c = this.CDLBinData[ptr];
				if (c == 0x00) break;
				bytes.Add(c);
				ptr++;
			}
			return new string(ShiftJisEncoding.GetChars(bytes.ToArray()));
		}

		#region I/F メソッド
		public string GetCDLText(uint index)
		{
			string ret = string.Empty;
			// Index keys run from 0 to Count-1 without gaps, so this bound check guarantees the
			// key exists. An out-of-range index yields an empty string rather than an exception.
			if (index < this.CDLTextIndex.Count)
				ret = this.ReadStringToNull(CDLHeaderDictionary[CDLHeaderAttributes.TextDataOffset], this.CDLTextIndex[index]);
			return ret;
		}
		public string GetCDLDescription(uint index)
		{
			string ret = string.Empty;
			if (index < this.CDLDescriptionIndex.Count)
				ret = this.ReadStringToNull(CDLHeaderDictionary[CDLHeaderAttributes.DescDataOffset], this.CDLDescriptionIndex[index]);
			return ret;
		}

		/// <summary>
		/// 引数に応じたエラーメッセージを取得します。
		/// </summary>
		public string GetErrorMessage(byte sts, ushort errn)
		{
			return this.ErrorMessage[sts, errn];
		}
        #endregion

        /// <summary>
        /// The definition file must load first. If it fails, the exception leaves the constructor
        /// before the error messages are read.
        /// </summary>
        public CDLProcessor(string imxPbxDatFilePath,string errorMessageDirectoryPath)
		{
            this.loadCDLData(imxPbxDatFilePath);
			this.ErrorMessage = new ErrorMessage(errorMessageDirectoryPath);
        }


        private void loadCDLData(string fileName)
		{


            // Reads the file fully into memory so that later lookups can open independent
            // MemoryStream readers without touching the disk again.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                this.CDLBinData = new byte[fs.Length];
                fs.Read(this.CDLBinData, 0, this.CDLBinData.Length);
            }

            using (BinaryReader reader = new BinaryReader(new MemoryStream(this.CDLBinData)))
            {
                //===============================================================================================
                //=== Header Read
                reader.BaseStream.Position = 0;
                this.CDLHeaderDictionary = new Dictionary<CDLHeaderAttributes, uint>();
                // Enum.GetValues returns members sorted by value (0x00..0x0F), so the header is
                // read as 16 consecutive little-endian UInt32 values (64 bytes). BuildDate is then
                // taken as seconds after 1970-01-01 00:00.
                foreach (CDLHeaderAttributes attr in Enum.GetValues(typeof(CDLHeaderAttributes)))
                {
                    this.CDLHeaderDictionary.Add(attr, reader.ReadUInt32());
                }
                // BuildDate
                this.buildDate = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds((double)this.CDLHeaderDictionary[CDLHeaderAttributes.BuildDate]);
                // File FormatVersion
                this.formatVersion = this.CDLHeaderDictionary[CDLHeaderAttributes.FormatVersion];
                //=== Text Index Read
                this.CDLTextIndex = new Dictionary<uint, uint>();
                reader.BaseStream.Position = this.CDLHeaderDictionary[CDLHeaderAttributes.TextIndexOffset];
                // Each index entry is a 4-byte offset, so a size of 40 bytes yields 10 entries
                // keyed 0..9.
                uint TextIndexAccessNum = this.CDLHeaderDictionary[CDLHeaderAttributes.TextIndexSize] / 4;
                for (uint i = 0; i < TextIndexAccessNum; i++)
                {
                    this.CDLTextIndex.Add(i, reader.ReadUInt32());
                }
                //=== Description Index Read
                this.CDLDescriptionIndex = new Dictionary<uint, uint>();
                reader.BaseStream.Position = this.CDLHeaderDictionary[CDLHeaderAttributes.DescIndexOffset];
                uint DescIndexAccessNum = this.CDLHeaderDictionary[CDLHeaderAttributes.DescIndexSize] / 4;
                for (uint i = 0; i < DescIndexAccessNum; i++)
                {
                    this.CDLDescriptionIndex.Add(i, reader.ReadUInt32());
                }
                //=== Signal Table Index
                this.CDLSignalIndexDictionary = new Dictionary<string, CDLSignalLayoutIndex>();
                reader.BaseStream.Position = this.CDLHeaderDictionary[CDLHeaderAttributes.IndexOffset];
                // Each signal index entry is 24 bytes: a 16-byte name field, a UInt16 object ID, a
                // UInt32 table offset and a UInt16 table count. The entry count is truncated to
                // UInt16.
                UInt16 IndexReadNum =
                    (ushort)(this.CDLHeaderDictionary[CDLHeaderAttributes.IndexSize] / 24);
                for (ushort i = 0; i < IndexReadNum; i++)
                {
                    // ReadStringToNull reads straight from the array and does not move the reader,
                    // so the name is taken from the start of the 16-byte field that is skipped
                    // next.
                    string signalName = this.ReadStringToNull((uint)reader.BaseStream.Position, 0);
                    reader.BaseStream.Position += 16;   // Skip Reserved
                    // The arguments are evaluated left to right, which matches the on-disk order
                    // oid, offset, count. A repeated signal name makes Add throw
                    // ArgumentException.
                    this.CDLSignalIndexDictionary.Add(signalName,
                        new CDLSignalLayoutIndex(
                            oid: reader.ReadUInt16(),
                            offset: reader.ReadUInt32(),
                            tableCount: reader.ReadUInt16()));
                }
            }

		}
		/// <summary>
		/// Resolves a signal name to its record list for one FID/process pair and reports the FID
		/// actually used, the table's timeout and its description. An unknown name throws
		/// KeyNotFoundException from the dictionary indexer.
		/// </summary>
		public CDLRecordList GetCDLRecords(string name, byte fid, ProcessIDs pid, bool isRsp, out byte foundFid, out ushort timeout, out string description)
		{
			foundFid = 0;
			timeout = 0;
			description = String.Empty;

			CDLRecordList recordList = new CDLRecordList();
			Dictionary<byte, Dictionary<ProcessIDs, CDLSignalTable>> cdlSignaltable = this.CDLSignalIndexDictionary[name].GetCdlSignalTableDictionary(this);

			if (cdlSignaltable.Count < 1) throw new SignalException(String.Format("Signal:{0} not found", name));
			// Takes the first FID, in dictionary enumeration order, that is not above the
			// requested fid. For example, with tables enumerated as 5, 3, 1 and fid 4, FID 3 is
			// used.
			foreach (byte tableFid in cdlSignaltable.Keys)
			{
				if (tableFid <= fid)
				{
					// Once a FID qualifies, a missing process ID throws at once instead of trying
					// the later FIDs.
					if ( !cdlSignaltable[tableFid].ContainsKey(pid) )
						throw new SignalException(String.Format("{0} has no process {1}", name, pid));
					foundFid = tableFid;
					CDLSignalTable table = cdlSignaltable[tableFid][pid];
					using (BinaryReader reader = new BinaryReader(new MemoryStream(this.CDLBinData)))
					{
						// The record index counts fixed-size records from the start of the signal
						// data region. isRsp chooses the response or the request slice of the same
						// table.
						reader.BaseStream.Position = this.CDLHeaderDictionary[CDLHeaderAttributes.SignalDataOffset] +
							(isRsp ? table.ResponseRecordIndex : table.RequestRecordIndex) * BaseRecord.ByteSize;
						recordList.ReadRecordList(reader, isRsp ? table.ResponseRecordCount : table.RequestRecordCount, this);
					}
					timeout = table.Timeout;
					description = table.Description;
					break;
				}
			}
			// Throws when no table FID was at or below the requested fid.
			if (foundFid == 0) throw new SignalException(String.Format("Matched Signal Table:{0}.{1}({2}) not found", name, pid.ToString(), fid));
			return recordList;
		}


        /// <summary>
        /// オブジェクトIDとFIDに対して存在する信号名を取得します。
        /// </summary>
        public string GetSignalName(ushort objectID, byte formatID,ProcessIDs processID,bool isRsp)
        {
            // Scans every signal in turn and rebuilds its table dictionary from the bytes. It
            // returns the first name whose object ID matches and that has a table with FID <=
            // formatID containing processID, or an empty string when none matches.
            Dictionary<byte, Dictionary<ProcessIDs, CDLSignalTable>> options;

            foreach (KeyValuePair<string, CDLSignalLayoutIndex> signal in this.CDLSignalIndexDictionary)
            {
                if (signal.Value.ObjectID != objectID) continue;

                options = signal.Value.GetCdlSignalTableDictionary(this);
                foreach (KeyValuePair<byte, Dictionary<ProcessIDs, CDLSignalTable>> option in options)
                {
                    if (option.Key > formatID) continue;
                    if (option.Value.ContainsKey(processID)) return signal.Key;
                }  
            }

            return String.Empty;
        }
		#endregion

		#region サブクラス定義
		/// <summary>
		/// CDLHeaderの属性
		/// </summary>
		private enum CDLHeaderAttributes
		{
			/// <summary>
			/// The member values fix both the read order and the meaning of each header word.
			/// Inserting or reordering members would shift every later field that loadCDLData
			/// reads.
			/// </summary>
			BuildDate = 0x00,
			FormatVersion = 0x01,
			IndexOffset = 0x02,
			IndexSize = 0x03,
			SignalTableOffset = 0x04,
			SignalTableSize = 0x05,
			SignalDataOffset = 0x06,
			SignalDataSize = 0x07,
			TextIndexOffset = 0x08,
			TextIndexSize = 0x09,
			TextDataOffset = 0x0A,
			TextDataSize = 0x0B,
			DescIndexOffset = 0x0C,
			DescIndexSize = 0x0D,
			DescDataOffset = 0x0E,
			DescDataSize = 0x0F,
		}

		/// <summary>
		/// A signal table entry after its FID and process bytes, 18 bytes in all. The description
		/// index is resolved to text at once through the owning processor.
		/// </summary>
		public class CDLSignalTable
		{
			public readonly UInt16 Timeout;
			public readonly string Description;
			public readonly UInt32 ResponseRecordIndex;
			public readonly UInt16 ResponseRecordCount;
			public readonly UInt32 RequestRecordIndex;
			public readonly UInt16 RequestRecordCount;

			public CDLSignalTable(BinaryReader reader, CDLProcessor cdlProcessor)
			{
				// The field reads must stay in this order because they consume the reader
				// sequentially.
				this.Timeout = reader.ReadUInt16();
				this.Description = cdlProcessor.GetCDLDescription(reader.ReadUInt32());
				this.ResponseRecordIndex = reader.ReadUInt32();
				this.ResponseRecordCount = reader.ReadUInt16();
				this.RequestRecordIndex = reader.ReadUInt32();
				this.RequestRecordCount = reader.ReadUInt16();
			}
		}
		/// <summary>
		/// Holds one signal's entry in the signal index. Offset counts 20-byte table entries within
		/// the SignalTableOffset region, and tableCount entries follow consecutively from it.
		/// </summary>
		public class CDLSignalLayoutIndex
		{
			private UInt16 objectID;
			private UInt32 offset;
			private UInt16 tableCount;

			public UInt16 ObjectID { get { return this.objectID; } }
			public UInt32 Offset { get { return this.offset; } }
			public UInt16 TableCount { get { return this.tableCount; } }

			public CDLSignalLayoutIndex(UInt16 oid, UInt32 offset, UInt16 tableCount)
			{
				this.objectID = oid;
				this.offset = offset;
				this.tableCount = tableCount;
			}

			/// <summary>
			/// Re-parses this signal's tables on every call and groups them as FID -&gt; process ID
			/// -&gt; table. Callers that loop over many signals pay this cost each time.
			/// </summary>
			public Dictionary<byte, Dictionary<ProcessIDs, CDLSignalTable>> GetCdlSignalTableDictionary(CDLProcessor cdlProcessor)
			{

				Dictionary<byte, Dictionary<ProcessIDs, CDLSignalTable>> ret = new Dictionary<byte, Dictionary<ProcessIDs,CDLSignalTable>>();
				CDLSignalTable record;
				byte tableFid;
				ProcessIDs processId;
                using (BinaryReader reader = new BinaryReader(new MemoryStream(cdlProcessor.CDLBinData)))
                {
                    for (UInt16 i = 0; i < this.tableCount; i++)
                    {
                        // Each table entry is 20 bytes (FID, process ID and the 18 bytes
                        // CDLSignalTable reads). For example, offset 3 and i 1 gives
                        // SignalTableOffset + 80.
                        reader.BaseStream.Position =
                            cdlProcessor.CDLHeaderDictionary[CDLHeaderAttributes.SignalTableOffset] + (this.offset + i) * 20;
                        tableFid = reader.ReadByte();
                        processId = (ProcessIDs)reader.ReadByte();
                        record = new CDLSignalTable(reader, cdlProcessor);
						
						// The first entry seen for a FID creates its inner dictionary, so later
						// entries with the same FID share it.
						if (!ret.ContainsKey(tableFid))
						{
							// FID登録
							ret.Add(tableFid, new Dictionary<ProcessIDs, CDLSignalTable>());
						}
						// A repeated FID/process pair within one signal makes Add throw
						// ArgumentException.
						ret[tableFid].Add(processId, record);
                    }
                }
				return ret;
			}
		}
		#endregion
	}
}
