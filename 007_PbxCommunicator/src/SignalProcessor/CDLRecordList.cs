using System;
using System.Collections.Generic;
using System.IO;

namespace PbxCommunicator.SignalProcessor
{
	public class CDLRecordList : List<BaseRecord>
	{
		public void ReadRecordList(BinaryReader reader, UInt16 recordCount, CDLProcessor cdlProcessor)
		{
			for (int i = 0; i < recordCount; i++)
			{
				// Each record is 24 bytes: the type byte plus 23 more; every case must consume
				// exactly 23 so the next record stays aligned.
				BaseRecord.RecordTypes recordType = (BaseRecord.RecordTypes)reader.ReadByte();
				// An unknown type consumes only its type byte, which misaligns every later record.
				switch (recordType)
				{
					case BaseRecord.RecordTypes.Attribute:
						this.Add(new AttributeRecord
							(
								type: recordType,
								attr: (AttributeRecord.AttributeTypes)reader.ReadByte(),
								maxNum: reader.ReadUInt16(),
								name: cdlProcessor.GetCDLText(reader.ReadUInt32()),
								minVal: reader.ReadInt32(),
								maxVal: reader.ReadInt32(),
								mask: reader.ReadUInt32(),
								ext: cdlProcessor.GetCDLText(reader.ReadUInt32()),
								lang: CDLProcessor.ExtentionLang
							)
						);
						break;
					// One attribute byte, a 4-byte text index, then 18 padding bytes make the 23.
					case BaseRecord.RecordTypes.Select:
						reader.ReadByte();	// attr & reserved
						this.Add(new SelectRecord(
							type: recordType,
							text: cdlProcessor.GetCDLText(reader.ReadUInt32())));
						reader.ReadBytes(18);
						break;
					case BaseRecord.RecordTypes.Case:
						reader.ReadByte();	// attr & reserved
						this.Add(new CaseRecord(
							type: recordType,
							number: reader.ReadUInt32()));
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
							name: cdlProcessor.GetCDLText(reader.ReadUInt32())));
						reader.ReadBytes(18);
						break;
					// These types carry no data; all 23 bytes are skipped.
					case BaseRecord.RecordTypes.End:
					case BaseRecord.RecordTypes.EndCase:
					case BaseRecord.RecordTypes.Default:
						this.Add(new BaseRecord(type: recordType));
						reader.ReadBytes(23);
						break;
				}
			}
		}
	}
}
