/*
 * Declares enums for permission level, data memory kind and connection transport; DataMemoryType
 * names are also compared as strings elsewhere.
 */
namespace PbxCommunicator.DataController
{
  public enum UsePermissionType
  {
    ManagerOnly,
    LoginGrade,
    Unconditional
  }

  public enum DataMemoryType
  {
    LDM,
    NDM,
    Simulator
  }

  public enum ConnectionType
  {
    SerialDirect,
    SerialDialup,
    TcpIp,
    InerApp,
    TcpIpv6
  }
}
