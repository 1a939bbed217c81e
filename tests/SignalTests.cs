/*
 * Tests how Signal builds, frames and parses PBX requests and replies from the CDL definitions,
 * and how SignalRecord decodes lines of the command log. The first tests work without a session:
 * requests are assembled by attribute name and compared byte for byte, EnstripBytes adds the
 * framing, and AsydlReply builds framed replies to parse for attributes, status and parity. The
 * later tests log in as admin on PBX1 and send an ASYDL GET. They then read the last records of
 * the command log in the system x86 folder, decode them, write them out as signal definitions,
 * validate those against the schema and send them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using PbxCommunicator.SignalProcessor;
using Xunit;
using static PbxCommunicator.SignalProcessor.Signal;

namespace Tests
{
    /// <summary>
    /// PbxCommunicator's Signal and SignalRecord against the CDL that ships with PbxCommunicator (out/Bin/CDL), and the command log and
    /// SiMAT signal definitions through the PBX stand-in (stubs/NativeMethods, profile PBX1).
    /// </summary>
    public class SignalTests
    {
        /// <summary>
        /// Formats bytes as upper-case two-digit hex separated by single spaces, the same form as
        /// the log's byte lines, so results can be compared as strings.
        /// </summary>
        private static string Hex(IEnumerable<byte> bytes) => string.Join(" ", bytes.Select(b => b.ToString("X2")));

        /// <summary>
        /// The reverse of Hex: each space-separated token is parsed as one hex byte.
        /// </summary>
        private static List<byte> Bytes(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToList();

        // An ASYDL GET reply to FPC 3: the request's header, then PBX status, alarm, sts, errn and the data.
        private static byte[] AsydlReply(string fromPbxStatus) => EnstripBytes(Bytes("03 00 01 00 01 00 00 01 01 " + fromPbxStatus)).ToArray();

        [Fact]
        public void RequestIsBuiltByNameAndProcessWithItsHeaderAndFramed()
        {
            var signal = new Signal("ASYDL", ProcessIDs.GET, 3, 1);
            signal.AppendRequestAttributeRecord("SYS", "1");
            signal.AppendRequestAttributeRecord("INDEX", "512");
            // SendFPC is set after construction; it shows up as the first byte of the built
            // request, 05.
            signal.SendFPC = 5;

            AttributeRecord lacked;
            // The tests expect the out record to be null for each complete request built here.
            byte[] data = signal.Request.GetBytes(out lacked);
            Assert.Null(lacked);
            // *FPC *FUG *FORMAT_ID *SIGNAL_TYPE *PROCESS_ID *SEQUENCE_NO *OBJECT_ID, SYS, INDEX
            Assert.Equal("05 00 01 00 01 00 00 01 01 01 00 02", Hex(data));
            // EnstripBytes adds one byte before and one after the twelve unchanged data bytes. The
            // leading byte is the length, 0x0C for 12, and the trailing byte is the parity code
            // that the parity test corrupts.
            Assert.Equal("0C 05 00 01 00 01 00 00 01 01 01 00 02 0A", Hex(EnstripBytes(data.ToList())));
        }

        [Fact]
        public void RepeatedNameFillsTheNextIndexAndALongRequestTakesATwoByteLength()
        {
            var signal = new Signal("ALGDL", ProcessIDs.SET, 0, 1);
            signal.AppendRequestAttributeRecord("GRADE", "3");
            // X32 gives 32 hex digits, so each value is 16 bytes; each repeated COMMAND_NAME goes
            // to the next index, 0 to 31.
            for (int i = 0; i < 32; i++) signal.AppendRequestAttributeRecord("COMMAND_NAME", i.ToString("X32"));
            AttributeRecord lacked;
            // With 522 data bytes the length no longer fits one byte: 522 = 4 × 128 + 10, written
            // as 0x8A (0x80 plus 10) followed by 0x04.
            List<byte> framed = EnstripBytes(signal.Request.GetBytes(out lacked).ToList());
            Assert.Null(lacked);
            // 9 header bytes, GRADE and 32 x 16 bytes: 522 = 0x8A 0x04
            Assert.Equal("8A 04", Hex(framed.Take(2)));

            var read = new Signal("ALGDL", ProcessIDs.SET, 0, 1);
            // SetRequestBytes parses the framed bytes back, so the last COMMAND_NAME is found
            // again at index 31.
            read.SetRequestBytes(framed.ToArray());
            Assert.Equal(31.ToString("X32"), read.Request["COMMAND_NAME", 31]);
        }

        [Fact]
        public void FramedReplyIsParsedIntoAttributesStatusErrorNumberAndMessage()
        {
            var signal = new Signal("ASYDL", ProcessIDs.GET, 3, 1);
            // A reply whose status bytes are all zero gives normalEnd, and the data is read into
            // the FDATA attribute.
            Assert.Equal(SendResultType.normalEnd, signal.SetResponseBytes(AsydlReply("00 00 00 00 00 01 00 02 04 05")));
            Assert.Equal("05", signal.Response["FDATA"]);
            Assert.Equal("Normal end.", signal.ErrorMessage);

            // sts 01 takes its message from the sts1and3 table.
            var rejected = new Signal("ASYDL", ProcessIDs.GET, 3, 1);
            // A non-zero sts makes SetResponseBytes return error, and Sts, Errn and ErrorMessage
            // expose the reason.
            Assert.Equal(SendResultType.error, rejected.SetResponseBytes(AsydlReply("00 00 01 38 00")));
            Assert.Equal("01:0038 The user ID is invalid.", $"{rejected.Sts:X2}:{rejected.Errn:X4} {rejected.ErrorMessage}");
        }

        [Fact]
        public void ReplyWithBadParityIsReportedAsSuch()
        {
            byte[] reply = AsydlReply("00 00 00 00 00 01 00 02 04 05");
            // Flipping every bit of the final byte, the parity code, makes the parity check fail.
            reply[reply.Length - 1] ^= 0xFF;
            var signal = new Signal("ASYDL", ProcessIDs.GET, 3, 1);
            Assert.Equal(SendResultType.parityCodeError, signal.SetResponseBytes(reply));
            // A parity failure does not count as a received response.
            Assert.False(IsResponseReceived(signal.SendResult));
        }

        [Fact]
        public void LensValuesCarryTheLevelOnlyInTheTypesThatHaveOne()
        {
            // Two LENS attribute records of different types are built by hand rather than taken
            // from the CDL.
            var records = new CDLRecordList();
            foreach (var type in new[] { AttributeRecord.AttributeTypes.LENS_2BYTE, AttributeRecord.AttributeTypes.LENS_5DIG_2BYTE })
            {
                records.Add(new AttributeRecord(BaseRecord.RecordTypes.Attribute, type, 2, type.ToString(), 0, 0, 0, "", CDLProcessor.ExtentionLang));
            }
            var values = new XmlDocument();
            values.LoadXml("<request/>");
            // The attributes keep their values in the request element, which is where the level
            // attributes are looked up below.
            var attributes = new SignalAttributes("LENS", records, values.DocumentElement, null);
            attributes["LENS_2BYTE"] = "123045";
            attributes["LENS_5DIG_2BYTE"] = "12304";
            AttributeRecord lacked;
            Assert.Equal("25 33 20 33", Hex(attributes.GetBytes(out lacked)));
            // Only LENS_2BYTE gets a level attribute, "5". With ?. the missing one becomes null,
            // which concatenates as empty and gives "5:".
            Assert.Equal("5:", values.SelectSingleNode("//LENS_2BYTE/@level")?.Value + ":" + values.SelectSingleNode("//LENS_5DIG_2BYTE/@level")?.Value);
        }

        [Fact]
        public void UnknownSignalNameIsASignalException()
        {
            Assert.Throws<SignalException>(() => new Signal("NO_SUCH_SIGNAL", ProcessIDs.GET, 0, 1));
        }

        // As LoginForm does: the profile is read, then the connection is set up and logged in (admin on PBX1).
        internal static PBXConnection LogIn()
        {
            // The same steps as the login helper of the session tests, fixed to admin. It is
            // internal so that other test classes can share it.
            var profiles = new PbxDataController();
            profiles.ReadAllData(false);
            Assert.True(NativeMethodWrapper.ReadPbxProfile("PBX1"));
            var connection = new PBXConnection();
            connection.SetLoginPBX(profiles.GetPbxData("PBX1"));
            connection.ConnectedPbxInformation = new PBXInformation(connection.ConnectedPBX.Fpc, true);
            connection.SetAccount("admin", "secret");
            string message;
            Assert.True(connection.Login(out message), message);
            return connection;
        }

        private static PBXConnection LogInAndSendAsydlGet()
        {
            var connection = LogIn();
            // Built without FPC or format ID, the signal is sent on the session's current thread;
            // its request and reply become the two records that LastByteLines(2) returns.
            var signal = new Signal("ASYDL", ProcessIDs.GET);
            signal.AppendRequestAttributeRecord("SYS", "1");
            signal.AppendRequestAttributeRecord("INDEX", "534");
            Assert.Equal(SendResultType.normalEnd, connection.SendSignalByCurrentThread(signal));
            return connection;
        }

        // The byte lines of the last records of the stand-in's command log (header, bytes, blank line; CRLF).
        private static string[] LastByteLines(int count)
        {
            // This log is read from the system x86 folder, not from the working directory.
            string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), "PBX1.txt"));
            string[] records = log.Split(new[] { "\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Records are split on blank lines, and the second line of each of the last count
            // records is kept. For count 2 that is the request, then its reply.
            return records.Skip(records.Length - count).Select(r => r.Split(new[] { "\r\n" }, StringSplitOptions.None)[1]).ToArray();
        }

        [Fact]
        public void CommandLogLinesAreDecodedIntoSignalRecords()
        {
            var connection = LogInAndSendAsydlGet();
            try
            {
                string[] lines = LastByteLines(2);
                // false decodes the line as a request and true as a response, both with the CDL
                // processor that Signal uses by default.
                var request = new SignalRecord(lines[0], false, DefaultCdlProcessor);
                var response = new SignalRecord(lines[1], true, DefaultCdlProcessor);
                Assert.True(request.IsValid && response.IsValid, request.Status + response.Status);
                // The reply carries the PBX's own format ID.
                Assert.Equal("ASYDL GET 130 00:0000", $"{response.Name} {response.Process} {response.FormatID} {response.Sts:X2}:{response.Errn:X4}");
                // StrippedByteList matches the line's bytes after the first, for as many bytes as
                // the list holds, so the trailing byte is not part of it.
                Assert.Equal(Bytes(lines[0]).Skip(1).Take(request.StrippedByteList.Count), request.StrippedByteList);

                // A line that can't be decoded says why.
                List<byte> badParity = Bytes(lines[1]);
                badParity[badParity.Count - 1] ^= 0xFF;
                Assert.Equal("Parity code error", new SignalRecord(Hex(badParity), true, DefaultCdlProcessor).Status);
                // A framed request whose bytes match no CDL signal still produces a record, but it
                // is invalid and its status names the reason.
                var unknownObject = new SignalRecord(Hex(EnstripBytes(Bytes("00 00 01 00 01 00 00 FF 7F"))), false, DefaultCdlProcessor);
                Assert.False(unknownObject.IsValid);
                Assert.StartsWith("Signal not found", unknownObject.Status);
            }
            finally { connection.Logout(); }
        }

        [Fact]
        public void SignalDefinitionsWrittenFromTheLogAreSentAgainBySendCommandInterfaces()
        {
            var connection = LogInAndSendAsydlGet();
            try
            {
                // As the log viewer's dump pairs a request with its response.
                string[] lines = LastByteLines(2);
                var request = new SignalRecord(lines[0], false, DefaultCdlProcessor);
                // The Signal is rebuilt from the decoded request's name, process, FPC and format
                // ID, then given both directions' raw bytes without markers.
                var signal = new Signal(request.Name, request.ProcessID, request.SendFpc, request.FormatID, DefaultCdlProcessor);
                signal.SetRequestBytes(request.GetNoMarkerRawByteList().ToArray());
                signal.SetResponseBytes(new SignalRecord(lines[1], true, DefaultCdlProcessor).GetNoMarkerRawByteList().ToArray());

                var text = new StringWriter();
                using (var writer = XmlWriter.Create(text))
                {
                    writer.WriteStartElement("signalDefinitions");
                    // The request (false) and the response (true) are written under one root
                    // element, with 1 and 2 as the last argument.
                    signal.WriteSignalDefinitionElementForSiMAT(false, writer, 1);
                    signal.WriteSignalDefinitionElementForSiMAT(true, writer, 2);
                    writer.WriteEndElement();
                }
                var document = new XmlDocument();
                document.LoadXml(text.ToString());
                document.Schemas.Add(null, Path.Combine(CdlDirectoryPath, "SignalDefinition.xsd"));
                // XmlDocument.Validate with no handler throws on the first schema error, so an
                // invalid definition fails the test here.
                document.Validate(null);

                string message;
                Assert.True(connection.SendCommandInterfaces(document, out message), message);
                string[] resent = LastByteLines(4);
                // Sending the definitions again must leave the same request and reply lines in the
                // log, so the last four byte lines are the original two, twice.
                Assert.Equal(new[] { lines[0], lines[1], lines[0], lines[1] }, resent);
            }
            finally { connection.Logout(); }
        }
    }
}
