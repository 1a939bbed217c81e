/*
 * Defines the records of a menu script and converts each attribute value between the text a user
 * edits and the fixed-width bytes sent in a signal. AttributeRecord is the core: CompileValue
 * turns text into bytes, ParseValue turns received bytes back into text, and both switch on the
 * same AttributeTypes values so each type round-trips. LENS values are handed to LensAttribute,
 * which packs digit fields into two bytes with optional zero padding. The other record classes
 * hold one tag value each for select, case, macro, expand and repeat entries. ErrorMessage loads
 * tab-separated message files once and looks messages up by status, error code and culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PbxCommunicator.SignalProcessor
{
	/// <summary>
	/// Holds one attribute's definition (type, byte size, range, flags, filter) and its current
	/// value in two forms that CompileValue and ParseValue keep in step.
	/// </summary>
	public class AttributeRecord : BaseRecord
	{
		public readonly AttributeTypes AttributeType;
		public readonly ushort Size;
		public readonly string Name;
		public readonly bool IsCommonAttribute;
		public readonly int Min;
		public readonly int Max;
		public readonly uint Flags;
		public readonly string Filter;

		private readonly Encoding encoding;
		private readonly Util.ExtensionLangController.Lang extentionLang;
		/// <summary>
		/// Set by CompileValue on success or by ParseValue; stays null until one of them runs, and
		/// a failed CompileValue leaves the previous bytes in place.
		/// </summary>
		private byte[] compiledByteArray;
		private string parsedValue;

		public AttributeRecord(RecordTypes recType, AttributeTypes attrType, ushort size, string name, int min, int max, uint flags, string filter, Util.ExtensionLangController.Lang exLang)
			:base(recType)
		{
			this.AttributeType = attrType;
			this.Size = size;
			this.Name = name;
			// An attribute counts as common when its name starts with '*' or '$'.
			this.IsCommonAttribute = name.StartsWith("*") || name.StartsWith("$");
			this.Min = min;
			this.Max = max;
			this.Flags = flags;
			this.Filter = filter;
			// Code page 932 is used when the current thread culture is ja-JP and 1252 otherwise,
			// so text and LCD conversion depend on the culture at construction time.
			this.encoding = Encoding.GetEncoding(System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252);
			this.extentionLang = exLang;
		}
		/// <summary>
		/// Makes a renamed copy that carries over the source's parsed text and compiled bytes; the
		/// byte array reference is shared, not cloned.
		/// </summary>
		public AttributeRecord(AttributeRecord record, string indexedName)
			: base(record.RecordType)
		{
			this.AttributeType = record.AttributeType;
			this.Size = record.Size;
			this.Name = indexedName;
			this.IsCommonAttribute = indexedName.StartsWith("*") || indexedName.StartsWith("$");
			this.parsedValue = record.ParsedValue;
			this.compiledByteArray = record.CompiledByteArray;
			this.Min = record.Min;
			this.Max = record.Max;
			this.Flags = record.Flags;
			this.Filter = record.Filter;
			this.encoding = record.encoding;
			this.extentionLang = record.extentionLang;
		}


		public override string ToString()
		{
			return string.Format("{0} : {1} {2}",
				this.RecordType.ToString(),
				this.Name,
				this.GetAttributeType());

		}
		/// <summary>
		/// Variable-length types get their byte size appended, e.g. CHAR with Size 16 gives
		/// "CHAR[16]"; fixed-size types show only the enum name.
		/// </summary>
		private string GetAttributeType()
		{
			string name = string.Empty;
			switch (AttributeType)
			{
				case AttributeTypes.HEX:
				case AttributeTypes.DC:
				case AttributeTypes.CHAR:
				case AttributeTypes.VOID:
				case AttributeTypes.TELN:
				case AttributeTypes.LCD_CHAR:
					name = string.Format("[{0}]", this.Size);
					break;
				default:
					break;
			}
			return this.AttributeType.ToString() + name;
		}

		//バイトコンパイルした値を得る
		public byte[] CompiledByteArray { get { return this.compiledByteArray; } }

		//バイトコンパイルした値を文字列で得る
		public string GetCompiledByteString()
		{
			// Returns an empty string before any compile or parse, otherwise space-separated
			// upper-case hex, e.g. {0x0A, 0xFF} gives "0A FF".
			if (CompiledByteArray == null) return string.Empty;
			List<string> stringBytes = new List<string>();
			foreach (var b in this.CompiledByteArray)
			{
				stringBytes.Add(string.Format("{0:X2}", b));
			}
			return string.Join(" ", stringBytes);
		}

		//バイトコンパイルし成立すればtrue,失敗すればmessageにエラーメッセージを設定しfalse
		public bool CompileValue(string value, out string message)
		{
			// The text is stored before validation, so ParsedValue holds the input even when
			// compilation fails.
			this.parsedValue = value;
			//省略可
			message = string.Empty;
			// Only text-like and VOID types may be empty; a null becomes "" and compiles to Size
			// zero bytes, and any other type fails here.
			if (string.IsNullOrEmpty(value))
			{
				switch (this.AttributeType)
				{
					case AttributeTypes.DC:
					case AttributeTypes.CHAR:
					case AttributeTypes.VOID:
					case AttributeTypes.STATION:
					case AttributeTypes.TELN:
					case AttributeTypes.LCD_CHAR:
						value = string.Empty;
						break;
					default:
						message = "The value is not omissible.";
						return false;
				}
			}

			// Parse errors from the numeric and address cases are turned into messages by the
			// catch blocks below instead of escaping.
			try
			{
				List<byte> bytes = new List<byte>();
				switch (this.AttributeType)
				{
					//１バイト整数
					case AttributeTypes.BYTE:
					case AttributeTypes.FORMAT_ID:
					case AttributeTypes.FPC:
					case AttributeTypes.ATTN:
						// Decimal text in 0–255; "300" raises OverflowException and is reported as
						// overflow.
						this.compiledByteArray = new byte[] { byte.Parse(value) };
						break;
					case AttributeTypes.SIGNED_BYTE:
						// The signed value is stored as its two's-complement byte, so "-1" becomes
						// 0xFF.
						this.compiledByteArray = new byte[] { unchecked((byte)sbyte.Parse(value)) };
						break;
					//１バイト１６進数
					case AttributeTypes.HEX_BYTE:
					case AttributeTypes.STATUS:
					case AttributeTypes.PROCESS_ID:
					case AttributeTypes.BCD_BYTE:
						// Text is read as hex, so "1A" gives 0x1A.
						this.compiledByteArray = new byte[] { byte.Parse(value, System.Globalization.NumberStyles.HexNumber) };
						break;
					//２バイト整数
					case AttributeTypes.WORD:
					case AttributeTypes.RT:
					case AttributeTypes.TK:
					case AttributeTypes.TN:
					case AttributeTypes.LGRT:
					case AttributeTypes.UGN:
						// BitConverter writes in the machine's byte order; on little-endian hosts
						// "258" (0x0102) becomes 02 01.
						this.compiledByteArray = BitConverter.GetBytes(ushort.Parse(value));
						break;
					case AttributeTypes.SIGNED_WORD:
						this.compiledByteArray = BitConverter.GetBytes(short.Parse(value));
						break;
					//２バイト１６進数
					case AttributeTypes.HEX_WORD:
					case AttributeTypes.OBJECT_ID:
						this.compiledByteArray = BitConverter.GetBytes(ushort.Parse(value, System.Globalization.NumberStyles.HexNumber));
						break;
					case AttributeTypes.BCD_WORD:
						// Short input is left-padded to four hex digits before parsing, e.g. "12"
						// becomes "0012", giving 0x0012.
						this.compiledByteArray = BitConverter.GetBytes(ushort.Parse(value.PadLeft(4, '0'), System.Globalization.NumberStyles.HexNumber));
						break;
					case AttributeTypes.STATUS_ERR:
						this.compiledByteArray = BitConverter.GetBytes(ushort.Parse(value, System.Globalization.NumberStyles.HexNumber));
						break;
					//４バイト整数
					case AttributeTypes.DWORD:
						this.compiledByteArray = BitConverter.GetBytes(uint.Parse(value));
						break;
					case AttributeTypes.SIGNED_DWORD:
						this.compiledByteArray = BitConverter.GetBytes(int.Parse(value));
						break;
					//４バイト１６進数
					case AttributeTypes.HEX_DWORD:
						this.compiledByteArray = BitConverter.GetBytes(uint.Parse(value, System.Globalization.NumberStyles.HexNumber));
						break;
					//n文字１６進数
					case AttributeTypes.HEX:
					case AttributeTypes.VOID:
						{
							// Each pair of hex digits becomes one byte, so an odd digit count is
							// rejected before any parsing.
							char[] chars = value.ToCharArray();
							if (chars.Length % 2 != 0)
							{
								message = "The length of the value should be an even number.";
								return false;
							}
							for (int i = 0; i < chars.Length; i += 2)
								bytes.Add(byte.Parse(string.Format("{0}{1}", chars[i], chars[i + 1]), System.Globalization.NumberStyles.HexNumber));

							if (bytes.Count > this.Size)
							{
								message = string.Format("The length of the value exceeds a regulated byte size:{0}.", this.Size);
								return false;
							}
							// Shorter values are zero-filled up to Size, e.g. "0A0B" with Size 4
							// gives 0A 0B 00 00.
							for (int i = bytes.Count; i < this.Size; ++i)
								bytes.Add(0x00);
							this.compiledByteArray = bytes.ToArray();
							break;
						}
					//n文字ASCII
					case AttributeTypes.STATION:
					case AttributeTypes.TELN:
						{
							//STATION/TELNは0-9*#のみ
							for (int i = 0; i < value.Length; ++i)
							{
								// Every character is checked against digits, '*' and '#' before
								// encoding; the first bad one is named in the message.
								if (!"0123456789*#".Contains(value[i].ToString()))
								{
									message = string.Format("Invalid character:{0} found.", value[i]);
									return false;
								}
							}
							// Fits only if the encoded length is at most Size; "12#" with Size 8
							// gives three bytes followed by five zero bytes.
							byte[] teln = (this.encoding.GetBytes(value));
							if (teln.Length <= this.Size)
							{
								bytes.AddRange(teln);
								for (int i = teln.Length; i < this.Size; ++i)
									bytes.Add(0x00);
								this.compiledByteArray = bytes.ToArray();
							}
							else
							{
								message = string.Format("The length of the value exceeds a regulated byte size:{0}.", this.Size);
								return false;
							}
							break;
						}
					//n文字ASCII
					case AttributeTypes.DC:
					case AttributeTypes.CHAR:
						{
							// Any text is accepted; the limit is on encoded bytes, so multi-byte
							// characters under code page 932 use up Size faster than the character
							// count suggests.
							byte[] str = (this.encoding.GetBytes(value));
							if (str.Length <= this.Size)
							{
								bytes.AddRange(str);
								for (int i = str.Length; i < this.Size; ++i)
									bytes.Add(0x00);
								this.compiledByteArray = bytes.ToArray();
							}
							else
							{
								message = string.Format("The length of the value exceeds a regulated byte size:{0}.", this.Size);
								return false;
							}
							break;
						}
					//n文字LCD特殊文字あり
					case AttributeTypes.LCD_CHAR:
						{
							// LCD text goes through the extension-language converter first, then
							// gets the same length check and zero fill as CHAR.
							byte[] lcd_str = Util.ExtensionLangController.ConvertLcdCharToHex(value, this.encoding, this.extentionLang);
							if (lcd_str.Length <= this.Size)
							{
								bytes.AddRange(lcd_str);
								for (int i = lcd_str.Length; i < this.Size; ++i)
									bytes.Add(0x00);
								this.compiledByteArray = bytes.ToArray();
							}
							else
							{
								message = string.Format("The length of the value exceeds a regulated byte size:{0}.", this.Size);
								return false;
							}
							break;
						}
					//6BYTE MACアドレス
					case AttributeTypes.MAC_ADDRESS:
					case AttributeTypes.MAC_ADDRESS_LE:
						{
							List<byte> macBytes = new List<byte>();
							// Expects six '-'-separated hex bytes such as "00-11-22-33-44-55"; the
							// count is checked only after every part parses, and the LE type
							// stores them reversed.
							var values = value.Split('-');
							foreach (var v in values)
								macBytes.Add(byte.Parse(v, System.Globalization.NumberStyles.HexNumber));
							if (macBytes.Count != 6)
							{
								message = "The format of the value is illegal.";
								return false;
							}
							if (this.AttributeType == AttributeTypes.MAC_ADDRESS_LE)
								macBytes.Reverse();
							this.compiledByteArray = macBytes.ToArray();
							break;
						}
					//IPアドレス
					case AttributeTypes.IP_ADDRESS:
					case AttributeTypes.IP_ADDRESS_LE:
						{
							List<byte> ipBytes = new List<byte>();
							var values = value.Split('.');
							foreach (var v in values)
								ipBytes.Add(byte.Parse(v));
							if (ipBytes.Count != 4)
							{
								message = "The format of the value is illegal.";
								return false;
							}
							if (this.AttributeType == AttributeTypes.IP_ADDRESS_LE)
								ipBytes.Reverse();
							this.compiledByteArray = ipBytes.ToArray();
							break;
						}
					//IP V6アドレス
					case AttributeTypes.IP_V6_ADDRESS:
						// A null result from the converter is treated as a bad value.
						this.compiledByteArray = Util.IpV6AddressConverter.ToBytes(value);
						if (this.compiledByteArray == null)
						{
							message = "Invalid format or value.";
							return false;
						}
						break;
					case AttributeTypes.LENS:
					case AttributeTypes.LENS_2BYTE:
					case AttributeTypes.LENS_5DIG:
					case AttributeTypes.LENS_5DIG_2BYTE:
						try
						{
							// LensAttribute checks length and field ranges and throws
							// SignalException, whose message is passed back to the caller.
							this.compiledByteArray = new LensAttribute(this.AttributeType, value).ToBytes();
						}
						catch (SignalException sx)
						{
							message = sx.Message;
							return false;
						}
						break;
					// Reached only for numbers outside the enum; the compiled bytes are left
					// unchanged and the call still reports success.
					default:
						break;
				}
			}
			catch (FormatException)
			{
				// E.g. "12G" for a hex type, or an empty MAC or IP part.
				message = "The format of the value is illegal.";
				return false;
			}
			catch (OverflowException)
			{
				// Raised when a number is outside its target type, e.g. "70000" for WORD.
				message = "The value is overflowed.";
				return false;
			}

			return true;
		}

		public string ParsedValue { get { return parsedValue; } }
		/// <summary>
		/// Decodes received bytes into display text by attribute type; the array is kept by
		/// reference as CompiledByteArray, and it must hold as many bytes as the type reads.
		/// </summary>
		public void ParseValue(byte[] bytes)
		{
			this.compiledByteArray = bytes;
			switch (this.AttributeType)
			{
				case AttributeTypes.STATUS:
				case AttributeTypes.PROCESS_ID:
					this.parsedValue = string.Format("{0:X2}", bytes[0]);
					break;
				case AttributeTypes.BYTE:
				case AttributeTypes.FORMAT_ID:
				case AttributeTypes.FPC:
				case AttributeTypes.ATTN:
					this.parsedValue = string.Format("{0:D}", bytes[0]);
					break;
				case AttributeTypes.SIGNED_BYTE:
					// The byte is formatted as hex and reparsed as sbyte, which gives its
					// two's-complement value: 0xFF gives "-1".
					this.parsedValue = sbyte.Parse(bytes[0].ToString("X"), System.Globalization.NumberStyles.HexNumber).ToString();
					break;
				case AttributeTypes.WORD:
				case AttributeTypes.RT:
				case AttributeTypes.TK:
				case AttributeTypes.TN:
				case AttributeTypes.LGRT:
				case AttributeTypes.UGN:
					// Read in machine byte order, the reverse of CompileValue's GetBytes, so
					// values round-trip on the same host.
					this.parsedValue = string.Format("{0:D}", BitConverter.ToUInt16(bytes, 0));
					break;
				case AttributeTypes.SIGNED_WORD:
					this.parsedValue = string.Format("{0:D}", BitConverter.ToInt16(bytes, 0));
					break;
				case AttributeTypes.HEX_WORD:
				case AttributeTypes.OBJECT_ID:
				case AttributeTypes.STATUS_ERR:
				case AttributeTypes.BCD_WORD:
					this.parsedValue = string.Format("{0:X4}", BitConverter.ToUInt16(bytes, 0));
					break;
				case AttributeTypes.DWORD:
					this.parsedValue = string.Format("{0:D}", BitConverter.ToUInt32(bytes, 0));
					break;
				case AttributeTypes.SIGNED_DWORD:
					this.parsedValue = string.Format("{0:D}", BitConverter.ToInt32(bytes, 0));
					break;
				case AttributeTypes.HEX_DWORD:
					this.parsedValue = string.Format("{0:X8}", BitConverter.ToUInt32(bytes, 0));
					break;
				case AttributeTypes.HEX_BYTE:
				case AttributeTypes.VOID:
				case AttributeTypes.BCD_BYTE:
					// Reads exactly Size bytes as a continuous hex string, e.g. Size 2 with 0A 0B
					// gives "0A0B".
					string tmp = "";
					for (ushort i = 0; i < this.Size; ++i)
						tmp += string.Format("{0:X2}", bytes[i]);
					this.parsedValue = tmp;
					break;
				case AttributeTypes.HEX:
					StringBuilder builder = new StringBuilder();
					for (ushort i = 0; i < this.Size; ++i)
						builder.AppendFormat("{0:X2}", bytes[i]);
					this.parsedValue = builder.ToString();
					break;
				case AttributeTypes.DC:
				case AttributeTypes.CHAR:
				case AttributeTypes.STATION:
				case AttributeTypes.TELN:
					// Decodes the whole buffer and keeps the text before the first NUL, so
					// "123\0\0" gives "123".
					string[] tmpStrArray = this.encoding.GetString(bytes).Split(new char[] { '\x0000' });
					if (tmpStrArray.Length > 0) this.parsedValue = tmpStrArray[0];
					else this.parsedValue = string.Empty;
					break;
				case AttributeTypes.LCD_CHAR:
					this.parsedValue = Util.ExtensionLangController.ConvertLcdCharFromHex(bytes, this.encoding, this.extentionLang);
					break;
				case AttributeTypes.MAC_ADDRESS:
					this.parsedValue = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5]);
					break;
				case AttributeTypes.MAC_ADDRESS_LE:
					// LE types are shown in reverse byte order, undoing the reversal done in
					// CompileValue.
					this.parsedValue = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", bytes[5], bytes[4], bytes[3], bytes[2], bytes[1], bytes[0]);
					break;
				case AttributeTypes.IP_ADDRESS:
					this.parsedValue = string.Format("{0:D}.{1:D}.{2:D}.{3:D}", bytes[0], bytes[1], bytes[2], bytes[3]);
					break;
				case AttributeTypes.IP_V6_ADDRESS:
					this.parsedValue = Util.IpV6AddressConverter.ToString(bytes);
					break;
				case AttributeTypes.IP_ADDRESS_LE:
					this.parsedValue = string.Format("{0:D}.{1:D}.{2:D}.{3:D}", bytes[3], bytes[2], bytes[1], bytes[0]);
					break;
				case AttributeTypes.LENS:
				case AttributeTypes.LENS_2BYTE:
				case AttributeTypes.LENS_5DIG:
				case AttributeTypes.LENS_5DIG_2BYTE:
					// The LENS types use the LensAttribute byte constructor and its digit-string
					// formatting.
					this.parsedValue = new LensAttribute(this.AttributeType, bytes).ToString();
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// OBJECT_ID and SIGNED_BYTE have explicit values, so 8 and 22–30 are unused; inserting or
		/// reordering members changes every value after the insertion.
		/// </summary>
		public enum AttributeTypes
		{
			BYTE, HEX, WORD, HEX_WORD, HEX_BYTE, DWORD, DC, CHAR, OBJECT_ID = 9
			, STATION, LENS, STATUS, STATUS_ERR, PROCESS_ID, FORMAT_ID, FPC, VOID, HEX_DWORD
			, IP_ADDRESS, IP_V6_ADDRESS, MAC_ADDRESS
			, SIGNED_BYTE = 31, SIGNED_WORD, SIGNED_DWORD, BCD_BYTE, BCD_WORD
			, IP_ADDRESS_LE, MAC_ADDRESS_LE, LENS_2BYTE, LENS_5DIG, LENS_5DIG_2BYTE
			, RT, TK, TN, ATTN, LGRT, UGN, TELN
			, LCD_CHAR
		}

	}
	/// <summary>
	/// Common base that tags each script record with its RecordTypes kind; subclasses add one value
	/// each.
	/// </summary>
	public class BaseRecord
	{
		public readonly RecordTypes RecordType;

		public BaseRecord(RecordTypes type)
		{
			RecordType = type;
		}

		public override string ToString()
		{
			return this.RecordType.ToString();
		}

		public const int ByteSize = 24;

		/// <summary>
		/// Attribute is 1 and the rest follow in order, so Select is 2 and Default is 9.
		/// </summary>
		public enum RecordTypes
		{
			Attribute = 1,
			Select,
			Case,
			End,
			Macro,
			Expand,
			Repeat,
			EndCase,
			Default,
		}
	}

	public class CaseRecord : BaseRecord
	{
		public readonly uint Value;

		public CaseRecord(BaseRecord.RecordTypes type, uint value)
			: base(type)
		{
			Value = value;
		}

		public override string ToString()
		{
			return string.Format("{0} : {1}",
				this.RecordType.ToString(),
				this.Value);
		}
	}

	public class ExpandRecord : BaseRecord
	{
		public readonly string Name;

		public ExpandRecord(BaseRecord.RecordTypes type, string name)
			: base(type)
		{
			this.Name = name;
		}

		public override string ToString()
		{
			return string.Format("{0} : {1}",
				this.RecordType.ToString(),
				this.Name);
		}
	}

	public class MacroRecord : BaseRecord
	{
		public readonly string Name;

		public MacroRecord(BaseRecord.RecordTypes type, string name)
			: base(type)
		{
			Name = name;
		}

		public override string ToString()
		{
			return string.Format("{0} : {1}",
				this.RecordType.ToString(),
				this.Name);
		}
	}

	public class RepeatRecord : BaseRecord
	{
		public readonly string NameOrCount;

		public RepeatRecord(BaseRecord.RecordTypes type, string nameOrCount)
			: base(type)
		{
			this.NameOrCount = nameOrCount;
		}

		/// <summary>
		/// True when every character is a digit, meaning the repeat count is a literal rather than
		/// a name; an empty string also returns true because the loop never runs.
		/// </summary>
		public bool IsFixedCount()
		{
			string v = this.NameOrCount;
			for (int i = 0; i < v.Length; ++i)
				if (!char.IsDigit(v[i])) return false;
			return true;
		}
		public override string ToString()
		{
			return string.Format("{0} : {1}",
				this.RecordType.ToString(),
				this.NameOrCount);
		}
	}

	public class SelectRecord : BaseRecord
	{
		public readonly string RefAttrName;

		public SelectRecord(BaseRecord.RecordTypes type, string refAttrName)
			: base(type)
		{
			this.RefAttrName = refAttrName;
		}

		public override string ToString()
		{
			return string.Format("{0} : {1}",
				this.RecordType.ToString(),
				this.RefAttrName);
		}
	}

	/// <summary>
	/// Lookup table of status error messages loaded from four files, one per status class and
	/// language.
	/// </summary>
	public class ErrorMessage
	{
		enum STS_CLASS { _0and2, _1and3 };
		/// <summary>
		/// Keyed by status class, then error code, then culture name.
		/// </summary>
		readonly Dictionary<STS_CLASS, Dictionary<ushort, Dictionary<string, string>>> errorMessageDict = new Dictionary<STS_CLASS, Dictionary<ushort, Dictionary<string, string>>>();

		/// <summary>
		/// File names are appended directly to basePath, so it must end with a directory separator;
		/// any missing file throws.
		/// </summary>
		public ErrorMessage(string basePath)
		{
			loadErrorMessage(basePath + @"sts0and2.en.txt", STS_CLASS._0and2, "en-US");
			loadErrorMessage(basePath + @"sts0and2.jp.txt", STS_CLASS._0and2, "ja-JP");
			loadErrorMessage(basePath + @"sts1and3.en.txt", STS_CLASS._1and3, "en-US");
			loadErrorMessage(basePath + @"sts1and3.jp.txt", STS_CLASS._1and3, "ja-JP");
		}
		/// <summary>
		/// Each line must be "hexcode&lt;TAB&gt;text"; a later file adds cultures to codes already
		/// loaded by an earlier one.
		/// </summary>
		private void loadErrorMessage(string path, STS_CLASS stsClass, string cultureName)
		{
			if (!System.IO.File.Exists(path)) throw new Exception(String.Format("{0}:file not found.", path));
			Dictionary<ushort, Dictionary<string, string>> msgDict;
			if (errorMessageDict.ContainsKey(stsClass)) msgDict = errorMessageDict[stsClass];
			else
			{
				msgDict = new Dictionary<ushort, Dictionary<string, string>>();
				errorMessageDict.Add(stsClass, msgDict);
			}
			System.IO.StreamReader sr = new System.IO.StreamReader(path, Encoding.GetEncoding(932));
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				// Reading stops at the first empty line, so lines after a blank line are not
				// loaded.
				if (string.IsNullOrEmpty(line)) break;
				string[] ls = line.Split('\t');
				//エラーコード取得
				if (ls.Length != 2) throw new Exception(string.Format("{0}:illegal context.", path));
				// The code is hex, so "1A" is stored as 0x1A.
				ushort msgCode = ushort.Parse(ls[0], System.Globalization.NumberStyles.HexNumber);
				System.Text.StringBuilder builder = new StringBuilder(ls[1]);
				// The first and last characters of the message are dropped, so "\"Busy\"" is
				// stored as Busy.
				builder.Remove(0, 1);
				builder.Remove(builder.Length - 1, 1);
				//メッセージ取得
				Dictionary<string, string> message;
				if (msgDict.ContainsKey(msgCode)) message = msgDict[msgCode];
				else
				{
					message = new Dictionary<string, string>();
					msgDict.Add(msgCode, message);
				}
				// A repeated code for the same culture overwrites the earlier text.
				message[cultureName] = builder.ToString();
			}
			sr.Close();
		}
		/// <summary>
		/// 文化依存エラーメッセージ取得（見つからなければ既定文化）
		/// </summary>
		/// <param name="sts"></param>
		/// <param name="errn"></param>
		/// <param name="cultureName"></param>
		/// <returns></returns>
		public string this[byte sts, ushort errn, string cultureName]
		{
			get
			{
				//sts分類
				STS_CLASS stsClass;
				// Statuses 0 and 2 share one table and 1 and 3 share the other; any other status,
				// or a code or culture not loaded, returns the not-found resource string.
				switch (sts)
				{
					case 0:
					case 2: stsClass = STS_CLASS._0and2; break;
					case 1:
					case 3: stsClass = STS_CLASS._1and3; break;
					default: return Properties.Resources.StsOrErrnNotFound;
				}
				//テーブルにあるか
				if (!errorMessageDict.ContainsKey(stsClass)
					|| !errorMessageDict[stsClass].ContainsKey(errn)
					|| !errorMessageDict[stsClass][errn].ContainsKey(cultureName)
					)
					return Properties.Resources.StsOrErrnNotFound;
				return errorMessageDict[stsClass][errn][cultureName];
			}
		}

		/// <summary>
		/// 現在文化依存エラーメッセージ取得（見つからなければ既定文化）
		/// </summary>
		/// <param name="sts"></param>
		/// <param name="errn"></param>
		/// <returns></returns>
		public string this[byte sts, ushort errn]
		{
			// Uses the current thread culture name, so only ja-JP and en-US find messages.
			get { return this[sts, errn, System.Threading.Thread.CurrentThread.CurrentCulture.Name]; }
		}
	}

	/// <summary>
	/// Packs a LENS value of module group, unit, group and level (level only for the 6-digit types)
	/// into two bytes.
	/// </summary>
	public class LensAttribute
	{
		public readonly byte ModuleGroup;
		public readonly byte Unit;
		public readonly byte Group;
		public readonly byte Level;
		readonly AttributeRecord.AttributeTypes type;

		/// <summary>
		/// Unpacks from at least two bytes: byte 1 holds module group (high 6 bits) and unit (low
		/// 2), byte 0 holds group (high 5) and level (low 3).
		/// </summary>
		public LensAttribute(AttributeRecord.AttributeTypes type, byte[] value)
		{
			this.type = type;
			// E.g. value[1] 0x33 gives ModuleGroup 12 and Unit 3; value[0] 0x25 gives Group 4 and
			// Level 5 for LENS types.
			this.ModuleGroup = (byte)((value[1] & 0xFC) >> 2);
			this.Unit = (byte)(value[1] & 0x03);
			this.Group = (byte)((value[0] & 0xF8) >> 3);
			switch (type)
			{
				case AttributeRecord.AttributeTypes.LENS:
				case AttributeRecord.AttributeTypes.LENS_2BYTE:
					this.Level = (byte)(value[0] & 0x07);
					break;
				case AttributeRecord.AttributeTypes.LENS_5DIG:
				case AttributeRecord.AttributeTypes.LENS_5DIG_2BYTE:
					this.Level = 0;
					break;
				default:
					throw new ApplicationException();
			}
		}

		/// <summary>
		/// Parses fixed-position digits: MMUGG plus L for 6-digit types, while 5-digit types always
		/// get Level 0.
		/// </summary>
		public LensAttribute(AttributeRecord.AttributeTypes type, string value)
		{
			this.type = type;
			int length;
			switch (type)
			{
				case AttributeRecord.AttributeTypes.LENS:
				case AttributeRecord.AttributeTypes.LENS_2BYTE:
					length = 6; break;
				case AttributeRecord.AttributeTypes.LENS_5DIG:
				case AttributeRecord.AttributeTypes.LENS_5DIG_2BYTE:
					length = 5; break;
				default:
					throw new ApplicationException();
			}
			// The length is checked first so every Substring below stays in range.
			if (value.Length != length)
				throw new SignalException(string.Format("format error:{0}", value));
			// Each field has to parse as a byte and fit its bit field. "123045" gives ModuleGroup 12, Unit 3, Group
			// 4 and Level 5.
			if (!byte.TryParse(value.Substring(0, 2), out this.ModuleGroup) || this.ModuleGroup > 63 ||
				!byte.TryParse(value.Substring(2, 1), out this.Unit) || this.Unit > 3 ||
				!byte.TryParse(value.Substring(3, 2), out this.Group) || this.Group > 31)
				throw new SignalException(string.Format("format error:{0}", value));
			if (type == AttributeRecord.AttributeTypes.LENS ||
				type == AttributeRecord.AttributeTypes.LENS_2BYTE)
			{
				if (!byte.TryParse(value.Substring(5, 1), out this.Level) || this.Level > 7)
					throw new SignalException(string.Format("format error:{0}", value));
			}
			else this.Level = 0;
		}
		public override string ToString()
		{
			string ret = string.Format("{0:D2}{1:D1}{2:D2}", this.ModuleGroup, this.Unit, this.Group);
			//LENSはレベルを付加
			switch (this.type)
			{
				case AttributeRecord.AttributeTypes.LENS:
				case AttributeRecord.AttributeTypes.LENS_2BYTE:
					ret += this.Level.ToString("D1");
					break;
				default:
					break;
			}
			return ret;
		}
		public byte[] ToBytes()
		{
			List<byte> bytes = new List<byte>();
			// Reverses the byte constructor's layout: "123045" gives (4<<3)|5 = 0x25 and (12<<2)|3
			// = 0x33.
			bytes.Add((byte)((this.Group << 3) | this.Level));
			bytes.Add((byte)((this.ModuleGroup << 2) | this.Unit));
			// LENS and LENS_5DIG are padded with two zero bytes to four bytes; the _2BYTE types
			// stay two bytes long.
			switch (this.type)
			{
				case AttributeRecord.AttributeTypes.LENS:
				case AttributeRecord.AttributeTypes.LENS_5DIG:
					bytes.Add(0);
					bytes.Add(0);
					break;
				default:
					break;
			}
			return bytes.ToArray();
		}
	}

}
