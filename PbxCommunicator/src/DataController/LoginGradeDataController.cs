/*
 * Keeps a local list of login-grade data in step with the PBX. ListupData fills the list from the
 * PBX, first for LDM and then for NDM when the connected PBX reports an NDM block. It then
 * converts any old-format bitmap through MenuDataController. UpdateData and DeleteData send to the
 * PBX first and change the list only when the send result reports success. Lookups match on both
 * grade and data memory type.
 */
using System;

namespace PbxCommunicator.DataController
{
    public class LoginGradeDataController
    {
        private readonly PBXConnection PbxConnection;
        private readonly MenuDataController MenuDataController;
        private LoginGradeDataList AllLoginGradeData;

        public LoginGradeDataController(PBXConnection pbxConnection, MenuDataController menuDataController)
        {
            this.PbxConnection = pbxConnection;
            this.MenuDataController = menuDataController;
            this.AllLoginGradeData = new LoginGradeDataList();
        }

        public SendResultType ListupData(out string message)
        {
            SendResultType resultType = this.PbxConnection.ListupLoginGradeData(this.AllLoginGradeData, DataMemoryType.LDM.ToString(), out message);

            // NDM is read only after LDM succeeds, and its result and message replace those of the
            // LDM read.
            if (resultType == SendResultType.normalEnd &&
                this.PbxConnection.ConnectedPbxInformation.NDMBlockExists)
            {
                resultType = this.PbxConnection.ListupLoginGradeData(this.AllLoginGradeData, DataMemoryType.NDM.ToString(), out message);
            }

            if (resultType == SendResultType.normalEnd)
            {
                foreach(LoginGradeData data in this.AllLoginGradeData)
                {
                    // Any bitmap whose first byte is not FF, including an empty one, is rebuilt
                    // using the connected PBX's format id and replaces the old bitmap object.
                    if (!data.CommandBitmap.IsNewFormat)
                    {
                        data.CommandBitmap = this.MenuDataController.ConvertNewFormat(data.CommandBitmap, this.PbxConnection.ConnectedPBX.FormatID);
                    }
                }
            }

            return resultType;
        }

        public void UpdateData(LoginGradeData data, ref SendSignalResult sendSigResult)
        {
            this.PbxConnection.WriteLoginGradeData(data, ref sendSigResult);

            if (sendSigResult.Value)
            {
                // An existing entry with the same grade and data memory only takes the new bitmap
                // reference; otherwise the passed object itself joins the list.
                LoginGradeData lgData = GetLoginGradeData(data.LoginGrade, data.DataMemory);

                if (lgData == null)
                {
                    this.AllLoginGradeData.Add(data);
                }
                else
                {
                    lgData.CommandBitmap = data.CommandBitmap;
                }
            }
        }

        public void DeleteData(LoginGradeData data, ref SendSignalResult sendSigResult)
        {
            this.PbxConnection.DeleteLoginGradeData(data, ref sendSigResult);

            if (sendSigResult.Value)
            {
                // LoginGradeData does not override Equals, so this removes the entry only if this
                // exact instance is in the list.
                this.AllLoginGradeData.Remove(data);
            }
        }

        public LoginGradeData GetLoginGradeData(string grade, string dmType)
        {
            return this.AllLoginGradeData.Find(grade, dmType);
        }

        public Boolean DataExists
        {
            get
            {
                return (this.AllLoginGradeData.Count > 0);
            }
        }

        public Boolean LocalDataExists
        {
            get
            {
                return this.AllLoginGradeData.Exists(DataMemoryType.LDM.ToString());
            }
        }

        public Boolean NetworkDataExists
        {
            get
            {
                return this.AllLoginGradeData.Exists(DataMemoryType.NDM.ToString());
            }
        }

        public LoginGradeData[] LoginGradeArray
        {
            get
            {
                // Returns a new array, so changing the array leaves the list alone, but its
                // elements are the same objects the list holds.
                return this.AllLoginGradeData.ToArray();
            }
        }
    }
}
