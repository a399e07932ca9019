/*
 * Shares on iOS by filling a SocialSharingStruct with the text and title, leaving url and image
 * empty, and passing it by reference to a native showSocialSharing function linked into the app
 * through the "__Internal" import. Success is reported once that call returns.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace MideRel.ShareGame
{
    public class IOSShareGameManager : BaseShareGameManager
    {
        public IOSShareGameManager()
        {
        }

        protected override bool ShareGameInternal(string title, string text)
        {
            SocialSharingStruct sharingStruct = new SocialSharingStruct()
            {
                text = text,
                subject = title,
                url = string.Empty,
                image = string.Empty
            };

            showSocialSharing(ref sharingStruct);

            return true;
        }

        [DllImport("__Internal", EntryPoint = "showSocialSharing")]
        private static extern void showSocialSharing(ref SocialSharingStruct conf);

        /// <summary>
        /// The order and string types of these fields define the layout the native side receives,
        /// so reordering them changes what the native function reads.
        /// </summary>
        private struct SocialSharingStruct
        {
            public string text;
            public string url;
            public string image;
            public string subject;
        }
    }
}
