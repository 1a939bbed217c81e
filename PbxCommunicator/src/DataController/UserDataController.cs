/*
 * Holds user account records read from and written to a connected PBX, split between the LDM and
 * NDM data memories. UserData carries one record and offers validation properties that return an
 * empty string when a field is valid or a resource error message otherwise, plus an XOR-based
 * transform of the password. UserDataController fetches records through PBXConnection into a
 * UserDataList and mirrors successful writes and deletes in that list, so the list changes only
 * when the PBX reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PbxCommunicator.Properties;

namespace PbxCommunicator.DataController
{
  public class UserData
  {
    public readonly string UserId;
    public readonly string DataMemory;
    public string LoginGrade;
    public string Password;
    public string PasswordConfirm;

    public UserData(string userId, string dmType, string grade, string password, string passwordConfirm)
    {
      this.UserId = userId;
      this.DataMemory = dmType;
      this.LoginGrade = grade;
      this.Password = password;
      this.PasswordConfirm = passwordConfirm;
    }

    public UserData(string userId, string dmType)
    {
      this.UserId = userId;
      this.DataMemory = dmType;
      this.LoginGrade = string.Empty;
      this.Password = string.Empty;
      this.PasswordConfirm = string.Empty;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: missing, longer than 16 characters,
    /// a character outside printable ASCII, then all spaces. Spaces pass the character check, so "
    /// " reaches the last test and yields ErrorAllSpace.
    /// </summary>
    public string IsValidUserId
    {
      get
      {
        if (string.IsNullOrEmpty(this.UserId))
          return Resources.ErrorUninput;

        if (this.UserId.Length > 16)
          return Resources.ErrorLengthOver;

        if (!this.isValidString(this.UserId))
          return Resources.ErrorRestrictionChar;

        if (string.IsNullOrEmpty(this.UserId.Trim()))
          return Resources.ErrorAllSpace;

        return string.Empty;
      }
    }

    /****************************************************/
    /* IsAsciiCode                                      */
    /*   比較対象が印字可能なアスキーコードかを返す     */
    /*     byte code : 比較対象のアスキーコード         */
    /*     bool SpaceExcluded : スペースを除外するかのフラグ*/
    /*       true = スペースを除く                      */
    /*       false = スペースを含む                     */
    /*   返却値：印字可能かどうか                       */
    /****************************************************/
    private bool IsAsciiCode(byte code, bool SpaceExcluded) {
      byte leastCode = 32;
      byte mostCode = 126;

      // Here it is only called with false, so space (32) counts as allowed.
      if (SpaceExcluded) leastCode = 33;

      if (code >= leastCode && code <= mostCode ) return true;

      return false;
    }

    public string IsValidDataMemory
    {
      get
      {
        if (string.IsNullOrEmpty(this.DataMemory))
          return Resources.ErrorUnselection;

        return string.Empty;
      }
    }

    public string IsValidLoginGrade
    {
      get
      {
        if (string.IsNullOrEmpty(this.LoginGrade))
          return Resources.ErrorUnselection;

        return string.Empty;
      }
    }

    /// <summary>
    /// Same character rule as the user ID but capped at 8 characters; spaces are accepted and there
    /// is no all-space check.
    /// </summary>
    public string IsValidPassword
    {
      get
      {
        if (string.IsNullOrEmpty(this.Password))
          return Resources.ErrorUninput;

        if (this.Password.Length > 8)
          return Resources.ErrorLengthOver;

        if(!this.isValidString(this.Password))
          return Resources.ErrorRestrictionChar;

        return string.Empty;
      }
    }

    private bool isValidString(string str)
    {
      // Encoding then decoding through Shift_JIS catches characters the encoding cannot represent,
      // since they are replaced on encode and the round trip then differs.
      Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");  
      byte[] sjisBytes = sjisEnc.GetBytes(str);
      // 文字列が変わっていないことを確認する
      string tmpStr = sjisEnc.GetString(sjisBytes);
      if (str != tmpStr)
      {
        return false;
      }
      // Full-width and half-width kana characters survive the round trip but encode to bytes above
      // 126, so this byte check rejects them and only printable ASCII, space included, passes.
      for (int i = 0; i < sjisBytes.Length; ++i)
      {
        byte b = sjisBytes[i];
        if (!IsAsciiCode(b, false))
        {
          return false;
        }
      }
      return true;
    }

    public string IsValidPasswordConfirm
    {
      get
      {
        if (string.IsNullOrEmpty(this.PasswordConfirm))
          return Resources.ErrorUninput;

        // The comparison is ordinal and case-sensitive, so "Abc" against "abc" gives
        // ErrorDisagreement.
        if (!string.Equals(this.PasswordConfirm, this.Password))
          return Resources.ErrorDisagreement;

        return string.Empty;
      }
    }

    /// <summary>
    /// Any LoginGrade that does not parse as a byte counts as manager: "" and "300" give true, "0"
    /// gives true, "3" gives false.
    /// </summary>
    public bool IsManagerGrade
    {
      get
      {
        byte grade;

        if (!byte.TryParse(this.LoginGrade, out grade))
          return true;

        return (0 == grade);
      }
    }

    /// <summary>
    /// Compares against the enum member name, so DataMemory must hold exactly "LDM"; IsNDM likewise
    /// needs exactly "NDM".
    /// </summary>
    public bool IsLDM
    {
      get
      {
        return string.Equals(this.DataMemory, DataMemoryType.LDM.ToString());
      }
    }

    public bool IsNDM
    {
      get
      {
        return string.Equals(this.DataMemory, DataMemoryType.NDM.ToString());
      }
    }

    public string EncryptedPassword
    {
      get {
        return EncryptPassword(this.Password);
      }
    }

    /****************************************************/
    /* EncryptPassword                                  */
    /*   元のパスワードを暗号化する。                   */
    /*     string orgText : 暗号化元のパスワード        */
    /*   返却値：暗号化された文字列                     */
    /****************************************************/
    public static string EncryptPassword(string orgText)
    {
      byte[] SrcText = Encoding.UTF8.GetBytes(orgText);
      byte[] EncText = Encoding.UTF8.GetBytes(Resources.EncryptKeyword);

      // 変数SrcTextの長さ が 変数EncTextの長さより長い場合は、
      // SrcTextの長さ に合わせる。
      // そうでない場合は、 EncTextの長さ に合わせる。

      byte[] CntText;

      // Example: a 2-byte password with a longer keyword of 5 bytes gives a 5-byte result whose
      // first 2 bytes are XORed and whose last 3 are the keyword's own bytes; cloning is what
      // keeps those tail bytes and leaves both source arrays unchanged.
      if (SrcText.Length <= EncText.Length)
      {
        CntText = (byte[])EncText.Clone();
      }
      else
      {
        CntText = (byte[])SrcText.Clone();
      }

      for (int i = 0; i < CntText.Length; i++)
      {
        // 変数SrcTextの長さ より長い場合 または
        // 変数EncTextの長さ より長い場合は、排他的論理和はとらず
        // そのままコピーする。

        if (i < SrcText.Length && i < EncText.Length)
        {
          CntText[i] = (byte)(SrcText[i] ^ EncText[i]);
        }
      }

      return Encoding.UTF8.GetString(CntText);
    }

  }

  /// <summary>
  /// Sort orders by UserId with culture-sensitive string.Compare; Find matches an ID exactly and
  /// returns null when absent; Exists(string) tests DataMemory, not UserId.
  /// </summary>
  public class UserDataList : List<UserData>
  {
    public void Sort()
    {
      Sort(delegate(UserData x, UserData y)
      {
        return string.Compare(x.UserId, y.UserId);
      });
    }

    public UserData Find(string id)
    {
      return Find(delegate(UserData data)
      {
        return string.Equals(data.UserId, id);
      });
    }

    public bool Exists(string dmType)
    {
      return Exists(delegate(UserData data)
      {
        return string.Equals(data.DataMemory, dmType);
      });
    }
  }

  public class UserDataController
  {
    private readonly PBXConnection PbxConnection;
    private UserDataList AllUserDatas;

    public UserDataController(PBXConnection pbxConnection)
    {
      this.PbxConnection = pbxConnection;
      this.AllUserDatas = new UserDataList();
    }

    /// <summary>
    /// Reads LDM users first and NDM users only when that succeeded and the connected PBX reports
    /// an NDM block; both reads fill the same list. The result and message come from the last read
    /// made, so an LDM failure is returned without trying NDM.
    /// </summary>
    public SendResultType ListupData(out string message)
    {
      SendResultType ret = this.PbxConnection.ListupUserData(this.AllUserDatas,DataMemoryType.LDM.ToString(), out message);
      if (ret == SendResultType.normalEnd)
      {
        if (this.PbxConnection.ConnectedPbxInformation.NDMBlockExists)
          ret = this.PbxConnection.ListupUserData(this.AllUserDatas, DataMemoryType.NDM.ToString(), out message);
      }
      return ret;
    }

    /// <summary>
    /// For NDM records the PBX is first asked whether the user ID is taken, and a false Value stops
    /// before any write; LDM records skip that check. The local list gains the record only when the
    /// write reports success, and sendSigResult carries the outcome of the last step back to the
    /// caller.
    /// </summary>
    public void AppendData(UserData data, ref SendSignalResult sendSigResult)
    {
      if (data.DataMemory.Equals(DataMemoryType.NDM.ToString()))
      {
        // ユーザ名が既に存在するかチェック
        this.PbxConnection.CheckUserId(data.UserId, ref sendSigResult);

        if (!sendSigResult.Value)
          return;
      }

      // ユーザデータ書込み
      this.PbxConnection.WriteUserData(data, ref sendSigResult);

      if (sendSigResult.Value)
      {
        this.AllUserDatas.Add(data);
      }
    }

    /// <summary>
    /// List.Remove here uses UserData's default reference equality, so the caller must pass the
    /// same instance held in the list, such as one from GetUserData or UserArray.
    /// </summary>
    public void DeleteData(UserData data, ref SendSignalResult sendSigResult)
    {
      this.PbxConnection.DeleteUserData(data, ref sendSigResult);

      if (sendSigResult.Value)
      {
        this.AllUserDatas.Remove(data);
      }
    }

    public UserData GetUserData(string id)
    {
      return this.AllUserDatas.Find(id);
    }

    public bool DataExists
    {
      get { return (this.AllUserDatas.Count > 0); }
    }

    public bool LocalDataExists
    {
      get { return AllUserDatas.Exists(DataMemoryType.LDM.ToString()); }
    }

    /// <summary>
    /// ユーザデータが既に存在する場合trueを返す
    /// </summary>
    /// <param name="UserId">ユーザID</param>
    /// <returns>ユーザデータがすでに存在する場合true</returns>
    public bool IsAlreadyDataExists(string UserId)
    {
      // Matches on UserId alone across both data memories, unlike the UserDataList.Exists(string)
      // overload, which tests DataMemory.
      return AllUserDatas.Exists(delegate(UserData data)
      {
        return string.Equals(data.UserId, UserId);
      });
    }

    public bool NetworkDataExists
    {
      get { return AllUserDatas.Exists(DataMemoryType.NDM.ToString()); }
    }

    /// <summary>
    /// Returns a new array on each call, but its elements are the same UserData instances the
    /// controller holds.
    /// </summary>
    public UserData[] UserArray
    {
      get { return this.AllUserDatas.ToArray(); }
    }
  }
}
