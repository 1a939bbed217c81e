// Stand-in for the PBX device interface: the connection profile of one PBX, as the native layer keeps it.
namespace NativeMethods
{
    public struct PbxProfile
    {
        public string Alias;
        public string Fug;
        public string Fpc;
        public uint ConnectionType;
        public string SerialPort;
        public string Speed;
        public string Modem;
        public string Phone;
        public string IpAddress;
        public string TcpPort;
        public string Ipv6Address;
        public string ClassName;
    }
}
