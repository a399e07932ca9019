/*
 * Indexes a fixed ThemeData array so that avatars (idols), dice and themes can be looked up by id,
 * name or position, and tracks which avatars, dice and themes are unlocked. The constructor copies
 * the unlocked theme list and builds every lookup once through RebuildIndexes. Later calls change
 * only unlock state and avatar records, never the indexes. Lookups use dictionary indexers, so an
 * unknown id or name throws KeyNotFoundException. Position lookups combine a theme's place in the
 * array with an item's place inside its theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BoardKings.Player;
using BoardKings.Themes.ContentData;
using MideRel.Extensions;


namespace BoardKings.Inventory.Data
{
	using BoardKings.Themes;
	using BoardKings.Themes.ContentData;

	public class InventoryData : IInventoryData
	{
	    /// <summary>
	    /// The array keeps the given order; GetThemeByOrder, GetThemeSortingIndex and the
	    /// index-path tables all rely on it.
	    /// </summary>
	    private readonly ThemeData[] _themes;

        public InventoryData(ThemeData[] themes, AvatarData[] availableAvatars, List<int> availableThemes, int[] unlockedDice)
		{
	        _themes = themes;
            UnlockedThemeIds = availableThemes.ToArray();
            RebuildIndexes(themes, availableAvatars, unlockedDice);
		}

		/// <summary>
		/// Starts with a placeholder for each idol id, which real records then replace;
		/// UpdateAvatar overwrites entries.
		/// </summary>
		Dictionary<int, AvatarData> _avatarsById;

		/// <summary>
		/// Maps every known die id to whether it is unlocked.
		/// </summary>
		Dictionary<int, bool> _diceUnlockedById; 

        public int[] UnlockedAvatarIds { get; private set; }
        public int[] UnlockedThemeIds { get; private set; }

        readonly Dictionary<int, ThemeData> _themesByAvatarId = new Dictionary<int, ThemeData>();
        readonly Dictionary<int, ThemeData> _themesByThemeId = new Dictionary<int, ThemeData>();
		readonly Dictionary<string, ThemeData> _themesByThemeName = new Dictionary<string, ThemeData>();
		readonly Dictionary<string, ThemeData> _themesByAvatarName = new Dictionary<string, ThemeData>();
		readonly Dictionary<string, ThemeData> _themesByDiceName = new Dictionary<string, ThemeData>();
        readonly Dictionary<int, string> _avatarNamesById = new Dictionary<int, string>();
        readonly Dictionary<int, string> _diceNamesById = new Dictionary<int, string>();

        /// <summary>
        /// Each value is the item's position within its own theme, not across all themes.
        /// </summary>
        readonly Dictionary<int, int> _indicesByAvatarIds = new Dictionary<int, int>();
	    readonly Dictionary<int, int> _indicesByDiceIds = new Dictionary<int, int>();

        /// <summary>
        /// Rows are theme positions; columns are item positions within the theme.
        /// </summary>
        int[,] _avatarIdsByIndices;
        int[,] _diceIdsByIndices;

        void RebuildIndexes(ThemeData[] themes, AvatarData[] availableAvatars, int[] unlockedDieIds)
        {
	        _themesByAvatarId.Clear();
            _themesByThemeId.Clear();
			_themesByThemeName.Clear();
			_themesByAvatarName.Clear();
			_themesByDiceName.Clear();
	        _avatarNamesById.Clear();
	        _diceNamesById.Clear();
	        _indicesByDiceIds.Clear();
	        _indicesByAvatarIds.Clear();

	        Idol[] allAvailableIdols = themes.SelectMany(data => data.GetAllIdols()).ToArray();
	        Dice[] allAvailableDice = themes.SelectMany(theme => theme.GetAllDice()).ToArray();
            // Both tables are sized by the first theme's counts. An empty themes array makes First
            // throw InvalidOperationException, and a theme with more dice or idols than the first
            // throws IndexOutOfRangeException below.
            _diceIdsByIndices = new int[_themes.Length, themes.First().GetAllDice().Count];
            _avatarIdsByIndices = new int[_themes.Length, themes.First().GetAllIdols().Count];

            // Only avatars collected at least once count as unlocked.
            UnlockedAvatarIds = availableAvatars.Where(data => data.TimesCollected > 0).Select(avatar => avatar.AvatarId).ToArray();
            // Distinct lets themes share idol ids; each placeholder carries only its id, cast to
            // byte.
            _avatarsById = allAvailableIdols.Select(idol => idol.Id).Distinct().ToDictionary(avatarId => avatarId, avatarId => new AvatarData
			{
				AvatarId = (byte)avatarId
			});

			// Real records replace the placeholders, and avatars absent from the themes are added
			// as well.
			foreach(AvatarData avatar in availableAvatars)
				_avatarsById[avatar.AvatarId] = avatar;

	        // There is no Distinct here, so a die id repeated across themes throws
	        // ArgumentException.
	        _diceUnlockedById =
		        allAvailableDice.ToDictionary(dice => dice.Id,
			        i => unlockedDieIds.Contains(i.Id));
	        
            themes.ForEach((themeIndex, theme) =>
            {
                List<Idol> idols = theme.GetAllIdols();

                idols.ForEach((idolIndex, idol) =>
                {
                    // On a repeated id or name, the later theme overwrites the earlier entry.
                    _themesByAvatarId[idol.Id] = theme;
                    _themesByAvatarName[idol.IdolName] = theme;
                    _avatarNamesById[idol.Id] = idol.IdolName;
                    // Example: the second idol of theme 3 goes to [3, 1], and its sorting index
                    // becomes 1.
                    _avatarIdsByIndices[themeIndex, idolIndex] = idol.Id;
                    _indicesByAvatarIds[idol.Id] = idolIndex;
                });

                List<Dice> dice = theme.GetAllDice();

                dice.ForEach((diceIndex, die) =>
                {
                    _themesByDiceName[die.DiceName] = theme;
                    _diceNamesById[die.Id] = die.DiceName;
                    _diceIdsByIndices[themeIndex, diceIndex] = die.Id;
                    _indicesByDiceIds[die.Id] = diceIndex;
                });

                _themesByThemeId[theme.ThemeId] = theme;
				_themesByThemeName[theme.ThemeName] = theme;
            });
        }

        public void UpdateAvatar(AvatarData avatar)
        {
            _avatarsById[avatar.AvatarId] = avatar;
            // Unlocked avatars are only ever added, and an id is appended only when it is absent.
            if(avatar.TimesCollected > 0 && !UnlockedAvatarIds.Contains(avatar.AvatarId))
                UnlockedAvatarIds = UnlockedAvatarIds.ConcatItems(avatar.AvatarId).ToArray();
        }

        public void UnlockDice(int diceId)
        {
            // This also adds ids that were not in any theme.
            _diceUnlockedById[diceId] = true;
        }

        public void UnlockTheme(int themeId)
        {
            // Unlocking a theme twice changes nothing.
            if(UnlockedThemeIds.Contains(themeId)) return;
            UnlockedThemeIds = UnlockedThemeIds.ConcatItems(themeId).ToArray();
        }

        public void LockTheme(int themeId)
        {
            // Removes every occurrence of the id; an absent id leaves the set unchanged.
            UnlockedThemeIds = UnlockedThemeIds.Where(id => id != themeId).ToArray();
        }

        public AvatarData GetAvatarById(int avatarGid)
        {
            return _avatarsById[avatarGid];
        }


        public int[] GetUnlockedDieIds()
        {
            // The order follows the dictionary's enumeration.
            return _diceUnlockedById.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();
        }

        public ThemeData GetThemeData(int themeId)
        {
            return _themesByThemeId[themeId];
        }

        public ThemeData GetThemeData(string themeName)
		{
		    return _themesByThemeName[themeName];
            
        }
				
		public ThemeData GetAvatarTheme(string avatarName)
		{
			return _themesByAvatarName[avatarName];
		}

		public ThemeData GetDiceTheme(string diceName)
		{
			return _themesByDiceName[diceName];
		}

		public string GetAvatarName(int avatarId)
		{
			return _avatarNamesById[avatarId];
		}

		public string GetDiceName(int diceId)
		{
			return _diceNamesById[diceId];
		}

		public ThemeData GetAvatarTheme(int avatarId)
		{
			// Resolves through the name, so both the id and the name must be indexed.
			return GetAvatarTheme(GetAvatarName(avatarId));
		}

		public ThemeData GetDiceTheme(int diceId)
		{
			return GetDiceTheme(GetDiceName(diceId));
		}

		public ThemeData GetThemeByOrder(int index)
		{
			return _themes[index];
		}

	    public int GetDiceSortingIndex(int diceId)
	    {
	        return _indicesByDiceIds[diceId];
	    }
	    public int GetAvatarSortingIndex(int avatarId)
	    {
	        return _indicesByAvatarIds[avatarId];
	    }

	    public int GetThemeSortingIndex(int themeId)
	    {
	        return _themes.IndexOf(theme => theme.ThemeId == themeId);
	    }

		public int GetThemeSortingIndex(string themeName)
		{
			return GetThemeSortingIndex(GetThemeData(themeName).ThemeId);
		}

	    public int GetDiceFromIndexPath(int themeIndex, int diceIndex)
	    {
	        return _diceIdsByIndices[themeIndex, diceIndex];
	    }

	    public int GetAvatarFromIndexPath(int themeIndex, int avatarIndex)
	    {
	        return _avatarIdsByIndices[themeIndex, avatarIndex];
	    }

		public ThemeData[] AllThemes { get { return _themes; } }
	}
}
