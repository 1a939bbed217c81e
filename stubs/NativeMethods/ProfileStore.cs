// Stand-in for the PBX device interface: the store of the PBX profiles, PbxProfiles.txt beside the program
// (UTF-8, one profile a line, the PbxProfile fields in order, separated by tabs; '#' starts a comment line).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NativeMethods
{
    internal static class ProfileStore
    {
        private static string FilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ProfileStore).Assembly.Location), "PbxProfiles.txt"); }
        }

        private const string Heading = "# Alias\tFug\tFpc\tConnectionType\tSerialPort\tSpeed\tModem\tPhone\tIpAddress\tTcpPort\tIpv6Address\tClassName";

        public static List<PbxProfile> Read()
        {
            List<PbxProfile> profiles = new List<PbxProfile>();
            if (!File.Exists(FilePath))
                return profiles;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split('\t');
                if (f.Length != 12)
                    continue;
                PbxProfile profile = new PbxProfile();
                profile.Alias = f[0];
                profile.Fug = f[1];
                profile.Fpc = f[2];
                profile.ConnectionType = uint.Parse(f[3]);
                profile.SerialPort = f[4];
                profile.Speed = f[5];
                profile.Modem = f[6];
                profile.Phone = f[7];
                profile.IpAddress = f[8];
                profile.TcpPort = f[9];
                profile.Ipv6Address = f[10];
                profile.ClassName = f[11];
                profiles.Add(profile);
            }
            return profiles;
        }

        public static void Write(List<PbxProfile> profiles)
        {
            List<string> lines = new List<string> { Heading };
            foreach (PbxProfile p in profiles)
            {
                lines.Add(string.Join("\t", new string[] { p.Alias, p.Fug, p.Fpc, p.ConnectionType.ToString(), p.SerialPort, p.Speed,
                    p.Modem, p.Phone, p.IpAddress, p.TcpPort, p.Ipv6Address, p.ClassName }));
            }
            File.WriteAllLines(FilePath, lines.ToArray(), new UTF8Encoding(false));
        }
    }
}
