/*
 * Downloads promotion popup images and asks the popup system to show them along two independent
 * paths. The single-popup path (InitializePromotionData, LoadImages, ShowPromotionPopup) keeps one
 * popup's data in fields and advances _imagesLoadedStatus from NotInitialized through
 * DataInitialized and ImagesIsLoading to loaded or failed. It runs one download coroutine per
 * image on a shared helper object and polls until a counter reaches the expected count, then waits
 * for billing when a button is an in-app purchase. The wrapper path builds a PromotionWrapper per
 * popup, keeping sequential ones in a list walked by an index and standalone ones by id. It
 * downloads each wrapper's images one after another and shows the dynamic IAP popup when the
 * wrapper's ready promise resolves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Shop;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.Promotion
{
    public class PromotionManager : IPromotionManager
    {
        private const string BUTTON_NAME_FORMAT = "PromotionButton_{0}";
        private const string LOGGER_PREFIX = "PromotionManager";
        private PromotionImageData _backgroundImage;
        private PromotionButtonImageData[] _buttonImages;
        /// <summary>
        /// Downloads finished so far, successful or not; polling ends when it equals _imagesToLoad.
        /// </summary>
        private int _imageCount;
        private int _imagesToLoad;
        private IJellyLogger _logger;
        /// <summary>
        /// Error text of the most recent failed download, used as the exception message when the
        /// load promise fails.
        /// </summary>
        private string _lastWWWError;
        private PromotionImagesLoadedStatusType _imagesLoadedStatus;
        /// <summary>
        /// Token from the loading overlay, needed to hide that same overlay once loading ends.
        /// </summary>
        private string _loadingOverlayToken;
        public PromotionPopupData PromotionPopupData { get; private set; }

        // the login's promotions, shown one after the other; the standalone ones (a challenge's popups) by their id
        public List<PromotionWrapper> SequentialPromotions { get; private set; }
        private readonly Dictionary<string, PromotionWrapper> _standalonePromotions = new Dictionary<string, PromotionWrapper>();
        /// <summary>
        /// Index of the next sequential promotion not yet taken; FindPromotion can also move it
        /// forward.
        /// </summary>
        private int _nextSequentialPromotion;
        /// <summary>
        /// Running counter that gives wrappers serial numbers 1, 2, 3 and so on.
        /// </summary>
        private int _promotionSerialNumber;

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; set; }

        [PostConstruct]
        public void Initialize()
        {
            // Runs as the PostConstruct step, after injection has set BKLoggingService.
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        /// <summary>
        /// If data was already initialized, InitializePromotionData returns false and nothing is
        /// shown, so new data passed here is ignored.
        /// </summary>
        public void ShowPromotionPopup(PromotionPopupData promotionPopupData, bool showLoading)
        {
            var result = InitializePromotionData(promotionPopupData);
            if (result)
            {
                ShowPromotionPopup(showLoading);
            }
        }

        public void ShowPromotionPopup(bool showLoading)
        {
            if (_imagesLoadedStatus == PromotionImagesLoadedStatusType.NotInitialized)
            {
                _logger.Log("Cant show promotion popup since data has not been initialized.",LogLevelType.Error);
                return;
            }

            if (IsInAppAction() && IsFacebook())
            {
                _logger.Log("Cant show In App action in webgl", LogLevelType.Error);
            }

            // Images from an earlier load are reused and the popup shows at once.
            if (_imagesLoadedStatus == PromotionImagesLoadedStatusType.ImagesLoadedSuccessfully)
            {
                ShowPopup();
                return;
            }


            // Only the first show starts a load. While a load is running this just adds another
            // waiter, and after a failed load the waiter finds the failed status at once, so
            // nothing shows.
            if (_imagesLoadedStatus == PromotionImagesLoadedStatusType.DataInitialized)
            {
                LoadImages(showLoading);
            }

            JBMonoHelper.HelperGameObject.StartCoroutine(
                WaitForLoadingComplete(ShowPopup)
            );
        }

        public bool InitializePromotionData(PromotionPopupData promotionPopupData)
        {
            // Data can be set only once, because no code here puts the status back to
            // NotInitialized.
            if (_imagesLoadedStatus != PromotionImagesLoadedStatusType.NotInitialized)
            {
                _logger.Log("Cant InitializePromotionData since its already been initialize.",LogLevelType.Error);
                return false;
            }

            _imagesLoadedStatus = PromotionImagesLoadedStatusType.DataInitialized;
            PromotionPopupData = promotionPopupData;
            var backGroundUrl = promotionPopupData.BackgroundUrl;
            _backgroundImage = new PromotionImageData(backGroundUrl);

            // One image entry per configured button, in the same order as Buttons.
            _buttonImages = new PromotionButtonImageData[promotionPopupData.Buttons.Length];

            for (var i = 0; i < _buttonImages.Length; i++)
            {
                var buttonImageUrl = promotionPopupData.Buttons[i].ButtonImageURL;
                _buttonImages[i] = new PromotionButtonImageData(buttonImageUrl);
            }

            return true;
        }

        public IPromise LoadImages(bool showLoading)
        {
            var loadImagesPromise = new Promise();

            // In-app purchase buttons are refused on the Facebook deployment platform, and the
            // promise fails with no exception.
            if (IsInAppAction() && IsFacebook())
            {
                _logger.Log("Cant show In App action in webgl", LogLevelType.Error);
                loadImagesPromise.ReportFail(null);
                return loadImagesPromise;
            }

            if (_imagesLoadedStatus == PromotionImagesLoadedStatusType.ImagesLoadedSuccessfully)
            {
                loadImagesPromise.Dispatch();
                return loadImagesPromise;
            }

            // A load may start from DataInitialized or retry after a failure. NotInitialized and
            // ImagesIsLoading are refused, so two loads never overlap.
            if (_imagesLoadedStatus != PromotionImagesLoadedStatusType.DataInitialized && _imagesLoadedStatus != PromotionImagesLoadedStatusType.ImagesFailedToLoad)
            {
                _logger.Log("Cant LoadImages current status does not allow it. Images loaded status {0}", LogLevelType.Error, _imagesLoadedStatus);
                loadImagesPromise.ReportFail(null);
                return loadImagesPromise;
            }

            // Background plus every button, minus buttons with no action. Example: three buttons,
            // one with action None, gives 4 and then 3.
            _imagesToLoad = _buttonImages.Length + 1;
            // Reset so that a retry after a failure counts from zero.
            _imageCount = 0;
            _imagesLoadedStatus = PromotionImagesLoadedStatusType.ImagesIsLoading;
            
            if (showLoading)
            {
                LoadingOverlayManager.Show(OverlayType.Transparent, out _loadingOverlayToken);
            }
        
            JBMonoHelper.HelperGameObject.StartCoroutine(LoadImage(_backgroundImage, loadImagesPromise));

            for (var i = 0; i < _buttonImages.Length; i++)
            {
                // Names follow BUTTON_NAME_FORMAT with the button index, giving PromotionButton_0,
                // PromotionButton_1 and so on.
                _buttonImages[i].ButtonName = string.Format(BUTTON_NAME_FORMAT, i);

                // A button without an action gets no download, so its Sprite stays null.
                if (PromotionPopupData.Buttons[i].PopupAction == PromotionalPopupActionType.None)
                {
                    _imagesToLoad--;
                    continue;
                }

                JBMonoHelper.HelperGameObject.StartCoroutine(LoadImage(_buttonImages[i], loadImagesPromise));
            }

            // The poller settles the promise, and the overlay is hidden on both success and
            // failure.
            JBMonoHelper.HelperGameObject.StartCoroutine(
                WaitForLoadingComplete(
                    () => DoneLoadingImages(true, showLoading, loadImagesPromise),
                    () => DoneLoadingImages(false, showLoading, loadImagesPromise)
                )
            );

            return loadImagesPromise;
        }

        /// <summary>
        /// Hides the overlay with the token saved in LoadImages, then resolves the promise, or
        /// fails it with the last download error.
        /// </summary>
        public void DoneLoadingImages(bool success, bool showLoading, IPromise loadImagesPromise)
        {
            if (showLoading)
            {
                LoadingOverlayManager.Hide(_loadingOverlayToken);    
            }
            
            if (success)
            {
                loadImagesPromise.Dispatch();
            }
            else
            {
                loadImagesPromise.ReportFail(new Exception(_lastWWWError));
            }
        }

        private static bool IsFacebook()
        {
            return TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.Facebook;
        }

        private IEnumerator LoadImage(PromotionImageData imageData, IPromise imagesLoaded)
        {
            var www = new WWW(imageData.Url);
            yield return www;

            // Every finished download is counted, even a failed one, so the poller can reach the
            // total. A failure also changes the status, which ends the poller's loop on its next
            // frame even while other downloads are still running.
            _imageCount++;

            if (!string.IsNullOrEmpty(www.error))
            {
                _imagesLoadedStatus = PromotionImagesLoadedStatusType.ImagesFailedToLoad;
                _lastWWWError = www.error;
                _logger.Log("Failed to load image from web. WWW error: {0}", LogLevelType.Error, _lastWWWError);
            }
            else
            {
                // The sprite covers the whole texture with a centered pivot.
                imageData.Sprite = Sprite.Create(
                    www.texture,
                    new Rect(0, 0, www.texture.width, www.texture.height),
                    new Vector2(.5f, .5f)
                );
            }
        }

        /// <summary>
        /// Polls once per frame while the status is ImagesIsLoading. When every download has been
        /// counted without a failure it marks the images loaded; any other status leads to onFail.
        /// </summary>
        private IEnumerator WaitForLoadingComplete(Action onSuccess = null, Action onFail = null)
        {
            while (_imagesLoadedStatus == PromotionImagesLoadedStatusType.ImagesIsLoading)
            {
                if (_imageCount == _imagesToLoad)
                {
                    if (_imagesLoadedStatus != PromotionImagesLoadedStatusType.ImagesFailedToLoad)
                    {
                        _imagesLoadedStatus = PromotionImagesLoadedStatusType.ImagesLoadedSuccessfully;
                    }
                    break;
                }

                yield return 0;
            }

            if (_imagesLoadedStatus != PromotionImagesLoadedStatusType.ImagesLoadedSuccessfully)
            {
                _logger.Log("Cant show promotion popup, images failed to load. Image loaded statst:{0}", LogLevelType.Error, _imagesLoadedStatus);
                onFail.SafeInvoke();
                yield break;
            }

            // With an in-app purchase button, success also waits for billing to initialize.
            if (IsInAppAction())
            {
                WaitForBilling(onSuccess, onFail);
                yield break;
            }

            onSuccess.SafeInvoke();
        }

        /// <summary>
        /// Reads _buttonImages for the button count, so it depends on InitializePromotionData
        /// having run.
        /// </summary>
        bool IsInAppAction()
        {            
            for (var i = 0; i < _buttonImages.Length; i++)
            {
                if (PromotionPopupData.Buttons[i].PopupAction == PromotionalPopupActionType.InAppPurchase)
                {
                    return true;
                }
            }

            return false;
        }

        void WaitForBilling(Action onSuccess, Action onFail)
        {
            // The outcome waits for the shop's billing promise; a rejection logs the error and
            // runs onFail.
            ShopModel.BillingInitializationPromise.Then(() =>
            {
                onSuccess.SafeInvoke();
            }).Catch((e)=>
            {
                _logger.Log(e.Message, LogLevelType.Exception);
                _logger.Log("Cant show promotion popup, billing failed to load", LogLevelType.Error);
                onFail.SafeInvoke();
            });
        }

        /// <summary>
        /// Replaces the list and restarts at the first entry; sequential wrappers are created as
        /// not reusable.
        /// </summary>
        public void InitializeSequentialPopups(PromotionPopupData[] promotionPopups)
        {
            SequentialPromotions = new List<PromotionWrapper>();
            _nextSequentialPromotion = 0;

            foreach (var promotionPopup in promotionPopups)
            {
                SequentialPromotions.Add(CreatePromotionWrapper(promotionPopup, false));
            }
        }

        public PromotionWrapper InitializeStandalonePopup(PromotionPopupData promotionPopup, bool isReusable)
        {
            var promotion = CreatePromotionWrapper(promotionPopup, isReusable);
            // A second popup with the same id replaces the earlier wrapper.
            _standalonePromotions[promotionPopup.PromoPopupID] = promotion;
            return promotion;
        }

        /// <summary>
        /// The lookup searches sequential promotions first, so it can also advance the sequential
        /// index.
        /// </summary>
        public void SetIsReusable(string promoPopupId, bool isReusable)
        {
            var promotion = FindPromotion(promoPopupId);
            if (promotion != null)
            {
                promotion.IsReusable = isReusable;
            }
        }

        public void ShowPromotion(string promoPopupId, PromotionTriggerByType triggerBy, bool showLoading = false)
        {
            var promotion = FindPromotion(promoPopupId);
            if (promotion == null)
            {
                _logger.Log("Cant show promotion {0}, it has not been initialized.", LogLevelType.Error, promoPopupId);
                return;
            }

            ShowPromotion(promotion, triggerBy, showLoading, null);
        }

        public void ShowNextPromotion(PromotionTriggerByType triggerBy)
        {
            // Each call uses up one sequential promotion; once the list is exhausted it does
            // nothing.
            var promotion = TakeNextSequentialPromotion();
            if (promotion != null)
            {
                ShowPromotion(promotion, triggerBy, false, null);
            }
        }

        // shows the sequential promotions that are left, each after the previous one closed
        public RSG.IPromise ShowPromotionChain()
        {
            var chainPromise = new RSG.Promise();
            ShowNextInChain(chainPromise);
            return chainPromise;
        }

        private void ShowNextInChain(RSG.Promise chainPromise)
        {
            var promotion = TakeNextSequentialPromotion();
            if (promotion == null)
            {
                chainPromise.Resolve();
                return;
            }

            // The chain moves on when the popup reports it finished, or when loading fails,
            // because ShowPromotion's Catch also runs onFinished. So a failing promotion does not
            // stall the chain.
            ShowPromotion(promotion, PromotionTriggerByType.Intro, false, () => ShowNextInChain(chainPromise));
        }

        private PromotionWrapper TakeNextSequentialPromotion()
        {
            // Null before InitializeSequentialPopups has run.
            if (SequentialPromotions == null || _nextSequentialPromotion >= SequentialPromotions.Count)
            {
                return null;
            }

            return SequentialPromotions[_nextSequentialPromotion++];
        }

        private PromotionWrapper FindPromotion(string promoPopupId)
        {
            if (SequentialPromotions != null)
            {
                // Finding a sequential promotion moves the index past it, so ShowNextPromotion
                // won't show it again. Math.Max never moves the index back: with next 1 and a
                // match at index 3 the index becomes 4, skipping 1 and 2, while with next 5 and a
                // match at index 2 it stays 5.
                var index = SequentialPromotions.FindIndex(promotion => promotion.Data.PromoPopupID == promoPopupId);
                if (index >= 0)
                {
                    _nextSequentialPromotion = Math.Max(_nextSequentialPromotion, index + 1);
                    return SequentialPromotions[index];
                }
            }

            PromotionWrapper standalone;
            // Falls back to standalone promotions by id; null when neither collection has the id.
            return _standalonePromotions.TryGetValue(promoPopupId, out standalone) ? standalone : null;
        }

        private PromotionWrapper CreatePromotionWrapper(PromotionPopupData promotionPopup, bool isReusable)
        {
            // A popup with null Buttons gets zero button images.
            var buttonImages = new PromotionButtonImageData[promotionPopup.Buttons == null ? 0 : promotionPopup.Buttons.Length];
            for (var i = 0; i < buttonImages.Length; i++)
            {
                buttonImages[i] = new PromotionButtonImageData(promotionPopup.Buttons[i].ButtonImageURL)
                {
                    ButtonName = string.Format(BUTTON_NAME_FORMAT, i)
                };
            }

            // A wrapper starts Uninitialized with an unsettled promise; images load only when it
            // is first shown.
            return new PromotionWrapper
            {
                Data = promotionPopup,
                BackgroundImage = new FetchingImageData(promotionPopup.BackgroundUrl),
                ButtonImages = buttonImages,
                ReadyState = PromotionAssetsStateType.Uninitialized,
                PromotionReadyPromise = new RSG.Promise(),
                SerialNumber = ++_promotionSerialNumber,
                IsReusable = isReusable
            };
        }

        // loads the promotion's images once, then shows it in the dynamic IAP popup; onFinished runs when that popup closed or could not show
        private void ShowPromotion(PromotionWrapper promotion, PromotionTriggerByType triggerBy, bool showLoading, Action onFinished)
        {
            promotion.TriggerBy = triggerBy;

            // Images load on the first show or after a failure, and Pending or Success wrappers
            // reuse their promise. After a failure a new promise is needed, because an RSG promise
            // settles only once.
            if (promotion.ReadyState == PromotionAssetsStateType.Uninitialized || promotion.ReadyState == PromotionAssetsStateType.Failiure)
            {
                if (promotion.ReadyState == PromotionAssetsStateType.Failiure)
                {
                    promotion.PromotionReadyPromise = new RSG.Promise();
                }
                promotion.ReadyState = PromotionAssetsStateType.Pending;

                string loadingToken = null;
                if (showLoading)
                {
                    LoadingOverlayManager.Show(OverlayType.Transparent, out loadingToken);
                }

                // The overlay is hidden through onDone, before the ready promise settles.
                JBMonoHelper.HelperGameObject.StartCoroutine(LoadPromotionImages(promotion, () =>
                {
                    if (showLoading)
                    {
                        LoadingOverlayManager.Hide(loadingToken);
                    }
                }));
            }

            // On an already resolved promise the handler runs at once. Each call adds its own
            // handler, so showing a Pending promotion twice shows it twice once loading ends.
            promotion.PromotionReadyPromise.Then(() =>
            {
                var showPopupData = new ShowPopupData(PopupType.DynamicIAP, promotion, PopupPriorityType.Regular);
                if (onFinished != null)
                {
                    // onFinished is bound once, to the popup's finished signal.
                    showPopupData.OnShowFinishedSignal.AddOnce(onFinished);
                }
                ShowPopupSignal.Dispatch(showPopupData);
            }).Catch(e =>
            {
                _logger.Log("Cant show promotion {0}: {1}", LogLevelType.Error, promotion.Data.PromoPopupID, e.Message);
                onFinished.SafeInvoke();
            });
        }

        /// <summary>
        /// Downloads one at a time. Index 0 is the background and index i is button i - 1, so with
        /// two buttons the URLs are background, button 0, button 1, and i = 2 fills
        /// ButtonImages[1]. Empty URLs are skipped and leave that sprite null, and the first error
        /// stops the remaining downloads.
        /// </summary>
        private IEnumerator LoadPromotionImages(PromotionWrapper promotion, Action onDone)
        {
            string error = null;
            var urls = new List<string> { promotion.BackgroundImage.Url };
            foreach (var buttonImage in promotion.ButtonImages)
            {
                urls.Add(buttonImage.Url);
            }

            for (var i = 0; i < urls.Count; i++)
            {
                if (string.IsNullOrEmpty(urls[i]))
                {
                    continue;
                }

                var www = new WWW(urls[i]);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    error = www.error;
                    break;
                }

                var sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f));
                if (i == 0)
                {
                    promotion.BackgroundImage.Sprite = sprite;
                }
                else
                {
                    promotion.ButtonImages[i - 1].Sprite = sprite;
                }
            }

            // Runs before the promise settles, so the loading overlay is gone before the popup is
            // requested.
            onDone.SafeInvoke();

            // The cast relies on the promise having been created as RSG.Promise, as both
            // CreatePromotionWrapper and ShowPromotion do.
            var readyPromise = (RSG.Promise) promotion.PromotionReadyPromise;
            if (error == null)
            {
                promotion.ReadyState = PromotionAssetsStateType.Success;
                readyPromise.Resolve();
            }
            else
            {
                promotion.ReadyState = PromotionAssetsStateType.Failiure;
                _logger.Log("Failed to load promotion image from web. WWW error: {0}", LogLevelType.Error, error);
                readyPromise.Reject(new Exception(error));
            }
        }

        /// <summary>
        /// Shows the single-popup path's data and images in the Promotion popup type.
        /// </summary>
        void ShowPopup()
        {
            var promotionPopupParams = new PromotionPopupParams(
                PromotionPopupData,
                _backgroundImage,
                _buttonImages
            );

            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Promotion, promotionPopupParams, PopupPriorityType.Regular));
        }
    }
}
