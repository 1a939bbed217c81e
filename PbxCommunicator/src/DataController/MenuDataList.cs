/*
 * Typed views built on List<object>: each derived list casts its elements to the record type it
 * expects, so an element of another type throws InvalidCastException in its methods.
 * BaseDataList.Sort orders by numeric id. MenuDataList and CommandDataList filter by parent or
 * menu id and by application bits. DetailDataList chooses the detail record that applies to a
 * command under PBX type, format-id and execute-type conditions. DivideDataList returns the
 * children of a detail or of another divide.
 */
using System;
using System.Collections.Generic;

namespace PbxCommunicator.DataController
{
    public abstract class BaseDataList : List<object>
    {
        /// <summary>
        /// Orders by integer id; for example "10" against "9" gives 1, so "9" comes first. If
        /// either id is not an integer the pair compares equal, which leaves their order undefined.
        /// </summary>
        public void Sort()
        {
            base.Sort(
                delegate(object x, object y)
                {
                    BaseData xData = (BaseData)x;
                    BaseData yData = (BaseData)y;

                    int ix, iy;

                    if (!int.TryParse(xData.Id, out ix) || !int.TryParse(yData.Id, out iy))
                    {
                        return 0;
                    }

                    return (ix - iy);
                }
            );
        }
    }

    public class MenuDataList : BaseDataList
    {
        /// <summary>
        /// Returns a new list that holds the same record objects whose ParentId matches exactly.
        /// </summary>
        public MenuDataList Filter(string parentId)
        {
            MenuDataList menuList = new MenuDataList();
            menuList.AddRange(FindAll(
                delegate(object data)
                {
                    return string.Equals(((MenuData)data).ParentId, parentId);
                }));
            return menuList;
        }
    }

    public class CommandDataList : BaseDataList
    {
        /// <summary>
        /// Uses culture-aware comparison of names rather than ordinal comparison.
        /// </summary>
        public void SortByName()
        {
            Sort(
                delegate(object x, object y)
                {
                    CommandData xData = (CommandData)x;
                    CommandData yData = (CommandData)y;

                    return xData.Name.CompareTo(yData.Name);
                }
            );
        }

        /// <summary>
        /// Returns the first command with this id, or null.
        /// </summary>
        public CommandData Find(string id)
        {
            return (CommandData)Find(
                delegate(object data)
                {
                    return string.Equals(((CommandData)data).Id, id);
                });
        }

        /// <summary>
        /// The id must exist, because a failed Find returns null and reading Name then throws
        /// NullReferenceException.
        /// </summary>
        public string GetNameById(string id)
        {
            return this.Find(id).Name;
        }

        /// <summary>
        /// Returns the first command with exactly this name, or an empty string, which
        /// ConvertNewFormat treats as no match.
        /// </summary>
        public string GetIdByName(string name)
        {
            CommandData data = Find(
                delegate(object x)
                {
                    return string.Equals(((CommandData)x).Name, name);
                }
            ) as CommandData;

            if (data != null)
            {
                return data.Id;
            }

            return string.Empty;
        }

        public CommandDataList Filter(string menuId, FilterCondition.ApplicationKind usedApp)
        {
            CommandDataList result = new CommandDataList();
            result.AddRange(FindAll(
                             delegate(object data)
                             {
                                 CommandData command = (CommandData)data;

                                 if (!string.Equals(command.MenuId, menuId))
                                 {
                                     return false;
                                 }
                                 
                                 // Example: UsedApp 0x0A with Web (0x02) gives 0x02 and is kept,
                                 // while with Windows (0x01) it gives 0 and is dropped.
                                 if ((command.UsedApp & (byte)usedApp) == 0)
                                 {
                                     return false;
                                 }

                                 return true;
                             }));
            return result;
        }

        public CommandDataList Filter(FilterCondition.ApplicationKind usedApp)
        {
            CommandDataList result = new CommandDataList();
            result.AddRange(FindAll(
                             delegate(object data)
                             {
                                 CommandData command = (CommandData)data;

                                 if ((command.UsedApp & (byte)usedApp) == 0)
                                 {
                                     return false;
                                 }

                                 return true;
                             }));
            return result;
        }
    }

    public class DetailDataList : BaseDataList
    {
        /// <summary>
        /// Every record from Filter passes this IsSatisfied, because only CommandId is checked. The
        /// loop keeps the last record in sorted order whose own Id equals commandId and the last
        /// whose Id differs, and returns the differing one when any exists. Example: command "5"
        /// with detail ids "5", "12" and "20" returns "20". With only "5" present it returns "5",
        /// and with none it returns null.
        /// </summary>
        public DetailData Find(string commandId)
        {
            DetailDataList dataList = this.Filter(commandId);
            dataList.Sort();

            DetailData exceptId = null;
            DetailData byId = null;

            foreach (DetailData detailData in dataList)
            {
                if (IsSatisfied(detailData, commandId))
                {
                    if (detailData.Id.Equals(commandId))
                    {
                        byId = detailData;
                    }
                    else
                    {
                        exceptId = detailData;
                    }
                }
            }

            if (exceptId == null)
            {
                return byId;
            }

            return exceptId;
        }

        /// <summary>
        /// Picks a record the same way, but each candidate must also pass the PBX-type and
        /// format-id checks.
        /// </summary>
        public DetailData Find(string commandId, PBXInformation.PBXType pbxType, UInt32 formatId)
        {
            DetailDataList dataList = this.Filter(commandId);
            dataList.Sort();

            DetailData exceptId = null;
            DetailData byId = null;

            foreach (DetailData detailData in dataList)
            {
                if (IsSatisfied(detailData, commandId, pbxType, formatId))
                {
                    if (detailData.Id.Equals(commandId))
                    {
                        byId = detailData;
                    }
                    else
                    {
                        exceptId = detailData;
                    }
                }
            }

            if (exceptId == null)
            {
                return byId;
            }

            return exceptId;
        }

        /// <summary>
        /// Picks a record the same way, adding the execute-type check to the PBX and format tests.
        /// </summary>
        public DetailData Find(
                            string commandId,
                            PBXInformation.PBXType pbxType,
                            UInt32 formatId,
                            MenuNodeLib.ExecuteType[] executeTypes)
        {
            DetailDataList dataList = this.Filter(commandId);
            dataList.Sort();

            DetailData exceptId = null;
            DetailData byId = null;

            foreach (DetailData detailData in dataList)
            {
                if (IsSatisfied(detailData, commandId, pbxType, formatId, executeTypes))
                {
                    if (detailData.Id.Equals(commandId))
                    {
                        byId = detailData;
                    }
                    else
                    {
                        exceptId = detailData;
                    }
                }
            }

            if (exceptId == null)
            {
                return byId;
            }

            return exceptId;
        }

        private DetailDataList Filter(string commandId)
        {
            DetailDataList result = new DetailDataList();
            result.AddRange(FindAll(
                delegate(object data)
                {
                    return string.Equals(((DetailData)data).CommandId, commandId);
                }));
            return result;
        }

        private bool IsSatisfied(DetailData data, string commandId)
        {
            if (!data.CommandId.Equals(commandId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in this order: CommandId, a PBX-type bit in UsedPbx, then StartFid ≤ formatId
        /// ≤ EndFid with both bounds inclusive and an empty bound left open. Example: StartFid "20"
        /// and EndFid "" accept format 70 but reject format 10. A bound that does not parse as an
        /// unsigned integer rejects the record.
        /// </summary>
        private bool IsSatisfied(DetailData data, string commandId, PBXInformation.PBXType pbxType, UInt32 formatId)
        {
            if (!data.CommandId.Equals(commandId))
            {
                return false;
            }
            
            // Needs at least one shared bit between the record's mask and the PBX type value.
            if ((data.UsedPbx & (uint)pbxType) == 0)
            {
                return false;
            }
            
            if (!string.IsNullOrEmpty(data.StartFid))
            {
                uint valStartFid = 0;
                if (!uint.TryParse(data.StartFid, out valStartFid))
                {
                    return false;
                }
                
                if (valStartFid > formatId)
                {
                    return false;
                }
            }
            
            if (!string.IsNullOrEmpty(data.EndFid))
            {
                uint valEndFid;
                if (!uint.TryParse(data.EndFid, out valEndFid))
                {
                    return false;
                }
                
                if (valEndFid < formatId)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsSatisfied(
                                DetailData data,
                                string commandId,
                                PBXInformation.PBXType pbxType,
                                UInt32 formatId,
                                MenuNodeLib.ExecuteType[] executeTypes)
        {
            if (!IsSatisfied(data, commandId, pbxType, formatId))
            {
                return false;
            }

            // The record's ExecuteType must be in the array, so an empty array matches nothing and
            // a null array throws ArgumentNullException.
            return Array.Exists(
                   executeTypes,
                   delegate(MenuNodeLib.ExecuteType executeType)
                   {
                       return executeType == (MenuNodeLib.ExecuteType)data.ExecuteType;
                   });
        }
    }

    public class DivideDataList : BaseDataList
    {
        /// <summary>
        /// A DetailData parent matches on DetailId and a DivideData parent matches on ParentId. Any
        /// other parent type gives an empty list. The parent is cast to BaseData inside the
        /// predicate, so an unrelated type throws only when this list has elements.
        /// </summary>
        public DivideDataList Filter(object parentData)
        {
            DivideDataList result = new DivideDataList();
            result.AddRange(FindAll(
                             delegate(object data)
                             {
                                 string compareId = ((BaseData)parentData).Id;

                                 if (parentData is DetailData)
                                 {
                                     return string.Equals(((DivideData)data).DetailId, compareId);
                                 }
                               
                                 if (parentData is DivideData)
                                 {
                                     return string.Equals(((DivideData)data).ParentId, compareId);
                                 }

                                 return false;
                             }));
            return result;
        }
    }
}
