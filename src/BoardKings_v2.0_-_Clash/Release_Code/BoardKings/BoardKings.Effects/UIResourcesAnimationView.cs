/*
 * Holds inspector settings for a UI resource animation and the mediator that links
 * UIResourcesAnimationView to shop purchases. On registration the mediator hands the view the main
 * UI camera and starts an animation for each bought resource. Every object reaching its
 * destination plays one of two sounds picked at random. OnRemove detaches both listeners.
 */
using System;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Effects
{
    using UnityEngine;

    [Serializable]
    public class UIResourceAnimationData
    {
        [Header("DURATION")]
        [Range(0, 1f)]
        public float StartDelay;

        [Range(0, 1f)]
        public float DurationRandomness;

        [Header("RESOURCE PREFABS")]
        public GameObject Prefab;

        [Header("DESTINATIONS")]
        public Transform Destination;

        [Header("FX")]
        public GameObject FabStartParticals;

        [Header("CURVES")]
        public AnimationCurve CurveTowardCameraOffset  = AnimationCurve.Linear(0, 0, 1, 0);
        public AnimationCurve CurveScale               = AnimationCurve.Linear(0, 1, 1, 1);
        public AnimationCurve CurveAtoBProgress        = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve CurveRotation            = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve CurveTargetUIScale       = AnimationCurve.Linear(0, 0, 1, 1);

        public bool RandomStartRotation = true;

        [Range(0, 20)]
        public float AnimationDuration = 1;

        [Header("SCALE")]
        [Range(0, 10f)]
        public float ScaleStart = 3;
        [Range(0, 10f)]
        public float ScaleEnd = 1;
        /// <summary>
        /// Plain multiplier with no range limit, unlike the start and end scales.
        /// </summary>
        public float ScaleModifier = 1;

        public float MaxTargetUIScaling  = .2f;
        public int   MaxResources        = 30;
        public int   MinResources        = 5;
        public float MaxRadius           = .5f;
        public float MinRadius           = .3f;
    }

    public class UIResourcesAnimationMediator : BaseMediator<UIResourcesAnimationView>
    {
        #region Inject

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public IRootCameraController RootCameraController { get; set; }

        [Inject]
        public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; set; }

        #endregion

        #region Private methods

        private readonly string[] _resourcesAddedSfx = {"ResourcesAdded1", "ResourcesAdded2"};    

        #endregion

        public override void OnRegister()
        {
            base.OnRegister();

            // Purchases trigger animations only after registration.
            ShopResourceBoughtSignal.AddListener(OnShopResourceBought);

            ((UIResourcesAnimationView)MediatedView).UICamera = RootCameraController.MainUICamera;

            ((UIResourcesAnimationView)MediatedView).ObjectReachedDestinationSignal.AddListener(OnObjectReachingDestination);
        }

        /// <summary>
        /// The camera is reassigned before every animation, so a UI camera replaced since
        /// registration is picked up.
        /// </summary>
        private void OnShopResourceBought(ShopResourceBoughtSignalContext signalContext)
        {
            ((UIResourcesAnimationView)MediatedView).UICamera = RootCameraController.MainUICamera;
            ((UIResourcesAnimationView)MediatedView).StartAnimate(signalContext);
        }

        private void OnObjectReachingDestination()
        {
            // The integer Range excludes its upper bound, giving index 0 or 1.
            var randomSfx = UnityEngine.Random.Range(0, _resourcesAddedSfx.Length);
            SFXManager.Play(_resourcesAddedSfx[randomSfx]);
        }

        public override void OnRemove()
        {
            ((UIResourcesAnimationView)MediatedView).ObjectReachedDestinationSignal.RemoveListener(OnObjectReachingDestination);
            // Both listeners are detached before the base removal.
            ShopResourceBoughtSignal.RemoveListener(OnShopResourceBought);

            base.OnRemove();
        }
    }
}
