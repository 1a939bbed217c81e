// Stand-in for the PBX device interface: a modem that a dial-up profile can use.
namespace NativeMethods
{
    public class Device
    {
        public string Name;
    }
}
