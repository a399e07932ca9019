/*
 * Login request data holder with identity and token strings, platform, game version and optional
 * profile values, and no logic of its own.
 */
using MideRel.Utils;
using System;

namespace BoardKings.Game.Communication
{
    public class ServerRequestLogin
    {
        public string UDID { get; set; }

        public String TPID { get; set; }

        public String FBID { get; set; }

        public String AccessToken { get; set; }
        public String FBBusinessToken;

        public string CountryCode { get; set; }

        public String DeviceToken { get; set; }

        public PlatformType Platform { get; set; }

        public String GameVersion { get; set; }

        /// <summary>
        /// Nullable, so a request can leave the tutorial flag and the avatar index unset instead of
        /// sending false or zero.
        /// </summary>
        public bool? EndTutorial { get; set; }

        public int? AvatarIndex { get; set; }

        public string Name { get; set; }
    }
}
