/*
 * Serialized holder of the building tile prefab's parts: model root, upgrade animation controller,
 * rubble, occupy handler, animator, damage smoke, animation event delegator and landmark icon
 * anchor. It exposes each through a read-only property and offers Cleanup to reset them for reuse.
 */
using BoardKings.Building;
using BoardKings.Occupy;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Board
{
    public class BuildingTileProxy : MonoBehaviour
    {
        [SerializeField] private Transform _modelRoot;
        [SerializeField] private UpgradeAnimationController _upgrageAnimationController;
        [SerializeField] private GameObject _rubble;
        [SerializeField] private BuildingOccupyHandler _occupyHandler;
        [SerializeField] private Animator _animator;
        [SerializeField] private ParticleSystem _damageSmoke;
        [SerializeField] private AnimationEventDelegator _animationEventDelegator;
        [SerializeField] private Transform _landmarkIcon;

        public Transform ModelRoot
        {
            get { return _modelRoot; }
        }

        public UpgradeAnimationController UpgradeAnimationController
        {
            get { return _upgrageAnimationController; }
        }
        
        public GameObject Rubble
        {
            get { return _rubble; }
        }
        
        public BuildingOccupyHandler OccupyHandler
        {
            get { return _occupyHandler; }
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        public ParticleSystem DamageSmoke
        {
            get { return _damageSmoke; }
        }

        public AnimationEventDelegator AnimationEventDelegator
        {
            get { return _animationEventDelegator; }
        }

        /// <summary>
        /// Reads the anchor's world position on every access, so the value follows the tile if it
        /// moves.
        /// </summary>
        public Vector3 LandmarkIconPosition => _landmarkIcon.position;


        /// <summary>
        /// Resets the tile so it can be reused. The helpers clean up first. The Animator is then
        /// re-enabled, rebound and updated by zero time, which puts it back at its default pose at
        /// once. After that, the smoke particles are cleared and the rubble and smoke objects are
        /// hidden.
        /// </summary>
        public void Cleanup()
        {
            AnimationEventDelegator.Cleanup();
            UpgradeAnimationController.Cleanup();
                
            Animator.enabled = true;
            Animator.Rebind();
            Animator.Update(0);

            DamageSmoke.Clear(true);
            
            OccupyHandler.Cleanup();
            
            GameObjectUtils.SafeSetActive(Rubble, false);
            GameObjectUtils.SafeSetActive(DamageSmoke.gameObject, false);
        }
    }
}
