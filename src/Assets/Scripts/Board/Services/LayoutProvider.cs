/*
 * Supplies SO_LayoutConnections layouts by id through the base asset bundle provider. The
 * overrides here tell it where local and remote bundle data come from: remote entries from the
 * list captured by Initialize, local ones from the local manifest or from Resources. Initialize
 * must run first, because it stores the LayoutMap used by GetNextLayout and the remote layout
 * list. GetCurrentBoardLayout loads the layout named by BoardModel.LayoutId. In the tutorial, the
 * local Batel_01 layout is cloned and one building slot is replaced with a dependency definition.
 */
using System;
using System.Linq;
using BoardKings.AssetBundles;
using BoardKings.AssetBundles.Loaders;
using BoardKings.LoginSettings;
using BoardKings.Player;
using MideRel.Logs;
using RSG;

namespace BoardKings.Board.Services
{
    public class LayoutProvider : AssetBundleProvider<SO_LayoutConnections, LayoutBundleData, string, LayoutLoader>, ILayoutProvider
    {
        private const string LOGGER_PREFIX = "Layouts";

        private const string LAYOUT_PATH_FORMAT = "Layouts/{0}/LayoutConfig";

        private const string LAYOUT_LOCAL_ID_ERROR = "Could not find local layout id {0}";

        private const string LAYOUT_REMOTE_ID_ERROR = "Could not find remote layout id {0}";
        
        private LayoutBundleData[] _layouts;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        public LayoutMap LayoutMap { get; private set; }

        protected override bool UseLocalBundlesForDevelopment => _assetBundleConfiguration.UseLocalLayoutsForDevelopment;
        
        protected override string LocalPathFormat => LAYOUT_PATH_FORMAT;

        protected override string LocalErrorFormat => LAYOUT_LOCAL_ID_ERROR;

        protected override string RemoteErrorFormat => LAYOUT_REMOTE_ID_ERROR;

        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            
            // AddOnce runs the loader reset only for the first context-destroyed signal.
            ContextBeingDestroyedSignal.AddOnce(_loader.Reset);
        }

        public void Initialize(LayoutMap layoutMap)
        {
            LayoutMap = layoutMap;
            _layouts = AssetBundleService.RemoteManifest.LayoutBundles;
            InitializeInternal();
        }

        /// <summary>
        /// Returns null when there is no map, when the id is not listed, or when it is the last
        /// entry. With layouts A, B and C, B gives C and C gives null.
        /// </summary>
        public string GetNextLayout(string layoutId)
        {
            if (LayoutMap == null || LayoutMap.Layouts == null)
            {
                return  null;
            }

            var index = LayoutMap.Layouts.FindIndex(layout => layout.Id == layoutId);
            var nextIndex = index + 1;

            if (nextIndex >= LayoutMap.Layouts.Count || index == -1)
            {
                return null;
            }

            return LayoutMap.Layouts[nextIndex].Id;
        }
        protected override LayoutBundleData GetRemoteData(string assetId)
        {
            // Null until Initialize stores the remote list; an unknown id also gives null.
            return _layouts == null ? null : _layouts.FirstOrDefault(layout => layout.Id == assetId);
        }

        protected override LayoutBundleData GeLocalData(string assetId)
        {
            return AssetBundleService.LocalManifest.LayoutBundles.FirstOrDefault(layout => layout.Id == assetId);
        }

        public IPromise<SO_LayoutConnections> GetCurrentBoardLayout()
        {
            return GetAsset(BoardModel.LayoutId);
        }
        
        protected override SO_LayoutConnections GetLocalAssetBundle(string assetId)
        {
            return GetLocalLayout(assetId);
        }

        private SO_LayoutConnections GetLocalLayout(string layoutId)
        {
            var layout = UnityEngine.Resources.Load<SO_LayoutConnections>(string.Format(LAYOUT_PATH_FORMAT, layoutId));
            if (layout == null)
            {
                // A missing resource is only logged, and the method carries on with the null
                // layout.
                _logger.Log(string.Format(LAYOUT_LOCAL_ID_ERROR, layoutId), LogLevelType.Error);
            }

            // For this tutorial layout, the asset and its Layout are instantiated first, so the
            // edits below change copies and not the asset Resources.Load shares with later loads.
            if (PlayerModel.IsOnTutorial && layoutId == "Batel_01")
            {
                layout = UnityEngine.Object.Instantiate(layout);
                layout.Layout = UnityEngine.Object.Instantiate(layout.Layout);
                // Hides the cloned layout object from the Hierarchy window.
                layout.Layout.hideFlags = UnityEngine.HideFlags.HideInHierarchy;

                var buildings = layout.Layout.Buildings;
                var index = 3;
                var buildingGameobject = buildings[index].gameObject;
                // Slot 3 gets a new DefinitionDependency component on its GameObject, with all
                // three parts false and Id 3, and the list entry is replaced with it.
                var dependency = buildingGameobject.AddComponent<Layouts.Definitions.DefinitionDependency>();
                dependency.Part_1 = dependency.Part_2 = dependency.Part_3 = false;
                dependency.Id = index;

                buildings[index] = dependency;
            }

            return layout;
        }
    }
}
