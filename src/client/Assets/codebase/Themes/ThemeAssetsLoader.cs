/*
 * Loads theme content such as materials, sprites, prefabs and scriptable data by theme name and
 * relative path. For each theme it chooses between an asset bundle supplied by the provider and
 * Unity's Resources folder. LoadAsset and LoadAssetAsync do that routing, and the public loaders
 * build board skins, player skins, dice, avatars, glue and vending boxes by formatting resource
 * paths from inventory names. Inventory data is read lazily through InventoryData. The async
 * variants run as coroutines on a helper GameObject and return results through RSG promises or
 * callbacks.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using MideRel;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    public class ThemeAssetsLoader : IThemeAssetsLoader
    {
        /// <summary>
        /// Source of the inventory data when the data is not given directly; it is read on first
        /// use, not at construction.
        /// </summary>
        private readonly IInventoryModel _inventoryModel;

        private IInventoryData _inventoryData;
        /// <summary>
        /// Caches the model's inventory data on first access. When the second constructor has
        /// already set _inventoryData, the model is never consulted.
        /// </summary>
        private IInventoryData InventoryData
        {
            get
            {
                if (_inventoryData == null)
                {
                    _inventoryData = _inventoryModel.InventoryData;
                }

                return _inventoryData;
            }
        }

        /// <summary>
        /// Decides per theme whether assets come from a bundle or from Resources, and supplies
        /// bundles and theme-ready promises.
        /// </summary>
        private IThemeAssetsProvider _provider;

        /// <summary>
        /// Only LoadVendingMachineBox logs through this field; the bundle loaders log through the
        /// injected BkLoggingService property instead.
        /// </summary>
        private IBKLoggingService _logger;

        [Construct]
        public ThemeAssetsLoader(IInventoryModel inventoryModel, IThemeAssetsProvider provider, IBKLoggingService logger)
        {
            // Only the model reference is stored here, so inventory data is not read until a
            // loader first needs it.
            _inventoryModel = inventoryModel;
            _provider = provider;
            _logger = logger;
        }

        /// <summary>
        /// Set by injection, separately from the constructor, and used for the error logs written
        /// when a theme bundle is missing.
        /// </summary>
        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }

        /// <summary>
        /// Sets the cached inventory data directly, so the lazy getter never reads _inventoryModel.
        /// </summary>
        public ThemeAssetsLoader(IInventoryData inventoryData)
        {
            _inventoryData = inventoryData;
        }

        public IBoardSkinData GetBoardSkinData(ThemeChangeData themeChangeData)
        {
            //Load the board skin
            var boardSkin = LoadBoardSkinDataConcrete(themeChangeData);

            return boardSkin;
        }

        /// <summary>
        /// Returns a pending promise; the coroutine started on the helper GameObject resolves it
        /// once all seven board assets have finished loading.
        /// </summary>
        public IPromise<IBoardSkinData> GetBoardSkinDataPromise(ThemeChangeData themeChangeData)
        {
            var skinPromise = new Promise<IBoardSkinData>();
            JBMonoHelper.HelperGameObject.StartCoroutine(LoadBoardSkinDataPromiseConcrete(themeChangeData, skinPromise));
            return skinPromise;
        }

        /// <summary>
        /// Collects the theme's idol and dice ids and passes them as arrays; the idol ids choose
        /// which avatar meshes get loaded.
        /// </summary>
        public IPlayerSkinAssets GetPlayerSkinData(int themeId)
        {
            var themeData = InventoryData.GetThemeData(themeId);

            //Load the player skin
            var playerSkin = LoadPlayerSkinDataConcrete(themeId, themeData.GetAllIdols().Select(idol => idol.Id).ToArray(),
               themeData.GetAllDice().Select(dice => dice.Id).ToArray());

            return playerSkin;
        }

        /// <summary>
        /// Builds the material path from the dice name, e.g. a dice named Crown becomes
        /// "Materials/Crown.mat" inside the theme given by themeId.
        /// </summary>
        public IDiceSkinAssets GetDiceSkinData(int themeId, int diceId)
        {
            var diceSkin = new DiceSkinAssets();


            // Get all necessary information
            string diceName = GetDiceName(diceId);
            string diceMaterialName = string.Format("Materials/{0}.mat", diceName);
            string currentThemeName = GetThemeName(themeId);

            // Load the dice skin map
            Material currentDiceSkin = LoadAsset<Material>(currentThemeName, diceMaterialName);
            diceSkin.DiceSkinMap = currentDiceSkin;

            return diceSkin;
        }

        /// <summary>
        /// The source theme is looked up from the avatar name rather than taken from the caller, so
        /// the sprite comes from whichever theme owns that avatar.
        /// </summary>
        public Sprite LoadAvatarSprite(int avatarId)
        {
            string avatarName = GetAvatarName(avatarId);
            string sourceThemeName = InventoryData.GetAvatarTheme(avatarName).ThemeName;
            string avatarSpriteResourceName = string.Format("AvatarSprites/{0}.png", avatarName);
            return LoadAsset<Sprite>(sourceThemeName, avatarSpriteResourceName);
        }

        /// <summary>
        /// Same lookup as LoadAvatarSprite, but it reads from the FlatAvatars folder of the
        /// avatar's owning theme.
        /// </summary>
        public Sprite LoadFlatAvatarSprite(int avatarId)
        {
            string avatarName = GetAvatarName(avatarId);
            string sourceThemeName = InventoryData.GetAvatarTheme(avatarName).ThemeName;
            string avatarSpriteResourceName = string.Format("FlatAvatars/{0}.png", avatarName);
            return LoadAsset<Sprite>(sourceThemeName, avatarSpriteResourceName);
        }

        /// <summary>
        /// The dice's owning theme is resolved from its name, so the flat sprite loads from that
        /// theme whatever theme is currently active.
        /// </summary>
        public Sprite LoadFlatDice(int diceId)
        {
           
            // Get all necessary information
            string diceName = InventoryData.GetDiceName(diceId);
            string diceThemeName = InventoryData.GetDiceTheme(diceName).ThemeName;
            string diceSpriteResourceName = string.Format("FlatDices/{0}.png", diceName);
            return LoadAsset<Sprite>(diceThemeName, diceSpriteResourceName);
        }

        /// <summary>
        /// The theme name is resolved immediately, but the sprite is loaded only after the
        /// provider's ready promise for this theme fulfils, and that is when the returned promise
        /// resolves.
        /// </summary>
        public IPromise<Sprite> LoadStealLockSprite(int themeId)
        {
            // Get all necessary information
            string themeName = InventoryData.GetThemeData(themeId).ThemeName;
            string resourceName = string.Format("Sprites/StealLock.png");

            // Load the sprite
            Promise<Sprite> assetPromise = new Promise<Sprite>();
            _provider.GetThemeReadyPromise(themeId).Then(() =>
            {
                assetPromise.Resolve(LoadAsset<Sprite>(themeName, resourceName));
            });

            return assetPromise;
        }

        /// <summary>
        /// Loads all seven assets synchronously, each named with the theme name as prefix, e.g.
        /// theme Pirates gives "Materials/Pirates_Unlit.mat". A missing bundle asset throws and
        /// aborts the whole build.
        /// </summary>
        private BoardSkinData LoadBoardSkinDataConcrete(ThemeChangeData themeChangeData)
        {
            // Get all necessary information
            string themeName = GetThemeName(themeChangeData.CurrentSkin);
            var boardSkinData = new BoardSkinData
            {
                SkinId = themeChangeData.CurrentSkin,
                Immediate = themeChangeData.Immediate,
                ColorMap = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_2Set.mat", themeName)),
                ColorMapDiffuse = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_Diffuse.mat", themeName)),
                ColorMapUnlit = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_Unlit.mat", themeName)),
                Unlit = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Unlit.mat", themeName)),
                MatcapGlass = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Matcap_Glass.mat", themeName)),
                ShadowColor = LoadAsset<ScriptableColor>(themeName, string.Format("Colors/{0}_Shadows.asset", themeName)),
                BGData = LoadAsset<ScriptableBGData>(themeName, string.Format("Data/{0}_BG.asset", themeName))
            };

            return boardSkinData;
        }

        /// <summary>
        /// Starts the seven loads as independent coroutines that write into one shared
        /// BoardSkinData through their callbacks, then resolves the promise after waiting on all of
        /// them.
        /// </summary>
        private IEnumerator LoadBoardSkinDataPromiseConcrete(ThemeChangeData themeChangeData, Promise<IBoardSkinData> skinDataPromise)
        {
            var boardSkinData = new BoardSkinData();

            string themeName = GetThemeName(themeChangeData.CurrentSkin);
            boardSkinData.SkinId = themeChangeData.CurrentSkin;
            boardSkinData.Immediate = themeChangeData.Immediate;

            var colorMapRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_2Set.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMap = mat;
            }));

            var colorMapDiffuseRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_Diffuse.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMapDiffuse = mat;
            }));

            var colorMapUnlitRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_Unlit.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMapUnlit = mat;
            }));

            var unlitRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_Unlit.mat", themeName), (mat) =>
            {
                boardSkinData.Unlit = mat;
            }));

            var matcapGlassRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_Matcap_Glass.mat", themeName), (mat) =>
           {
               boardSkinData.MatcapGlass = mat;
           }));

            var shadowColorRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableColor>(themeName, string.Format("Colors/{0}_Shadows.asset", themeName), (color) =>
            {
                boardSkinData.ShadowColor = color;
            }));

            var bgDataRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableBGData>(themeName, string.Format("Data/{0}_BG.asset", themeName), (bgData) =>
            {
                boardSkinData.BGData = bgData;
            }));

            // All loads are already running, so waiting on them in sequence still lets them
            // progress concurrently; the total wait is roughly that of the slowest load.
            yield return colorMapRoutine;
            yield return colorMapDiffuseRoutine;
            yield return colorMapUnlitRoutine;
            yield return unlitRoutine;
            yield return matcapGlassRoutine;
            yield return shadowColorRoutine;
            yield return bgDataRoutine;

            // Reached only when this coroutine is not stopped by an exception. A field whose load
            // never invoked its callback stays null.
            skinDataPromise.Resolve(boardSkinData);
        }

        /// <summary>
        /// The theme id comes from looking up the theme name, and the provider's source type for
        /// that id selects the bundle or Resources path.
        /// </summary>
        public T LoadAsset<T>(string themeName, string resourceName) where T : class
        {
            int themeId = InventoryData.GetThemeData(themeName).ThemeId;

            if (_provider.GetThemeSourceType(themeId) == ThemeAssetsSourceType.AssetBundle)
            {
                return LoadFromAssetBundle<T>(themeName, resourceName);
            }
            else
            {
                return LoadResource<T>(themeName, resourceName);
            }
        }

        /// <summary>
        /// Yielding the inner enumerator lets Unity run it as a nested coroutine when started
        /// directly; RunGlueLoad instead unwinds it manually.
        /// </summary>
        public IEnumerator LoadAssetAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            int themeId = InventoryData.GetThemeData(themeName).ThemeId;

            if (_provider.GetThemeSourceType(themeId) == ThemeAssetsSourceType.AssetBundle)
            {
                yield return LoadFromAssetBundleAsync(themeName, resourceName, doneAction);
            }
            else
            {
                yield return LoadResourceAsync(themeName, resourceName, doneAction);
            }
        }

        public T LoadFromAssetBundle<T>(string themeName, string resourceName) where T : class
        {
            //Convert the name to relative and lowercase name
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;
            // The folder name is built from the lowercased theme name because bundle asset paths
            // are matched in lowercase.
            string themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(themeId, themeName.ToLower());

            // Returns whatever bundle the provider currently holds for this theme; no load is
            // triggered here.
            var assetBundle = _provider.GetBundleIfAvailable(themeId);

            // A missing bundle is logged and yields null instead of throwing, unlike a missing
            // asset inside a present bundle.
            if (assetBundle == null)
            {
                BkLoggingService.Log("Couldn't find asset bundle for theme " + themeId + " ThemeAssetProvider:" + _provider, LogLevelType.Error);
                return null;
            }
            

            // Example: folder f and resource "Materials/X.mat" give
            // "assets/resources/themes/editor/f/materials/x.mat"; the whole path is lowercased.
            string assetPath = string.Format("assets/resources/themes/editor/{0}/{1}", themeFolder, resourceName).ToLower();
            T asset;

            // A Sprite[] request loads every sub-asset of the texture as sprites, which suits
            // sprite sheets such as the theme logo.
            if (typeof(T) == typeof(Sprite[]))
            {
                asset = assetBundle.LoadAssetWithSubAssets(assetPath, typeof(Sprite)).Cast<Sprite>().ToArray() as T;
            }
            else
            {
                asset = assetBundle.LoadAsset(assetPath, typeof(T)) as T;
            }

            // The exception message lists every asset name in the bundle, so a wrong path can be
            // compared against what actually exists.
            if (asset == null)
            {
                throw new Exception(string.Format("Unable to load {0} for theme {1} asset name {2}. available assets are: {3}", resourceName, themeName, assetPath, string.Join("\r\n", assetBundle.GetAllAssetNames())));
            }

            return asset;
        }

        /// <summary>
        /// Async counterpart of LoadFromAssetBundle; it has no Sprite[] branch and hands its result
        /// to doneAction instead of returning it.
        /// </summary>
        public IEnumerator LoadFromAssetBundleAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            //Convert the name to relative and lowercase name
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;
            string themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(themeId, themeName.ToLower());

            var assetBundle = _provider.GetBundleIfAvailable(themeId);

            // yield break skips doneAction entirely, so callers that wait for the callback never
            // receive a value.
            if (assetBundle == null)
            {
                BkLoggingService.Log("Couldn't find asset bundle for theme " + themeId + " ThemeAssetProvider:" + _provider, LogLevelType.Error);
                yield break;
            }

            string assetPath = string.Format("assets/resources/themes/editor/{0}/{1}", themeFolder, resourceName).ToLower();
            // The request is polled once per frame until done, so the load spreads over several
            // frames.
            AssetBundleRequest assetFromBundleRequest = assetBundle.LoadAssetAsync(assetPath, typeof(T));
            while (!assetFromBundleRequest.isDone) yield return null;

            // The throw happens inside the coroutine; RunGlueLoad catches it, while a plain
            // StartCoroutine simply stops.
            if (assetFromBundleRequest.asset == null)
            {
                throw new Exception(string.Format("Unable to load {0} for theme {1} asset name {2}. available assets are: {3}", resourceName, themeName, assetPath, string.Join("\r\n", assetBundle.GetAllAssetNames())));
            }
            doneAction((assetFromBundleRequest.asset)as T);
        }

        /// <summary>
        /// Builds "Themes/{folder}/{resource}" and strips the extension because Resources paths
        /// have none; here the theme name keeps its case. A missing asset returns null rather than
        /// throwing.
        /// </summary>
        private T LoadResource<T>(string themeName, string resourceName) where T : class
        {
            // Get all necessary information
            string themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(InventoryData.GetThemeData(themeName).ThemeId, themeName);
            string resourcePath = PathUtil.RemoveExtension(string.Format("Themes/{0}/{1}", themeFolder, resourceName));

            // Load the file
            T asset;
            if (typeof(T) == typeof(Sprite[]))
            {
                // Resources.LoadAll yields a Sprite[], which is cast to T for the Sprite[]
                // request.
                asset = Resources.LoadAll<Sprite>(resourcePath) as T;
            }
            else
            {
                asset = Resources.Load(resourcePath, typeof(T)) as T;
            }

            return asset;
        }

        /// <summary>
        /// Unlike the bundle variant, this always calls doneAction, passing null when Resources
        /// finds nothing.
        /// </summary>
        private IEnumerator LoadResourceAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            // Get all necessary information
            string themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(InventoryData.GetThemeData(themeName).ThemeId, themeName);
            string resourcePath = PathUtil.RemoveExtension(string.Format("Themes/{0}/{1}", themeFolder, resourceName));

            // Load the file

            ResourceRequest asyncRequest = Resources.LoadAsync(resourcePath, typeof(T));
            while (!asyncRequest.isDone) yield return null;

            doneAction((asyncRequest.asset)as T);
        }

        /// <summary>
        /// Loads from a raw Resources path, with no theme lookup, for fixed content such as the
        /// generic vending boxes.
        /// </summary>
        private T LoadResource<T>(string resourcePath) where T : UnityEngine.Object
        {
            return Resources.Load<T>(resourcePath);
        }

        /// <summary>
        /// Builds the player skin from the avatar material, an optional special material, one alpha
        /// material per AvatarType, a mesh per avatar and the gold box material. Only the avatar
        /// ids are used for meshes.
        /// </summary>
        private PlayerSkinAssets LoadPlayerSkinDataConcrete(int themeId, int[] avatarIds, int[] diceIds)
        {
            // Get all necessary information
            string themeName = GetThemeName(themeId);

            // Load the player avatar map
            var playerSkinAssets = new PlayerSkinAssets
            {
                PlayerSkinMap = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Avatar.mat", themeName))
            };

            // The special material is optional: any exception falls back to the standard avatar
            // material. On the Resources path a missing file returns null without throwing, so no
            // fallback happens there.
            try
            {
                // Load the player avatar map
                playerSkinAssets.PlayerSkinMapSpecial = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Avatar_SpecialMat.mat", themeName));
            }
            catch (Exception)
            {
                playerSkinAssets.PlayerSkinMapSpecial = playerSkinAssets.PlayerSkinMap;
            }
            // Load the avatar alpha masks
            var avatarTypes = (AvatarType[])Enum.GetValues(typeof(AvatarType));
            // One alpha material is loaded per AvatarType value, named with the enum name, e.g.
            // "Materials/{theme}_Avatar_Alpha_{type}.mat".
            playerSkinAssets.PlayerSkinAlphaMap = new System.Collections.Generic.Dictionary<AvatarType, Material>();

            for (int avatarAlphaMapIndex = 0; avatarAlphaMapIndex < avatarTypes.Length; avatarAlphaMapIndex++)
            {
                playerSkinAssets.PlayerSkinAlphaMap.Add(avatarTypes[avatarAlphaMapIndex], LoadAsset<Material>(themeName, string.Format("Materials/{0}_Avatar_Alpha_{1}.mat", themeName, avatarTypes[avatarAlphaMapIndex].ToString())));
            }

            // Load the avatar geometry
            var avatarMap = new System.Collections.Generic.Dictionary<string, GameObject>();
            // The indexer overwrites repeated names, so duplicate avatar ids produce a single map
            // entry.
            foreach (string avatarName in avatarIds.Select(id => GetAvatarName(id)))
            {
                string avatarResourceName = string.Format("Avatars/{0}.fbx", avatarName);
                GameObject currentAvatarGeometry = LoadAsset<GameObject>(themeName, avatarResourceName);
                avatarMap[avatarName] = currentAvatarGeometry;
            }
            playerSkinAssets.AvatarsByName = avatarMap;

			// Load the goldbox lid map
            playerSkinAssets.GoldBoxBottomLid = LoadAsset<Material>(themeName, string.Format("Materials/{0}_MiniboardMap.mat", themeName));

            return playerSkinAssets;
        }

        /// <summary>
        /// Loads from a fixed Resources path independent of any theme; the byte is formatted in
        /// decimal, e.g. 3 gives "Fixed/Tints/Tint_3".
        /// </summary>
        public Sprite LoadAvatarTintBackground(byte avatarType)
        {
            return Resources.Load<Sprite>(string.Format("Fixed/Tints/Tint_{0}", avatarType));
        }


        /// <summary>
        /// The path combines theme name and board size, e.g. size 5 gives
        /// "Glue/Glue_{theme}_5_inner.prefab". The callback instantiates the prefab and resolves
        /// the promise with the instance.
        /// </summary>
        public IPromise<GameObject> LoadInnerGlue(int themeId, int boardSize)
        {
            // Get all necessary information
            string themeName = GetThemeName(themeId);
            var loadGluePromise = new Promise<GameObject>();

            JBMonoHelper.HelperGameObject.StartCoroutine(RunGlueLoad(LoadAssetAsync<GameObject>(themeName, string.Format("Glue/Glue_{0}_{1}_inner.prefab", themeName, boardSize), (glue) =>
            {
                var instantiated = UnityEngine.Object.Instantiate(glue) as GameObject;
                loadGluePromise.Resolve(instantiated);
            }), loadGluePromise));

            return loadGluePromise;
        }

        /// <summary>
        /// Drives the load enumerator and its nested enumerators by hand, using a stack, so an
        /// exception thrown at any depth is caught and turned into a promise rejection.
        /// </summary>
        private IEnumerator RunGlueLoad(IEnumerator routine, Promise<GameObject> gluePromise)
        {
            var stack = new System.Collections.Generic.Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                bool moved;
                try
                {
                    // Only the top enumerator is advanced, and its parents stay paused until it
                    // finishes.
                    moved = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    // Checking for Pending avoids rejecting a promise that the callback has
                    // already resolved.
                    if (gluePromise.CurState == PromiseState.Pending) gluePromise.Reject(e);
                    yield break;
                }
                if (!moved)
                {
                    // Once an enumerator is exhausted it is popped, so its parent resumes on the
                    // next pass.
                    stack.Pop();
                    continue;
                }
                // A yielded enumerator is pushed and run in this same loop; other yielded values,
                // such as the per-frame null, go back to Unity.
                var nested = stack.Peek().Current as IEnumerator;
                if (nested != null) stack.Push(nested);
                else yield return stack.Peek().Current;
            }
            // If the chain ends without the callback resolving the promise, for example after the
            // missing-bundle yield break, the promise is rejected so callers are not left waiting.
            if (gluePromise.CurState == PromiseState.Pending)
            {
                gluePromise.Reject(new Exception("Glue asset could not be loaded"));
            }
        }

        /// <summary>
        /// Same flow as LoadInnerGlue, but it loads the "_outer" prefab for the given board size.
        /// </summary>
        public IPromise<GameObject> LoadOuterGlue(int themeId, int boardSize)
        {
            string themeName = GetThemeName(themeId);
            var loadGluePromise = new Promise<GameObject>();

            JBMonoHelper.HelperGameObject.StartCoroutine(RunGlueLoad(LoadAssetAsync<GameObject>(themeName, string.Format("Glue/Glue_{0}_{1}_outer.prefab", themeName, boardSize), (glue) =>
             {
                 var instantiated = UnityEngine.Object.Instantiate(glue) as GameObject;
                 loadGluePromise.Resolve(instantiated);
             }), loadGluePromise));

            return loadGluePromise;
        }

        private string GetThemeName(int themeId)
        {
            return InventoryData.GetThemeData(themeId).ThemeName;
        }

        private string GetAvatarName(int avatarId)
        {
            return InventoryData.GetAvatarName(avatarId);
        }

        private string GetDiceName(int diceId)
        {
            return InventoryData.GetDiceName(diceId);
        }

        /// <summary>
        /// The box is instantiated, but the mini board is returned as an uninstantiated prefab.
        /// Logo is the sprite named "Logo" from the logo sheet, or null if no sprite has that name.
        /// </summary>
        public InventoryThemeBoxAssets LoadInventoryBox(int themeId)
        {
            var themeName = InventoryData.GetThemeData(themeId).ThemeName;

            var box = new InventoryThemeBoxAssets
            {
                Box = UnityEngine.Object.Instantiate(LoadVendingMachineBoxPrefab(GatchaBoxType.Theme, themeId)),
                MiniBoard = LoadAsset<GameObject>(themeName, "VendingMachine/MiniMap.prefab"),
                Logo = LoadAsset<Sprite[]>(themeName, "Sprites/ThemeLogo.png").FirstOrDefault(sprite=>sprite.name=="Logo")
            };

            return box;
        }

        /// <summary>
        /// Returns a fresh instance of the box prefab, or logs and returns null when the prefab is
        /// missing. For theme boxes, a missing bundle asset throws before this check.
        /// </summary>
        public GameObject LoadVendingMachineBox(GatchaBoxType boxType, int themeId)
        {
            var prefab = LoadVendingMachineBoxPrefab(boxType, themeId);

            if (prefab == null)
            {
                _logger.Log("Couldn't find box prefab for type " + boxType + " theme id " + themeId, LogLevelType.Error);
                return null; 
            }

            var go = UnityEngine.Object.Instantiate(prefab);
            return go;
        }

        /// <summary>
        /// Theme boxes come from the theme's own content, while the other types use fixed Resources
        /// prefabs and ignore themeId. Any other type throws ArgumentOutOfRangeException.
        /// </summary>
        private GameObject LoadVendingMachineBoxPrefab(GatchaBoxType boxType, int themeId)
        {
            GameObject boxPrefab;

            if (boxType == GatchaBoxType.Theme)
            {
                var themeName = InventoryData.GetThemeData(themeId).ThemeName;
                boxPrefab = LoadAsset<GameObject>(themeName, "VendingMachine/VMBox.prefab");
            }
            else
            {
                string prefabName;
                switch (boxType)
                {
                    case GatchaBoxType.Gold:
                        prefabName = "Fixed/Boxes/VMBox_Gold";
                        break;
                    case GatchaBoxType.Generic:
                        prefabName = "Fixed/Boxes/VMBox_Generic";
                        break;
                    case GatchaBoxType.Utility:
                        prefabName = "Fixed/Boxes/VMBox_Utility";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("boxType", boxType, null);
                }
                boxPrefab = LoadResource<GameObject>(prefabName);
            }

            return boxPrefab;
        }
    }
}
