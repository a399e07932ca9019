/*
 * Drives the 3D gatcha box reveal. The box picks an animator controller by its type, plays an
 * opening sequence chained as promises, and flies the revealed avatar to an inventory icon.
 * StartSingleOpenSequence and StartDuplicateOpenSequence both feed StartOpenSequence, which waits
 * for the intro controller, plays the open state, idles or shows a themed inventory, then stops
 * idling and sends the avatar off once the animator raises its events. Animation events are
 * awaited through an AnimationEventDelegator, and the one ValueToTween on this object is reused
 * for both the duplicate fly-in and the inventory rotation. Definition must be set before loading,
 * and InitializeMembers must be called before any sound plays.
 */
using System;
using System.Collections.Generic;
using BoardKings.Animation;
using BoardKings.Audio.SFX;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.MainPanel;
using BoardKings.Player;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using MideRel.Logs;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Gatcha
{
	public class VendingMachineBox : BaseVendingMachineBox, IDisplayBorrower
	{
		/// <summary>
		/// Names of events raised from animation clips; AnimationEventDelegator is asked for a
		/// promise per name.
		/// </summary>
		private const string	ANIMATION_EVENT_AVATAR_OUT_OF_BOX_NAME = "AnimationEventAvatarOutOfBox";
		private const string	ANIMATION_EVENT_SEND_AVATAR_TO_BOX_NAME = "AnimationEventSendAvatarToBox";
		private const string	ANIMATION_EVENT_AVATARS_MERGE_NAME = "AnimationEventAvatarsMerge";
		private const string	ANIMATION_EVENT_DUPE_SOUND = "AnimationEventDupeSound";
		private const string	ANIMATION_EVENT_REVEAL_SOUND = "AnimationEventRevealSound";
		private const string	ANIMATION_EVENT_IDLE_SOUND = "AnimationEventIdleSound";

		/// <summary>
		/// Layer given to the avatar holder and all its children before the complete-set flight,
		/// looked up by name at runtime.
		/// </summary>
		private const string	ABOVE_UI_LAYER_NAME = "Inventory3DItem";

		/// <summary>
		/// Tween durations: 0.8 for the flight to inventory, which also sets the delay that
		/// resolves SendAvatarToInventoryTween, and 0.2 for a duplicate flying from the inventory
		/// into the box.
		/// </summary>
		private const float		AVATAR_SEND_TO_INVENTORY_ICON_TIME = 0.8f;
		private const float		AVATAR_SEND_FROM_INVENTORY_ICON_TIME = 0.2f;
		
		/// <summary>
		/// Its collision detection and kinematic flag are driven together by PhysicsEnabled.
		/// </summary>
		[SerializeField]
		protected Rigidbody			_body;

		/// <summary>
		/// Remaps the linear 0 to 1 progress of the duplicate fly-in into the factor used for
		/// position and scale.
		/// </summary>
		[SerializeField]
		private AnimationCurve		_animationCurveSendAvatarFromInventoryToBox;
		
		/// <summary>
		/// Controllers assigned to the Animator by InnerLoadBox: utility and gold boxes each get
		/// their own, and any other box type gets the plain one.
		/// </summary>
		[SerializeField]
		private RuntimeAnimatorController	plainBoxController;

		[SerializeField]
		private RuntimeAnimatorController	goldBoxController;

		[SerializeField]
		private RuntimeAnimatorController	utilityBoxController;

		/// <summary>
		/// Runs first in every open sequence, and its StartAnimating promise gates the rest;
		/// LoadContent adds the metadata rotation offset to its FinalLocalRotation.
		/// </summary>
		[SerializeField]
		private BaseToCameraAnimationController	_firstAnimationController;

		/// <summary>
		/// Scale the avatar shrinks to on its flight to the inventory, and the starting scale of a
		/// duplicate flying back out of it.
		/// </summary>
		[SerializeField]
		private Vector3				_avatarSizeOnInventory = new Vector3(0.3182f, 0.3182f, 0.3182f);

		/// <summary>
		/// Rotation the holder is turned toward during the flight to inventory.
		/// </summary>
		private readonly Quaternion	_avatarQuaternionOnInventory = Quaternion.Euler(4.68f, 234.473f, 356.249f);

		/// <summary>
		/// Delay before idling stops when the open sequence has no complete set to show.
		/// </summary>
		[SerializeField]
		private int					_idleBoxDuration = 2;

		/// <summary>
		/// Shared by the duplicate fly-in and the inventory rotation; each use assigns
		/// OnValueChanged again, replacing the earlier handler.
		/// </summary>
		private ValueToTween		_actionTween;
		
		private AnimationEventDelegator _animationEventDelegator;

		private ISFXManager _sfxManager;

		/// <summary>
		/// Hashes computed once, so the Play, SetBool and SetTrigger calls and the exit promises do
		/// not hash strings on every call.
		/// </summary>
		private static readonly int	AnimationStateOpen					= Animator.StringToHash("Open");
		private static readonly int	AnimationStateDuplicate				= Animator.StringToHash("Duplicate");
		private static readonly int	AnimationTriggerStopIdle			= Animator.StringToHash("Stop_Idle");
		private static readonly int	AnimationBoolIsDuplicate			= Animator.StringToHash("isDuplicate");
		private static readonly int	AnimationStateToInventory			= Animator.StringToHash("ToInventory");

		public Vector3	OriginalSlot
		{
			get;
			set;
		}

		/// <summary>
		/// Reading it reports collision detection. Setting true turns collisions on and makes the
		/// body non-kinematic; setting false turns them off and makes it kinematic, so physics no
		/// longer moves it.
		/// </summary>
		public bool		PhysicsEnabled
		{
			get							{ return _body.detectCollisions; }
			set
			{
				_body.detectCollisions	= value;
				_body.isKinematic		= !value;
			}
		}

		/// <summary>
		/// Read by InnerLoadBox, so it has to be assigned before LoadBox or LoadContent runs.
		/// </summary>
		public VendingMachineBoxDefinition Definition { get; set; }

		/// <summary>
		/// Found among the children on first access and cached after that.
		/// </summary>
		private AnimationEventDelegator AnimationEventDelegator
		{
			get
			{
				return _animationEventDelegator ?? (_animationEventDelegator = gameObject.GetComponentInChildren<AnimationEventDelegator>());
			}
		}

		public void Awake()
		{
			// Fetched once here; every method that drives _actionTween relies on this object
			// carrying a ValueToTween.
			_actionTween = gameObject.GetComponent<ValueToTween>();
		}

		/// <summary>
		/// Picks the controller from Definition.GatchaData.BoxType after the base hook. For
		/// example, a Gold box gets goldBoxController, and any type other than Utility or Gold
		/// falls to plainBoxController.
		/// </summary>
		protected override void InnerLoadBox()
		{
			base.InnerLoadBox();

			switch (Definition.GatchaData.BoxType)
			{
				case GatchaBoxType.Utility:
					Animator.runtimeAnimatorController	= utilityBoxController;
					break;
				
				case GatchaBoxType.Gold:
					Animator.runtimeAnimatorController	= goldBoxController;
					break;
				
				default:
					Animator.runtimeAnimatorController	= plainBoxController;
					break;
			}
		}

		public IPromise StartSingleOpenSequence(
			IDelayedDispatcher delayedDispatcher,
			IDisplayManager displayManager,
			IVendingMachineBoxDelegate Delegate,
			GameObject avatar,
			GatchaContentsData content,
			VendingMachineCompleteSetData completeSetData)
		{
			// No result avatar and no duplicate flag; completeSetData decides later whether the
			// themed inventory is shown and where the avatar flies.
			return StartOpenSequence(delayedDispatcher, displayManager, Delegate, avatar, null, false, content, completeSetData);
		}

		public IPromise StartDuplicateOpenSequence(
			IDelayedDispatcher delayedDispatcher,
			IDisplayManager displayManager,
			IVendingMachineBoxDelegate Delegate,
			GameObject currentAvatar,
			GameObject resultAvatar,
			GatchaContentsData content)
		{
			// Passes null complete-set data, so a duplicate always idles for _idleBoxDuration and
			// flies to the main panel inventory.
			return StartOpenSequence(delayedDispatcher, displayManager, Delegate, currentAvatar, resultAvatar, true, content, null);
		}

		private IPromise StartOpenSequence(
			IDelayedDispatcher delayedDispatcher,
			IDisplayManager displayManager,
			IVendingMachineBoxDelegate Delegate,
			GameObject currentAvatar,
			GameObject resultAvatar,
			bool isDuplicate,
			GatchaContentsData content,
			VendingMachineCompleteSetData completeSetData)
		{
			// Each Then waits for the promise the previous step returns, so the steps run in
			// order: intro, open, idle or themed inventory, then the flight to inventory. A
			// rejection at any step skips ahead to Catch.
			return _firstAnimationController
				.StartAnimating()
				.Then(delegate
				{
					// Puts the starting avatar under AvatarHolder before the open state plays. For
					// duplicates the step then waits for the Duplicate state to exit instead of
					// Open.
					LoadItemIntoBox(currentAvatar);

					Animator.Play(AnimationStateOpen);
					Animator.SetBool(AnimationBoolIsDuplicate, isDuplicate);
					Delegate.OnStartOpenBox();

					IPromise	avatarOutOfBoxPromise;

					if (isDuplicate)
					{
						AssignDuplicateAnimationEvents(displayManager, currentAvatar, resultAvatar);
						avatarOutOfBoxPromise = AnimatorBehaviour.GetExitPromise(AnimationStateDuplicate);
					}
					else
					{
						avatarOutOfBoxPromise = AnimatorBehaviour.GetExitPromise(AnimationStateOpen);
					}

					// Sound hooks are registered after the open state starts and fire when the
					// animator raises their events.
					AssignAvatarRevealSoundEvents(content);
					return avatarOutOfBoxPromise;
				})
				.Then(delegate
				{
					// With complete-set data, the themed inventory is shown and the promise
					// captured inside the displayer callback is returned; otherwise the step just
					// waits _idleBoxDuration.
					if (completeSetData != null)
					{
						IPromise showOnThemePromise = null;
						displayManager.UseDisplayer<IInventoryDisplayer>(this, delegate(IInventoryDisplayer displayer)
						{							
							showOnThemePromise = displayer.ShowOnTheme(OpenInventorySourceType.CompleteSet, completeSetData.AvatarTheme, false, false, true);
						});
						return showOnThemePromise;
					}
					return delayedDispatcher.DelayedPromise(_idleBoxDuration);
				})
				.Then(delegate
				{
					// The ToInventory exit promise is taken right after the trigger. If no avatar
					// holder is found, the sequence ends when that state exits and no flight takes
					// place.
					Animator.SetTrigger(AnimationTriggerStopIdle);
					Delegate.OnStopIdleAnimation();

					IPromise avatarOuterBoxAnimationPromise = AnimatorBehaviour.GetExitPromise(AnimationStateToInventory);

					if (AvatarHolder == null)
					{
						return avatarOuterBoxAnimationPromise;
					}

					// The box is hidden when ToInventory exits, but the returned promise follows
					// the avatar-out-of-box event and then the flight, so the two proceed
					// independently.
					avatarOuterBoxAnimationPromise.Then(()=>
					{
						HideBox();
					});
					
					return AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_AVATAR_OUT_OF_BOX_NAME).Then(()=>
					{
						return SendAvatarToInventory(Delegate, delayedDispatcher, displayManager, completeSetData);
					});
				})
				.Catch(delegate(Exception exception)
				{
					// On any failure the error is logged and each avatar that still exists is
					// destroyed.
					JellyLogger.Log("open box exception " + exception, LogLevelType.Exception);
					if (currentAvatar != null)
					{
						Destroy(currentAvatar);
					}
					if (resultAvatar != null)
					{
						Destroy(resultAvatar);
					}
				});
		}

		/// <summary>
		/// The reveal sound depends on the avatar's rarity: Legendary plays RevealLegendary and
		/// Rare plays ShowCard. Common, any other rarity, or missing content or avatar all play
		/// RevealCommon. The idle sound is hooked to its own event.
		/// </summary>
		private void AssignAvatarRevealSoundEvents(GatchaContentsData content)
		{
			AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_REVEAL_SOUND).Then(()=>
			{
				if (content != null && content.Avatar != null)
				{
					switch (content.Avatar.Rarity)
					{
						case IdolRarityType.Common:
							_sfxManager.Play("RevealCommon", false);
							break;
						case IdolRarityType.Legendary:
							_sfxManager.Play("RevealLegendary", false);
							break;
						case IdolRarityType.Rare:
							_sfxManager.Play("ShowCard", false);
							break;
						default:
							_sfxManager.Play("RevealCommon", false);
							break;
					}
				}
				else
				{
					_sfxManager.Play("RevealCommon", false);
				}
			});

			AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_IDLE_SOUND).Then(()=>
			{
				_sfxManager.Play("IdleAvatar", false);
			});
		}

		/// <summary>
		/// Hooks the duplicate timeline. The send-to-box event flies a copy of the current avatar
		/// in from the inventory. The merge event swaps the box content to resultAvatar, and
		/// LoadItemIntoBox destroys the current avatar as the previous content. The dupe event
		/// plays the merge sound.
		/// </summary>
		private void AssignDuplicateAnimationEvents(IDisplayManager displayManager, GameObject currentAvatar, GameObject resultAvatar)
		{
			AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_SEND_AVATAR_TO_BOX_NAME).Then(()=>
			{
				SendAvatarFromInventory(displayManager, currentAvatar);
			});

			AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_AVATARS_MERGE_NAME).Then(()=>
			{
				LoadItemIntoBox(resultAvatar);
			});

			AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_DUPE_SOUND).Then(()=>
			{
				_sfxManager.Play("DupeMerge", false);
			});
		}

		private void SendAvatarFromInventory(IDisplayManager displayManager, GameObject avatar)
		{
			Transform			duplicatedAvatar;
			GameObject			temporaryDuplicateAvatarHolder;
			Vector3				inventoryPosition;

			inventoryPosition = Vector3.zero;
			// The clone is created at the scene root, so copying lossyScale into localScale gives
			// it the original's world size; the unscaled temporary holder then carries it.
			duplicatedAvatar = Instantiate(avatar).transform;
			duplicatedAvatar.localScale = avatar.transform.lossyScale;

			temporaryDuplicateAvatarHolder = new GameObject();
			duplicatedAvatar.SetParent(temporaryDuplicateAvatarHolder.transform);

			// The inventory point is computed at the camera's distance from AvatarHolder, so the
			// flight starts at the box's depth.
			displayManager.UseDisplayer<IMainPanelDisplayer>(this, delegate(IMainPanelDisplayer displayer)
			{
				inventoryPosition = displayer.GetInventoryWorldPosition(Vector3.Distance(Camera.main.gameObject.transform.position, AvatarHolder.position));
			});

			// Runs 0 to 1 linearly over AVATAR_SEND_FROM_INVENTORY_ICON_TIME through the handler
			// built below; when it completes, the clone is handed to the duplicate holder.
			_actionTween.OnValueChanged = SendAvatarFromInventoryToBoxTween(temporaryDuplicateAvatarHolder.transform, inventoryPosition, AvatarDuplicateHolder, _avatarSizeOnInventory, Vector3.one);
			_actionTween.Play(0, 1, AVATAR_SEND_FROM_INVENTORY_ICON_TIME, EaseType.linear, 0, false);
			_actionTween.OnTweenComplete = delegate
			{
				OnDuplicateAvatarReachBox(temporaryDuplicateAvatarHolder, duplicatedAvatar);
			};
		}

		/// <summary>
		/// Moves the holder along the curve from the inventory point to the duplicate holder's
		/// current position, scales it from startScale to endScale, and copies that holder's
		/// rotation. For example, a curve value of 0.5 with the default sizes puts it halfway, at a
		/// scale of about 0.659 on each axis.
		/// </summary>
		private ValueToTween.ValueToHandler SendAvatarFromInventoryToBoxTween(Transform duplicateAvatar, Vector3 startPosition, Transform endPosition, Vector3 startScale, Vector3 endScale)
		{
			return delegate(float currentValue)
			{
				float	currentCurveValue;
				
				currentCurveValue = _animationCurveSendAvatarFromInventoryToBox.Evaluate(currentValue);
				duplicateAvatar.position = Vector3.Lerp(startPosition, endPosition.position, currentCurveValue);
				duplicateAvatar.localScale = Vector3.Lerp(startScale, endScale, currentCurveValue);
				duplicateAvatar.rotation = endPosition.rotation;
			};
		}

		/// <summary>
		/// The start rotation is captured when the handler is built, but AvatarHolder is read on
		/// every update, so after DetachAvatarFromBox the rotation applies to the new holder.
		/// </summary>
		private ValueToTween.ValueToHandler SendAvatarToInventoryOnCompleteSetTween(Quaternion endRotation)
		{
			Quaternion	startRotation = AvatarHolder.rotation;

			return delegate(float currentValue)
			{
				AvatarHolder.rotation = Quaternion.Lerp(startRotation, endRotation, currentValue);
			};
		}

		/// <summary>
		/// SetParent keeps the clone's world position, so the clone stays where the tween left it
		/// under the duplicate holder before the temporary root is destroyed.
		/// </summary>
		private void OnDuplicateAvatarReachBox(GameObject temporaryDuplicateAvatarHolder, Transform duplicatedAvatar)
		{
			duplicatedAvatar.SetParent(AvatarDuplicateHolder);
			Destroy(temporaryDuplicateAvatarHolder);
		}

		/// <summary>
		/// Detaching first makes AvatarHolder the new centred holder, so the camera distance and
		/// the tweens use its position. Complete sets fly to that avatar's slot in the inventory
		/// panel; all others fly to the main panel inventory point.
		/// </summary>
		private IPromise SendAvatarToInventory(IVendingMachineBoxDelegate Delegate, IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, VendingMachineCompleteSetData completeSetData)
		{
			DetachAvatarFromBox();
			
			Vector3				inventoryPosition;
			float				boxDistanceFromMainCamera;

			inventoryPosition = Vector3.zero;
			boxDistanceFromMainCamera = Vector3.Distance(Camera.main.gameObject.transform.position, AvatarHolder.position);

			if (completeSetData != null)
			{
				return SendAvatarToInventoryOnCompletSet(Delegate, delayedDispatcher, displayManager, completeSetData, boxDistanceFromMainCamera);
			}

			displayManager.UseDisplayer<IMainPanelDisplayer>(this, delegate(IMainPanelDisplayer displayer)
			{
				inventoryPosition = displayer.GetInventoryWorldPosition(boxDistanceFromMainCamera);
			});

			return SendAvatarToInventoryTween(delayedDispatcher, inventoryPosition);
		}

		private IPromise SendAvatarToInventoryOnCompletSet(IVendingMachineBoxDelegate Delegate, IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, VendingMachineCompleteSetData completeSetData, float boxDistanceFromMainCamera)
		{
			Vector3				inventoryPosition;
			
			inventoryPosition = Vector3.zero;

			displayManager.UseDisplayer<IInventoryDisplayer>(this, delegate(IInventoryDisplayer displayer)
			{
				inventoryPosition = displayer.GetInventoryAvatarWorldPosition(completeSetData.AvatarId, boxDistanceFromMainCamera);
			});
			
			// The layer is changed before the flight starts. Once the delay ends, the holder is
			// deactivated and the delegate is told to unlock the avatar.
			SetLayerToObject(AvatarHolder.gameObject);
			IPromise	sendAvatarPromise = SendAvatarToInventoryTween(delayedDispatcher, inventoryPosition);

			return sendAvatarPromise.Then(()=>
			{
				AvatarHolder.gameObject.SetActive(false);
				Delegate.CompletSetUnlockAvatar();
			});
		}

		/// <summary>
		/// Move and scale use easeInOutCubic while rotation is linear, all over
		/// AVATAR_SEND_TO_INVENTORY_ICON_TIME. The returned promise comes from a delay of that same
		/// length, not from the tweens finishing.
		/// </summary>
		private IPromise SendAvatarToInventoryTween(IDelayedDispatcher delayedDispatcher, Vector3 inventoryPosition)
		{
			MoveTween moveTween = Vector3JellyTween.Play<MoveTween>(AvatarHolder.gameObject, inventoryPosition, AVATAR_SEND_TO_INVENTORY_ICON_TIME, EaseType.easeInOutCubic, 0, false);
			moveTween.PlayOnStart = true;

			ScaleTween scaleTween = Vector3JellyTween.Play<ScaleTween>(AvatarHolder.gameObject, _avatarSizeOnInventory, AVATAR_SEND_TO_INVENTORY_ICON_TIME, EaseType.easeInOutCubic, 0, false);
			scaleTween.PlayOnStart = true;

			_actionTween.OnValueChanged = SendAvatarToInventoryOnCompleteSetTween(_avatarQuaternionOnInventory);
			_actionTween.Play(0, 1, AVATAR_SEND_TO_INVENTORY_ICON_TIME, EaseType.linear, 0, false);

			_sfxManager.Play("HideCard", false);

			return delayedDispatcher.DelayedPromise(AVATAR_SEND_TO_INVENTORY_ICON_TIME);
		}

		private void SetLayerToObject(GameObject obj)
		{
			int		layer;

			layer = LayerMask.NameToLayer(ABOVE_UI_LAYER_NAME);
			GameObjectUtils.ApplyLayerToAllChildren(obj, layer);
		}

		private void DetachAvatarFromBox()
		{
			//Unparent avatar so we can animate it flying away
			Transform	newAvatarHolder;
			List<Transform> children;
					
			//Create new avatar holder under the box and set it in position
			newAvatarHolder = new GameObject().transform;
			newAvatarHolder.SetParent(transform, false);
			newAvatarHolder.localPosition = Vector3.zero;
					
			//Store children locally since reparenting changes the hierarchy being enumerated
			children = new List<Transform>();
			foreach (Transform child in AvatarHolder)
			{
				children.Add(child);
			}
					
			newAvatarHolder.position = GetCenterPosition(children);
			// From here on, tweens, the layer change and deactivation act on the new holder; the
			// children move to it through the parent setter, which keeps their world positions.
			AvatarHolder = newAvatarHolder;

			foreach (Transform child in children)
			{
				child.parent = newAvatarHolder.transform;
			}
		}

		/// <summary>
		/// Returns the average world position; for children at (0,0,0) and (2,0,0) it is (1,0,0).
		/// It also moves whichever holder AvatarHolder points to at the call to that point; in
		/// DetachAvatarFromBox that is still the original holder.
		/// </summary>
		private Vector3 GetCenterPosition(List<Transform> transforms)
		{
			Vector3		center;
			
			center = new Vector3();
			foreach (Transform t in transforms)
			{
				center += t.position;
			}

			center = center / transforms.Count;
			
			AvatarHolder.position = center;

			return center;
		}

		/// <summary>
		/// Each call with metadata adds its offset to the intro controller's final rotation, so
		/// offsets pile up across calls. The content is then loaded as the box under this
		/// transform.
		/// </summary>
		public void LoadContent(GameObject content, VendingMachineBoxPrefabMetadata metadata)
		{
			if (metadata != null)
			{
				_firstAnimationController.FinalLocalRotation += metadata.AdditionalRotationOffset;
			}

			LoadBox(content, null);
		}

		/// <summary>
		/// Supplies the SFX manager behind every sound call, so it must run before any sound event
		/// fires.
		/// </summary>
		public void InitializeMembers(ISFXManager sfxManager)
		{
			_sfxManager = sfxManager;
		}
	}
}
