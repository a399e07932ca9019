/*
 * Names the game's audio clips as string constants, so callers can pick a clip without typing its
 * name. Three of the constants are music tracks and the rest are sound effects. Each name is a
 * `const`, so its value is copied into any code that uses it when that code is compiled. If a
 * value changes, every project that uses it has to be rebuilt before it sees the new name.
 */
namespace BoardKings.Audio.Mapping
{
    public static class AudioMapping
    {
        public const string MUSIC_VENDING_MACHINE = "GatchaMachineMusic";
        public const string MUSIC_MY_BOARD = "BoardMusic";
        public const string MUSIC_MINGLE_BOARD = "MingleBoardMusic";
        public const string SFX_PIGGY_BANK_BREAK = "PiggyBankBreak";
        public const string SFX_PIGGY_BANK_HAMMER_SWING = "PiggyBankHammerSwing";
        public const string SFX_DESTROY_BUILDING = "DestroyBuilding";
        public const string SFX_OCCUPY_BUILDING = "OccupyBuilding";
        public const string SFX_TAKE_BACK_BUILDING = "TakeBackBuilding";
        public const string SFX_POPUP_OPEN = "OpenPopup";
        public const string SFX_POPUP_CLOSE = "ClosePopup";
        public const string SFX_QUEST_BUBBLE_OPEN = "OpenQuest";
        public const string SFX_QUEST_BUBBLE_CLOSE = "CloseQuest";
        /// <summary>
        /// This value is the same string as SFX_TAP_CLICK, so both constants name one clip, and
        /// changing one value splits them apart.
        /// </summary>
        public const string SFX_QUEST_REQUEST_UPGRADE = "TapClick";
        public const string SFX_REPAIR_BUILDING_1 = "RepairBuilding1";
        public const string SFX_REPAIR_BUILDING_2 = "RepairBuilding2";
        public const string SFX_DEPENDENCY_BUILDING_UPGRADE = "DependencyUpgrade";
        public const string SFX_REGULAR_BUILDING_UPGRADE = "RegularUpgrade";
        public const string SFX_BUILDING_DAMAGED = "BuildingDamaged";
        /// <summary>
        /// Shares the value "TapClick" with SFX_QUEST_REQUEST_UPGRADE.
        /// </summary>
        public const string SFX_TAP_CLICK = "TapClick";
        public const string SFX_SHOP_PURCHASE_SUCCESS = "PremiumStorePurchase";
        public const string SFX_DICE_DOUBLE = "DiceDouble";
        public const string SFX_DIE_BOUNCE1 = "DieBounce1";
        public const string SFX_DIE_BOUNCE2 = "DieBounce2";
        /// <summary>
        /// The constant name and its value differ, so search by "TileStep" when tracing where this
        /// clip is used.
        /// </summary>
        public const string SFX_PLAYER_STEP = "TileStep";
        public const string SFX_PLAYER_STEP_ON_GO = "StepOnGo";
        public const string SFX_PLAYER_STEP_ON_TRAIN_STATION = "StepOnTrainStation";
        public const string SFX_PLAYER_JUMP_INTO_TRAIN = "PlayerJumpIntoTrain";
        public const string SFX_PLAYER_JUMP_OUT_OF_TRAIN = "PlayerJumpOutOfTrain";
        public const string SFX_PLAYER_JAILED = "PlayerJailed";
        public const string SFX_PLAYER_GOT_OUT_OF_JAIL = "GotOutOfJail";
        public const string SFX_STEP_ON_MINIGAME = "StepOnMinigame";
        public const string SFX_STEP_ON_CARROTS = "StepOnCarrots";
        public const string SFX_STEP_ON_CASH = "StepOnCash";
        public const string SFX_STEP_ON_CARD = "StepOnCard";
        public const string SFX_UPGRADE_SIGN_APPEAR = "UpgradeSignAppear";
        public const string SFX_TRAIN_UI_OPEN = "TrainUIOpen";
        /// <summary>
        /// The value ends in a lowercase "click", unlike "TrainUIOpen", and an edit must match the
        /// clip name character for character, since string comparison in C# is case-sensitive by
        /// default.
        /// </summary>
        public const string SFX_TRAIN_UI_CLICK = "TrainUIclick";
        public const string SFX_TRAIN_LOOP = "TrainLoop";
        public const string SFX_OPEN_SETTINGS = "OpenSettings";
        public const string SFX_GENERAL_CLICK = "GeneralClick";
        public const string SFX_MENU_OPEN = "MenuOpen";
        public const string SFX_POLICE_TURN = "PoliceTurn";
        public const string SFX_POLICE_SIREN = "PoliceSiren";
        public const string SFX_SHOW_CARD = "ShowCard";
        public const string SFX_HIDE_CARD = "HideCard";
        /// <summary>
        /// Use the constant under this exact name, since it is a public identifier and its value is
        /// "BoardExpansion".
        /// </summary>
        public const string SFX_BORAD_EXPANSION = "BoardExpansion";
        /// <summary>
        /// Four numbered clips share this prefix, and the value of each matches its constant's
        /// suffix, from 1 to 4.
        /// </summary>
        public const string SFX_MISCOUSY1 = "Miscousy1";
        public const string SFX_MISCOUSY2 = "Miscousy2";
        public const string SFX_MISCOUSY3 = "Miscousy3";
        public const string SFX_MISCOUSY4 = "Miscousy4";
        /// <summary>
        /// The vending-machine constants use values that differ from their names, for example
        /// "BoxVend", "LidFall", "BigBoxShake" and "DupeMerge", so searches for a clip should use
        /// the value.
        /// </summary>
        public const string SFX_VENDING_MACHINE_BOX_DROP = "BoxVend";
        public const string SFX_VENDING_MACHINE_LID_FALL = "LidFall";
        /// <summary>
        /// The lid-shake effect uses the clip named "BigBoxShake".
        /// </summary>
        public const string SFX_VENDING_MACHINE_LID_SHAKE = "BigBoxShake";
        public const string SFX_VENDING_MACHINE_DUPLICATE_AVATAR_MERGE = "DupeMerge";
        public const string SFX_VENDING_MACHINE_REVEAL_COMMON_AVATAR = "RevealCommon";
        public const string SFX_VENDING_MACHINE_REVEAL_LEGENDARY_AVATAR = "RevealLegendary";
        public const string SFX_VENDING_MACHINE_AVATAR_OUT_OF_BOX_IDLE = "IdleAvatar";
    }
}
