/*
 * Base for services that download a text file from a URL and hand it back through a promise.
 * GetTextFromUrl either starts a download or answers from the cached text. The download either
 * resolves the promise or feeds OnFailure, which schedules delayed retries until the budget is
 * spent and then rejects. Empty text counts as a failure.
 */
using System;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Utils.Web;
using MideRel.Extensions;
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public abstract class BaseTextLoadingService
    {
        private const float DEFAULT_TIMEOUT = 20;
        private const int DEFAULT_MAX_RETRIES = 3;

        private const float TIME_BETWEEN_RETRIES = 2;
        
        private const string EMPTY_TEXT_ERROR = "Recieved Empty text";
        
        private string _downloadUrl;
        private string _loadedText;

        private int _currentRetries;

        private Promise<string> _loadedTextPromise;
        private readonly IDelayedDispatcher _delayedDispatcher = new DelayedDispatcher();

        protected BaseTextLoadingService()
        {
            
        }
        
        protected virtual void DownloadText(string url)
        {
            url.LoadAssetObsolete(DEFAULT_TIMEOUT, true)
                .Then(www => HandleResponse(www.text))
                .Catch(OnFailure);
        }
        
        protected virtual void HandleResponse(string loadedText)
        {
            if (loadedText.IsNullOrEmpty())
            {
                OnFailure(new Exception(EMPTY_TEXT_ERROR));
                return;                
            }

            _loadedText = loadedText;
            _loadedTextPromise.Resolve(loadedText);
        }
        
        protected virtual void HandleRetry()
        {
            // The delay grows with the retry count: 2, 4 and 6 seconds for the three retries.
            _delayedDispatcher.Dispatch(() => DownloadText(_downloadUrl), TIME_BETWEEN_RETRIES * _currentRetries);
        }

        private void OnFailure(Exception ex)
        {
            // _currentRetries is never reset, so the three retries are shared by every download
            // this instance makes; a fourth failure rejects with the exception's message.
            var retry = _currentRetries < DEFAULT_MAX_RETRIES;
            
            if (retry)
            {
                _currentRetries++;
                HandleRetry();
                return;
            }
            
            _loadedTextPromise.RejectWithGenericException(ex.Message);
        }

        protected virtual IPromise<string> GetTextFromUrl(string url)
        {
            _downloadUrl = url;
            _loadedTextPromise = new Promise<string>();
            
            // Once any text has loaded, later calls resolve with it at once, whatever url is
            // passed.
            if (_loadedText.IsNullOrEmpty())
            {
                DownloadText(url);

                return _loadedTextPromise;
            }

            _loadedTextPromise.Resolve(_loadedText);

            return _loadedTextPromise;
        }
    }
}
