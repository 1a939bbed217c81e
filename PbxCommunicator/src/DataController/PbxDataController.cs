/*
 * Keeps an in-memory list of PBX connection profiles and a list of modem devices, both filled
 * through NativeMethodWrapper. Append, update and delete call the native profile store first and
 * change the in-memory list only when that call returns true, so the two stay in step. Lookups and
 * name lists then read only the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NativeMethods;

namespace PbxCommunicator.DataController
{
  public class PbxDataList : List<PbxData>
  {
    public void Sort()
    {
      // Sorts by PbxName with culture-sensitive CompareTo; Find below instead needs an exact
      // ordinal match and returns null when no profile has that name.
      Sort(delegate(PbxData x, PbxData y)
      {
        return x.PbxName.CompareTo(y.PbxName);
      });
    }
    public PbxData Find(string name)
    {
      return Find(delegate(PbxData data)
      {
        return string.Equals(data.PbxName, name);
      });
    }

  }

  public class PbxDataController
  {
    private List<Device> DeviceList;
    private PbxDataList AllPbxDatas;

    public PbxDataController()
    {
      this.DeviceList = new List<Device>();
      this.AllPbxDatas = new PbxDataList();
    }

    public bool ListupModem()
    {
      // ModemExists and ModemNameArray read DeviceList, so they reflect devices only after this
      // has run.
      return NativeMethodWrapper.ListupDevice(this.DeviceList);
    }

    public bool ModemExists
    {
      get { return (this.DeviceList.Count > 0); }
    }

    public string[] ModemNameArray
    {
      get
      {
        List<string> result = new List<string>();

        foreach (Device device in this.DeviceList)
          result.Add(device.Name);

        return result.ToArray();
      }
    }

    /// <summary>
    /// Nothing is kept unless the native listing succeeds. With startFromRMAT true every profile
    /// except class "ICS-NEXT" is kept, otherwise only "ICS-NEXT" ones. New entries are appended to
    /// whatever the list already holds.
    /// </summary>
    public bool ReadAllData(bool startFromRMAT)
    {
      List<NativeMethods.PbxProfile> profiles = new List<PbxProfile>();

      if (!NativeMethodWrapper.ListupPbxProfile(profiles))
        return false;

      foreach (NativeMethods.PbxProfile profile in profiles)
      {
        PbxData data = new PbxData(profile);
        if (startFromRMAT)
        {
          if (!data.PbxClass.Equals("ICS-NEXT"))
            this.AllPbxDatas.Add(data);
        }
        else
        {
          if (data.PbxClass.Equals("ICS-NEXT"))
            this.AllPbxDatas.Add(data);
        }
      }

      return true;
    }

    public bool AppendData(PbxData data)
    {
      bool ret = NativeMethodWrapper.AddPbxProfile(data.Profile);
      if (ret)
        this.AllPbxDatas.Add(data);

      return ret;
    }

    public bool UpdateData(string name, PbxData data)
    {
      // name is the profile's current name, which may differ from data.PbxName; on success the old
      // entry is dropped and data appended, and data is still appended when no old entry was
      // found.
      bool ret = NativeMethodWrapper.UpdatePbxProfile(name, data.Profile);

      if (ret)
      {
        PbxData orgData = this.AllPbxDatas.Find(name);

        if (orgData != null)
          this.AllPbxDatas.Remove(orgData);

        this.AllPbxDatas.Add(data);
      }

      return ret;
    }

    public bool DeleteData(string name)
    {
      bool ret = NativeMethodWrapper.DeletePbxProfile(name);
      
      if (ret)
      {
        PbxData data = this.AllPbxDatas.Find(name);
        if (data != null)
          this.AllPbxDatas.Remove(data);
      }

      return ret;
    }

    public PbxData GetPbxData(string name)
    {
      return this.AllPbxDatas.Find(name);
    }

    public bool DataExists
    {
      get { return (this.AllPbxDatas.Count > 0); }
    }

    public string[] PbxNameArray
    {
      get
      {
        List<string> result = new List<string>();

        foreach (PbxData data in this.AllPbxDatas)
        {
          // Only ICS-NEXT profiles are listed, so profiles loaded by ReadAllData(true) never
          // appear here.
          if (data.PbxClass.Equals("ICS-NEXT"))
            result.Add(data.PbxName);
        }

        return result.ToArray();
      }
    }
  }
}
