/*
 * Gives the rest of the client image loading through IImageProvider by delegating to a private
 * ImageLoader, so all callers share its URL cache. A single-image request is wrapped in a new
 * promise that logs the failure message at error level before rejecting. Batch loads pass straight
 * through without logging. PostConstruct must run before any single-image load fails, because that
 * is where the logger is created from the injected logging service.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public class ImageProvider : IImageProvider
    {
        private const string LOGGER_PREFIX = "Images";

        #region Fields
        
        private readonly ImageLoader _imageLoader = new ImageLoader();
        private MideRel.Logs.IJellyLogger _logger;

        #endregion


        #region Dependencies

        [Inject]
        public Logs.IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }
        
        #endregion

        public IPromise<Sprite> GetImageSprite(string url)
        {
            return GetImageSpritePromise(url);
        }

        public IPromise<Sprite[]> LoadImages(string[] urls)
        {
            return _imageLoader.LoadImagesPromise(urls);
        }

        private IPromise<Sprite> GetImageSpritePromise(string url)
        {
            Promise<Sprite> promise = new Promise<Sprite>();
            
            _imageLoader.LoadImagePromise(url)
                .Then(sprite => { promise.Resolve(sprite); })
                .Catch(exception =>
                {
                    _logger.Log(exception.Message, MideRel.Logs.LogLevelType.Error);
                    promise.Reject(exception);
                });

            return promise;
        }
    }
}
