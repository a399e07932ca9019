/*
 * Payloads for the download manager. DownloadProgressEventArgs carries a request id and its
 * progress, BundleDownloadedEventArgs carries the id of a finished request, and
 * BundleDownloaderResult carries a bundle with its error and timeout flag. Each value is set only
 * in its constructor.
 */
using UnityEngine;

namespace MideRel.DownloadableContent.EventArguments
{
    public class DownloadProgressEventArgs
    {
        public DownloadProgressEventArgs(int requestId, float progress)
        {
            RequestId = requestId;
            Progress = progress;
        }

        public int RequestId { get; private set; }

        /// <summary>
        /// DlcManager raises this only with 1, when a request finishes.
        /// </summary>
        public float Progress { get; private set; }
    }

    public class BundleDownloadedEventArgs
    {
        public BundleDownloadedEventArgs(int requestId)
        {
            RequestId = requestId;
        }

        public int RequestId { get; private set; }
    }

    public class BundleDownloaderResult
    {
        public BundleDownloaderResult(AssetBundle assetBundle, string error, bool isTimedout)
        {
            AssetBundle = assetBundle;
            Error = error;
            IsTimedout = isTimedout;
        }

        public AssetBundle AssetBundle { get; private set; }

        public string Error { get; private set; }

        public bool IsTimedout { get; private set; }
    }
}
