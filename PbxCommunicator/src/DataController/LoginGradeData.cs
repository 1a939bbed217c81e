/*
 * Holds one login grade within one data memory type, together with its command bitmap.
 */
namespace PbxCommunicator.DataController
{
    public class LoginGradeData
    {
        public readonly string LoginGrade;
        public readonly string DataMemory;
        public CommandBitmap CommandBitmap;

        public static byte MinGrade = 1;
        public static byte MaxGrade = 16;

        public LoginGradeData(string grade, string dmType)
        {
            this.LoginGrade = grade;
            this.DataMemory = dmType;
            // Starts empty, so IsValid and IsNewFormat both return false until the bitmap is
            // filled or replaced.
            this.CommandBitmap = new CommandBitmap();
        }

        /// <summary>
        /// MCI指令のビットマップに格納されている配列数
        /// </summary>
        public static byte CommandCount = 32;
    }
}
