// Stand-in for the PBX device interface: the calls of the native layer, answered here by a stand-in PBX
// (PbxStandIn) whose contents are read from PbxContents.txt, with the profiles kept in PbxProfiles.txt.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace NativeMethods
{
    public static class NativeMethodWrapper
    {
        // The registry value that names the folder of the operation logs (read by ExportDataForAnalysis and XMATTest as well).
        private const string OpLogRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0";
        private const string OpLogRegistryValue = "OpLogPath";

        private static readonly object syncObject = new object();
        private static PbxProfile? currentProfile;
        private static PbxStandIn pbx;
        private static bool connected;
        private static bool scanConnected, scanning, alarmCollecting, trafficCollecting, suspended;

        private static string ProgramDirectory
        {
            get { return Path.GetDirectoryName(typeof(NativeMethodWrapper).Assembly.Location); }
        }

        #region Devices and profiles
        /// <summary>Lists the modems: the machine has none that the stand-in can dial with.</summary>
        public static bool ListupDevice(List<Device> devices)
        {
            devices.Clear();
            return true;
        }

        public static bool ListupPbxProfile(List<PbxProfile> profiles)
        {
            lock (syncObject)
            {
                profiles.Clear();
                profiles.AddRange(ProfileStore.Read());
                return true;
            }
        }

        public static bool AddPbxProfile(PbxProfile profile)
        {
            lock (syncObject)
            {
                List<PbxProfile> profiles = ProfileStore.Read();
                if (profiles.Any(p => p.Alias == profile.Alias))
                    return false;
                // XMAT's PBX settings add a profile without a class: it gets the class that XMAT lists.
                if (string.IsNullOrEmpty(profile.ClassName))
                    profile.ClassName = "ICS-NEXT";
                profiles.Add(profile);
                ProfileStore.Write(profiles);
                return true;
            }
        }

        public static bool UpdatePbxProfile(string oldName, PbxProfile profile)
        {
            lock (syncObject)
            {
                List<PbxProfile> profiles = ProfileStore.Read();
                int index = profiles.FindIndex(p => p.Alias == oldName);
                if (index < 0 || (profile.Alias != oldName && profiles.Any(p => p.Alias == profile.Alias)))
                    return false;
                // An update without a class (XMAT's PBX settings) keeps the stored one.
                if (string.IsNullOrEmpty(profile.ClassName))
                    profile.ClassName = profiles[index].ClassName;
                profiles[index] = profile;
                ProfileStore.Write(profiles);
                return true;
            }
        }

        public static bool DeletePbxProfile(string name)
        {
            lock (syncObject)
            {
                List<PbxProfile> profiles = ProfileStore.Read();
                if (profiles.RemoveAll(p => p.Alias == name) == 0)
                    return false;
                ProfileStore.Write(profiles);
                return true;
            }
        }

        /// <summary>Loads the profile of the PBX that the next Connect opens.</summary>
        public static bool ReadPbxProfile(string pbxName)
        {
            lock (syncObject)
            {
                PbxProfile profile = ProfileStore.Read().FirstOrDefault(p => p.Alias == pbxName);
                if (profile.Alias != pbxName)
                    return false;
                currentProfile = profile;
                return true;
            }
        }
        #endregion

        #region Connection
        public static bool Connect()
        {
            lock (syncObject)
            {
                if (currentProfile == null)
                    return false;
                try
                {
                    pbx = PbxStandIn.Load(Path.Combine(ProgramDirectory, "PbxContents.txt"));
                }
                catch (Exception)
                {
                    return false;
                }
                connected = true;
                return true;
            }
        }

        public static bool Disconnect()
        {
            lock (syncObject)
            {
                connected = false;
                scanConnected = scanning = alarmCollecting = trafficCollecting = suspended = false;
                return true;
            }
        }

        /// <summary>flag is true when this PBX is connected now. False when there is no such profile.</summary>
        public static bool IsConnected(string pbxName, ref bool flag)
        {
            lock (syncObject)
            {
                if (!ProfileStore.Read().Any(p => p.Alias == pbxName))
                    return false;
                flag = connected && currentProfile.Value.Alias == pbxName;
                return true;
            }
        }

        /// <summary>
        /// Sends one signal to the PBX and returns its framed reply. request is the unframed data (common header
        /// first); both are appended to the command log &lt;alias&gt;.txt. False when no PBX is connected.
        /// </summary>
        public static bool SendDataProcSignal(string pbxName, int fpcFug, int formatId, byte sendFpc, int timeoutMs,
            int processId, string signalName, ushort objectId, byte[] request, ref byte[] response, ref string diagnosticInfo)
        {
            lock (syncObject)
            {
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), pbxName + ".txt");
                byte[] framedRequest = Frame(request);
                AppendCommandLog(logPath, "Transmitted:", framedRequest);
                if (!connected || currentProfile.Value.Alias != pbxName)
                {
                    diagnosticInfo = string.Format("{0} is not connected.", pbxName);
                    AppendCommandLog(logPath, "Error:" + diagnosticInfo, null);
                    return false;
                }
                byte[] reply;
                if (!pbx.Answer(signalName, processId, request, out reply))
                {
                    diagnosticInfo = string.Format("{0}: invalid request.", signalName);
                    AppendCommandLog(logPath, "Error:" + diagnosticInfo, null);
                    return false;
                }
                response = Frame(reply);
                AppendCommandLog(logPath, "Received:", response);
                return true;
            }
        }

        /// <summary>len (1 byte, or 2: 0x80|len&amp;0x7F, len&gt;&gt;7) + data + parity (XOR of len&amp;0x7F, the second length byte and the data).</summary>
        private static byte[] Frame(byte[] data)
        {
            List<byte> framed = new List<byte>();
            if (data.Length < 0x80)
            {
                framed.Add((byte)data.Length);
            }
            else
            {
                framed.Add((byte)(0x80 | (data.Length & 0x7F)));
                framed.Add((byte)(data.Length >> 7));
            }
            framed.AddRange(data);
            byte parity = (byte)(framed[0] & 0x7F);
            for (int i = 1; i < framed.Count; i++)
                parity ^= framed[i];
            framed.Add(parity);
            return framed.ToArray();
        }

        // One record: "[MM/dd/yy HH:mm:ss:ffffff]@ Transmitted:" (or Received:/Error:text), the framed bytes in
        // hex (none for Error), and a blank line, with CRLF.
        private static void AppendCommandLog(string path, string header, byte[] bytes)
        {
            StringBuilder record = new StringBuilder();
            record.AppendFormat("[{0}]@ {1}\r\n", DateTime.Now.ToString("MM/dd/yy HH:mm:ss:ffffff", CultureInfo.InvariantCulture), header);
            if (bytes != null)
                record.Append(string.Join(" ", bytes.Select(b => b.ToString("X2")).ToArray())).Append("\r\n");
            record.Append("\r\n");
            using (FileStream stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                byte[] text = Encoding.ASCII.GetBytes(record.ToString());
                stream.Write(text, 0, text.Length);
            }
        }
        #endregion

        #region Menus and windows
        /// <summary>Filters the menu of the legacy maintenance program, which is not installed here.</summary>
        public static bool FilterMenu(int formatId, uint usedPbxType, double imatIssue) { return true; }

        public static bool EnabledCloseMenu(IntPtr hWnd, bool enabled) { return true; }

        /// <summary>Brings the window of another program's thread to the front.</summary>
        public static bool SetForegroundWindow(int threadId) { return true; }

        public static bool IsWindowVisible(int threadId) { return true; }

        public static bool IsEnableWindowClose(IntPtr hWnd, string pbxName) { return true; }
        #endregion

        #region Scanning
        public static bool ScanConnect(string pbxName, int fpcFug, int formatId)
        {
            lock (syncObject)
            {
                if (!connected || currentProfile.Value.Alias != pbxName)
                    return false;
                scanConnected = true;
                return true;
            }
        }

        public static bool ScanDisconnect()
        {
            lock (syncObject)
            {
                bool wasConnected = scanConnected;
                scanConnected = scanning = alarmCollecting = trafficCollecting = suspended = false;
                return wasConnected;
            }
        }

        /// <summary>Starts the scan, or stops it when it runs.</summary>
        public static bool Scanning()
        {
            lock (syncObject)
            {
                if (!scanConnected)
                    return false;
                scanning = !scanning;
                if (!scanning)
                    alarmCollecting = trafficCollecting = false;
                return true;
            }
        }

        public static bool CollectAlarm()
        {
            lock (syncObject)
            {
                if (!scanning)
                    return false;
                alarmCollecting = true;
                trafficCollecting = false;
                return true;
            }
        }

        public static bool CollectTraffic()
        {
            lock (syncObject)
            {
                if (!scanning)
                    return false;
                trafficCollecting = true;
                alarmCollecting = false;
                return true;
            }
        }

        public static bool AbortCollecting()
        {
            lock (syncObject)
            {
                alarmCollecting = trafficCollecting = false;
                return true;
            }
        }

        /// <summary>Holds the scan while a command runs.</summary>
        public static bool SuspendScanning()
        {
            lock (syncObject)
            {
                suspended = true;
                return true;
            }
        }

        public static bool ResumeScanning()
        {
            lock (syncObject)
            {
                suspended = false;
                return true;
            }
        }

        /// <summary>isProcessing is true while the scan is held for a command.</summary>
        public static bool CheckScanning(ref bool isProcessing)
        {
            lock (syncObject)
            {
                isProcessing = suspended;
                return true;
            }
        }

        public static bool GetScanStatus(ref bool scan, ref bool alarm, ref bool traffic)
        {
            lock (syncObject)
            {
                scan = scanning;
                alarm = alarmCollecting;
                traffic = trafficCollecting;
                return true;
            }
        }
        #endregion

        #region Operation log
        private static string OpLogFilePath
        {
            get
            {
                string folder = Registry.GetValue(OpLogRegistryKey, OpLogRegistryValue, null) as string;
                if (string.IsNullOrEmpty(folder) || currentProfile == null)
                    return null;
                return Path.Combine(folder, currentProfile.Value.Alias + "Op.log");
            }
        }

        /// <summary>Appends header and body to &lt;alias&gt;Op.log in the folder named by the registry value OpLogPath.</summary>
        public static bool WriteOpLog(string header, string body)
        {
            lock (syncObject)
            {
                string path = OpLogFilePath;
                if (path == null)
                    return false;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The same code page that XMATTest's OpLogWatcherForm reads the file with.
                Encoding encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.Name == "ja-JP" ? 932 : 1252);
                string text = string.Format("[{0}] {1}\r\n{2}\r\n\r\n",
                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), header, body.Replace("\n", "\r\n"));
                File.AppendAllText(path, text, encoding);
                return true;
            }
        }

        /// <summary>Opens the operation log in the program the system associates with it.</summary>
        public static bool ViewOpLog()
        {
            string path = OpLogFilePath;
            if (path == null || !File.Exists(path))
                return false;
            try
            {
                // Mono on Linux never opens a document itself (Access denied): the desktop's opener is started there, as Util.FileHandler does.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + path + "\"");
                else
                    Process.Start(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
