/*
 * Indexes a sticker book definition into view models and lookup tables, so albums, sets and
 * stickers can be found by id and related to each other. The constructor does all the work. It
 * first builds the sticker, set and album view models and fills the forward maps. It then walks
 * the built albums again to fill the reverse maps from sticker and set to their owners, and
 * finally caches the visible albums. After construction the maps are only read, and each lookup
 * logs an error and returns null when the id is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Model;
using MideRel.Logs;
using StickerSystem.Data;
using UnityEngine;
using Type = System.Type;
using Debug = UnityEngine.Debug;

namespace BoardKings.StickerSystem
{
	public class StickerInventoryMap
	{
		private const string ALBUM_STICKER_ERROR = "Can't find album of sticker {0}";
        private const string ALBUM_SET_ERROR = "Can't find album of set {0}";
        private const string SET_STICKER_ERROR = "Can't find set of sticker {0}";
        private const string STICKER_ERROR = "Can't find sticker {0}";
        private const string STICKERS_ALBUM_ERROR = "Can't find stickers of album {0}";
        private const string SET_ERROR = "Can't find set {0}";
        private const string ALBUM_ERROR = "Can't find album {0}";
        
		/// <summary>
		/// Seven lookups keyed by string ids, all filled in the constructor. They use the default
		/// string comparer, so ids match case-sensitively.
		/// </summary>
		private readonly Dictionary<String, StickerAlbumViewModel> _albumMap = new Dictionary<string, StickerAlbumViewModel>();
		private readonly Dictionary<String, List<StickerViewModel>> _albumToStickersMap = new Dictionary<string, List<StickerViewModel>>();
		private readonly Dictionary<String, StickerAlbumViewModel> _setToAlbumMap = new Dictionary<string, StickerAlbumViewModel>();
		private readonly Dictionary<String, StickerAlbumViewModel> _stickerToAlbumMap = new Dictionary<string, StickerAlbumViewModel>();
		private readonly Dictionary<string, StickerSetViewModel> _stickerToSetMap = new Dictionary<string, StickerSetViewModel>();
		private readonly Dictionary<string, StickerViewModel> _stickerMap = new Dictionary<string, StickerViewModel>();
		private readonly Dictionary<string, StickerSetViewModel> _stickerSetMap = new Dictionary<string, StickerSetViewModel>();

		private List<StickerAlbumViewModel> _visibleAlbums;
		private IJellyLogger _logger;

		/// <summary>
		/// A duplicate sticker, set or album id anywhere in the book makes Dictionary.Add throw
		/// ArgumentException and aborts construction. A null Albums, Sets or Stickers list throws
		/// NullReferenceException.
		/// </summary>
		public StickerInventoryMap(StickerBookDefinition definition, IJellyLogger logger)
		{
			_logger = logger;
			foreach (var stickerAlbumDefinition in definition.Albums)
			{
				var albumSets = new List<StickerSetViewModel>();
				var albumStickers = new List<StickerViewModel>();
				for (var index2 = 0; index2 < stickerAlbumDefinition.Sets.Count; index2++)
				{
					var setDefinition = stickerAlbumDefinition.Sets[index2];
					var stickers = new List<StickerViewModel>();
					// The set view model is created before its stickers, so each StickerViewModel
					// can take it as its parent along with its index in the set. The set is
					// initialized only once the sticker list is complete; index2 is its position
					// in the album, so the third set gets 2.
					var stickerSet = new StickerSetViewModel();
					for (var index3 = 0; index3 < setDefinition.Stickers.Count; index3++)
					{
						var stickerDefinition = setDefinition.Stickers[index3];
						var viewModel = new StickerViewModel(stickerDefinition, index3, stickerSet);
						stickers.Add(viewModel);
						_stickerMap.Add(stickerDefinition.StickerId, viewModel);
					}

					stickerSet.Initialize(setDefinition, stickers, index2);
					_stickerSetMap.Add(setDefinition.SetId, stickerSet);
					albumSets.Add(stickerSet);
					// albumStickers gathers the album's stickers in set order, then sticker order,
					// and this is the order GetStickersOfAlbumId returns.
					albumStickers.AddRange(stickers);
				}

				_albumMap.Add(stickerAlbumDefinition.AlbumId, new StickerAlbumViewModel(stickerAlbumDefinition, albumSets));
				_albumToStickersMap.Add(stickerAlbumDefinition.AlbumId, albumStickers);
			}

			// This second pass fills the reverse maps: sticker id to album and set, and set id to
			// album. It reads the Sets and Stickers exposed by the view models built above.
			foreach (var album in _albumMap.Values)
			{
				foreach (var set in album.Sets)
				{
					foreach (var sticker in set.Stickers)
					{
						_stickerToAlbumMap.Add(sticker.Definition.StickerId, album);
						_stickerToSetMap.Add(sticker.Definition.StickerId, set);
					}

					_setToAlbumMap.Add(set.Definition.SetId, album);
				}
			}

			// Visibility is checked once here, so later changes to an album's IsHidden do not
			// alter VisibleAlbums or VisibleAlbumsCount.
			_visibleAlbums = _albumMap.Values.Where(album => album != null &&  !album.IsHidden).ToList();
		}
		
		public int VisibleAlbumsCount => _visibleAlbums.Count;
		/// <summary>
		/// Returns the cached list itself, so a caller that changes it changes what every later
		/// caller sees.
		/// </summary>
		public List<StickerAlbumViewModel> VisibleAlbums => _visibleAlbums;

		/// <summary>
		/// Every id lookup follows the same pattern. On a miss, TryGetValue leaves the out value
		/// null, the error format is logged with the id, and null is returned, so callers must
		/// null-check. A null id makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public StickerAlbumViewModel GetAlbumOfASticker(string stickerId)
		{
			if (!_stickerToAlbumMap.TryGetValue(stickerId, out var album))
			{
				_logger.Log(ALBUM_STICKER_ERROR, LogLevelType.Error, stickerId);
			}

			return album;
		}

		public StickerAlbumViewModel GetAlbumOfASet(string setId)
		{
			if (!_setToAlbumMap.TryGetValue(setId, out var album))
			{
				_logger.Log(ALBUM_SET_ERROR, LogLevelType.Error, setId);
			}

			return album;
		}

		public StickerSetViewModel GetSetOfASticker(string stickerId)
		{
			if (!_stickerToSetMap.TryGetValue(stickerId, out var set))
			{
				_logger.Log(SET_STICKER_ERROR, LogLevelType.Error, stickerId);
			}

			return set;
		}
		
		/// <summary>
		/// These overloads read the id from the view model's Definition, so a null argument throws
		/// NullReferenceException before any logging.
		/// </summary>
		public StickerAlbumViewModel GetAlbumOfASticker(StickerViewModel sticker) => GetAlbumOfASticker(sticker.Definition.StickerId);

		public StickerAlbumViewModel GetAlbumOfASet(StickerSetViewModel set) => GetAlbumOfASet(set.Definition.SetId);
		public StickerSetViewModel GetSetOfASticker(StickerViewModel sticker) => GetSetOfASticker(sticker.Definition.StickerId);

		public StickerViewModel GetStickerById(string stickerId)
		{
			if (!_stickerMap.TryGetValue(stickerId, out var sticker))
			{
				_logger.Log(STICKER_ERROR, LogLevelType.Error, stickerId);
			}

			return sticker;
		}

		/// <summary>
		/// Returns the list built in the constructor, not a copy, so changing it changes the map's
		/// contents.
		/// </summary>
		public List<StickerViewModel> GetStickersOfAlbumId(string albumId)
		{
			if (!_albumToStickersMap.TryGetValue(albumId, out var stickersOfAlbum))
			{
				_logger.Log(STICKERS_ALBUM_ERROR, LogLevelType.Error, albumId);
			}

			return stickersOfAlbum;
		}

		/// <summary>
		/// The result has the same length and order as stickerIds, with null for each unknown id
		/// and one logged error per miss. For example, ids A, X, B with X unknown give A's view
		/// model, null, B's view model.
		/// </summary>
		public List<StickerViewModel> GetStickersByIds(List<string> stickerIds) => stickerIds.Select(id => GetStickerById(id)).ToList();

		public StickerSetViewModel GetSetById(string setId)
		{
			if (!_stickerSetMap.TryGetValue(setId, out var set))
			{
				_logger.Log(SET_ERROR, LogLevelType.Error, setId);
			}

			return set;
		}

		public StickerAlbumViewModel GetAlbumById(string albumId)
		{
			if (!_albumMap.TryGetValue(albumId, out var album))
			{
				_logger.Log(ALBUM_ERROR, LogLevelType.Error, albumId);
			}

			return album;
		}
	}
}
