/*
 * Plays the fly-to-counter effect for shop purchases. For each request it spawns pooled resource
 * objects at the request's world position, scatters them, and flies each along curves to the
 * configured destination transform. Each object goes back to its pool on arrival, and the
 * destination then bounces in scale. Two parallel switches over ResourceType pick per-type
 * settings and pools; unknown types fall back to the coin settings and to no pool. A dictionary
 * counts live flights per request context, and WaitForAllCoroutines starts the bounce once that
 * count reaches zero.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using BoardKings.GUI;
using ResourceChangeIndicator = BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Shop.Communication.Signals;

using UnityEngine;

using strange.extensions.signal.impl;

#endregion

namespace BoardKings.Effects
{
    public class UIResourcesAnimationView : strange.extensions.mediation.impl.View
    {
        #region CONSTANTS

        private const float PARTICLES_LIFESPAN = 3f;
        private const float UI_ANIMATION_DURATION = .6f;

        /// <summary>
        /// For example, with randomRadius 100 the start scatter distance is drawn between 40 and
        /// 100.
        /// </summary>
        private const float START_RANDOM_RADIUS_PERCENTAGE = .4f; //new pos is in this interval - randomRadius(radius * START_RANDOM_RADIUS_PERCENTAGE; radius) + direction * offset)

        #endregion

        #region Public Methods

        public Camera UICamera { get; set; }

        public Signal ObjectReachedDestinationSignal { get; private set; }

        #endregion

        #region UI Fields

        [Header("ANIMATION SETTINGS")]
        [SerializeField]
        private UIResourceAnimationData _diceAnimationData;
        [SerializeField]
        private UIResourceAnimationData _coinAnimationData;
        [SerializeField]
        private UIResourceAnimationData _gemAnimationData;
        [SerializeField]
        private UIResourceAnimationData _themeAnimationData;
        [SerializeField]
        private UIResourceAnimationData _juiceAnimationData;

        #endregion

        #region Private Fields

        /// <summary>
        /// Where the latest request's clamped count sits between MinResources and MaxResources,
        /// from 0 to 1; overwritten by each StartAnimate and used to size the scatter radius.
        /// </summary>
        private float _resourcesCountNormalized;
        /// <summary>
        /// Overwritten by each StartAnimate; the spawn helpers read position and type from this
        /// field instead of from a parameter.
        /// </summary>
        private ShopResourceBoughtSignalContext _signalContext;

        /// <summary>
        /// Only one target bounce runs at a time; starting a new one stops the previous one,
        /// leaving that target at whatever scale it had reached.
        /// </summary>
        private Coroutine _bounceCoroutine;

        private FastPool _diceResourcePool = null;
        private FastPool _coinResourcePool = null;
        private FastPool _gemResourcePool = null;
        private FastPool _themeResourcePool = null;
        private FastPool _juiceResourcePool = null;

        /// <summary>
        /// Resolved from the layer named UI in Initialize, and -1 until then.
        /// </summary>
        private int _UIlayerIndex = -1;

        /// <summary>
        /// Counts in-flight resource flights per request; an entry is added in StartAnimate and
        /// removed once its count falls to zero.
        /// </summary>
        private Dictionary<ShopResourceBoughtSignalContext, int> _runningCoroutinesPerContext = null;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Runs after injection; pools are created here, so each per-type animation data and its
        /// prefab must already be assigned in the Inspector.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _diceResourcePool = this.CreatePool(ResourceChangeIndicator.ResourceType.Energy);
            _coinResourcePool = this.CreatePool(ResourceChangeIndicator.ResourceType.Keys);
            _gemResourcePool = this.CreatePool(ResourceChangeIndicator.ResourceType.Gems);
            _themeResourcePool = this.CreatePool(ResourceChangeIndicator.ResourceType.Theme);
            _juiceResourcePool = this.CreatePool(ResourceChangeIndicator.ResourceType.JuiceItem);

            _UIlayerIndex = LayerMask.NameToLayer("UI");
            _runningCoroutinesPerContext = new Dictionary<ShopResourceBoughtSignalContext, int>();

            this.ObjectReachedDestinationSignal = new Signal();
        }

        #endregion

        #region AUXILIARY METHODS

        private FastPool CreatePool(ResourceChangeIndicator.ResourceType itemType)
        {
            UIResourceAnimationData animateData = this.GetAnimationData(itemType);
            GameObject resourcePrefab = animateData.Prefab;

            // Each pool is preloaded with MaxResources objects, matching the upper clamp
            // StartAnimate applies to the spawn count.
            FastPool resourcePool = FastPoolManager.GetPool(resourcePrefab, true);
            resourcePool.WarmOnLoad = true;
            resourcePool.ParentOnCache = true;
            resourcePool.PreloadCount = animateData.MaxResources;
            resourcePool.Init(FastPoolManager.Instance.transform);

            return resourcePool;
        }

        #endregion

        #region AUXILIARY METHODS

        /// <summary>
        /// The count is the visual amount clamped to MinResources..MaxResources. With Min 3, Max 10
        /// and amount 25 it becomes 10 and normalizes to 1; with amount 5 it stays 5 and normalizes
        /// to 2/7, about 0.29. A null context does nothing.
        /// </summary>
        public void StartAnimate(ShopResourceBoughtSignalContext signalContext)
        {
            if(signalContext != null)
            {
                UIResourceAnimationData animateData = this.GetAnimationData(signalContext.Type);
                // Dictionary.Add throws if the same context object is still animating, so each
                // request needs its own context instance.
                this._runningCoroutinesPerContext.Add(signalContext, 0);

                this._signalContext = signalContext;

                int minResources = animateData.MinResources;
                int resourcesCount = (int)Mathf.Min((float)this._signalContext.ResourceVisualAmount, (float)animateData.MaxResources);
                resourcesCount = Mathf.Max(resourcesCount, minResources);

                this._resourcesCountNormalized = Mathf.InverseLerp(minResources, animateData.MaxResources, resourcesCount);

                // A StartDelay of exactly 0 spawns every object in this frame; any other value
                // spreads the spawns out with random waits.
                if(animateData.StartDelay == 0)
                {
                    this.StartAnimationOnOneFrame(resourcesCount);
                }
                else
                {
                    this.StartCoroutine(this.StartAnimationDelayed(resourcesCount));
                }
            }
        }

        private void StartAnimationOnOneFrame(int count)
        {
            ShopResourceBoughtSignalContext context = this._signalContext;
            UIResourceAnimationData animationData = this.GetAnimationData(context.Type);

            // Start particles are played only on this same-frame path; StartAnimationDelayed does
            // not call InitStartFX.
            this.InitStartFX(animationData.FabStartParticals);

            for(int i = 0; i < count; ++i)
            {
                AnimationResourceControl resource = this.InitPrefab(this._signalContext.Type);

                if(resource != null)
                {
                    this.UpdateObjectLayer(resource);

                    this.AnimateResource(resource, this._signalContext.Type, animationData.ScaleModifier, context);

                    // Only objects that actually spawned are counted, so for a type without a pool
                    // the count stays 0 and the bounce starts at once.
                    this._runningCoroutinesPerContext[context]++;
                }
            }

            this.StartCoroutine(this.WaitForAllCoroutines(context));
        }

        private IEnumerator StartAnimationDelayed(int count)
        {
            ShopResourceBoughtSignalContext context = this._signalContext;
            UIResourceAnimationData animationData = this.GetAnimationData(context.Type);

            for(int i = 0; i < count; ++i)
            {
                AnimationResourceControl resource = this.InitPrefab(this._signalContext.Type);

                if(resource != null)
                {
                    this.UpdateObjectLayer(resource);

                    this.AnimateResource(resource, this._signalContext.Type, animationData.ScaleModifier, context);

                    this._runningCoroutinesPerContext[context]++;

                    // Each wait is drawn between 0 and StartDelay seconds. For example, 5 objects
                    // with StartDelay 0.2 take at most about 1 second to spawn. No wait follows a
                    // failed spawn.
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0, animationData.StartDelay));
                }
            }

            this.StartCoroutine(this.WaitForAllCoroutines(context));   
        }

        /// <summary>
        /// Polls once per frame; if the count is already 0 at the first check, the bounce runs
        /// without waiting a frame.
        /// </summary>
        private IEnumerator WaitForAllCoroutines(ShopResourceBoughtSignalContext context)
        {           
            while (this._runningCoroutinesPerContext[context] > 0)
            {
                yield return null;
            }

            UIResourceAnimationData animationData = this.GetAnimationData(context.Type);
            Transform targetUI = animationData.Destination;

            this._runningCoroutinesPerContext.Remove(context);

            this.AnimateTargetUI(targetUI, context.Type);            
        }

        private void InitStartFX(GameObject prefab)
        {
            if(prefab == null)
            {
                return;
            }

            GameObject particle = this.InitPrefab(prefab);
            // The start effect is instantiated directly, not pooled, and is destroyed after three
            // seconds.
            Destroy(particle, UIResourcesAnimationView.PARTICLES_LIFESPAN);
        }

        /// <summary>
        /// Returns null for any type outside the five handled; callers treat null as having no
        /// pool.
        /// </summary>
        private FastPool GetPool(ResourceChangeIndicator.ResourceType itemType)
        {
            switch (itemType)
            {
                case ResourceChangeIndicator.ResourceType.Gems:
                {
                    return this._gemResourcePool;
                }
                case ResourceChangeIndicator.ResourceType.Keys:
                {
                    return this._coinResourcePool;
                }
                case ResourceChangeIndicator.ResourceType.Energy:
                {
                    return this._diceResourcePool;
                }
                case ResourceChangeIndicator.ResourceType.Theme:
                {
                    return this._themeResourcePool;
                }
                case ResourceChangeIndicator.ResourceType.JuiceItem:
                {
                    return this._juiceResourcePool;
                }
            }

            return null;
        }

        public UIResourceAnimationData GetAnimationData(ResourceChangeIndicator.ResourceType itemType)
        {
            switch (itemType)
            {
                case ResourceChangeIndicator.ResourceType.Gems:
                {
                    return this._gemAnimationData;
                }
                case ResourceChangeIndicator.ResourceType.Keys:
                {
                    return this._coinAnimationData;
                }
                case ResourceChangeIndicator.ResourceType.Energy:
                {
                    return this._diceAnimationData;
                }
                case ResourceChangeIndicator.ResourceType.Theme:
                {
                    return this._themeAnimationData;
                }
                case ResourceChangeIndicator.ResourceType.JuiceItem:
                {
                    return this._juiceAnimationData;
                }
            }

            // Unhandled types fall back to the coin settings instead of null.
            return this._coinAnimationData;
        }

        private GameObject InitPrefab(GameObject prefab)
        {
			Vector3 startPosition = this._signalContext.WorldPosition;
            // Spawned objects are turned to face along the UI camera's forward direction, so
            // UICamera must be set before any animation starts.
            Quaternion startRot = Quaternion.LookRotation(this.UICamera.transform.forward);

            return UnityEngine.MonoBehaviour.Instantiate(prefab, startPosition, startRot);
        }

        private AnimationResourceControl InitPrefab(ResourceChangeIndicator.ResourceType itemType)
        {
            FastPool resourcePool = this.GetPool(itemType);

            if(resourcePool != null)
            {
                Vector3 startPosition = this._signalContext.WorldPosition;
                Quaternion startRot = Quaternion.LookRotation(this.UICamera.transform.forward);

                AnimationResourceControl animateResource = resourcePool.FastInstantiate<AnimationResourceControl>(startPosition, startRot, null);
                
                return animateResource;
            }

            return null;
        }
        
        /// <summary>
        /// Puts the object, each ObjectBodies entry and their direct children on the UI layer, and
        /// resets each body's local scale to one. Deeper descendants keep their own layer.
        /// </summary>
        private void UpdateObjectLayer(AnimationResourceControl resource)
        {
            resource.gameObject.layer = this._UIlayerIndex;

            if (resource.ObjectBodies != null)
            {
                for(int i = 0; i < resource.ObjectBodies.Count; ++i)
                {
                    resource.ObjectBodies[i].gameObject.layer = this._UIlayerIndex;
                    resource.ObjectBodies[i].localScale = Vector3.one;
                    foreach (Transform tr in resource.ObjectBodies[i])
                    {
                        tr.gameObject.layer = this._UIlayerIndex;
                    }
                }
            }
        }
 
        /// <summary>
        /// Pooled types return to their pool; without a pool the object is destroyed.
        /// </summary>
        private void DestroyPrefab(AnimationResourceControl obj, ResourceChangeIndicator.ResourceType itemType)
        {
            FastPool resourcePool = this.GetPool(itemType);

            if(resourcePool != null)
            {
                resourcePool.FastDestroy(obj);
            }
            else
            {
                Destroy(obj.gameObject);
            }
        }

        private void AnimateResource(AnimationResourceControl obj, ResourceChangeIndicator.ResourceType itemType, float scaleModifier, ShopResourceBoughtSignalContext context)
        {
            UIResourceAnimationData animationData = this.GetAnimationData(itemType);
            Transform parent = animationData.Destination;

            Vector3 startPos = obj.transform.position;
            Vector3 endPos = parent.position;
            Vector3 startScale = Vector3.one * animationData.ScaleStart * scaleModifier;
            Vector3 endScale = Vector3.one * animationData.ScaleEnd * scaleModifier;
            // A random start rotation adds one shared offset between -300 and 300 degrees to all
            // three axes.
            Vector3 startRot = animationData.RandomStartRotation ? obj.transform.eulerAngles + Vector3.one * UnityEngine.Random.Range(-300, 300) : obj.transform.eulerAngles;
            // The end rotation adds a spin of 100 to 1000 degrees about Y, in a randomly chosen
            // direction.
            Vector3 endRot = obj.transform.rotation.eulerAngles + Vector3.up * UnityEngine.Random.Range(100, 1000) * (UnityEngine.Random.Range(0, 1f) > 0.5f ? -1 : 1);
            // DurationRandomness shortens the flight by up to that fraction; for example, duration
            // 1 with randomness 0.3 gives between 0.7 and 1 second.
            float duration = animationData.AnimationDuration - UnityEngine.Random.Range(0, animationData.AnimationDuration * animationData.DurationRandomness);

            // Larger requests scatter wider, from MinRadius at the minimum count up to MaxRadius
            // at the maximum.
            float randomRadius = Mathf.Lerp(animationData.MinRadius, animationData.MaxRadius, this._resourcesCountNormalized);
            float scatterRadius = UnityEngine.Random.Range(randomRadius * START_RANDOM_RADIUS_PERCENTAGE, randomRadius);
            Vector3 turnAngle = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            // Rotating the up vector by a random Z angle gives a point on a circle in the XY plane
            // at scatterRadius.
            Vector3 randomPos = Quaternion.Euler(turnAngle) * Vector3.up * scatterRadius;

            StartCoroutine(this.EveluateValue(duration, progress =>
            {
                UIResourceAnimationData animateData = this.GetAnimationData(itemType);

                float directionTValue = animateData.CurveAtoBProgress.Evaluate(progress);
                float rotTValue = animateData.CurveRotation.Evaluate(progress);                  //rotation           
                float towardCameraTValue = animateData.CurveTowardCameraOffset.Evaluate(progress);    //visual pos on the route
                float scaleValue = animateData.CurveScale.Evaluate(progress);
                
                // The camera-ward pull and the scatter are both scaled by the same curve value, so
                // both vanish wherever CurveTowardCameraOffset evaluates to 0, leaving the object
                // exactly on the lerped route.
                Vector3 targetDir = (UICamera.transform.position - startPos).normalized * towardCameraTValue;   //Offset to camera position
                Vector3 towardTarget = targetDir + randomPos * towardCameraTValue;

                obj.transform.position = Vector3.Lerp(startPos, endPos, directionTValue) + towardTarget;
                // Scale follows the route curve between start and end scale and is then multiplied
                // by CurveScale.
                obj.transform.localScale = Vector3.Lerp(startScale, endScale, directionTValue) * scaleValue;
                obj.transform.eulerAngles = Vector3.Lerp(startRot, endRot, rotTValue);
            }, () =>
            {
                this.DestroyPrefab(obj, itemType);
                this.ObjectReachedDestinationSignal.Dispatch();
                // This decrement is what lets WaitForAllCoroutines finish for this context.
                this._runningCoroutinesPerContext[context]--;
            }));
        }

        /// <summary>
        /// The bounce sets the target to 1 + curve × MaxTargetUIScaling times its normal size; for
        /// example, curve 0.5 and max 0.4 give 1.2.
        /// </summary>
        private void AnimateTargetUI(Transform target, ResourceChangeIndicator.ResourceType itemType)
        {
            if (_bounceCoroutine != null)
            {
                StopCoroutine(_bounceCoroutine);
            }

            this._bounceCoroutine = StartCoroutine(EveluateValue(UI_ANIMATION_DURATION, progress =>
            {
                UIResourceAnimationData animateData = this.GetAnimationData(itemType);               
                float toTarget = this.GetAnimationData(itemType).CurveTargetUIScale.Evaluate(progress);
                target.localScale = Vector3.one * (1f + toTarget * animateData.MaxTargetUIScaling);

            }, () =>
            {                                      
            }));
        }

        /// <summary>
        /// Progress is computed before deltaTime is added, so the first call gets 0 and in-loop
        /// values stay below 1. A final call with exactly 1 and then onComplete follow, even for a
        /// zero or negative duration.
        /// </summary>
        private IEnumerator EveluateValue(float duration, Action<float> progressionFunc, Action onComplete)
        {
            float time = 0;
            while (time < duration)
            {
                float progress = time / duration;
                time += Time.deltaTime;
                progressionFunc(progress);
                yield return null;
            }

            progressionFunc(1f);
            onComplete();
        }
        #endregion
    }
}
