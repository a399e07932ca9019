using System;
using System.Collections.Generic;

namespace BoardKings.Admin
{
    /// <summary>
    /// Developer settings set from the admin panels and applied to the next requests or startup.
    /// </summary>
    public interface IAdminModel
    {
        byte[] NextThrowDiceResult { get; set; }

        int? NextThrowDiceStickerPacks { get; set; }

        byte? NextMissionQuestSpinResult { get; set; }

        IEnumerable<string> FailableStartupCommands { get; }

        void SetStartupCommandToFail(int index);

        bool ShouldStartaupCommandFail(Type startupCommandType);

        void ClearStartupFailure();
    }
}
