/*
 * Holds the visual parts of one board tile and prepares them from a model prefab. InitModel
 * instantiates the prefab as the body. SetupModel then finds its named children (color map, two
 * progress meshes, direction marker, editor helpers), caches their renderers and attaches an
 * at-risk marker. Later calls recolor the body, fill or tint the progress meshes, choose which
 * progress mesh shows relative to the Direction marker, and spawn steal or gacha text. Most
 * members read fields that SetupModel fills, so it must run first for a new body.
 */
namespace BoardKings.Layouts.Tool
{
    using BoardKings.Layouts.Definitions;
    using BoardKings.Layouts.Extras;
    using BoardKings.Layouts.InGame;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TileBody : MonoBehaviour
    {
        /// <summary>
        /// Instance of the current model prefab; InitModel replaces it and SetupModel searches it
        /// for named children.
        /// </summary>
        [SerializeField] private GameObject _body;
        [SerializeField] private GameObject _progressInner;
        [SerializeField] private GameObject _progressOuter;
        [SerializeField] private Transform _helpersHolder;

        public GameObject Model;
        public Transform Direction;
        /// <summary>
        /// Children of the EditorHelpers node, without the node itself; GetBackHelper and
        /// GetFrontHelper choose among them.
        /// </summary>
        public List<Transform> Helpers;

        public Renderer ModelRenderer;
        public Renderer ProgressInnerRenderer;
        public Renderer ProgressOuterRenderer;

        /// <summary>
        /// Created once by InitAtRisk and reused when a later body is set up.
        /// </summary>
        public AtRiskController AtRisk;
        /// <summary>
        /// Text object spawned by InitExtras for steal or gacha tiles; callers check it against
        /// null before use.
        /// </summary>
        public BaseTileExtars TileExtraObject;
        public BaseTileExtars TilePassBy;

        public void SetModelMaterial(Material material)
        {
            if (this.ModelRenderer != null)
            {
                this.ModelRenderer.material = material;
            }
        }

        public void SetProgresseslMaterial(Material material)
        {
            if (this.ProgressInnerRenderer != null)
            {
                this.ProgressInnerRenderer.material = material;
            }

            if (this.ProgressOuterRenderer != null)
            {
                this.ProgressOuterRenderer.material = material;
            }
        }
        /// <summary>
        /// Passes the configured tile prefabs so Skinner.SetUpMeshByType can pick a mesh for the
        /// type and model name; does nothing before a model renderer exists.
        /// </summary>
        public void SetupTileMesh(TileType type, bool flipUv, string modelName, List<GameObject> tiles)
        {
            if (this.ModelRenderer != null)
            {
                Skinner.SetUpMeshByType(this.ModelRenderer, type, flipUv, modelName, tiles);
            }
        }

        /// <summary>
        /// Must run after Model and both progress objects are assigned, as SetupModel does.
        /// </summary>
        private void GetRenderers()
        {
            this.ModelRenderer = this.Model.GetComponent<Renderer>();
            this.ProgressInnerRenderer = this._progressInner.GetComponent<Renderer>();
            this.ProgressOuterRenderer = this._progressOuter.GetComponent<Renderer>();
        }

        public void InitModel(GameObject newModel)
        {
            if (this._body != null)
            {
                // Removes the previous body at once rather than at the end of the frame.
                DestroyImmediate(this._body);
            }

            this._body = Instantiate(newModel);
            // Setting parent keeps the world pose, so the local position, scale and rotation are
            // reset next to seat the body at the tile's origin.
            this._body.transform.parent = this.transform;
            this._body.transform.localPosition = Vector3.zero;
            this._body.transform.localScale = Vector3.one;
            this._body.transform.localRotation = Quaternion.identity;
        }

        public void InitAtRisk(GameObject atRiskFab)
        {
            if (this.AtRisk == null)
            {
                var atRisk = Instantiate(atRiskFab);
                atRisk.transform.parent = this.transform;
                atRisk.transform.localPosition = Vector3.zero;
                // Aims the marker along the Direction marker's right axis with its up as up;
                // ShowActiveProgress later turns it to either side.
                atRisk.transform.rotation = Quaternion.LookRotation(Direction.right, Direction.up);
                this.AtRisk = atRisk.GetComponent<AtRiskController>();
                this.AtRisk.SetAtRiskState(TileAtRiskStateType.None);
            }
            else
            {
                // On later setups the existing marker is only moved to the tile and re-aimed,
                // because Direction may now belong to a new body.
                this.AtRisk.transform.position = this.transform.position;
                this.AtRisk.transform.rotation = Quaternion.LookRotation(Direction.right, Direction.up);
            }
        }

        public void SetupModel(SO_TileConfigData tileData)
        {
            if (this._body != null)
            {
                // Includes inactive children and the body root itself, so nodes are found by name
                // even while hidden.
                var all = this._body.GetComponentsInChildren<Transform>(true).ToList();
                this.Model = all.Find(x => x.name == "Color_Map").gameObject;
                this._progressInner = all.Find(x => x.name == "Progress_0").gameObject;
                this._progressOuter = all.Find(x => x.name == "Progress_1").gameObject;
                this.Direction = all.Find(x => x.name == "Direction").transform;

                this.GetRenderers();

                if (this.ModelRenderer != null)
                {
                    // Clears the body material; SetModelMaterial supplies one later, as
                    // TileController.SetTileType does.
                    this.ModelRenderer.material = null;
                }

                if (this.ProgressInnerRenderer != null)
                {
                    // Both progress meshes share the config's progress material asset rather than
                    // a per-renderer copy.
                    this.ProgressInnerRenderer.sharedMaterial = tileData.Data.Materials.Progress;
                }

                if (this.ProgressOuterRenderer != null)
                {
                    this.ProgressOuterRenderer.sharedMaterial = tileData.Data.Materials.Progress;
                }

                this._helpersHolder = all.Find(x => x.name == "EditorHelpers");

                if (this._helpersHolder != null)
                {
                    this.Helpers = this._helpersHolder.GetComponentsInChildren<Transform>(true).ToList();
                    // GetComponentsInChildren also returns the holder itself, which is not a
                    // helper.
                    this.Helpers.Remove(this._helpersHolder);
                }

                // Starts with the inner progress visible and the outer hidden, then attaches or
                // re-aims the at-risk marker.
                this.FlipProgresses(false);
                this.InitAtRisk(tileData.Data.AtRisk.AtRiskFab);
            }
        }

        private bool CheckForRenderer(GameObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetComponent<Renderer>() == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exactly one progress object is active afterwards: outer when flip is true, inner
        /// otherwise.
        /// </summary>
        public void FlipProgresses(bool flip)
        {
            if (flip)
            {
                this._progressInner.SetActive(false);
                this._progressOuter.SetActive(true);
            }
            else
            {
                this._progressInner.SetActive(true);
                this._progressOuter.SetActive(false);
            }
        }

        /// <summary>
        /// Builds a new mesh for each progress object from its shared mesh with the value applied
        /// through TilesMeshCtrl; both get the same value whether visible or not.
        /// </summary>
        public void SetProgressValue(float val)
        {
            var inner = _progressInner.GetComponent<MeshFilter>();
            inner.mesh = TilesMeshCtrl.SetProgressValueByVertexAlpha(inner.sharedMesh, val);
            var outer = _progressOuter.GetComponent<MeshFilter>();
            outer.mesh = TilesMeshCtrl.SetProgressValueByVertexAlpha(outer.sharedMesh, val);
        }

        public void SetProgressColor(Color color)
        {
            var inner = _progressInner.GetComponent<MeshFilter>();
            inner.mesh = TilesMeshCtrl.SetProgressRGBColor(inner.sharedMesh, color);
            var outer = _progressOuter.GetComponent<MeshFilter>();
            outer.mesh = TilesMeshCtrl.SetProgressRGBColor(outer.sharedMesh, color);
        }

        /// <summary>
        /// Replaces both progress meshes with copies of the Progress_0 and Progress_1 meshes of the
        /// given source model, optionally with flipped UVs.
        /// </summary>
        public void SetProgressUv(bool flip, GameObject findedTileModel)
        {
            var usualTileMeshes = findedTileModel.transform.GetComponentsInChildren<MeshFilter>();
            var extarProgressMesh = usualTileMeshes.ToList();
            var originalInnerMesh = extarProgressMesh.Find(x => x.name == "Progress_0");
            var originalOuterMesh = extarProgressMesh.Find(x => x.name == "Progress_1");

            // Copies are edited so the source model's shared meshes stay untouched.
            var copyInnerMesh = TilesMeshCtrl.CopyMeshData(originalInnerMesh.sharedMesh);
            var copyOuterMesh = TilesMeshCtrl.CopyMeshData(originalOuterMesh.sharedMesh);

            if (flip)
            {
                copyInnerMesh.uv = TilesMeshCtrl.FlipUv(copyInnerMesh.uv);
                copyOuterMesh.uv = TilesMeshCtrl.FlipUv(copyOuterMesh.uv);
            }

            var currentInnerMesh = _progressInner.GetComponent<MeshFilter>();
            var currentOuterMesh = _progressOuter.GetComponent<MeshFilter>();

            // Carries over the current vertex colors so a color set by SetProgressColor survives
            // the UV swap.
            copyInnerMesh.colors = currentInnerMesh.sharedMesh.colors;
            copyOuterMesh.colors = currentOuterMesh.sharedMesh.colors;

            // A mesh without vertex colors returns an empty array; white is filled in per vertex
            // so the copy still has one color for each vertex.
            if(copyInnerMesh.colors.Length == 0)
            {
                copyInnerMesh.colors = TilesMeshCtrl.SetColors(Color.white, copyInnerMesh.vertices);
            }
            if (copyOuterMesh.colors.Length == 0)
            {
                copyOuterMesh.colors = TilesMeshCtrl.SetColors(Color.white, copyOuterMesh.vertices);
            }

            currentInnerMesh.sharedMesh = copyInnerMesh;
            currentOuterMesh.sharedMesh = copyOuterMesh;
        }

        public void SetHeighlightValue(float val)
        {
            if (this.ModelRenderer != null)
            {
                // Reading material gives this renderer its own material instance, so other tiles
                // sharing the material keep their _HighlightPow value.
                this.ModelRenderer.material.SetFloat("_HighlightPow", val);
            }
        }

        /// <summary>
        /// Returns 0 when Model is null or has no Renderer.
        /// </summary>
        public float GetHeighlightValue()
        {
            if (this.CheckForRenderer(this.Model))
            {
                return this.Model.GetComponent<Renderer>().material.GetFloat("_HighlightPow");
            }

            return 0;
        }

        #region Active Progress

        /// <summary>
        /// Hides both progress objects, then shows the one on the requested side and turns the
        /// at-risk marker to face that side; any other type leaves both hidden and the marker as it
        /// was.
        /// </summary>
        public void ShowActiveProgress(TileActiveProgressType type)
        {
            this._progressInner.SetActive(false);
            this._progressOuter.SetActive(false);

            // The sign shows whether the inner mesh's right axis agrees with the Direction
            // marker's right: aligned gives 1, so inner counts as the right side; opposed gives
            // -1, so inner counts as the left side.
            float vectorDot = Vector3.Dot(this.Direction.right, this._progressInner.transform.right);

            GameObject left = this._progressInner;
            GameObject right = this._progressOuter;

            if(vectorDot >= 0)
            {
                right = this._progressInner;
                left = this._progressOuter;
            }

            switch (type)
            {
                case TileActiveProgressType.Left:
                    left.SetActive(true);

                    // Left faces the marker along -Direction.right, Right along +Direction.right.
                    this.AtRisk.transform.rotation = Quaternion.LookRotation(-this.Direction.right, this.Direction.up);
                    break;
                case TileActiveProgressType.Right:
                    right.SetActive(true);

                    this.AtRisk.transform.rotation = Quaternion.LookRotation(this.Direction.right, this.Direction.up);
                    break;
            }
        }

        #endregion

        #region Misc

        public void SetAtRiskState(TileAtRiskStateType type)
        {
            if (this.AtRisk != null)
            {
                this.AtRisk.SetAtRiskState(type);
            }
        }

        public void SetTextOfExtraObject(string text)
        {
            if (this.TileExtraObject != null)
            {
                this.TileExtraObject.SetText(text);
            }
        }

        public void SetExtraObjectActiveState(bool isActive)
        {
            if (this.TileExtraObject != null)
            {
                this.TileExtraObject.gameObject.SetActive(isActive);
            }
        }

        public void InitTileText(GameObject prefab, bool uvFlip)
        {
            // Adds 180 degrees of yaw to the Direction marker's rotation when uvFlip is set, e.g.
            // a marker at yaw 90 gives 270, so the text turns with the flipped tile.
            Quaternion rot = Quaternion.Euler(this.Direction.rotation.eulerAngles + (Vector3.up * 180 * (uvFlip ? 1 : 0)));
            // Spawned as a child at the tile's position so it moves and is destroyed with the
            // tile.
            var textObject = Instantiate(prefab, this.transform.position, rot, this.transform);
            this.TileExtraObject = textObject.GetComponent<TileTextSteal>();
            (this.TileExtraObject as TileTextSteal).Init();
        }

        public void InitTileGachaText(GameObject prefab, bool uvFlip)
        {
            Quaternion rot = Quaternion.Euler(this.Direction.rotation.eulerAngles + (Vector3.up * 180 * (uvFlip ? 1 : 0)));
            var textObject = Instantiate(prefab.gameObject, this.transform.position, rot, this.transform);
            this.TileExtraObject = textObject.GetComponent<TileTextGacha>();
        }

        public void InitExtras(TileType type, TileConfigExtras extras, bool flipUv)
        {
            if (this.TileExtraObject != null)
            {
                // After DestroyImmediate the field still holds the destroyed object, which Unity's
                // null comparison reports as null, so tiles that are neither Steal nor Gatcha end
                // up with no usable extra object.
                DestroyImmediate(this.TileExtraObject.gameObject);
            }

            if(type == TileType.Steal)
            {
                InitTileText(extras.TextFabSteal, flipUv);
            }

            if(type == TileType.Gatcha)
            {
                InitTileGachaText(extras.TextFabGacha, flipUv);
            }
        }

        /// <summary>
        /// Scores each helper by the dot of the unit vector from the helper to the Direction marker
        /// with Direction.forward: straight behind scores 1, straight ahead -1. Keeps the highest
        /// score above 0, so it returns null when Helpers is empty or no helper lies behind.
        /// </summary>
        public Transform GetBackHelper()
        {
            Transform backHelper = null;

            float long_dot = 0;

            foreach (var helper in this.Helpers)
            {
                var localDirection = (this.Direction.position - helper.position).normalized;

                var dotProduct = Vector3.Dot(localDirection, this.Direction.forward);

                if (dotProduct > long_dot)
                {
                    long_dot = dotProduct;
                    backHelper = helper;
                }
            }

            return backHelper;
        }

        /// <summary>
        /// Uses the same score as GetBackHelper but keeps the lowest value below 1, so a helper
        /// straight ahead (score -1) wins; returns null when Helpers is empty or every helper
        /// scores exactly 1.
        /// </summary>
        public Transform GetFrontHelper()
        {
            Transform frontHelper = null;

            float long_dot = 1;

            foreach (var helper in this.Helpers)
            {
                var localDirection = (this.Direction.position - helper.position).normalized;

                var dotProduct = Vector3.Dot(localDirection, this.Direction.forward);

                if (dotProduct < long_dot)
                {
                    long_dot = dotProduct;
                    frontHelper = helper;
                }
            }

            return frontHelper;
        }
        #endregion
    }
}
