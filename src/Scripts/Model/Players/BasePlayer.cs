/*
 * Holds a player's profile data: avatar, ids, name and score. The display name is passed through
 * RTLHelper.ReverseIfRTL, while the raw name is kept for copies and equality. Players order by
 * descending score, and equality compares Facebook id, raw name, avatar and score rather than
 * references.
 */
using System;
using System.Linq;
using BoardKings.Utils;

namespace BoardKings.Player
{
    public class BasePlayer : IComparable<BasePlayer>
    {
        #region Auto properties
        public int Avatar { get; set; }
		
        public byte AvatarType { get; set; }
        public byte AvatarSize { get; set; }
        public string FacebookId { get; set; }
        public string ImageId { get; set; }
        public bool IsBonusReward { get; set; }
        public string PublicPlayerId { get; set; }
        /// <summary>
        /// Stores the name exactly as set; the copy constructor, CloneAsBasePlayer and equality
        /// read it directly, so copies keep the unreversed text and the RTL transform is applied
        /// only on reading Name.
        /// </summary>
        private string _name;
        
        public string Name
        {
            get
            {
                return RTLHelper.ReverseIfRTL(_name);
            }
            set
            {
                _name = value;
            }
        }

        public string OriginalName
        {
            get { return _name; }
        }

        public int Score { get; set; }
        #endregion
		
        #region Computed properties
        /// <summary>
        /// Takes the text before the first space, so "Ann Lee" gives ReverseIfRTL("Ann"); a name
        /// without spaces falls back to Name, and a null or empty name gives an empty string.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    return string.Empty;
                }
				
                return _name.Contains(' ')
                ? RTLHelper.ReverseIfRTL(_name.Split(' ').FirstOrDefault())
                : Name;
            }
        }
        #endregion
        
        #region CTORs

        public BasePlayer()
        {
        }

        /// <summary>
        /// Copies FacebookId, the raw name, Avatar, Score, ImageId and PublicPlayerId; AvatarType,
        /// AvatarSize and IsBonusReward keep their defaults.
        /// </summary>
        public BasePlayer(BasePlayer originData)
        {
            FacebookId = originData.FacebookId;
            Name = originData._name;
            Avatar = originData.Avatar;
            Score = originData.Score;
            ImageId = originData.ImageId;
            PublicPlayerId = originData.PublicPlayerId;
        }
		
        /// <summary>
        /// Unlike the copy constructor this copies AvatarSize but not PublicPlayerId, so the
        /// clone's public id is null.
        /// </summary>
        public BasePlayer CloneAsBasePlayer()
        {
            return new BasePlayer
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = _name,
                Score = Score,
                ImageId = ImageId,
                AvatarSize = AvatarSize
            };
        }

        public string GetDataString()
        {
            // Uses the display Name, so the name appears here as returned by
            // RTLHelper.ReverseIfRTL.
            return string.Format("[{0},{1},{2},{3}]", Name, Avatar, FacebookId, Score);
        }

        #endregion

        #region IComparable<BasePlayer> Implementation

        /// <summary>
        /// Returns a positive value when other has the higher score, so sorting puts the highest
        /// score first; this at 10 and other at 30 gives 20.
        /// </summary>
        public int CompareTo(BasePlayer other)
        {
            return other.Score-Score;
        }

        #endregion

        #region Basic Comparison methods

        public override bool Equals(object obj)
        {
            // An argument that is not a BasePlayer becomes null through the as cast and compares
            // unequal.
            return CheckEquality(obj as BasePlayer, this);
        }

        private static bool CheckEquality(BasePlayer playerA, BasePlayer playerB)
        {
            if (ReferenceEquals(playerA, playerB))
            {
                return true;
            }

            // Casting to object avoids calling the overloaded == operator recursively.
            if ((object)playerA == null || (object)playerB == null)
            {
                return false;
            }

            // ImageId, PublicPlayerId, AvatarType and AvatarSize are not compared, so players that
            // differ only in those count as equal.
            return
                playerA.FacebookId == playerB.FacebookId &&
                playerA._name == playerB._name &&
                playerA.Avatar == playerB.Avatar &&
                playerA.Score == playerB.Score;
        }

        public static bool operator == (BasePlayer playerA, BasePlayer playerB)
        {
            return CheckEquality(playerA, playerB);
        }

        public static bool operator != (BasePlayer playerA, BasePlayer playerB)
        {
            return !(playerA == playerB);
        }
        #endregion
    }
}
