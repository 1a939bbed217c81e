/*
 * Builds one PBX signal from the CDL tables and turns its response into a result. The constructor
 * checks the name, fetches the request and response record lists, wraps each in SignalAttributes
 * over elements of one XmlDocument, and then fills the request's common header through
 * setRequestCommonAttribute. SetResponseBytes parses a received datagram and maps sts/errn to a
 * SendResultType and an error message; WriteSignalDefinitionElementForSiMAT then writes the
 * request and, when one was received, the response. SignalRecord decodes a logged hex line: it
 * checks length and parity, reads the header, and builds a Signal to confirm the CDL can decode
 * it. The two-argument constructor reads the shared static LoginPBX, and constructors without a
 * CDLProcessor share the lazily loaded DefaultCdlProcessor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace PbxCommunicator.SignalProcessor
{
	/// <summary>
	/// PBXへ送る一つのシグナル。CDLのテーブル(名前・プロセス・FID)から要求と応答の属性を作り、
	/// 要求の共通ヘッダを埋め、応答のsts/errnを送信結果とエラーメッセージに変える。
	/// </summary>
	public class Signal
	{
		#region Static Members
		/// <summary>
		/// The CDL folder beside the PbxCommunicator assembly.
		/// </summary>
		public static string CdlDirectoryPath { get; } = Path.Combine(Path.GetDirectoryName(typeof(Signal).Assembly.Location), "CDL");
		/// <summary>
		/// IMX_PBX.DAT inside the CDL folder; DefaultCdlProcessor reads its tables from it.
		/// </summary>
		public static string ImxPbxDatFilePath { get; } = Path.Combine(CdlDirectoryPath, "IMX_PBX.DAT");
		/// <summary>
		/// Ends with a directory separator, since ErrorMessage appends the file names to it.
		/// </summary>
		public static string ErrorMessagesDirectoryPath { get; } = Path.Combine(CdlDirectoryPath, "ErrorMessages") + Path.DirectorySeparatorChar;

		/// <summary>
		/// Null until DefaultCdlProcessor is first read; every later read returns that same
		/// instance.
		/// </summary>
		private static CDLProcessor defaultCdlProcessor;
		/// <summary>
		/// 既定のCDL(ImxPbxDatFilePathとErrorMessagesDirectoryPath)。最初に使われたときに読み込む。
		/// </summary>
		public static CDLProcessor DefaultCdlProcessor
		{
			get
			{
				if (defaultCdlProcessor == null)
				{
					defaultCdlProcessor = new CDLProcessor(ImxPbxDatFilePath, ErrorMessagesDirectoryPath);
				}
				return defaultCdlProcessor;
			}
		}

		/// <summary>
		/// 接続中のPBX。名前とプロセスだけで作るシグナルの送信先FPCとFIDになる。
		/// </summary>
		public static PBX LoginPBX { get; set; }

		/// <summary>
		/// 応答を受信できた(sts/errnがある)送信結果か
		/// </summary>
		public static bool IsResponseReceived(SendResultType sendResult)
		{
			// sendNotYet, and any result set before sts/errn could be read, return false, so
			// callers must not use Sts or Errn for them.
			switch (sendResult)
			{
				case SendResultType.normalEnd:
				case SendResultType.noData:
				case SendResultType.moreData:
				case SendResultType.error:
					return true;
				default:
					return false;
			}
		}

		public static bool IsObjectSignal(ProcessIDs processID)
		{
			return CDLProcessor.IsObjectSignal(processID);
		}

		/// <summary>
		/// データの前にデータ長(1バイト、128以上は 0x80|下位7ビット, 上位 の2バイト)を、後ろにパリティを付ける。
		/// パリティはデータ長の先頭バイト(最上位ビットを除く)から最後のデータまでのXOR。SignalAttributes.SetBytesの逆。
		/// </summary>
		public static List<byte> EnstripBytes(List<byte> data)
		{
			List<byte> datagram = new List<byte>();
			// Example: 200 data bytes give the header C8 01, because 200 & 0x7F is 0x48 and 200 >>
			// 7 is 1; the reader rebuilds (0x01 << 7) | 0x48 = 200. For counts of 0x8000 and more,
			// the byte cast keeps only the low eight bits of count >> 7.
			if (data.Count < 0x80)
			{
				datagram.Add((byte)data.Count);
			}
			else
			{
				datagram.Add((byte)(0x80 | (data.Count & 0x7F)));
				datagram.Add((byte)(data.Count >> 7));
			}
			datagram.AddRange(data);
			// Example: data 01 02 gives the datagram 02 01 02 and parity 02 ^ 01 ^ 02 = 01. The
			// mask drops the 0x80 flag of a two-byte length from the parity, while the second
			// length byte is included.
			byte parity = (byte)(datagram[0] & 0x7F);
			for (int i = 1; i < datagram.Count; i++)
			{
				parity ^= datagram[i];
			}
			datagram.Add(parity);
			return datagram;
		}
		#endregion

		#region Members
		/// <summary>
		/// The CDL this signal was built from; SetResponseBytes also takes its error messages from
		/// it.
		/// </summary>
		private readonly CDLProcessor cdlProcessor;
		private byte sendFpc;

		public string Name { get; }
		public ProcessIDs ProcessID { get; }
		/// <summary>
		/// 採用したCDLテーブルのFID(要求したFID以下で最初に見つかったもの)
		/// </summary>
		public byte FormatID { get; }
		public ushort ObjectID { get; }
		/// <summary>
		/// 秒
		/// </summary>
		public ushort Timeout { get; }

		/// <summary>
		/// 送信先FPC。設定すると要求の*FPCも書き換える。
		/// </summary>
		public byte SendFPC
		{
			get { return this.sendFpc; }
			set
			{
				this.sendFpc = value;
				this.setRequestCommonAttribute(CommonAttributeNames.Request.FPC, value);
			}
		}

		public SignalAttributes Request { get; }
		public SignalAttributes Response { get; }
		public XmlElement RequestValuesElement { get; }
		public XmlElement ResponseValuesElement { get; }

		public SendResultType SendResult { get; set; }
		public string ErrorMessage { get; set; } = string.Empty;
		public byte Sts { get; private set; }
		public ushort Errn { get; private set; }
		#endregion

		#region Constructors
		/// <summary>
		/// With no LoginPBX, FPC 0 and FID 1 are used.
		/// </summary>
		public Signal(string name, ProcessIDs processID)
			: this(name, processID, LoginPBX == null ? (byte)0 : LoginPBX.Fpc, LoginPBX == null ? (byte)1 : LoginPBX.FormatID)
		{
		}

		public Signal(string name, ProcessIDs processID, byte sendFpc, byte formatId)
			: this(name, processID, sendFpc, formatId, DefaultCdlProcessor)
		{
		}

		public Signal(string name, ProcessIDs processID, byte sendFpc, byte formatId, CDLProcessor cdlProcessor)
		{
			// An unknown name throws SignalException before any member is set.
			if (!cdlProcessor.CDLSignalIndexDictionary.ContainsKey(name))
			{
				throw new SignalException(string.Format("Signal:{0} not found", name));
			}
			this.cdlProcessor = cdlProcessor;
			this.Name = name;
			this.ProcessID = processID;
			this.ObjectID = cdlProcessor.CDLSignalIndexDictionary[name].ObjectID;

			byte foundFid;
			ushort timeout;
			string description;
			// Both lookups write to the same out variables, so FormatID and Timeout come from the
			// second lookup, the response one.
			CDLRecordList requestRecords = cdlProcessor.GetCDLRecords(name, formatId, processID, false, out foundFid, out timeout, out description);
			CDLRecordList responseRecords = cdlProcessor.GetCDLRecords(name, formatId, processID, true, out foundFid, out timeout, out description);
			this.FormatID = foundFid;
			this.Timeout = timeout;

			// One XmlDocument is created per signal, and both value elements belong to it.
			XmlDocument valuesDocument = new XmlDocument();
			this.RequestValuesElement = valuesDocument.CreateElement("request");
			this.ResponseValuesElement = valuesDocument.CreateElement("response");
			this.Request = new SignalAttributes(name, requestRecords, this.RequestValuesElement, null);
			this.Response = new SignalAttributes(name, responseRecords, this.ResponseValuesElement, this.Request);

			// 要求の共通ヘッダ: FPC|FUG(0)|FORMAT_ID|SIGNAL_TYPE(0)|PROCESS_ID|SEQUENCE_NO(0)|OBJECT_ID(オブジェクト系のみ)
			this.SendFPC = sendFpc;
			// The header is written only after Request exists, because setRequestCommonAttribute
			// walks Request.CdlRecords; any of these attributes that the request CDL lacks is
			// skipped without error.
			this.setRequestCommonAttribute(CommonAttributeNames.Request.FUG, 0);
			this.setRequestCommonAttribute(CommonAttributeNames.Request.FORMAT_ID, this.FormatID);
			this.setRequestCommonAttribute(CommonAttributeNames.Request.SIGNAL_TYPE, 0);
			this.setRequestCommonAttribute(CommonAttributeNames.Request.PROCESS_ID, (ulong)processID);
			this.setRequestCommonAttribute(CommonAttributeNames.Request.SEQUENCE_NO, 0);
			this.setRequestCommonAttribute(CommonAttributeNames.Request.OBJECT_ID, this.ObjectID);
		}
		#endregion

		#region Method
		/// <summary>
		/// 要求の共通属性に値を設定する。値はリトルエンディアンのバイト列にしてから属性の型で読むので、属性の型を問わない。
		/// CDLにその属性がなければ何もしない。
		/// </summary>
		private void setRequestCommonAttribute(string name, ulong value)
		{
			foreach (AttributeRecord record in this.Request.CdlRecords.OfType<AttributeRecord>())
			{
				if (record.Name != name) continue;
				// The buffer has at least 8 bytes so that the 8 bytes of
				// BitConverter.GetBytes(ulong) fit; a longer attribute keeps zeros after them.
				// Example: FORMAT_ID 1 on a little-endian machine gives 01 followed by seven 00
				// bytes.
				byte[] bytes = new byte[Math.Max((int)record.Size, 8)];
				BitConverter.GetBytes(value).CopyTo(bytes, 0);
				AttributeRecord valueRecord = new AttributeRecord(record, name);
				valueRecord.ParseValue(bytes);
				if (this.Request.ContainsKey(name))
				{
					this.Request[name] = null;
				}
				this.Request[name] = valueRecord.ParsedValue;
				// Only the first record with this name is set.
				return;
			}
		}

		/// <summary>
		/// 要求属性を追加する。REPEAT内の属性名は呼ぶたびに NAME[0], NAME[1]... と次の要素を埋める。
		/// </summary>
		public void AppendRequestAttributeRecord(string name, string value)
		{
			if (this.isInRepeatBlock(name))
			{
				// Example: with NAME[0] and NAME[1] already set, the value goes to NAME[2]. Names
				// outside a REPEAT are used as given.
				int index = 0;
				while (this.Request.ContainsKey(string.Format("{0}[{1}]", name, index)))
				{
					index++;
				}
				name = string.Format("{0}[{1}]", name, index);
			}
			this.Request[name] = value;
		}

		private bool isInRepeatBlock(string name)
		{
			// A stack of open SELECT, MACRO and REPEAT blocks, popped at each End; an End with
			// nothing open is ignored.
			Stack<BaseRecord.RecordTypes> blocks = new Stack<BaseRecord.RecordTypes>();
			foreach (BaseRecord record in this.Request.CdlRecords)
			{
				switch (record.RecordType)
				{
					case BaseRecord.RecordTypes.Select:
					case BaseRecord.RecordTypes.Macro:
					case BaseRecord.RecordTypes.Repeat:
						blocks.Push(record.RecordType);
						break;
					case BaseRecord.RecordTypes.End:
						if (blocks.Count > 0) blocks.Pop();
						break;
					case BaseRecord.RecordTypes.Attribute:
						if (((AttributeRecord)record).Name == name)
						{
							// Only the first attribute with this name counts. It is in a repeat if
							// any enclosing block at any depth is REPEAT; for example, REPEAT,
							// SELECT, NAME gives true. A name that is not found gives false.
							return blocks.Contains(BaseRecord.RecordTypes.Repeat);
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// 要求をエンストリップされたバイト列(データ長+データ+パリティ)から設定する。
		/// </summary>
		public void SetRequestBytes(byte[] datagram)
		{
			this.Request.SetBytes(datagram);
		}

		/// <summary>
		/// 応答をエンストリップされたバイト列から設定し、sts/errnから送信結果とエラーメッセージを決める。
		/// sts 0,2 は errn 0:正常終了 1:データなし 2:続きあり それ以外:異常、他のstsは異常。
		/// 送信側で結果が決まっている(タイムアウトなど)ときはそれを返す。
		/// </summary>
		public SendResultType SetResponseBytes(byte[] datagram)
		{
			// Once SendResult is set, whether here or by the sender, later calls return it and
			// leave Sts, Errn and ErrorMessage unchanged.
			if (this.SendResult != SendResultType.sendNotYet)
			{
				return this.SendResult;
			}
			SendResultType result = this.Response.SetBytes(datagram);
			// On these two results Sts and Errn are not read. Any other result of SetBytes is
			// replaced by the sts/errn verdict below.
			if (result == SendResultType.dataSizeError || result == SendResultType.parityCodeError)
			{
				this.SendResult = result;
				return result;
			}
			// Both values are stored as hex text in the response attributes. Example: sts 02 with
			// errn 0001 gives noData; sts 01 gives error whatever errn is.
			this.Sts = byte.Parse(this.Response[CommonAttributeNames.Response.RESPONSE_STATUS], NumberStyles.HexNumber);
			this.Errn = ushort.Parse(this.Response[CommonAttributeNames.Response.RESPONSE_STATUS_ERR], NumberStyles.HexNumber);
			if (this.Sts == 0x00 || this.Sts == 0x02)
			{
				switch (this.Errn)
				{
					case 0x0000: this.SendResult = SendResultType.normalEnd; break;
					case 0x0001: this.SendResult = SendResultType.noData; break;
					case 0x0002: this.SendResult = SendResultType.moreData; break;
					default: this.SendResult = SendResultType.error; break;
				}
			}
			else
			{
				this.SendResult = SendResultType.error;
			}
			// The message is looked up for every parsed response, normal ends included.
			this.ErrorMessage = this.cdlProcessor.GetErrorMessage(this.Sts, this.Errn);
			return this.SendResult;
		}

		/// <summary>
		/// SiMAT用のシグナル定義(PBXConnection.SendCommandInterfacesが読む形)を書く。
		/// &lt;signal|objectSignal id name&gt;&lt;request process fpc [objectId]&gt;個別部&lt;/request&gt;[&lt;response sts errn&gt;個別部&lt;/response&gt;]
		/// 個別部は共通属性を除いた属性で、separatedなら separatedIndividualPart/attribute、そうでなければ individualPart の16進文字列。
		/// </summary>
		public void WriteSignalDefinitionElementForSiMAT(bool separated, XmlWriter writer, int number)
		{
			bool isObjectSignal = IsObjectSignal(this.ProcessID);
			writer.WriteStartElement(isObjectSignal ? "objectSignal" : "signal");
			writer.WriteAttributeString("id", number.ToString());
			writer.WriteAttributeString("name", this.Name);

			writer.WriteStartElement("request");
			writer.WriteAttributeString("process", this.ProcessID.ToString());
			// fpc is written in decimal, while objectId, sts and errn are upper-case hex of 4, 2
			// and 4 digits; for example, ObjectID 0x12 is written as 0012.
			writer.WriteAttributeString("fpc", this.SendFPC.ToString());
			if (isObjectSignal)
			{
				writer.WriteAttributeString("objectId", this.ObjectID.ToString("X4"));
			}
			writeIndividualPart(separated, writer, this.Request);
			writer.WriteEndElement();

			// No response element is written when the response never arrived or failed the length
			// or parity check.
			if (IsResponseReceived(this.SendResult))
			{
				writer.WriteStartElement("response");
				writer.WriteAttributeString("sts", this.Sts.ToString("X2"));
				writer.WriteAttributeString("errn", this.Errn.ToString("X4"));
				writeIndividualPart(separated, writer, this.Response);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private static void writeIndividualPart(bool separated, XmlWriter writer, SignalAttributes attributes)
		{
			// Common attributes are dropped. When no attributes are left, no element is written at
			// all.
			List<AttributeRecord> records = attributes.IndexedAttributeRecordListWithVoid.Where((record) => !record.IsCommonAttribute).ToList();
			if (records.Count == 0) return;
			if (separated)
			{
				writer.WriteStartElement("separatedIndividualPart");
				foreach (AttributeRecord record in records)
				{
					writer.WriteStartElement("attribute");
					writer.WriteAttributeString("name", record.Name);
					writer.WriteAttributeString("type", record.AttributeType.ToString());
					writer.WriteAttributeString("size", record.Size.ToString());
					// A null parsed value is written as an empty string.
					writer.WriteAttributeString("parsedValue", record.ParsedValue ?? string.Empty);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else
			{
				List<string> hexValues = new List<string>();
				foreach (AttributeRecord record in records)
				{
					// An attribute with no compiled bytes writes Size zero bytes. Example: a
					// 1-byte 0x0A followed by an uncompiled 2-byte attribute gives "0A 00 00".
					foreach (byte b in record.CompiledByteArray ?? new byte[record.Size])
					{
						hexValues.Add(b.ToString("X2"));
					}
				}
				writer.WriteElementString("individualPart", string.Join(" ", hexValues));
			}
		}
		#endregion

		#region サブクラス定義
		/// <summary>
		/// コマンドログの一つのレコード。バイト行(エンストリップされたデータグラムの2桁16進をスペース区切り)を
		/// シグナル名、プロセス、FID、sts/errnに解読する。解読できなければIsValidがfalseでStatusに理由が入る。
		/// </summary>
		public class SignalRecord
		{
			public bool IsValid { get; private set; }
			public bool IsRsp { get; private set; }
			public string Name { get; private set; } = string.Empty;
			public string Process { get; private set; } = string.Empty;
			public string Status { get; private set; } = string.Empty;
			public ProcessIDs ProcessID { get; private set; }
			public byte SendFpc { get; private set; }
			public byte FormatID { get; private set; }
			public byte Sts { get; private set; }
			public ushort Errn { get; private set; }
			/// <summary>
			/// ログに書かれたバイト列(データ長+データ+パリティ)
			/// </summary>
			public List<byte> RawByteList { get; private set; }
			/// <summary>
			/// データ長とパリティを除いたデータ
			/// </summary>
			public List<byte> StrippedByteList { get; private set; }

			/// <summary>
			/// Error レコード
			/// </summary>
			public SignalRecord(string errorText)
			{
				// Only Status is set; IsValid stays false and RawByteList stays null.
				this.Status = errorText;
			}

			public SignalRecord(string commandBinaryData, bool isRsp, CDLProcessor cdlProcessor)
			{
				this.IsRsp = isRsp;
				List<byte> rawByteList = new List<byte>();
				// A null line is treated as empty. A token that is not a hex byte returns at once
				// and leaves RawByteList null.
				foreach (string hexValue in (commandBinaryData ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					byte b;
					if (!byte.TryParse(hexValue, NumberStyles.HexNumber, null, out b))
					{
						this.Status = string.Format("Invalid byte data: {0}", hexValue);
						return;
					}
					rawByteList.Add(b);
				}
				this.RawByteList = rawByteList;

				// データ長の確認
				int headerLength = 1;
				// Empty input reads length 0 and then fails the size check, since at least two
				// bytes are needed.
				int dataLength = rawByteList.Count > 0 ? rawByteList[0] : 0;
				if ((dataLength & 0x80) != 0)
				{
					headerLength = 2;
					// Example: C8 01 gives (0x01 << 7) | 0x48 = 200, so the line must hold 2 + 200
					// + 1 = 203 bytes.
					dataLength = rawByteList.Count > 1 ? (rawByteList[1] << 7) | (dataLength & 0x7F) : 0;
				}
				if (rawByteList.Count != headerLength + dataLength + 1)
				{
					this.Status = "Data size error";
					return;
				}
				List<byte> data = rawByteList.GetRange(headerLength, dataLength);
				// The parity is recomputed by enstripping the extracted data again and comparing
				// only the last bytes.
				if (EnstripBytes(data).Last() != rawByteList.Last())
				{
					this.Status = "Parity code error";
					return;
				}
				this.StrippedByteList = data;

				// 共通ヘッダ: FPC|FUG|FORMAT_ID|SIGNAL_TYPE|PROCESS_ID|SEQUENCE_NO(2)|OBJECT_ID(2,オブジェクト系のみ)
				if (data.Count < 5)
				{
					this.Status = "Data size error";
					return;
				}
				// Bytes 1 and 3 are not read; the process byte decides the name and whether an
				// OBJECT_ID is needed.
				this.SendFpc = data[0];
				this.FormatID = data[2];
				this.ProcessID = (ProcessIDs)data[4];
				this.Process = this.ProcessID.ToString();
				if (IsObjectSignal(this.ProcessID))
				{
					if (data.Count < 9)
					{
						this.Status = "Data size error";
						return;
					}
					// OBJECT_ID is little-endian after the two SEQUENCE_NO bytes, so 34 12 at
					// data[7] and data[8] gives 0x1234. An empty name from the lookup means the
					// CDL has no entry for it.
					ushort objectID = (ushort)(data[7] | (data[8] << 8));
					this.Name = cdlProcessor.GetSignalName(objectID, this.FormatID, this.ProcessID, isRsp);
					if (this.Name == string.Empty)
					{
						this.Status = string.Format("Signal not found (Object ID:{0:X4}, Format ID:{1}, Process:{2})", objectID, this.FormatID, this.Process);
						return;
					}
				}
				else
				{
					// A signal outside the object processes is named after its process.
					this.Name = this.Process;
				}

				// CDLで解読できるか(応答はsts/errnまで)
				try
				{
					// Building the Signal throws when the name is not in the CDL. A response is
					// also parsed so that Sts and Errn reach the record. The message of any
					// exception becomes Status, and IsValid stays false.
					Signal signal = new Signal(this.Name, this.ProcessID, this.SendFpc, this.FormatID, cdlProcessor);
					if (isRsp)
					{
						signal.SetResponseBytes(rawByteList.ToArray());
						this.Sts = signal.Sts;
						this.Errn = signal.Errn;
					}
				}
				catch (Exception ex)
				{
					this.Status = ex.Message;
					return;
				}
				this.IsValid = true;
			}

			/// <summary>
			/// 解析に渡すバイト列(データ長+データ+パリティ)。このログ形式には区切りマーカーがないのでRawByteListと同じ。
			/// </summary>
			public List<byte> GetNoMarkerRawByteList()
			{
				// Returns a copy, so callers can change it without touching RawByteList.
				return new List<byte>(this.RawByteList);
			}
		}
		#endregion
	}
}
