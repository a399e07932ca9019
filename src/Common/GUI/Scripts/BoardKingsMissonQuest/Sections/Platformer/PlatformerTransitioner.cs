/*
 * Blends the background, landscape and floor materials from one visual range to the next as the
 * camera crosses milestone boundaries. Initialize works out each range's start and end tiles from
 * the milestone step counts and picks the range that holds the current tile. OnCameraMoved then
 * runs a small state machine. It waits until the camera reaches the next range's FromTile, then
 * blends shader progress and floor tint while in transition, and commits once ToTile is passed
 * before watching the following range. SetUpDefinition must run before Initialize.
 */
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Platformer
{
    public class PlatformerTransitioner : MonoBehaviour, IPlatformerMoveable
    {
        /// <summary>
        /// Each transition spans this many tiles on each side of a boundary, ten tiles in all.
        /// </summary>
        private const int TRANSITION_LENGTH = 5;
        private const string CURRENT_GRADIENT = "_Curr_Gradient";
        private const string NEXT_GRADIENT = "_Next_Gradient";
        private const string MAIN_TEXTURE = "_MainTex";
        private const string NEXT_TEXTURE = "_NextTex";
        private const string COLOR = "_Color";
        private const string TRANSITION = "_Transition";

        [SerializeField]
        private MeshRenderer _bgRenderer;
        
        [SerializeField]
        private MeshRenderer _floorRenderer;
        
        [SerializeField]
        private MeshRenderer _landscapeRenderer;

        
        private Material _bgMat;
        private Material _floorMat;
        private Material _landscapeMat;

        private PlatformerWorldTransitionDefinition _transitionDefinition;
        private int _nextIndex;
        private bool _inTransition = false;
        
        private PlatformerWorldTransitionDefinition.TransitionRange _currentRange;

        /// <summary>
        /// Renderer.material gives this renderer its own material instance, so the property changes
        /// below don't spread to other renderers.
        /// </summary>
        private void Awake()
        {
            _bgMat = _bgRenderer.material;
            _floorMat = _floorRenderer.material;
            _landscapeMat = _landscapeRenderer.material;
        }

        public void SetUpDefinition(PlatformerWorldTransitionDefinition transitionDefinition)
        {
            _transitionDefinition = transitionDefinition;
        }
        
        public void Initialize(IPlatformerViewModel viewModel)
        {
            // With no ranges, _currentRange stays null, and OnCameraMoved does nothing.
            if (_transitionDefinition.TransitionRanges.IsNullOrEmpty())
            {
                return;
            }
            _currentRange = _transitionDefinition.TransitionRanges[0];
            _nextIndex = 1;
            var entries = 0;
            // Range i+1 begins at the end of milestone section i, so TransitionRanges needs at
            // least as many entries as MilestoneSections. Example: with three sections of 10, 8
            // and any number of steps, range 1 spans tiles 5 to 15 and range 2 spans tiles 13 to
            // 23.
            for (var i = 0; i < viewModel.MilestoneSections.Count - 1; i++)
            {
                entries += viewModel.MilestoneSections[i].Steps;
                var nextRange = _transitionDefinition.TransitionRanges[i + 1];
                // A start inside a transition window counts as already past it. Later matches
                // overwrite earlier ones, so in the example, tile 14 starts on range 2 with
                // _nextIndex 3.
                if (viewModel.CurrentTilePosition >= entries - TRANSITION_LENGTH)
                {
                    _currentRange = nextRange;
                    _nextIndex = i + 2;
                }

                // The bounds are written onto the range objects themselves, and OnCameraMoved
                // reads them later.
                nextRange.FromTile = entries - TRANSITION_LENGTH;
                nextRange.ToTile = entries + TRANSITION_LENGTH;                
            }
            
            // The starting look uses the current textures with no next texture and zero progress.
            _bgMat.SetTexture(CURRENT_GRADIENT, _currentRange.BG);
            _bgMat.SetTexture(NEXT_GRADIENT, null);
            SetBGProgress(0);
            
            _landscapeMat.SetTexture(MAIN_TEXTURE, _currentRange.Landscape);
            _landscapeMat.SetTexture(NEXT_TEXTURE, null);
            SetLanscapeProgress(0);
            
            _floorMat.SetColor(COLOR, _currentRange.FloorTint);
        }

        public void OnCameraMoved(float xMovement, PlatformerCamera camera)
        {
            if (_currentRange == null)
            {
                return;
            }
            // Every range has been reached, so no further blending happens.
            if (_nextIndex > _transitionDefinition.TransitionRanges.Length - 1)
            {
                return;
            }

            var toRange = _transitionDefinition.TransitionRanges[_nextIndex];
            if (_inTransition)
            {
                // Once ToTile is reached, the target range becomes current, the textures reset to
                // a single texture and the next range is watched.
                if (camera.VirtualPosition >= toRange.ToTile)
                {
                    SetCurrentState(toRange);
                    _currentRange = toRange;

                    _nextIndex++;
                    _inTransition = false;
                }
                else
                {
                    SetTransition(camera.VirtualPosition, toRange);
                }
            }
            else if (camera.VirtualPosition >= toRange.FromTile)
            {
                // Entering a transition only loads the next textures. Blend progress is first set
                // on the following call.
                SetTransitionState(toRange);
                _inTransition = true;
            }
        }

        private void SetBGProgress(float progress)
        {
            _bgMat.SetFloat(TRANSITION, progress);
        }
        
        private void SetLanscapeProgress(float progress)
        {
            _landscapeMat.SetFloat(TRANSITION, progress);
        }
        
        private void SetTransition(float virtualPosition, PlatformerWorldTransitionDefinition.TransitionRange toRange)
        {
            // Example: with FromTile 5, ToTile 15 and the camera at 8, progress is 0.3.
            var progress =
                (virtualPosition - toRange.FromTile) / (toRange.ToTile - toRange.FromTile);
            SetBGProgress(progress);
            SetLanscapeProgress(progress);
            ApplyFloorRange(progress, toRange);
        }

        private void SetCurrentState(PlatformerWorldTransitionDefinition.TransitionRange toRange)
        {
            _bgMat.SetTexture(CURRENT_GRADIENT, toRange.BG);
            _bgMat.SetTexture(NEXT_GRADIENT, null);
            SetBGProgress(0);
            
            _landscapeMat.SetTexture(MAIN_TEXTURE, toRange.Landscape);
            _landscapeMat.SetTexture(NEXT_TEXTURE, null);
            SetLanscapeProgress(0);
            
            _floorMat.SetColor(COLOR, toRange.FloorTint);
        }

        private void SetTransitionState(PlatformerWorldTransitionDefinition.TransitionRange toRange)
        {
            _bgMat.SetTexture(NEXT_GRADIENT, toRange.BG);
            _landscapeMat.SetTexture(NEXT_TEXTURE, toRange.Landscape);

        }
        
        private void ApplyFloorRange(float progress, PlatformerWorldTransitionDefinition.TransitionRange toColor)
        {
            // The blend starts from the current range's tint; Color.Lerp clamps progress to 0..1.
            var newColor = Color.Lerp(_currentRange.FloorTint, toColor.FloorTint, progress);
            _floorMat.SetColor(COLOR, newColor);
        }
        
    }
}
