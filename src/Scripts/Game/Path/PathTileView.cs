/*
 * Renders one board path tile by choosing a tile model prefab, placing it under a placeholder, and
 * layering a decal, text, a resource panel, a carrots panel and an upgrade indicator on top. The
 * prefab is a random plain or broken variation, or a prefab configured per building type or per
 * mingle tile type. At runtime models come from a FastPool and go back to it on replacement;
 * otherwise they are instantiated directly and destroyed immediately. Highlighting sets the alpha
 * of an additive shader color, either at once or through a delayed coroutine tween. InitializeTile
 * must run before IndicatorState is assigned, because it builds the indicator lookup the setter
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.BoardCreator;
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Economy;
using BoardKings.GUI.MainPanel;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Utils;
using BoardKings.Themes.Data;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Path
{
	public class PathTileView : View, IFastPoolItem
	{
		public byte PathTileIndex { get; set; }

		private const CurrencyDisplayType DEFAULT_CURRENCY_DISPLAY_TYPE = CurrencyDisplayType.Carrots;

		/// <summary>
		/// Public alpha targets and tween timings for callers; inside this class only
		/// UNLIT_TILE_VALUE is read, by FadeResourcePanel to pick the fade direction.
		/// </summary>
		public const float LIT_TILE_VALUE = 0.7f;
		public const float UNLIT_TILE_VALUE = 0f;
		public const float LIT_TILE_TWEEN_DURATION = 0.2f;
		public const float UNLIT_TILE_TWEEN_DURATION = 0.2f;
		public const float LIT_TILE_INTER_DELAY = 0.04f;

		/// <summary>
		/// Black at alpha 88/256 (about 0.34), used to tint a non-dotted indicator that is not
		/// highlighted.
		/// </summary>
		private readonly Color NOT_HIGHLIGHTED_COLOR = new Color(0, 0, 0, 88f / 256);
		/// <summary>
		/// Shader property holding the additive tint; only its alpha is changed to light or unlight
		/// the tile.
		/// </summary>
		private const string SHADER_COLOR_NAME = "_Additive_Color";

		public TileUpgradeIndicatorState IndicatorState
		{
			get { return _upgradeIndicatorState; }
			// Every assignment re-applies the indicator visuals, so _indicatorTypeMap must already
			// exist.
			set
			{
				_upgradeIndicatorState = value;
				InvalidateUpgradeIndicator();
			}
		}

		[SerializeField] private Sprite _decalOccupied;
		[SerializeField] private SingleTileDecalData[] _singleTileDecals;
		[SerializeField] private SingleTilePrefabData[] _singleTilePrefabs;
		[SerializeField] private MingleTilePrefabData[] _mingleTilePrefabs;
		/// <summary>
		/// GetRandomTileVariation indexes this directly, so it needs at least one entry; the same
		/// holds for _brokenTilePrefabs.
		/// </summary>
		[SerializeField] private GameObject[] _tileVariationPrefabs;
		[SerializeField] private GameObject[] _brokenTilePrefabs;
		[SerializeField] private GameObject _onTopVisualsRoot;
		[SerializeField] private Image _decalImage;
		[SerializeField] private Text _tileText;
		[SerializeField] private GameObject _resourcePanel;
		[SerializeField] private Image _resourceImage;
		[SerializeField] private Text _resourceText;
		[SerializeField] private GameObject _carrotsPanel;
		[SerializeField] private Text _carrotsText;
		[SerializeField] private Transform _modelPlaceholder;
		[SerializeField] private GameObject _upgradeIndicatorsRoot;
		[SerializeField] private GameObject _upgradeIndicatorStandard;
		[SerializeField] private GameObject _upgradeIndicatorDotted;
		[SerializeField] private GameObject _upgradeIndicatorCornered;
		[SerializeField] private CanvasGroup _resourcePanelCanvasGroup;
		[SerializeField] private ParticleSystem _carrotPanelParticleSystem;
		[SerializeField] private CurrencyDisplayData[] _currencyDisplayConfigs;

		private TileUpgradeIndicatorState _upgradeIndicatorState;

		private GameObject _activeUpgradeIndicator;
		private Transform _currentTileModel;
		private FastPool _currentPool;
		private IBoardSkinData _currentSkin;
		private Renderer _renderer;
		/// <summary>
		/// RGB of the model's additive color, captured when geometry is created; SetAdditiveUnsafe
		/// replaces only the alpha.
		/// </summary>
		private Color _additiveColor;
		public GameObject CachedPiggybankTileAnimation;
		/// <summary>
		/// True once a model exists; DeleteCurrentTileGeometry clears it, and ChangeBoardSkin only
		/// applies a skin while it is set.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// King's carrot total from OnKingUpdated, shown once UpdateStealTile reaches zero rolls.
		/// </summary>
		private int _cachedCarrotKingScore;
		private bool _shouldDisplayResourcePanel;
		private IJellyLogger _logger;
		private Dictionary<TileUpgradeIndicatorState.IndicatorType, GameObject> _indicatorTypeMap;
		/// <summary>
		/// Material the renderer shares before any per-renderer copy is made; SetAdditiveUnsafe
		/// assigns it back when the alpha goes to zero.
		/// </summary>
		private Material _cachedSharedMaterial;

		/// <summary>
		/// The signals exist from construction, so the pool callbacks can dispatch them at any
		/// time.
		/// </summary>
		public PathTileView()
		{
			ViewDestroyed = new Signal();
			ViewInstantiated = new Signal();
		}

		public Signal ViewDestroyed { get; private set; }
		public Signal ViewInstantiated { get; private set; }

		/// <summary>
		/// Activates only the GameObject mapped to the current type, and none at all when Hidden is
		/// set.
		/// </summary>
		private void InvalidateUpgradeIndicator()
		{
			_activeUpgradeIndicator = _indicatorTypeMap[IndicatorState.Type];

			foreach (var indicator in _indicatorTypeMap.Values)
			{
				var shouldShow = _activeUpgradeIndicator == indicator && !_upgradeIndicatorState.Hidden;
				indicator.SetActive(shouldShow);
			}

			// The fill always scales the standard indicator's transform, whichever type is active.
			ApplyIndicatorFill(IndicatorState.Fill, _upgradeIndicatorStandard.transform);

			// The dotted indicator keeps its own color; the others get the highlight color or the
			// dim default.
			if (_upgradeIndicatorState.Type != TileUpgradeIndicatorState.IndicatorType.Dotted)
			{
				_activeUpgradeIndicator.GetComponent<Image>().color = _upgradeIndicatorState.IsHighlighted
					? _upgradeIndicatorState.HighlightColor
					: NOT_HIGHLIGHTED_COLOR;
			}
			
		}

		/// <summary>
		/// Only the x scale changes, clamped to 0..1, so a fill of 1.25 shows as 1 and a negative
		/// fill as 0.
		/// </summary>
		private static void ApplyIndicatorFill(float fill, Transform indicatorTransform)
		{
			var localIndicatorScale = indicatorTransform.localScale;
			localIndicatorScale.x = Mathf.Clamp01(fill);
			indicatorTransform.localScale = localIndicatorScale;
		}

		/// <summary>
		/// Resets the tile to a random plain variation with no decal, no text and both panels
		/// hidden. The indicator lookup is rebuilt on every call.
		/// </summary>
		public void InitializeTile(IJellyLogger logger)
		{
			if (_isInitialized)
			{
				// Any existing model is returned to the pool before the new one is created.
				DeleteCurrentTileGeometry();
			}
			_decalImage.sprite = null;
			_tileText.text = string.Empty;
			_tileText.enabled = false;

			_logger = logger;
			HideResourcePanel();
			HideCarrotsPanel();
			var prefab = GetRandomTileVariation();
			CreateTileGeometry(prefab);

			_indicatorTypeMap =
				new Dictionary<TileUpgradeIndicatorState.IndicatorType, GameObject>
				{
					{TileUpgradeIndicatorState.IndicatorType.Standard, _upgradeIndicatorStandard},
					{TileUpgradeIndicatorState.IndicatorType.Dotted, _upgradeIndicatorDotted},
					{TileUpgradeIndicatorState.IndicatorType.Cornered, _upgradeIndicatorCornered},
				};
		}

		public void HideCachedTileAnimations()
		{
			if (CachedPiggybankTileAnimation != null)
				CachedPiggybankTileAnimation.SetActive(false);
		}

		/// <summary>
		/// The flag is read each frame by TweenAdditiveCoroutine; turning it off also hides the
		/// panel at once.
		/// </summary>
		public void SetResourcePanelVisibilityOnHighlight(bool shouldDisplayResourcePanel)
		{
			_shouldDisplayResourcePanel = shouldDisplayResourcePanel;
			if (shouldDisplayResourcePanel == false)
			{
				HideResourcePanel();
			}
		}

		/// <summary>
		/// Prefab choice in order: a prefab configured for the building type; otherwise a broken
		/// tile if the building is damaged or destroyed; otherwise a random plain variation.
		/// forceShowDecalResources skips the first two and also suppresses the decal in
		/// SetTileDecal.
		/// </summary>
		public void SetSingleTile(BuildingData buildingData, bool forceShowDecalResources)
		{
			DeleteCurrentTileGeometry();

			GameObject tilePrefab = null;

			SingleTilePrefabData tilePrefabDataItem = GetSingleTilePrefabData(buildingData.Type);

			if (tilePrefabDataItem == null)
			{
				if (BuildingUtils.IsDamaged(buildingData) || buildingData.IsDestroyed())
				{
					tilePrefab = GetRandomBrokenTile();
				}
			}

			if (tilePrefabDataItem != null)
			{
				tilePrefab = tilePrefabDataItem.TilePrefab;
			}

			if (forceShowDecalResources)
			{
				tilePrefab = null;
			}

			if (tilePrefab == null)
			{
				tilePrefab = GetRandomTileVariation();
			}

			if (tilePrefab != null)
			{
				CreateTileGeometry(tilePrefab);
			}

			// The decal is set after the geometry, so it applies to the new model.
			SetTileDecal(buildingData, forceShowDecalResources);
		}

		/// <summary>
		/// An occupant overrides everything and returns early, leaving the panels and text as they
		/// were.
		/// </summary>
		private void SetTileDecal(BuildingData buildingData, bool forceShow)
		{
			_decalImage.enabled = true;
			if (buildingData.OccupiedBy != null)
			{
				_decalImage.sprite = _decalOccupied;
				return;
			}

			var decalData = GetSingleTileDecalData(buildingData.Type);
			if (forceShow)
			{
				decalData = null;
			}
			HideCarrotsPanel();
			if (decalData != null)
			{
				HideResourcePanel();
				_decalImage.sprite = decalData.Decal;
				_decalImage.color = decalData.DecalColor;
				// Only CarrotKing tiles show the carrots panel and the tile text styled from the
				// decal data.
				if (buildingData.Type == BuildingType.CarrotKing)
				{
					ShowCarrotsPanel();
					_tileText.color = decalData.TextColor;
					_tileText.fontSize = decalData.TextFontSize;
					_tileText.enabled = true;
				}
			}
			else
			{
				// With no decal, the color is reset to white and the text is hidden.
				_decalImage.enabled = false;
				_decalImage.color = Color.white;
				_tileText.enabled = false;
			}
		}

		public void ShowResourcePanel()
		{
			_resourcePanel.SetActive(true);
		}

		public void HideResourcePanel()
		{
			_resourcePanel.SetActive(false);
		}

		/// <summary>
		/// A destroyed building always gets a broken tile, whatever its type. An unsupported type
		/// logs a warning and leaves the prefab null, so CreateTileGeometry logs an error and the
		/// tile ends up with no model.
		/// </summary>
		public void SetMingleTile(MingleTileType mingleTile, bool isBuildingDestroyed)
		{
			HideCarrotsPanel();
			_decalImage.enabled = false;
			DeleteCurrentTileGeometry();

			GameObject tilePrefab = null;

			if (isBuildingDestroyed)
			{
				tilePrefab = GetRandomBrokenTile();
			}
			else if (mingleTile == MingleTileType.Empty)
			{
				tilePrefab = GetRandomTileVariation();
			}
			else
			{
				var dataItemForType = GetMingleTilePrefabData(mingleTile);
				if (dataItemForType != null)
				{
					tilePrefab = dataItemForType.TilePrefab;
				}
				else
				{
					_logger.Log("Unsupported  mingle tile type " + mingleTile, LogLevelType.Warn);
				}
			}

			CreateTileGeometry(tilePrefab);
			HideResourcePanel();

			_tileText.enabled = false;
		}

		/// <summary>
		/// Shows the currency with the largest amount, with ties going to the later entry in
		/// Carrots, Cash, Diamonds order because Aggregate keeps b unless a is strictly larger. For
		/// example, Keys 500, Cash 500 and Diamonds 0 show Cash.
		/// </summary>
		public void UpdateResourceText(BKResource resourceEarned)
		{
			var resourceEarnedDictionary = new Dictionary<CurrencyDisplayType, long>
			{
				{ CurrencyDisplayType.Carrots, resourceEarned.Keys },
				{ CurrencyDisplayType.Cash, resourceEarned.Cash },
				{ CurrencyDisplayType.Diamonds, resourceEarned.PremiumCurrency}
			};

			var dictEntry = resourceEarnedDictionary.Aggregate((a, b) => a.Value > b.Value ? a : b);
			// When the largest amount is zero, carrots (zero) are shown instead of whichever zero
			// entry won.
			if (dictEntry.Value == 0) dictEntry = new KeyValuePair<CurrencyDisplayType, long>(CurrencyDisplayType.Carrots, resourceEarnedDictionary[CurrencyDisplayType.Carrots]);

			UpdateResourceText(dictEntry.Value.GetShortFormatCash(), dictEntry.Key);
		}


		/// <summary>
		/// The text is always set; the sprite changes only when a display config exists, otherwise
		/// the previous sprite stays.
		/// </summary>
		public void UpdateResourceText(string resourceText, CurrencyDisplayType displayType)
		{
			_resourceText.text = resourceText;
			var displayData = GetCurrencyDisplayData(displayType);
			if (displayData == null)
			{
				return;
			}
			_resourceImage.sprite = displayData.CurrencySprite;
		}

		private CurrencyDisplayData GetCurrencyDisplayData(CurrencyDisplayType displayType)
		{
			foreach (var item in _currencyDisplayConfigs)
			{
				if (item.DisplayType == displayType)
				{
					return item;
				}
			}
			return null;
		}

		private void ShowCarrotsPanel(bool playEffect = false)
		{
			_carrotsPanel.SetActive(true);
			if(playEffect)
			{
				_carrotPanelParticleSystem.Play();
			}
		}

		private void HideCarrotsPanel()
		{
			_carrotsPanel.SetActive(false);
		}

		/// <summary>
		/// A positive count shows the number of rolls over the decal. Zero or less swaps to the
		/// carrots panel with the cached king score, and the particle effect plays only when the
		/// panel was hidden, so repeated calls do not replay it.
		/// </summary>
		public void UpdateStealTile(int rollsToUnlock)
		{
			if (rollsToUnlock <= 0)
			{
				_tileText.enabled = false;
				_decalImage.enabled = false;
				if (!_carrotsPanel.activeSelf)
				{
					ShowCarrotsPanel(true);
				}
				UpdateCarrotText(_cachedCarrotKingScore.GetCommaCurrency());
				return;
			}

			_tileText.text = rollsToUnlock.ToString();
			_tileText.enabled = true;
			_decalImage.enabled = true;
			HideCarrotsPanel();
		}

		public void OnFastInstantiate()
		{
			ViewInstantiated.Dispatch();
		}

		/// <summary>
		/// Forgetting the skin means SetAdditive logs a warning until ChangeBoardSkin is called
		/// again.
		/// </summary>
		public void OnFastDestroy()
		{
			ViewDestroyed.Dispatch();
			ThemeUtils.CleanBoardSkin(_modelPlaceholder.gameObject);
			_currentSkin = null;
		}

		/// <summary>
		/// The skin is only stored while no model exists; CreateTileGeometry applies it after
		/// building the model.
		/// </summary>
		public void ChangeBoardSkin(IBoardSkinData boardSkinData)
		{
			_currentSkin = boardSkinData;
			if (_isInitialized)
			{
				InnerBoardSkin();
			}
		}

		public void ChangeTileDirection(DirectionType direction)
		{
			transform.forward = direction.GetWorldDirection();
		}

		public void ChangeOnTopVisualsVisibility(bool isVisible)
		{
			_onTopVisualsRoot.gameObject.SetActive(isVisible);
		}

		public void ChangeUpgradeIndicatorsVisibility(bool isVisible)
		{
			_upgradeIndicatorsRoot.gameObject.SetActive(isVisible);
		}

		/// <summary>
		/// A null prefab logs an error and returns without touching the current state. When a model
		/// exists, its additive color is read before DeleteCurrentTileGeometry zeroes it, and that
		/// alpha is then re-applied to the new model. Callers that delete first, such as
		/// SetSingleTile, take the second branch and read the color from the new model instead.
		/// </summary>
		private void CreateTileGeometry(GameObject tilePrefab)
		{
			if (tilePrefab == null)
			{
				_logger.Log("Unableset to generate tile geometry", LogLevelType.Error);
				return;
			}
			if (_isInitialized)
			{
				_additiveColor = BoardCreatorUtils.IsRuntime()
				? _renderer.material.GetColor(SHADER_COLOR_NAME)
				: _renderer.sharedMaterial.GetColor(SHADER_COLOR_NAME);
				DeleteCurrentTileGeometry();
				CreateTileModelInstance(tilePrefab);
			}
			else
			{
				CreateTileModelInstance(tilePrefab);
				_additiveColor = BoardCreatorUtils.IsRuntime()
				? _renderer.material.GetColor(SHADER_COLOR_NAME)
				: _renderer.sharedMaterial.GetColor(SHADER_COLOR_NAME);
			}
			_isInitialized = true;
			// _isInitialized is now true, so ChangeBoardSkin applies the skin right away.
			if (_currentSkin != null)
			{
				ChangeBoardSkin(_currentSkin);
			}

			SetAdditiveUnsafe(_additiveColor.a);
		}

		/// <summary>
		/// When the skin swaps the shared material, the new one is cached, so resetting the alpha
		/// to zero restores the skinned material and not the prefab's material.
		/// </summary>
		private void InnerBoardSkin()
		{
			var lastMaterial = _renderer.sharedMaterial;
			ThemeUtils.ChangeBoardSkin(_modelPlaceholder.gameObject, _currentSkin);
			if (lastMaterial != _renderer.sharedMaterial)
				_cachedSharedMaterial = _renderer.sharedMaterial;
		}

		/// <summary>
		/// The prefab must contain a MeshRenderer in its hierarchy, because the renderer and its
		/// shared material are taken from the first one found.
		/// </summary>
		private void CreateTileModelInstance(GameObject tilePrefab)
		{
			if (BoardCreatorUtils.IsRuntime())
			{
				_currentPool = FastPoolManager.GetPool(tilePrefab, true);
				_currentPool.ParentOnCache = true;
				_currentTileModel = _currentPool.FastInstantiate(_modelPlaceholder.position, Quaternion.identity, _modelPlaceholder).transform;
			}
			else
			{
				// Outside runtime the previous model is not pooled, so it is destroyed here before
				// being replaced.
				if (_currentTileModel)
					DestroyImmediate(_currentTileModel.gameObject);

				var loadedPrefab = (GameObject)Instantiate(tilePrefab, _modelPlaceholder.position, Quaternion.identity);
				loadedPrefab.SetActive(true);
				loadedPrefab.transform.parent = _modelPlaceholder;
				_currentTileModel = loadedPrefab.transform;
				_currentTileModel.localRotation = Quaternion.identity;
			}

			_currentTileModel.localPosition = Vector3.zero;

			_renderer = _currentTileModel.GetComponentInChildren<MeshRenderer>();
			_cachedSharedMaterial = _renderer.sharedMaterial;
		}

		/// <summary>
		/// The additive alpha is zeroed before the model goes back to the pool, which at runtime
		/// also restores the cached shared material. Outside runtime the model stays in place until
		/// CreateTileModelInstance destroys it. The flags and references are cleared in every case.
		/// </summary>
		private void DeleteCurrentTileGeometry()
		{
			if (_currentTileModel != null && _renderer != null)
			{
				SetAdditiveUnsafe(0);

				if (BoardCreatorUtils.IsRuntime())
				{
					_currentPool.FastDestroy(_currentTileModel);
					_currentTileModel = null;
				}
			}
			_isInitialized = false;
			_renderer = null;
			_cachedSharedMaterial = null;
		}

		/// <summary>
		/// These lookups return the first entry matching the type, or null when none matches.
		/// </summary>
		private SingleTilePrefabData GetSingleTilePrefabData(BuildingType targetType)
		{
			return _singleTilePrefabs.FirstOrDefault(data => data.BuildingType == targetType);
		}
 
		private MingleTilePrefabData GetMingleTilePrefabData(MingleTileType mingleTile)
		{
			return _mingleTilePrefabs.FirstOrDefault(data => data.TileType == mingleTile);
		}

		private SingleTileDecalData GetSingleTileDecalData(BuildingType targetType)
		{
			return _singleTileDecals.FirstOrDefault(data => data.BuildingType == targetType);
		}

		/// <summary>
		/// The delay is counted by starting the time below zero, and the start alpha is read only
		/// after the delay ends. For example, with a delay of 0.04 and 0.016 s frames, the wait
		/// lasts three frames (time 0.008). The next frame sets about 0.024/0.2 = 0.12 of the way
		/// to the target. Mathf.Lerp clamps t, so the last frame lands exactly on the target.
		/// </summary>
		private IEnumerator TweenAdditiveCoroutine(float targetValue, float duration, float tweenDelay)
		{
			var time = -tweenDelay;

			while (time < 0f)
			{
				yield return null;

				time += Time.deltaTime;
			}

			var startValue = _renderer.material.GetColor(SHADER_COLOR_NAME).a;

			while (time < duration)
			{
				time += Time.deltaTime;

				float setValue = Mathf.Lerp(startValue, targetValue, Mathf.Max(0, time) / duration);
				SetAdditive(setValue);

				// While the flag is set, the panel is re-shown each frame and its alpha fades
				// along with the tile.
				if (_shouldDisplayResourcePanel)
				{
						ShowResourcePanel();
						FadeResourcePanel(targetValue, time, duration);
				}
				yield return null;
			}
		}

		/// <summary>
		/// A target equal to UNLIT_TILE_VALUE fades the panel from 1 to 0, and any other target
		/// fades it from 0 to 1, following the same time/duration fraction.
		/// </summary>
		private void FadeResourcePanel(float targetValue, float time, float duration)
		{
			if (!_resourcePanelCanvasGroup)
			{
				return;
			}

			var opaqueAlpha = targetValue.Equals(UNLIT_TILE_VALUE) ? 0f : 1f;
			var transparentAlpha = opaqueAlpha.Equals(0f) ? 1f : 0f;
			_resourcePanelCanvasGroup.alpha = Mathf.Lerp(transparentAlpha, opaqueAlpha, time / duration);
		}

		/// <summary>
		/// Each call starts its own coroutine; earlier tweens keep running and also write the
		/// alpha.
		/// </summary>
		public void TweenAdditive(float targetValue, float tweenDuration, float tweenDelay)
		{
			StartCoroutine(TweenAdditiveCoroutine(targetValue, tweenDuration, tweenDelay));
		}

		/// <summary>
		/// Before a skin has been assigned, this logs a warning and changes nothing.
		/// </summary>
		public void SetAdditive(float targetValue)
		{
			if (_currentSkin == null)
			{
				_logger.Log("SetAdditive called before path tile was skinned", LogLevelType.Warn);
				return;
			}

			SetAdditiveUnsafe(targetValue);
		}

		/// <summary>
		/// At runtime a zero alpha puts back the cached shared material instead of writing the
		/// color, and any other alpha writes to Renderer.material, which Unity copies per renderer.
		/// Outside runtime the color goes into the shared material, which every renderer using it
		/// also shows.
		/// </summary>
		public void SetAdditiveUnsafe(float targetValue)
		{
			Color outputAdditive = _additiveColor;

			outputAdditive.a = targetValue;
			if (BoardCreatorUtils.IsRuntime())
			{
				if (targetValue == 0)
				{
					_renderer.material = _cachedSharedMaterial;
				}
				else
				{
					_renderer.material.SetColor(SHADER_COLOR_NAME, outputAdditive);
				}
			}
			else
			{
				_renderer.sharedMaterial.SetColor(SHADER_COLOR_NAME, outputAdditive);
			}
		}

		/// <summary>
		/// A null player keeps the previous score; the key count is cast to int.
		/// </summary>
		public void OnKingUpdated(MinglePlayer targetPlayer)
		{
			if (targetPlayer != null)
			{
				_cachedCarrotKingScore = (int)targetPlayer.Resources.Keys;
			}

		}

		private void UpdateCarrotText(string amountText)
		{
			_carrotsText.text = amountText;
		}

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so any index from 0 to
		/// Length-1 can come out.
		/// </summary>
		private GameObject GetRandomTileVariation()
		{
			return _tileVariationPrefabs[UnityEngine.Random.Range(0, _tileVariationPrefabs.Length)];
		}

		private GameObject GetRandomBrokenTile()
		{
			return _brokenTilePrefabs[UnityEngine.Random.Range(0, _brokenTilePrefabs.Length)];
		}
	}
}
