/*
 * Decodes a run of fixed-width layout records from the definition bytes into typed record objects.
 * CDLProcessor positions the reader and passes the count, and text indexes inside the records are
 * resolved through that processor.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PbxCommunicator.SignalProcessor
{
	public class CDLRecordList : List<BaseRecord>
	{
		/// <summary>
		/// Reads recordCount records from the reader's current position. Each branch below consumes
		/// 24 bytes in total including the type byte, so the next record always starts aligned.
		/// </summary>
		public void ReadRecordList(BinaryReader reader, UInt16 recordCount, CDLProcessor cdlProcessor)
		{
			for (int i = 0; i < recordCount; i++)
			{
				BaseRecord.RecordTypes recordType = (BaseRecord.RecordTypes)reader.ReadByte();
				switch (recordType)
				{
					case BaseRecord.RecordTypes.Attribute:
						// C# evaluates named arguments in the order they are written, so this
						// argument list fixes the byte order: attr type, size, name index, min,
						// max, flags, filter index.
						this.Add(new AttributeRecord
							(
								recType: recordType,
								attrType: (AttributeRecord.AttributeTypes)reader.ReadByte(),
								size: reader.ReadUInt16(),
								name: cdlProcessor.GetCDLText(reader.ReadUInt32()),
								min: reader.ReadInt32(),
								max: reader.ReadInt32(),
								flags: reader.ReadUInt32(),
								filter: cdlProcessor.GetCDLText(reader.ReadUInt32()),
								exLang: CDLProcessor.ExtentionLang
							)
						);
						break;
					case BaseRecord.RecordTypes.Select:
						reader.ReadByte();	// attr & reserved
						this.Add(new SelectRecord(
							type: recordType,
							refAttrName: cdlProcessor.GetCDLText(reader.ReadUInt32())));
						// Pads the record to 24 bytes: type, attr byte, 4-byte text index, then 18
						// filler bytes.
						reader.ReadBytes(18);
						break;
					case BaseRecord.RecordTypes.Case:
						reader.ReadByte();	// attr & reserved
						this.Add(new CaseRecord(
							type: recordType,
							value: reader.ReadUInt32()));
						reader.ReadBytes(18);
						break;
                    case BaseRecord.RecordTypes.Macro:
                        reader.ReadByte();  // attr & reserved
                        this.Add(new MacroRecord(
                            recordType,
                            cdlProcessor.GetCDLText(reader.ReadUInt32())));
                        reader.ReadBytes(18);
                        break;
                    case BaseRecord.RecordTypes.Expand:
						reader.ReadByte();	// attr & reserved
						this.Add(new ExpandRecord(
							type: recordType,
							name: cdlProcessor.GetCDLText(reader.ReadUInt32())));
						reader.ReadBytes(18);
						break;
					case BaseRecord.RecordTypes.Repeat:
						reader.ReadByte();	// attr & reserved
						this.Add(new RepeatRecord(
							type: recordType,
							nameOrCount: cdlProcessor.GetCDLText(reader.ReadUInt32())));
						reader.ReadBytes(18);
						break;
					case BaseRecord.RecordTypes.End:
					case BaseRecord.RecordTypes.EndCase:
					case BaseRecord.RecordTypes.Default:
						// These three types carry no payload, so only the type is kept and the
						// remaining 23 bytes are skipped.
						this.Add(new BaseRecord(type: recordType));
						reader.ReadBytes(23);
						break;
				}
			}
		}
	}
}
