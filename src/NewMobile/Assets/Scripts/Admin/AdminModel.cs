/*
 * Holds developer overrides for the next dice throw, sticker pack count and mission quest spin,
 * and at most one startup command chosen to fail. Startup command types are found once by
 * reflection over the assembly that defines BaseStartupCommand, then cached and sorted by name.
 * The same sorted array backs both the failable list and the index taken by
 * SetStartupCommandToFail, so the two stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.StartupSequence.Commands;

namespace BoardKings.Admin
{
    public class AdminModel : IAdminModel
    {
        private const string NO_FAILURE_OPTION = "None";

        private Type[] _startupCommandTypes;

        private Type _startupCommandToFail;

        public byte[] NextThrowDiceResult { get; set; }

        public int? NextThrowDiceStickerPacks { get; set; }

        public byte? NextMissionQuestSpinResult { get; set; }

        /// <summary>
        /// "None" followed by every startup command, in the order SetStartupCommandToFail takes.
        /// </summary>
        public IEnumerable<string> FailableStartupCommands
        {
            get { return new[] { NO_FAILURE_OPTION }.Concat(StartupCommandTypes.Select(type => type.Name)); }
        }

        private Type[] StartupCommandTypes
        {
            get
            {
                if (_startupCommandTypes == null)
                {
                    // Only concrete subclasses are kept, and sorting by name gives a stable order
                    // for the index mapping.
                    _startupCommandTypes = typeof(BaseStartupCommand).Assembly.GetTypes()
                        .Where(type => !type.IsAbstract && typeof(BaseStartupCommand).IsAssignableFrom(type))
                        .OrderBy(type => type.Name)
                        .ToArray();
                }
                return _startupCommandTypes;
            }
        }

        public void SetStartupCommandToFail(int index)
        {
            // List index 0 is "None" and maps to null. For example, index 1 picks the first sorted
            // type, and an index outside 1..Length also clears the choice.
            _startupCommandToFail = index > 0 && index <= StartupCommandTypes.Length ? StartupCommandTypes[index - 1] : null;
        }

        public bool ShouldStartaupCommandFail(Type startupCommandType)
        {
            return _startupCommandToFail != null && _startupCommandToFail == startupCommandType;
        }

        public void ClearStartupFailure()
        {
            _startupCommandToFail = null;
        }
    }
}
