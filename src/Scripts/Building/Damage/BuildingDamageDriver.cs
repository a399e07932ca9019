/*
 * Gives a building its broken look when it is damaged and restores it on repair. Initialize builds
 * one damageable component for each child MeshRenderer whose name starts with one of four
 * prefixes, choosing a break category and a texture property for each prefix. Damage sets animator
 * flags and, when animation is requested, runs a coroutine that ramps the shader's break and
 * darken values over 0.3 seconds on temporary copies of the damaged materials. Each component gets
 * its damaged material through its DamagableMaterial setter, and Fix puts back the original shared
 * materials and clears the animator flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Building.Damage {

    /// <summary>
    /// Handler for setting and storing IDamageableComponent elements for damaging Buildings.
    /// </summary>
    public class BuildingDamageDriver : MonoBehaviour, IDamageable {

        private const float ANIMATION_DURATION = 0.3f;

        private const string SHADER_PARAM_BREAK_NAME = "_BreakPower";
        private const float SHADER_PARAM_BREAK_POWER = 0.194f;

        private const string SHADER_PARAM_DARK_NAME = "_Darken";
        private const float SHADER_PARAM_DARK_POWER = 0.5f;

        private static readonly int IsDamagedHash = Animator.StringToHash("IsDamaged");
        private static readonly int DamageImmediateHash = Animator.StringToHash("DamageImmediate");

        private Animator _animator;

        List<IDamageableComponent> _damageableComponents = new List<IDamageableComponent>();

        public List<IDamageableComponent> DamageableComponents { get { return _damageableComponents; } }

        public void Initialize(Animator animator, bool isLandmark) {

            // Cleared first, so calling Initialize again rebuilds the list rather than adding
            // duplicates.
            _damageableComponents.Clear();

            // The true argument includes renderers on inactive children.
            var childMeshRenderers = GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < childMeshRenderers.Length; i++) {

                ResolveRenderer(childMeshRenderers[i], isLandmark);
            }

            _animator = animator;
        }

        public void Damage(bool animate) {

            if (_animator != null) {

                _animator.SetBool(IsDamagedHash, true);
                // DamageImmediate is set to the inverse of animate, letting the animator skip
                // straight to the damaged state when no animation is wanted.
                _animator.SetBool(DamageImmediateHash, !animate);
            }

            if (animate) {

                StartCoroutine(DamageAnimationRoutine());
            }
        }

        public void Fix() {


            // Components that never got a damaged material are left as they are, because their Fix
            // returns early.
            foreach (var damageableComponent in DamageableComponents) {

                damageableComponent.Fix();
            }

            if (_animator != null) {

                _animator.SetBool(IsDamagedHash, false);
            }
        }

        private void ResolveRenderer(MeshRenderer meshRenderer, bool isLandmark) {

            string meshName = meshRenderer.name;

            // Prefixes are tested in this order, and each renderer matches at most one of them;
            // names that match none are ignored. ColorMap meshes get the landmark color category
            // only when isLandmark is true.
            if (meshName.StartsWith("ColorMap")) {

                SetupRenderer(meshRenderer, isLandmark ? BreakCategoryType.LandmarkColor : BreakCategoryType.Color, "_Color_Map");

            } else if (meshName.StartsWith("Unlit")) {

                SetupRenderer(meshRenderer, BreakCategoryType.Sign, "_Color_Map");

            } else if (meshName.StartsWith("Matcap_Glass")) {

                SetupRenderer(meshRenderer, BreakCategoryType.Glass, "_MainTex");

            } else if (meshName.StartsWith("Matcap_LM_Glass")) {

                SetupRenderer(meshRenderer, BreakCategoryType.Glass, "_MainTex");

            }
        }

        private void SetupRenderer(MeshRenderer meshRenderer, BreakCategoryType breakCategory, string textureName) {

            _damageableComponents.Add(new DamageableBuildingComponent(breakCategory, meshRenderer, textureName));
        }

        private IEnumerator DamageAnimationRoutine() {

            // Copies are made so the ramp writes shader values on per-renderer instances rather
            // than on the damaged materials themselves.
            SetupTemporaryMaterialInstances();

            float timePassed = 0;
            // Progress moves from 0 toward 1 in frame-sized steps and does not reach 1 inside the
            // loop; at 60 fps the frames pass about 0, 0.056, 0.111 and so on up to about 0.944.
            while (timePassed < ANIMATION_DURATION) {

                PartialBuildingDamage(timePassed / ANIMATION_DURATION);

                timePassed += Time.deltaTime;

                yield return null;
            }

            // The renderers then go back to the damaged materials as they were, so the shader
            // values set during the ramp are not kept.
            RemoveTemporaryMaterialInstances();
        }

        private void SetupTemporaryMaterialInstances() {

            for (int i = 0; i < DamageableComponents.Count; i++) {
                (DamageableComponents[i] as DamageableBuildingComponent).SetTemporaryMaterialInstance();
            }
        }

        private void RemoveTemporaryMaterialInstances() {

            for (int i = 0; i < DamageableComponents.Count; i++) {
                (DamageableComponents[i] as DamageableBuildingComponent).RemoveTemporaryMaterialInstance();
            }
        }

        private void PartialBuildingDamage(float value) {

            for (int i = 0; i < DamageableComponents.Count; i++) {
                (DamageableComponents[i] as DamageableBuildingComponent).PartialDamage(value);
            }
        }


        /// <summary>
        /// Wraps one renderer and remembers its original shared material while a damaged one is
        /// assigned.
        /// </summary>
        [System.Serializable]
        public class DamageableBuildingComponent : IDamageableComponent {

            private BreakCategoryType _breakCategory;
            private MeshRenderer _meshRenderer;
            private bool _isDamaged;
            private string _textureName;

            private Material _undamagedMaterial;
            private Material _damagedMaterial;

            public DamageableBuildingComponent(BreakCategoryType breakCategory, MeshRenderer meshRenderer, string textureName) {

                _breakCategory = breakCategory;
                _meshRenderer = meshRenderer;
                _textureName = textureName;
            }

            public void Fix() {

                if (!_isDamaged) {
                    return;
                }

                _meshRenderer.sharedMaterial = _undamagedMaterial;
                _isDamaged = false;
            }

            public BreakCategoryType BreakCategory { get { return _breakCategory; } }
            public Material DamagableMaterial {
                get { return _meshRenderer.sharedMaterial; }
                set {

                    // The setter swaps in the damaged material and stores whatever was showing
                    // before as the material Fix will restore.
                    _undamagedMaterial = _meshRenderer.sharedMaterial;
                    _damagedMaterial = value;

                    _meshRenderer.sharedMaterial = _damagedMaterial;
                    _isDamaged = true;
                }
            }

            public bool IsDamaged { get { return _isDamaged; } }
            public Texture Texture {
                get {
                    // Reads from whichever material the renderer currently shows, using the
                    // property name chosen per prefix (_Color_Map or _MainTex).
                    if(DamagableMaterial == null) {
                        return null;
                    }
                    return DamagableMaterial.GetTexture(_textureName);
                }
            }
            public void SetTemporaryMaterialInstance() {

                // Components without a damaged material are skipped here, matching the guards in
                // PartialDamage and RemoveTemporaryMaterialInstance.
                if (_damagedMaterial == null) {
                    return;
                }

                _meshRenderer.sharedMaterial = GameObject.Instantiate(_damagedMaterial);
            }
            public void PartialDamage(float value) {

                if (_damagedMaterial == null) {
                    return;
                }

                // For example, a value of 0.5 sets _BreakPower to 0.097 and _Darken to 0.25 on the
                // temporary copy.
                DamagableMaterial.SetFloat(SHADER_PARAM_BREAK_NAME, SHADER_PARAM_BREAK_POWER * value);
                DamagableMaterial.SetFloat(SHADER_PARAM_DARK_NAME, SHADER_PARAM_DARK_POWER * value);
            }

            public void RemoveTemporaryMaterialInstance() {

                if (_damagedMaterial == null) {
                    return;
                }

                var instance = _meshRenderer.sharedMaterial;
                _meshRenderer.sharedMaterial = _damagedMaterial;

                // The copy made by SetTemporaryMaterialInstance is destroyed only after the
                // renderer has stopped using it.
                Object.Destroy(instance);
            }
        }
    }
}
