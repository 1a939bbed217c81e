/*
 * Holds a fixed set of criteria for choosing commands: which application, which PBX type and
 * format id, and whether the user is a manager. The three-argument constructor marks a manager and
 * stores no bitmap. The four-argument constructor marks a non-manager and keeps the given command
 * bitmap. ApplicationKind values are distinct bits, so they can be tested with a bitwise AND, as
 * CommandDataList.Filter does against CommandData.UsedApp.
 */
using System;

namespace PbxCommunicator.DataController
{
    public class FilterCondition
    {
        public enum ApplicationKind
        {
            Windows=0x01,
            Web=0x02,
            BatchProcessor=0x04,
            Activate=0x08,
        }

        public readonly ApplicationKind UsedApp;
        public readonly PBXInformation.PBXType UsedPbxType;
        public readonly UInt32 FormatId;
        public readonly Boolean IsManager;
        /// <summary>
        /// Null whenever IsManager is true, so read it only after checking IsManager.
        /// </summary>
        public readonly CommandBitmap CommandBitmap;

        public FilterCondition(ApplicationKind usedApp, PBXInformation.PBXType usedPbxType, UInt32 formatId)
        {
            this.UsedApp = usedApp;
            this.UsedPbxType = usedPbxType;
            this.FormatId = formatId;
            this.IsManager = true;
            this.CommandBitmap = null;
        }

        public FilterCondition(ApplicationKind usedApp, PBXInformation.PBXType pbxType, UInt32 formatId, CommandBitmap bitmap)
        {
            this.UsedApp = usedApp;
            this.UsedPbxType = pbxType;
            this.FormatId = formatId;
            this.IsManager = false;
            // Stores a reference to the caller's bitmap, so later changes to that bitmap show
            // through this field.
            this.CommandBitmap = bitmap;
        }
    }
}
