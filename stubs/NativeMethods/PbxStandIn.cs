// Stand-in for the PBX device interface: the PBX itself. It answers each signal from its contents, read from
// PbxContents.txt (copied beside the program from stubs/NativeMethods). The format is described in that file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NativeMethods
{
    internal class PbxStandIn
    {
        // The processes of the PBX's signals, by their number in the common header.
        private static readonly Dictionary<int, string> ProcessNames = new Dictionary<int, string>
        {
            { 0, "NONE" }, { 1, "GET" }, { 2, "SET" }, { 3, "DEL" }, { 4, "LIST" }, { 5, "CHG" }, { 6, "CHK" },
            { 17, "SYS_DATA" }, { 18, "STATUS" }, { 19, "FORMAT_ID" }, { 33, "LOGIN" }, { 34, "LOGOUT" }, { 49, "LOAD" },
        };
        // Signals without an object ID in their header.
        private static readonly int[] NotObjectProcesses = { 0, 17, 18, 19, 33, 34 };

        private const byte NoDataStatus = 0x00;
        private const ushort NoDataErrn = 0x0001;

        private static readonly Regex TokenPattern = new Regex(@"\G\s*(?:""(?<text>[^""]*)""(?::(?<size>\d+))?|(?<hex>[0-9A-Fa-f]{2})(?:\*(?<count>\d+))?)\s*");

        private class Entry
        {
            public string Signal;
            public string Process;
            public byte[] Key;
            public byte Sts;
            public ushort Errn;
            public byte[] Data;
        }

        private byte formatId;
        private readonly List<Entry> entries = new List<Entry>();

        public static PbxStandIn Load(string path)
        {
            PbxStandIn pbx = new PbxStandIn();
            int number = 0;
            foreach (string rawLine in File.ReadAllLines(path, Encoding.UTF8))
            {
                number++;
                string line = StripComment(rawLine).Trim();
                if (line.Length == 0)
                    continue;
                string[] fields = line.Split('|');
                string[] words = fields[0].Trim().Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 1 && words.Length == 2 && words[0] == "FORMAT_ID")
                {
                    pbx.formatId = byte.Parse(words[1]);
                    continue;
                }
                string[] status = fields.Length == 3 ? fields[1].Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : null;
                if (words.Length < 2 || status == null || status.Length != 2)
                    throw new FormatException(string.Format("{0}({1}): {2}", path, number, rawLine));
                pbx.entries.Add(new Entry
                {
                    Signal = words[0],
                    Process = words[1],
                    Key = ParseBytes(words.Length > 2 ? words[2] : string.Empty, path, number),
                    Sts = byte.Parse(status[0], NumberStyles.HexNumber),
                    Errn = ushort.Parse(status[1], NumberStyles.HexNumber),
                    Data = ParseBytes(fields[2], path, number),
                });
            }
            return pbx;
        }

        private static string StripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == '#' && !quoted)
                    return line.Substring(0, i);
            }
            return line;
        }

        // XX: a byte in hex; XX*N: that byte N times; "text": its bytes; "text":N: its bytes padded with 00 to N.
        private static byte[] ParseBytes(string text, string path, int number)
        {
            List<byte> bytes = new List<byte>();
            int position = 0;
            while (position < text.Length)
            {
                Match match = TokenPattern.Match(text, position);
                if (!match.Success || match.Length == 0)
                {
                    if (text.Substring(position).Trim().Length == 0)
                        break;
                    throw new FormatException(string.Format("{0}({1}): {2}", path, number, text.Substring(position)));
                }
                position += match.Length;
                if (match.Groups["hex"].Success)
                {
                    int count = match.Groups["count"].Success ? int.Parse(match.Groups["count"].Value) : 1;
                    bytes.AddRange(Enumerable.Repeat(byte.Parse(match.Groups["hex"].Value, NumberStyles.HexNumber), count));
                }
                else
                {
                    byte[] chars = Encoding.GetEncoding(932).GetBytes(match.Groups["text"].Value);
                    bytes.AddRange(chars);
                    if (match.Groups["size"].Success)
                        bytes.AddRange(new byte[Math.Max(0, int.Parse(match.Groups["size"].Value) - chars.Length)]);
                }
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// The reply to an unframed request: the request's common header (with the PBX's format ID), the PBX status
        /// and alarm bytes (00), the status and error number, and the data of the first entry for the signal and
        /// process whose key begins the request's data. With no such entry the reply is "no data". False when the
        /// request is shorter than its header.
        /// </summary>
        public bool Answer(string signalName, int processId, byte[] request, out byte[] reply)
        {
            reply = null;
            int headerLength = NotObjectProcesses.Contains(processId) ? 7 : 9;
            if (request.Length < headerLength)
                return false;
            string process;
            ProcessNames.TryGetValue(processId, out process);
            byte[] data = request.Skip(headerLength).ToArray();
            Entry entry = this.entries.FirstOrDefault(e => e.Signal == signalName && e.Process == process
                && e.Key.Length <= data.Length && e.Key.SequenceEqual(data.Take(e.Key.Length)));

            List<byte> bytes = new List<byte>(request.Take(headerLength));
            bytes[2] = this.formatId;
            bytes.Add(0x00);    // PBX status data
            bytes.Add(0x00);    // alarm information
            ushort errn = entry == null ? NoDataErrn : entry.Errn;
            bytes.Add(entry == null ? NoDataStatus : entry.Sts);
            bytes.Add((byte)(errn & 0xFF));
            bytes.Add((byte)(errn >> 8));
            if (entry != null)
                bytes.AddRange(entry.Data);
            reply = bytes.ToArray();
            return true;
        }
    }
}
