/*
 * Names the common signal attributes: request keys start with "*" and the matching response keys
 * with "$", over the same seven base names.
 */
namespace PbxCommunicator.SignalProcessor
{
	public static class CommonAttributeNames
	{
		public static class Request
		{
			public const string FPC = "*FPC";
			public const string FUG = "*FUG";
			public const string FORMAT_ID = "*FORMAT_ID";
			public const string SIGNAL_TYPE = "*SIGNAL_TYPE";
			public const string PROCESS_ID = "*PROCESS_ID";
			public const string SEQUENCE_NO = "*SEQUENCE_NO";
			public const string OBJECT_ID = "*OBJECT_ID";
		} // class Request

		public static class Response
		{
			public const string FPC = "$FPC";
			public const string FUG = "$FUG";
			public const string FORMAT_ID = "$FORMAT_ID";
			public const string SIGNAL_TYPE = "$SIGNAL_TYPE";
			public const string PROCESS_ID = "$PROCESS_ID";
			public const string SEQUENCE_NO = "$SEQUENCE_NO";
			public const string OBJECT_ID = "$OBJECT_ID";
			/// <summary>
			/// Response-only names for PBX status data, alarm information and two response status
			/// values, each status having a matching _ERR name.
			/// </summary>
			public const string PBX_STATUS_DATA = "$PBX_STATUS_DATA";
			public const string ALARM_INFORMATION = "$ALARM_INFORMATION";
			public const string RESPONSE_STATUS = "$RESPONSE_STATUS";
			public const string RESPONSE_STATUS_ERR = "$RESPONSE_STATUS_ERR";
			public const string RESPONSE_STATUS2 = "$RESPONSE_STATUS2";
			public const string RESPONSE_STATUS2_ERR = "$RESPONSE_STATUS2_ERR";
		} // class Response
	} // class CommonAttributeNames
} // namespace PbxCommunicator.SignalProcessor
