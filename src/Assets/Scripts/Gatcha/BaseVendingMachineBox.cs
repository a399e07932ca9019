/*
 * Base component that holds one box model and one content item. It finds its animator, animation
 * behaviour and avatar holders lazily under its own hierarchy. LoadBox swaps the box object and
 * then calls InnerLoadBox, a hook that subclasses override. LoadItemIntoBox swaps the content
 * under the first avatar holder. Both methods destroy whatever they replace and snap the new
 * object to its parent's origin.
 */
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Gatcha
{
	public class BaseVendingMachineBox : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The holders are found as nodes whose names start with these strings.
        /// </summary>
        private const string AVATAR_HOLDER_OBJECT_NAME = "Avatar_Holder_01";
        private const string AVATAR_DUPLICATE_HOLDER_OBJECT_NAME = "Avatar_Holder_02";

        private Animator _animator;
        private BasicAnimationState _animatorBehaviour;

        private Transform _avatarHolder;
        private Transform _avatarDuplicateHolder;

        private GameObject _boxInstance;
        private GameObject _contentInstance;

        #endregion

        //==================================================================================================================
        #region Properties

        protected Animator Animator => _animator ? _animator : _animator = GetComponentInChildren<Animator>();
	
        /// <summary>
        /// Looked up on the Animator found among the children and cached after the first access.
        /// </summary>
        protected BasicAnimationState AnimatorBehaviour =>
            _animatorBehaviour ? _animatorBehaviour : _animatorBehaviour = Animator.GetBehaviour<BasicAnimationState>();

        /// <summary>
        /// Resolved on first read and cached; the setter lets a subclass put in a different holder,
        /// which every later read then returns.
        /// </summary>
        protected Transform AvatarHolder
        {
	        get => _avatarHolder ?? (_avatarHolder = GameObjectUtils.FindStartsWithNamedNode(gameObject, AVATAR_HOLDER_OBJECT_NAME));
	        set => _avatarHolder = value;
        }

        protected Transform AvatarDuplicateHolder
        {
	        get => _avatarDuplicateHolder ?? (_avatarDuplicateHolder = GameObjectUtils.FindStartsWithNamedNode(gameObject, AVATAR_DUPLICATE_HOLDER_OBJECT_NAME));
	        set => _avatarDuplicateHolder = value;
        }

        public GameObject BoxInstance => _boxInstance;

        #endregion

        //==================================================================================================================
        #region Methods

        public void HideBox()
        {
	        // Toggles the animator's GameObject, which may be a child, rather than this
	        // component's own object.
	        GameObjectUtils.SafeSetActive(Animator.gameObject, false);
        }

        public void ShowBox()
        {
	        GameObjectUtils.SafeSetActive(Animator.gameObject, true);
        }

        /// <summary>
        /// A null item is ignored and the current content stays; otherwise the previous content is
        /// destroyed before the new item takes its place.
        /// </summary>
        public void LoadItemIntoBox(GameObject item)
        {
            if (item == null)
            {
                return;
            }
            
            if (_contentInstance != null)
            {
                Destroy(_contentInstance);
            }

            Reparent(item, AvatarHolder);           

            _contentInstance = item;
        }

        protected virtual void InnerLoadBox()
        {
        
        }

        /// <summary>
        /// With no parent given, the box goes under this transform; InnerLoadBox runs only after
        /// the new box is in place.
        /// </summary>
        public virtual void LoadBox(GameObject boxObject, Transform parent = null)
        {
	        if (boxObject == null)
	        {
		        return;
	        }

	        if (_boxInstance != null)
	        {
				Destroy(_boxInstance);
	        }

	        _boxInstance = boxObject;
            
            Reparent(_boxInstance, parent ?? transform);

            InnerLoadBox();
        }

        /// <summary>
        /// Setting transform.parent keeps the world pose, so scale, position and rotation are reset
        /// afterward to place the target exactly at the parent's origin with unit scale.
        /// </summary>
        private void Reparent(GameObject target, Transform parent)
        {
            target.transform.parent = parent;
            target.transform.localScale = Vector3.one;
            target.transform.localPosition = target.transform.localEulerAngles = Vector3.zero;
        }
        #endregion
    }
}
