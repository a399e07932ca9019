/*
 * Wraps one sticker definition with view state for the sticker book: counts, selection, star level
 * and lucky minigame flags are read live from the definition, while the description text is fixed
 * at construction.
 */
using UnityEngine;
using BoardKings.StickerSystem;
using MideRel.Extensions;
using BoardKings.StickerSystem.Services;

namespace BoardKings.GUI.StickerBook.Model
{
public class StickerViewModel
{
	private const string DEFAULT_STICKER_DESCRIPTION = "Sticker: {0}";

	private int _amountSelected;

	private string _descriptionText;

	private StickerSetViewModel _setModel;

	public StickerDefinition Definition { get; private set; }

	public int Index { get; private set; }

	public bool IsNew { get; set; }

	public bool IsNewInPack { get; set; }

	public bool HasDuplicates 
	{
		get
		{
			return TradableCount > 0;
		}
	}

	public int AmountSelected
	{
		get
		{
			return _amountSelected;
		}
		set
		{
			// Clamped into 0..AmountOwned: with 3 owned, setting 5 stores 3 and setting -1 stores
			// 0.
			_amountSelected = Mathf.Min(Mathf.Max(0, value), Definition.AmountOwned);
		}
	}

	public bool HasSticker
	{
		get
		{
			return Definition.AmountOwned > 0;
		}
	}

	public int StarCount
	{
		get
		{
			return Definition.Rarity.ToLevel();
		}
	}

	public string DescriptionText
	{
		get
		{
			return _descriptionText;
		}
	}

	public int SetIndex
	{
		get
		{
			return _setModel.Index;
		}
	}

	public bool HasLuckyStickerMiniGame
	{
		get
		{
			return IsLuckySticker && !Definition.StickerMiniGames.IsNullOrEmpty() && LuckyStickerMinigame != null;
		}
	}

	public StickerMiniGame LuckyStickerMinigame
	{
		get
		{
			return Definition.LuckyStickerMinigame;
		}
	}

	public bool IsLuckySticker
	{
		get
		{
			return Definition.StickerType == StickerType.Lucky;
		}
	}

	public int TradableCount
	{
		get
		{
			if (Definition.AmountOwned > 1)
			{
				// One copy is held back, or as many copies as there are minigames: 4 owned with 2
				// minigames gives 2 tradable, and 4 owned with none gives 3.
				return Definition.StickerMiniGames.IsNullOrEmpty() ? Definition.AmountOwned - 1 : Definition.AmountOwned - Definition.StickerMiniGames.Count;
			}
			return 0;
		}
	}

	public StickerViewModel(StickerDefinition stickerDefinition,int index, StickerSetViewModel setModel)
	{
		Definition = stickerDefinition;
		Index = index;
		_setModel = setModel;
		// Falls back to the formatted sticker id when the definition has no story text.
		_descriptionText = stickerDefinition.StoryText.IsNullOrEmpty() ? string.Format(DEFAULT_STICKER_DESCRIPTION, stickerDefinition.StickerId) : stickerDefinition.StoryText;
	}
}
}
