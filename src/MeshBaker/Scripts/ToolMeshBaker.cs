/*
 * Combines the active, static child meshes of this object per material, for use from the editor.
 * GetAndSortFilters pairs each enabled renderer with its filter, skipping anything under an
 * animator that has clips. It then lists the unique materials by name and groups the filters under
 * them in SortedData. Bake merges each group through Baker into new child objects and hides the
 * original objects. Revert destroys the baked objects and shows the originals again, and ShowHide
 * toggles the baked objects. GetAndSortFilters must run before Bake, and Revert relies on the
 * BakeResults and SortedData from that bake.
 */
using System.Collections.Generic;
using UnityEngine;
using MideRel.Extensions;
using System.Linq;

namespace BoardKings.MeshBaker
{
    /// <summary>
    /// One material group with the filters that use it. It is serializable so the grouping shows in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class SortByMaterial
    {
        public string Name;
        public Material Mat;
        public List<MeshFilter> Filters = new List<MeshFilter>();

        public SortByMaterial(Material material)
        {
            Name = material.name;
            Mat = material;
        }
    }

    public class ToolMeshBaker : MonoBehaviour
    {
        /// <summary>
        /// The range's top matches Baker's own vertex cap.
        /// </summary>
        [Range(100, 55000)]
        public int MaxVertsPerBake = 55000;

        public List<SortByMaterial> SortedData;
        public List<GameObject> BakeResults;
        public List<Material> MaterialsInChilds;

        /// <summary>
        /// Maps each renderer to the filter on the same GameObject.
        /// </summary>
        private Dictionary<MeshRenderer, MeshFilter> FiltersRenderers = new Dictionary<MeshRenderer, MeshFilter>();

        public void GetAndSortFilters()
        {
            FiltersRenderers = GetFiltersAndRenderersPairs();
            MaterialsInChilds = GetMaterials(FiltersRenderers);
            SortedData = PrepareSortedData(MaterialsInChilds);
            SortFiltersByMaterial(FiltersRenderers, SortedData);
        }

        private List<SortByMaterial> PrepareSortedData(List<Material> materials)
        {
            var ret = new List<SortByMaterial>();
            foreach (var material in materials)
            {
                ret.Add(new SortByMaterial(material));
            }

            return ret;
        }

        public List<Material> GetMaterials(Dictionary<MeshRenderer, MeshFilter> filtersAndRenderers)
        {
            var ret = new List<Material>();
            foreach (var kvp in filtersAndRenderers)
            {
                var mat = kvp.Key.sharedMaterial;
                if (mat == null)
                {
                    continue;
                }

                // Materials are deduplicated by name. Two distinct materials with the same name
                // collapse into the first one found, and the baked objects for that group all use
                // it.
                if (ret.Find(x => x.name == mat.name) == null)
                {
                    ret.Add(mat);
                }
            }

            return ret;
        }

        public void Bake()
        {
            // Returns without baking until grouping data is available.
            if (FiltersRenderers == null || SortedData == null)
            {
                return;
            }

            BakeResults = CreatBakedObjects(SortedData);
        }

        public void ShowHide(bool show)
        {
            if (BakeResults.IsNullOrEmpty())
                return;

            for (int i = 0; i < BakeResults.Count; i++)
            {
                BakeResults[i].SetActive(show);
            }
        }

        public void Revert()
        {
            // Copied before clearing so the list is empty while its objects are destroyed.
            var bakedGO = BakeResults.ToArray();
            BakeResults.Clear();
            foreach (var item in bakedGO)
            {
                // Destroy is not allowed outside play mode, so the editor uses DestroyImmediate.
                if(Application.isEditor && !Application.isPlaying)
                {
                    DestroyImmediate(item);
                }
                else
                {
                    Destroy(item);
                }
            }

            // Every grouped object was active when it was collected, so reactivating all of them
            // restores the pre-bake state.
            foreach (var sortedItem in SortedData)
            {
                foreach (var filter in sortedItem.Filters)
                {
                    filter.gameObject.SetActive(true);
                }
            }
        }

        private List<GameObject> CreatBakedObjects(List<SortByMaterial> sortedData)
        {
            var bakedObjectsResult = new List<GameObject>();
            foreach (var item in sortedData)
            {
                var resultMeshes = Baker.CombineMeshes(item.Filters.ToArray(), MaxVertsPerBake);
                var index = 0;
                foreach (var resMesh in resultMeshes)
                {
                    // The new object sits at the world origin with no rotation, which matches the
                    // world-space vertices Baker produces. Assigning the parent afterwards keeps
                    // that world pose.
                    var go = new GameObject($"{item.Mat.name} {index.ToString()}");
                    var meshFilter = go.AddComponent<MeshFilter>();
                    var meshRenderer = go.AddComponent<MeshRenderer>();

                    meshFilter.mesh = resMesh;
                    meshRenderer.material = item.Mat;

                    bakedObjectsResult.Add(go);
                    go.transform.parent = transform;
                }

                foreach (var filter in item.Filters)
                {
                    filter.gameObject.SetActive(false); // set false filter objects to hide thems after bake
                }
            }

            return bakedObjectsResult;
        }

        public Dictionary<MeshRenderer, MeshFilter> GetFiltersAndRenderersPairs()
        {
            // GetComponentsInChildren without includeInactive finds only active objects, and it
            // includes this object itself.
            var filters = transform.GetComponentsInChildren<MeshFilter>().ToList();

            var pairs = new Dictionary<MeshRenderer, MeshFilter>();

            var animators = transform.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
            {
                // Every filter under an animator that has clips is left out, since merging would
                // freeze its motion.
                if (animator.runtimeAnimatorController != null && animator.runtimeAnimatorController.animationClips.Length > 0)
                {
                    var animatedFilters = animator.GetComponentsInChildren<MeshFilter>();
                    filters.RemoveAll((filter) => { return animatedFilters.Contains(filter); });
                }
            }

            foreach (var filter in filters)
            {
                if (filter != null)
                {
                    var meshRend = filter.GetComponent<MeshRenderer>();
                    // Only enabled renderers that have a material are paired, so GetMaterials and
                    // SortFiltersByMaterial never see a null material.
                    if (meshRend != null && meshRend.enabled && meshRend.sharedMaterial != null)
                    {
                        pairs.Add(meshRend, filter);
                    }
                }
            }

            return pairs;
        }

        void SortFiltersByMaterial(Dictionary<MeshRenderer, MeshFilter> filtersAndRenderers, List<SortByMaterial> sortedData)
        {
            var allRenderers = filtersAndRenderers.Keys.ToList();
            foreach (var sortedItem in sortedData)
            {
                // Matches by material name, as GetMaterials does. Matched renderers are removed
                // from the pool, so each renderer lands in at most one group.
                var theseRendererss = allRenderers.FindAll(x => x.sharedMaterial.name == sortedItem.Mat.name);
                var theseFilters = new List<MeshFilter>();
                var rendsToRemove = new List<MeshRenderer>();
                foreach (var item in theseRendererss)
                {
                    var filter = filtersAndRenderers[item];
                    theseFilters.Add(filter);
                    rendsToRemove.Add(item);
                }
                allRenderers.RemoveAll(itemRenderer => rendsToRemove.Contains(itemRenderer));
                sortedItem.Filters = theseFilters;
            }
        }
    }
}
