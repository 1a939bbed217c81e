/*
 * Extends FilterCondition with a set of ExecuteType values held in a readonly field. Four
 * constructors cover the cases with and without a CommandBitmap, each taking either one
 * ExecuteType or an array. The single-value forms wrap the value in a one-element array and chain
 * to the array forms, so all four end in the same two base calls.
 */
using MenuNodeLib;

namespace PbxCommunicator.DataController
{
  public class FilterConditionContainsExecuteType : FilterCondition
  {
    public readonly ExecuteType[] ExecuteTypes;

    public FilterConditionContainsExecuteType(ApplicationKind usedApp, PBXInformation.PBXType pbxType, uint formatId, ExecuteType executeType)
      : this(usedApp, pbxType, formatId, new ExecuteType[] { executeType })
    {}

    public FilterConditionContainsExecuteType(ApplicationKind usedApp, PBXInformation.PBXType pbxType, uint formatId, ExecuteType[] executeTypes)
      : base(usedApp, pbxType, formatId)
    {
      // The caller's array is kept by reference, so later changes to its elements show through the
      // readonly field.
      this.ExecuteTypes = executeTypes;
    }

    public FilterConditionContainsExecuteType(ApplicationKind usedApp, PBXInformation.PBXType pbxType, uint formatId, CommandBitmap bitmap, ExecuteType executeType)
      : this(usedApp, pbxType, formatId, bitmap, new ExecuteType[]{executeType})
    {}

    public FilterConditionContainsExecuteType(ApplicationKind usedApp, PBXInformation.PBXType pbxType, uint formatId, CommandBitmap bitmap, ExecuteType[] executeTypes)
      : base(usedApp, pbxType, formatId, bitmap)
    {
      this.ExecuteTypes = executeTypes;
    }
  }
}
