/*
 * Numbers signal process kinds: values 0 to 8 run consecutively, then groups start at 17, 33 and
 * 49.
 */
namespace PbxCommunicator.SignalProcessor
{
	public enum ProcessIDs
	{
		NONE = 0,
		GET, //1
		SET, //2
		DEL, //3
		LIST, //4
		CHG, //5
		CHK, //6
		Rget, //7
		Set_da, //8
		SYS_DATA = 17,
		STATUS, //18
		FORMAT_ID, //19
		LOGIN = 33,
		LOGOUT, //34
		LOAD = 49,
	} // enum ProcessIDs
} // namespace PbxCommunicator.SignalProcessor
