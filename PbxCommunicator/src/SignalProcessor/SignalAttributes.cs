/*
 * Converts between a byte datagram and named string attribute values by walking a flat list of CDL
 * records that describes the field layout. SetBytes checks the length header and parity, then
 * parseSignal and its block helpers read each field into the value map and an XML mirror. GetBytes
 * runs the matching compile helpers to write the map's values back into bytes. Both walks share
 * suffixList for repeat indices, valuesCurrentNode as the XML cursor and attributeRecordList for
 * resolving Select and Repeat references. Nested blocks are found by pairing Select, Macro and
 * Repeat records with their End, and Case or Default records with their EndCase.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Util;


namespace PbxCommunicator.SignalProcessor
{
	public class SignalAttributes
	{
		/// <summary>
		/// Maps full attribute names, including any "[i]" suffixes, to their string values; the
		/// indexers read and write it, and GetBytes reads its values as input.
		/// </summary>
		private Dictionary<string, string> attributeValues = new Dictionary<string, string>();
		public readonly CDLRecordList CdlRecords;
		/// <summary>
		/// Optional companion instance whose attribute records are copied into attributeRecordList,
		/// so Select and Repeat references can resolve to its fields as well.
		/// </summary>
		protected SignalAttributes requestAttributes;
		/// <summary>
		/// Records seen so far, newest first (Insert(0)), with the request's records after them;
		/// GetReferredAttributeRecord searches it front to back.
		/// </summary>
		private List<AttributeRecord> attributeRecordList = new List<AttributeRecord>();
		/// <summary>
		/// Per-field copies named with their repeat suffixes, in datagram order; VOID fields appear
		/// only in the WithVoid list.
		/// </summary>
		public readonly List<AttributeRecord> IndexedAttributeRecordList = new List<AttributeRecord>();
		public readonly List<AttributeRecord> IndexedAttributeRecordListWithVoid = new List<AttributeRecord>();
		/// <summary>
		/// Stack of 0-based counters, one per open Repeat; getAttributeName appends them in order,
		/// so [1, 0] turns "$X" into "$X[1][0]".
		/// </summary>
		private List<int> suffixList = new List<int>();
		/// <summary>
		/// XML cursor: parse and compile steps append value nodes here, and it moves into and back
		/// out of each "repeat" element.
		/// </summary>
		private XmlNode valuesCurrentNode;
		private readonly XmlElement valuesTopElement;
		private string signalName;
		/// <summary>
		/// Set when a response status check ends compilation early, so each enclosing compile loop
		/// returns at once.
		/// </summary>
		private bool compileEnded;

		public SignalAttributes(string name, CDLRecordList cdlRecords, XmlElement valuesElement, SignalAttributes requestAttributes)
		{
			// Clear runs before requestAttributes is assigned, so no request records are copied
			// here; SetBytes and GetBytes copy them on each run.
			Clear();
			signalName = name;
			CdlRecords = cdlRecords;
			this.requestAttributes = requestAttributes;
			valuesTopElement = valuesElement;
			valuesCurrentNode = valuesElement;
		}

		/// <summary>
		/// Outcome of compiling one field: keep going, stop the whole signal after a status check,
		/// or report the field's value as missing.
		/// </summary>
		private enum compileAttributeRecordResult { continueCompileProcess, endCompileProcess, valueNotSet };

		/// <summary>
		/// 検索したい属性のKeyを指定することにより属性値を得ることが出来る
		/// ("属性名"で指定する)set時値がnullならば既にkeyが存在しないか確認し、存在していたら削除。非存在ならばExceptionをthrow
		/// set時、keyが存在していたときはExceptionをthrowする
		/// </summary>
		/// <param name="name">検索したい属性名(先頭は$か*で始まるものとする)</param>
		/// <returns>属性値(16進数)</returns>
		public string this[string name]
		{
			get
			{
				if(attributeValues.ContainsKey(name))
				{
					return attributeValues[name];
				}
				else
				{
					throw new SignalException(string.Format("The referred parameter:\"{0}\" is not found.", name));
				}
			}
			set
			{
				// Since an existing key cannot be overwritten, changing a value takes two sets:
				// first null to remove it, then the new value.
				if(value != null)
				{
					if(attributeValues.ContainsKey(name))
					{
						throw new SignalException(string.Format("The attribute:\"{0}\" was overwrote.", name));
					}
					else
					{
						attributeValues.Add(name, value);
					}
				}
				else if(attributeValues.ContainsKey(name))
				{
					attributeValues.Remove(name);
				}
				else
				{
					throw new SignalException(string.Format("The attribute:\"{0}\" is not exist.", name));
				}
			}
		}

		/// <summary>
		/// Repeatレコードなどの配列になっている属性にアクセスするためのインデクサ
		/// </summary>
		/// <param name="name">検索したい属性名(先頭は$か*で始まるものとする)</param>
		/// <param name="indexes">配列の何次元目か。複数指定する場合は、左の方から何次元目か指定してください</param>
		/// <returns>属性値(16進数)</returns>
		public string this[string name, params int[] indexes]
		{
			get
			{
				// Builds the same key that getAttributeName produces, e.g. name "A" with indexes
				// 2, 3 becomes "A[2][3]".
				string attrName = name;
				foreach(int index in indexes)
				{
					attrName += string.Format("[{0}]", index);
				}
				return this[attrName];
			}
			set
			{
				string attrName = name;
				foreach(int index in indexes)
				{
					attrName += string.Format("[{0}]", index);
				}
				this[attrName] = value;
			}
		}

		public bool ContainsKey(string name)
		{
			return attributeValues.ContainsKey(name);
		}

		public int Count
		{
			get
			{
				return attributeValues.Count;
			}
		}

		/// <summary>
		/// 現在の属性情報をリセットする
		/// </summary>
		public void Clear()
		{
			attributeValues.Clear();
			attributeRecordList.Clear();
			IndexedAttributeRecordList.Clear();
			IndexedAttributeRecordListWithVoid.Clear();
			if(requestAttributes != null)
			{
				// Request records go in first; records found later are inserted ahead of them, so
				// this instance's own fields win a name lookup.
				attributeRecordList.AddRange(requestAttributes.attributeRecordList);
			}
			suffixList.Clear();
		}

		/// <summary>
		/// バイト列からSignalAttributesへのパース
		/// </summary>
		public SendResultType SetBytes(byte[] datagram)
		{
			// Resets values, record lists and the XML mirror so that nothing from a previous
			// datagram leaks into this one.
			Clear();
			valuesCurrentNode = valuesTopElement;
			valuesTopElement.RemoveAll();
			// Datagrams shorter than 9 bytes are rejected before the header is read.
			if(datagram.Length < 9)
			{
				return SendResultType.dataSizeError;
			}

			int dataLength = datagram[0];
			bool dataContinued = (dataLength & 0x80) != 0;   // 最上位ビットが立っていたらデータ長情報の次の行へ連続する
			if(dataContinued)
			{
				// Example: bytes 0x85, 0x02 give (2 << 7) | 5 = 261 data bytes, so the whole
				// datagram must be 2 + 261 + 1 = 264 bytes long.
				dataLength = (datagram[1] << 7) | (dataLength & 0x7F);   // データ長情報の2行目と1行目のバイトを7ビットずつ順に連結して長さを求め
			}
			// 先頭行のサイズ:1or2 + データ長(dataLength) + 最終行のサイズ:1 で受信データ長を確認する
			int tmpDatagramLength = (dataContinued ? 2 : 1) + dataLength + 1;
			if(datagram.Length != tmpDatagramLength)
			{
				return SendResultType.dataSizeError;
			}

			// パリティチェック
			byte parity = (byte)(0x7F & datagram[0]);
			// The XOR starts from the first byte without its continuation bit and covers every
			// byte up to, but not including, the last one, which holds the expected parity. With a
			// two-byte length, the second length byte is part of the XOR.
			for(int i = 1;i < datagram.Length - 1;i++)
			{
				parity ^= datagram[i];
			}
			if(parity != datagram[datagram.Length - 1])
			{
				return SendResultType.parityCodeError;
			}

			// The reader sees only the data bytes, without the length header and parity, so
			// position 0 is the first data byte.
			using(BinaryReader reader = new BinaryReader(new MemoryStream(datagram, dataContinued ? 2 : 1, dataLength)))
			{
				reader.BaseStream.Position = 2;
				reader.ReadByte();
				reader.BaseStream.Position = 4;
				ProcessIDs processID = (ProcessIDs)reader.ReadByte();
				// Any process ID not listed here throws instead of returning an error result.
				switch(processID)
				{
					case ProcessIDs.GET:
					case ProcessIDs.SET:
					case ProcessIDs.DEL:
					case ProcessIDs.LIST:
					case ProcessIDs.CHK:
					case ProcessIDs.SYS_DATA:
					case ProcessIDs.STATUS:
					case ProcessIDs.FORMAT_ID:
					case ProcessIDs.LOGIN:
					case ProcessIDs.LOGOUT:
						break;
					default:
						throw new SignalException(string.Format("ProcessID:{0} is not supported.", processID));
				}
				// Only these five IDs rename the signal; GET, SET, DEL, LIST and CHK keep the name
				// given to the constructor.
				switch(processID)
				{
					case ProcessIDs.SYS_DATA:
						signalName = "SYS_DATA";
						break;
					case ProcessIDs.FORMAT_ID:
						signalName = "FORMAT_ID";
						break;
					case ProcessIDs.LOGIN:
						signalName = "LOGIN";
						break;
					case ProcessIDs.LOGOUT:
						signalName = "LOGOUT";
						break;
					case ProcessIDs.STATUS:
						signalName = "STATUS";
						break;
				}
				// Rewinds so the CDL walk reads fields from the first data byte.
				reader.BaseStream.Position = 0;
				int cdlIndex = 0;
				int cdlEndIndex = CdlRecords.Count;
				parseSignal(reader, ref cdlIndex, ref cdlEndIndex);

				// Reaching here means the length and parity checks passed, even when parseSignal
				// stopped early on a short message.
				return SendResultType.other;
			}
		}

		/// <summary>
		/// Walks records cdlIndex up to cdlEndIndex. Each block helper leaves cdlIndex on its
		/// block's End record, so the shared cdlIndex++ moves past that End. The Case, End, EndCase
		/// and Default records are consumed by the block helpers, so meeting one here means the
		/// layout is malformed.
		/// </summary>
		private void parseSignal(BinaryReader reader, ref int cdlIndex, ref int cdlEndIndex)
		{
			while(cdlIndex < cdlEndIndex)
			{
				BaseRecord record = CdlRecords[cdlIndex];
				switch(record.RecordType)
				{
					case BaseRecord.RecordTypes.Attribute:
						if(!parseAttributeRecord(reader, (AttributeRecord)record))
						{
							// A short read ends only this level of the walk; enclosing repeat or
							// select loops go on with their own indexes.
							return;    // メッセージがそこで途切れていた場合はエラーとしてはじく
						}
						break;
					case BaseRecord.RecordTypes.Repeat:
						parseRepeatBlock(reader, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Select:
						parseSelectBlock(reader, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Macro:
						// A macro body is parsed only where an Expand names it, so its definition
						// is jumped over here.
						cdlIndex = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Expand:
						parseExpandRecord(reader, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Case:
					case BaseRecord.RecordTypes.End:
					case BaseRecord.RecordTypes.EndCase:
					case BaseRecord.RecordTypes.Default:
						throw new SignalException(string.Format("parse error"));
					default:
						throw new SignalException(string.Format("Unknown CDL Record Type:{0} at index {1}", record.RecordType, cdlIndex));
				}
				cdlIndex++;
			}
		}

		private string getAttributeName(string name)
		{
			string attributeName = name;
			foreach(int index in suffixList)
			{
				attributeName += string.Format("[{0}]", index);
			}
			return attributeName;
		}

		/// <summary>
		/// Reads exactly Size bytes. The shared CDL record stores the parsed value, and a named
		/// copy goes into the indexed lists. Names starting with '*' or '$' become attributes on
		/// the top XML element without the prefix (e.g. "$FOO" becomes FOO); other names become
		/// child elements under the current cursor.
		/// </summary>
		private bool parseAttributeRecord(BinaryReader reader, AttributeRecord attributeRecord)
		{
			string name = getAttributeName(attributeRecord.Name);
			// The record is inserted even before its bytes are known to be complete, so a later
			// reference finds it.
			attributeRecordList.Insert(0, attributeRecord);
			byte[] buf = reader.ReadBytes((int)attributeRecord.Size);
			if(buf.Length != attributeRecord.Size)
			{
				return false;
			}
			attributeRecord.ParseValue(buf);

			AttributeRecord tmp = new AttributeRecord(attributeRecord, name);
			IndexedAttributeRecordListWithVoid.Add(tmp);
			if(attributeRecord.AttributeType != AttributeRecord.AttributeTypes.VOID)
			{
				this[name] = attributeRecord.ParsedValue;
				if(attributeRecord.Name[0] == '*' || attributeRecord.Name[0] == '$')
				{
					valuesTopElement.SetAttribute(attributeRecord.Name.Substring(1), attributeRecord.ParsedValue);
				}
				else
				{
					AppendAttributeValuesNode(attributeRecord, attributeRecord.ParsedValue);
				}
				IndexedAttributeRecordList.Add(tmp);
			}
			return true;
		}

		/// <summary>
		/// cdlIndex番目のレコードは必ずSelect、Macro、Repeat
		/// 対応するENDレコードを探して、見つけたそのインデックスを返す
		/// </summary>
		private int getCDLEndRecordIndex(int cdlIndex, int cdlEndIndex)
		{
			// depth counts nested Select, Macro and Repeat openers, so the first End seen at depth
			// 0 closes this block. Example: Repeat at 0, Select at 2, End at 5, End at 7 returns
			// 7.
			int depth = 0;
			for(int i = cdlIndex + 1;i < cdlEndIndex;i++)
			{
				switch(CdlRecords[i].RecordType)
				{
					case BaseRecord.RecordTypes.Select:
					case BaseRecord.RecordTypes.Macro:
					case BaseRecord.RecordTypes.Repeat:
						depth++;
						break;
					case BaseRecord.RecordTypes.End:
						if(depth == 0)
						{
							return i;
						}
						else
						{
							depth--;
							break;
						}
					default:
						break;
				}
			}
			throw new SignalException(string.Format("{0}番目のレコードに対応するENDレコードが発見できず", cdlIndex));
		}
		/// <summary>
		/// Finds the EndCase that closes the Case or Default at cdlStartIndex. Inner Case or
		/// Default records raise the depth, and nested Select, Macro or Repeat blocks are jumped to
		/// their End, so an EndCase inside them is never matched.
		/// </summary>
		private int getCDLEndCaseRecordIndex(int cdlStartIndex, int cdlEndIndex)
		{
			int depth = 0;
			for(int i = cdlStartIndex + 1;i < cdlEndIndex;i++)
			{
				switch(CdlRecords[i].RecordType)
				{
					case BaseRecord.RecordTypes.Case:
					case BaseRecord.RecordTypes.Default:
						depth++;
						break;
					case BaseRecord.RecordTypes.EndCase:
						if(depth == 0)
						{
							return i;
						}
						else
						{
							depth--;
						}
						break;
					case BaseRecord.RecordTypes.Select:
					case BaseRecord.RecordTypes.Macro:
					case BaseRecord.RecordTypes.Repeat:
						i = getCDLEndRecordIndex(i, cdlEndIndex);
						break;
					default:
						break;
				}
			}
			throw new SignalException(string.Format("{0}番目のレコードに対応するENDレコードが発見できず", cdlStartIndex));
		}

		/// <summary>
		/// 値を格納しているXmlDocumentを返す
		/// </summary>
		private XmlDocument valuesDocument
		{
			// The XML document that owns the cursor, used to create new elements.
			get
			{
				return valuesCurrentNode.OwnerDocument;
			}
		}

		/// <summary>
		/// 入れ子になっているものはparser側でflattenしてくれている(REPEAT REPEAT〜END END いう場合、それぞれ専用のindex属性を持っている)
		/// </summary>
		private void parseRepeatBlock(BinaryReader reader, ref int cdlIndex, ref int cdlEndIndex)
		{
			RepeatRecord repeatRecord = (RepeatRecord)CdlRecords[cdlIndex];
			int repeatStartIndex = cdlIndex + 1;
			int repeatEndIndex = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);
			string valueStr;
			if(repeatRecord.IsFixedCount())
			{
				valueStr = repeatRecord.NameOrCount;
			}
			else
			{
				valueStr = GetReferredAttributeRecord(repeatRecord.NameOrCount).ParsedValue;
			}
			// A fixed count is the record's own text; otherwise it is the decimal ParsedValue of
			// the most recent record with that name.
			int count = int.Parse(valueStr);
			suffixList.Add(0);
			int suffixIndex = suffixList.Count - 1;
			cdlIndex++;
			// Each pass restarts from fresh copies of the block bounds, because parseSignal moves
			// them. Each pass adds a "repeat" element with a 1-based index while the name suffix
			// stays 0-based, so with a count of 2 the elements are index 1 and 2 and the keys end
			// in [0] and [1].
			for(int i = 0;i < count;i++)
			{
				int startIndex = repeatStartIndex;
				int endIndex = repeatEndIndex;
				XmlElement repeatNode = valuesDocument.CreateElement("repeat");
				repeatNode.SetAttribute("by", repeatRecord.NameOrCount);
				repeatNode.SetAttribute("index", (i + 1).ToString());
				valuesCurrentNode.AppendChild(repeatNode);
				valuesCurrentNode = repeatNode;
				parseSignal(reader, ref startIndex, ref endIndex);
				suffixList[suffixIndex]++;
				valuesCurrentNode = valuesCurrentNode.ParentNode;
			}
			suffixList.RemoveAt(suffixIndex);
			// Leaves cdlIndex on the End record so the caller's increment skips it. A count of 0
			// parses nothing but still skips the block.
			cdlIndex = repeatEndIndex;
		}

		private void parseSelectBlock(BinaryReader reader, ref int cdlIndex, ref int cdlEndIndex)
		{
			SelectRecord selectRecord = (SelectRecord)CdlRecords[cdlIndex];
			AttributeRecord referredAttribute = GetReferredAttributeRecord(selectRecord.RefAttrName);
			string valueStr = referredAttribute.ParsedValue;
			uint caseValue = 0;
			try
			{
				switch(referredAttribute.AttributeType)
				{
					case AttributeRecord.AttributeTypes.HEX_WORD:
					case AttributeRecord.AttributeTypes.HEX_BYTE:
					case AttributeRecord.AttributeTypes.HEX_DWORD:
						// Hex-typed fields are read as hex, so "0A" selects case 10; other types
						// are read as decimal.
						caseValue = ushort.Parse(valueStr, NumberStyles.HexNumber);
						break;
					default:
						caseValue = ushort.Parse(valueStr);
						break;
				}
			}
			catch(FormatException)
			{
				throw new SignalException(string.Format("Referred attribute has illegal type or value({0}) from ({1}).", valueStr, selectRecord));
			}

			int blockStartIndex = cdlIndex + 1;
			int blockEndIndex = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);

			// Cases are tried in layout order; a Default returns as soon as it is reached, so any
			// Case placed after it is never tested.
			for(int i = blockStartIndex;i < blockEndIndex;i++)
			{
				BaseRecord baseRecord = CdlRecords[i];
				switch(baseRecord.RecordType)
				{
					case BaseRecord.RecordTypes.Case:
						if(((CaseRecord)baseRecord).Value == caseValue)
						{
							int startIndex = i + 1;
							// Consecutive Case records share one body. startIndex moves to the
							// last Case in the run before the EndCase search. Example: Case 1 at
							// 10, Case 2 at 11, a field at 12 and EndCase at 13 give a body of
							// just index 12.
							for(;startIndex < cdlEndIndex;startIndex++)
							{
								if(CdlRecords[startIndex].RecordType != BaseRecord.RecordTypes.Case)
								{
									startIndex--;
									break;
								}
							}
							int endIndex = getCDLEndCaseRecordIndex(startIndex, blockEndIndex);
							startIndex++;
							parseSignal(reader, ref startIndex, ref endIndex);
							cdlIndex = blockEndIndex;
							return;
						}
						break;
					case BaseRecord.RecordTypes.Default:
						{
							int startIndex = i + 1;
							int endIndex = getCDLEndCaseRecordIndex(i, blockEndIndex);
							parseSignal(reader, ref startIndex, ref endIndex);
							cdlIndex = blockEndIndex;
							return;
						}
					case BaseRecord.RecordTypes.Select:
					case BaseRecord.RecordTypes.Macro:
					case BaseRecord.RecordTypes.Repeat:
						i = getCDLEndRecordIndex(i, blockEndIndex);
						break;
					default:
						break;
				}
			}
			// If no Case matches and there is no Default, no bytes are read for the block.
			cdlIndex = blockEndIndex;
		}

		private void parseExpandRecord(BinaryReader reader, ref int cdlIndex, ref int cdlEndIndex)
		{
			ExpandRecord expandRecord = (ExpandRecord)CdlRecords[cdlIndex];
			// Searches the whole record list, not just the current range, and uses the first Macro
			// with a matching name. cdlIndex stays on the Expand record, so the caller moves past
			// it.
			for(int i = 0;i < CdlRecords.Count;i++)
			{
				if(CdlRecords[i].RecordType == BaseRecord.RecordTypes.Macro &&
					((MacroRecord)CdlRecords[i]).Name == expandRecord.Name)
				{
					int startIndex = i + 1;
					int endIndex = getCDLEndRecordIndex(i, CdlRecords.Count);
					parseSignal(reader, ref startIndex, ref endIndex);
					return;
				}
			}
			throw new SignalException(string.Format("Corresponding MacroBlock:{0} cannot found.", expandRecord.Name));
		}

		/// <summary>
		/// 現在のThis[]の状態から、なるべきバイト列を得る
		/// </summary>
		/// <param name="lackedAttributeRecord">値のたりなかった属性名記録。<br/>(=渡したSignalAttributesがどれか一つでも特定の属性が指定されていない場合、不完全なバイト列での送信になる)</param>
		public byte[] GetBytes(out AttributeRecord lackedAttributeRecord)
		{
			// The output is only the fields written by the compile walk; no length header or
			// parity byte is added here. attributeValues is not cleared, because its contents are
			// the input.
			lackedAttributeRecord = null;
			valuesCurrentNode = valuesTopElement;
			// XML要素の削除(childrenを含め)
			valuesTopElement.RemoveAll();
			byte[] datagram;
			using(BinaryWriter writer = new BinaryWriter(new MemoryStream()))
			{
				int cdlIndex = 0;
				int cdlEndIndex = CdlRecords.Count;
				attributeRecordList.Clear();
				if(requestAttributes != null)
				{
					attributeRecordList.AddRange(requestAttributes.attributeRecordList);
				}
				IndexedAttributeRecordList.Clear();
				IndexedAttributeRecordListWithVoid.Clear();
				suffixList.Clear();
				compileEnded = false;
				// A non-null result names the first field with no value, and the bytes written
				// stop just before it. The result is null when a status check ends compilation.
				lackedAttributeRecord = compileSignal(writer, ref cdlIndex, ref cdlEndIndex);

				datagram = new byte[writer.BaseStream.Length];
				writer.BaseStream.Position = 0;
				writer.BaseStream.Read(datagram, 0, datagram.Length);
			}

			var addressAndData = new List<byte>();
			foreach(byte tmp in datagram)
			{
				addressAndData.Add(tmp);
			}
			return addressAndData.ToArray();
		}

		/// <summary>
		/// Mirrors parseSignal, but stops and returns as soon as a field is missing or compileEnded
		/// is set, so no later record is written.
		/// </summary>
		private AttributeRecord compileSignal(BinaryWriter writer, ref int cdlIndex, ref int cdlEndIndex)
		{
			AttributeRecord lackedAttribute = null;
			while(cdlIndex < cdlEndIndex)
			{
				BaseRecord baseRecord = CdlRecords[cdlIndex];
				switch(baseRecord.RecordType)
				{
					case BaseRecord.RecordTypes.Attribute:
						AttributeRecord ar = (AttributeRecord)baseRecord;
						switch(compileAttributeRecord(writer, ar))
						{
							case compileAttributeRecordResult.continueCompileProcess:
								break;
							case compileAttributeRecordResult.endCompileProcess:
								compileEnded = true;
								return null;
							case compileAttributeRecordResult.valueNotSet:
								lackedAttribute = new AttributeRecord(ar, getAttributeName(ar.Name));
								break;
						}
						break;
					case BaseRecord.RecordTypes.Repeat:
						lackedAttribute = compileRepeatBlock(writer, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Select:
						lackedAttribute = compileSelectBlock(writer, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Macro:
						cdlIndex = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Expand:
						lackedAttribute = compileExpandRecord(writer, ref cdlIndex, ref cdlEndIndex);
						break;
					case BaseRecord.RecordTypes.Case:
					case BaseRecord.RecordTypes.End:
					case BaseRecord.RecordTypes.EndCase:
					case BaseRecord.RecordTypes.Default:
						throw new SignalException(string.Format("parse error"));
					default:
						throw new SignalException(string.Format("Unknown CDL Record Type:{0} at index {1}", baseRecord.RecordType, cdlIndex));
				}
				if(lackedAttribute != null || compileEnded)
				{
					return lackedAttribute;
				}
				cdlIndex++;
			}
			return null;
		}

		/// <summary>
		/// 現在保持している情報から、書き込むべき値を取り出して値を変換しWriterに書き込む。
		/// 値が設定されていなければvalueNotSetを、応答がエラーで処理を打ち切る場合はendCompileProcessを返す。
		/// </summary>
		/// <param name="writer">データを書くためのストリーム</param>
		/// <param name="attributeRecord">書くべきデータの型とサイズを持つ</param>
		private compileAttributeRecordResult compileAttributeRecord(BinaryWriter writer, AttributeRecord attributeRecord)
		{
			string name = getAttributeName(attributeRecord.Name);
			// VOID fields write Size zero bytes, need no value and are not added to
			// attributeRecordList, so they cannot be referenced.
			if(attributeRecord.AttributeType == AttributeRecord.AttributeTypes.VOID)
			{
				for(int i = 0;i < attributeRecord.Size;i++)
				{
					writer.Write((byte)0);
				}
				IndexedAttributeRecordListWithVoid.Add(new AttributeRecord(attributeRecord, name));
				return compileAttributeRecordResult.continueCompileProcess;
			}

			attributeRecordList.Insert(0, attributeRecord);
			if(!ContainsKey(name))
			{
				return compileAttributeRecordResult.valueNotSet;
			}
			string value = this[name];
			string errMsg;

			if(attributeRecord.CompileValue(value, out errMsg))
			{
				writer.Write(attributeRecord.CompiledByteArray);
				if(attributeRecord.Name[0] == '*' || attributeRecord.Name[0] == '$')
				{
					valuesTopElement.SetAttribute(attributeRecord.Name.Substring(1), value);
				}
				else
				{
					AppendAttributeValuesNode(attributeRecord, value);
				}
				IndexedAttributeRecordList.Add(new AttributeRecord(attributeRecord, name));
			}
			else
			{
				throw new SignalException(string.Format("{0} : \"{1}\"", errMsg, name));
			}

			// 送受信が終わっても大丈夫な場合は終了
			switch(name)
			{
				case "$RESPONSE_STATUS_ERR":
					// Compilation goes on only while $RESPONSE_STATUS is "00" or "02"; any other
					// value ends it right after this field.
					if(this["$RESPONSE_STATUS"] != "00" && this["$RESPONSE_STATUS"] != "02")
					{
						return compileAttributeRecordResult.endCompileProcess;
					}
					break;
				case "$RESPONSE_STATUS2_ERR":
					// Continues only when $RESPONSE_STATUS2 is "00" and this field is "0000" or
					// "0002"; every other combination ends compilation.
					if(this["$RESPONSE_STATUS2"] == "00")
					{
						switch(this["$RESPONSE_STATUS2_ERR"])
						{
							case "0000":
							case "0002":
								break;
							case "0001":
							default:
								return compileAttributeRecordResult.endCompileProcess;
						}
					}
					else
					{
						return compileAttributeRecordResult.endCompileProcess;
					}
					break;
				default:
					break;
			}
			return compileAttributeRecordResult.continueCompileProcess;
		}

		private AttributeRecord compileRepeatBlock(BinaryWriter writer, ref int cdlIndex, ref int cdlEndIndex)
		{
			RepeatRecord repeatRecord = (RepeatRecord)CdlRecords[cdlIndex];
			int repeatStart = cdlIndex + 1;
			int repeatEnd = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);
			string valueStr;
			if(repeatRecord.IsFixedCount())
			{
				valueStr = repeatRecord.NameOrCount;
			}
			else
			{
				valueStr = GetReferredAttributeRecord(repeatRecord.NameOrCount).ParsedValue;
			}
			uint repeatCount = uint.Parse(valueStr);
			suffixList.Add(0);
			int suffixIndex = suffixList.Count - 1;
			cdlIndex++;
			for(int i = 0;i < repeatCount;i++)
			{
				int startPosition = repeatStart;
				int endPosition = repeatEnd;
				XmlElement repeatNode = valuesDocument.CreateElement("repeat");
				repeatNode.SetAttribute("by", repeatRecord.NameOrCount);
				repeatNode.SetAttribute("index", (i + 1).ToString());
				valuesCurrentNode.AppendChild(repeatNode);
				valuesCurrentNode = repeatNode;
				AttributeRecord att = compileSignal(writer, ref startPosition, ref endPosition);
				// An early exit leaves suffixList and the XML cursor inside this pass. GetBytes
				// resets both at the start of its next call.
				if(att != null || compileEnded)
				{
					return att;
				}
				suffixList[suffixIndex]++;
				valuesCurrentNode = valuesCurrentNode.ParentNode;
			}
			suffixList.RemoveAt(suffixIndex);
			cdlIndex = repeatEnd;
			return null;
		}

		private AttributeRecord compileSelectBlock(BinaryWriter writer, ref int cdlIndex, ref int cdlEndIndex)
		{
			SelectRecord selectRecord = (SelectRecord)CdlRecords[cdlIndex];
			AttributeRecord referredAttribute = GetReferredAttributeRecord(selectRecord.RefAttrName);
			string valueStr = referredAttribute.ParsedValue;
			// As in parsing, hex field types are read as hex and all others as decimal.
			uint caseValue = (referredAttribute.AttributeType == AttributeRecord.AttributeTypes.HEX_WORD ||
				referredAttribute.AttributeType == AttributeRecord.AttributeTypes.HEX_BYTE ||
				referredAttribute.AttributeType == AttributeRecord.AttributeTypes.HEX_DWORD)
				? ushort.Parse(valueStr, NumberStyles.HexNumber) : ushort.Parse(valueStr);

			int blockStartIndex = cdlIndex + 1;
			int blockEndIndex = getCDLEndRecordIndex(cdlIndex, cdlEndIndex);

			for(int i = blockStartIndex;i < blockEndIndex;i++)
			{
				BaseRecord baseRecord = CdlRecords[i];
				switch(baseRecord.RecordType)
				{
					case BaseRecord.RecordTypes.Case:
						if(((CaseRecord)baseRecord).Value == caseValue)
						{
							int startIndex = i + 1;
							for(;startIndex < cdlEndIndex;startIndex++)
							{
								if(CdlRecords[startIndex].RecordType != BaseRecord.RecordTypes.Case)
								{
									startIndex--;
									break;
								}
							}
							int endIndex = getCDLEndCaseRecordIndex(startIndex, blockEndIndex);
							startIndex++;
							AttributeRecord att = compileSignal(writer, ref startIndex, ref endIndex);
							cdlIndex = blockEndIndex;
							// The selected body's result, a missing field or null, is passed up so
							// the caller can stop.
							return att;
						}
						break;
					case BaseRecord.RecordTypes.Default:
						{
							int startIndex = i + 1;
							int endIndex = getCDLEndCaseRecordIndex(i, blockEndIndex);
							AttributeRecord att = compileSignal(writer, ref startIndex, ref endIndex);
							cdlIndex = blockEndIndex;
							return att;
						}
					case BaseRecord.RecordTypes.Select:
					case BaseRecord.RecordTypes.Macro:
					case BaseRecord.RecordTypes.Repeat:
						i = getCDLEndRecordIndex(i, blockEndIndex);
						break;
					default:
						break;
				}
			}
			cdlIndex = blockEndIndex;
			return null;
		}

		private AttributeRecord compileExpandRecord(BinaryWriter writer, ref int cdlIndex, ref int cdlEndIndex)
		{
			ExpandRecord expandRecord = (ExpandRecord)CdlRecords[cdlIndex];
			for(int i = 0;i < CdlRecords.Count;i++)
			{
				if(CdlRecords[i].RecordType == BaseRecord.RecordTypes.Macro &&
					((MacroRecord)CdlRecords[i]).Name == expandRecord.Name)
				{
					int startIndex = i + 1;
					int endIndex = getCDLEndRecordIndex(i, CdlRecords.Count);
					return compileSignal(writer, ref startIndex, ref endIndex);
				}
			}
			throw new SignalException(string.Format("Corresponding MacroBlock:{0} cannot found.", expandRecord.Name));
		}

		/// <summary>
		/// 単一値を持つ属性について、適切に↓のようなXmlノードの追加を行う。
		/// &lt;属性名 type="属性タイプ。16進数8bit(HEX_BYTE)かrawPhoneNumber(ASCII)か" size="サイズ"&gt;ここにデータ&lt;属性名&gt;
		/// </summary>
		/// <param name="record">サイズ、名前、タイプの情報が欲しいのでRecord自体を登録する。属性名</param>
		/// <param name="value">データの実体</param>
		private void AppendAttributeValuesNode(AttributeRecord record, string value)
		{
			// The element name is the raw record name, so a name that is not valid in XML becomes
			// a SignalException.
			XmlElement ret;
			try
			{
				ret = valuesDocument.CreateElement(record.Name);
			}
			catch(XmlException)
			{
				throw new SignalException(string.Format("{0}:{1}", Properties.Resources.InvalidAttributeName, record.Name));
			}
			ret.SetAttribute("type", record.AttributeType.ToString());
			ret.SetAttribute("size", record.Size.ToString());
			switch(record.AttributeType)
			{
				case AttributeRecord.AttributeTypes.HEX_WORD:
				case AttributeRecord.AttributeTypes.HEX_BYTE:
				case AttributeRecord.AttributeTypes.HEX_DWORD:
					{
						// Example: value "0A" with Size 1 gives bit "00001010" and dec "10".
						// bit_le reverses each piece that SplitCharCnt returns for a chunk size of
						// 8.
						ret.SetAttribute("bit", Convert.ToString(uint.Parse(value, NumberStyles.HexNumber), 2).PadLeft(record.Size * 8, '0'));
						ret.SetAttribute("bit_le", string.Join("", Util.StringController.SplitCharCnt(ret.GetAttribute("bit"), 8).Select((str) => { return new string(str.Reverse().ToArray()); })));
						ret.SetAttribute("dec", uint.Parse(value, NumberStyles.HexNumber).ToString());
						ret.InnerText = value;
					}
					break;
				case AttributeRecord.AttributeTypes.LENS:
				case AttributeRecord.AttributeTypes.LENS_2BYTE:
				case AttributeRecord.AttributeTypes.LENS_5DIG:
				case AttributeRecord.AttributeTypes.LENS_5DIG_2BYTE:
					{
						LensAttribute lensAttr = new LensAttribute(record.AttributeType, value);
						ret.SetAttribute("mg", lensAttr.ModuleGroup.ToString());
						ret.SetAttribute("unit", lensAttr.Unit.ToString());
						ret.SetAttribute("group", lensAttr.Group.ToString());
						// Only LENS and LENS_2BYTE carry a level.
						if(record.AttributeType == AttributeRecord.AttributeTypes.LENS || record.AttributeType == AttributeRecord.AttributeTypes.LENS_2BYTE)
						{
							ret.SetAttribute("level", lensAttr.Level.ToString());
						}
						ret.InnerText = lensAttr.ToString();
					}
					break;
				default:
					ret.InnerText = value;
					break;
			}
			valuesCurrentNode.AppendChild(ret);
		}



		/// <summary>
		/// 直接参照属性(AttributeType==REF)の持つ属性名から属性値を得るためのメソッド
		/// </summary>
		/// <param name="name">参照したいAttributeのname</param>
		/// <returns>参照された属性レコード。見つからないか値が空なら例外をthrowする</returns>
		private AttributeRecord GetReferredAttributeRecord(string name)
		{
			// The first match in the newest-first list wins, and names are compared without repeat
			// suffixes. So inside a repeat, the field last read or written is the one returned.
			// Its ParsedValue is whatever was last stored on that shared CDL record.
			foreach(var att in attributeRecordList)
			{
				if(att.Name == name)
				{
					if(string.IsNullOrEmpty(att.ParsedValue))
					{
						throw new SignalException(string.Format(Properties.Resources.ReferredAttributeIsNull, att.Name));
					}
					return att;
				}
			}
			throw new SignalException(string.Format(Properties.Resources.ReferredAttributeNotFound, name));
		}

		/// <summary>
		/// 指定属性を初期値にして、GetBytes()をコール。その結果を人間が読みやすいように変換して返す。
		/// </summary>
		public string GetBytesString()
		{
			// Hex dump of GetBytes with the missing-field result discarded. Example: bytes 0x0A,
			// 0xFF give "0A FF".
			byte[] bytes = null;
			var toStr = new List<string>();
			AttributeRecord dummy;
			bytes = GetBytes(out dummy);
			if(bytes == null)
			{
				return string.Empty;
			}
			foreach(byte tmp in bytes)
			{
				toStr.Add(tmp.ToString("X2"));
			}
			return string.Join(" ", toStr.ToArray());
		}
	}
}
