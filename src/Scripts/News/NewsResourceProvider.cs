/*
 * Supplies the icon and colour for each news entry, keyed by the entry's runtime type. The lookup
 * maps are built on first use from inspector sprites and fixed colours. GetIcon falls back to the
 * coin sprite, and GetColor falls back to black. Both log an error when a type is missing. Damage
 * and destroy entries share one type, so GetIcon picks their sprite from the instance.
 */
using System;
using System.Collections.Generic;
using BoardKings.Mingleboard.Data;
using DataObjects.Player.Data.News;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.News
{
    public class NewsResourceProvider : MonoBehaviour
    {
        [SerializeField] private Sprite _coin;
        [SerializeField] private Sprite _damage;
        [SerializeField] private Sprite _destroy;
        [SerializeField] private Sprite _invite;
        [SerializeField] private Sprite _jail;
        [SerializeField] private Sprite _occupy;
        [SerializeField] private Sprite _piggy;
        [SerializeField] private Sprite _plusCoin;
        [SerializeField] private Sprite _dice;
        [SerializeField] private Sprite _train;

        private Dictionary<Type, Sprite> _spriteMap;
        private Dictionary<Type, Color> _colorMap;
        
        /// <summary>
        /// Builds both maps once, on the first GetIcon or GetColor call, and reuses them
        /// afterwards.
        /// </summary>
        private void InitializeMapsIfNeeded()
        {
            if( _spriteMap != null && _colorMap != null )
            {
                return;
            }
            
            // DamageDestroyNewsItem is not in this map because its sprite depends on each
            // instance's DamageType. Keys are exact types, so an unlisted subclass falls through
            // to the coin.
            _spriteMap = new Dictionary<Type, Sprite>()
            {
                { typeof(OccupyBuildingNewsItem), _occupy },
                { typeof(BoardUnderAttackNewsItem), _train },
                { typeof(PiggyBankStealNewsItem), _piggy },
                { typeof(RemotePlayerJailedNewsItem), _jail },
                { typeof(InviterRewardNewsItem), _invite },
                { typeof(CarrotKingStealNewsItem), _piggy }
            };

            _colorMap = new Dictionary<Type, Color>()
            {
                { typeof(OccupyBuildingNewsItem), new Color(0.7215686f, 0.1607843f, 0.6666667f) },
                { typeof(DamageDestroyNewsItem), new Color(0.8784314f, 0.3529412f, 0.2588235f) },
                { typeof(BoardUnderAttackNewsItem), new Color(0.282353f, 0.8039216f, 0.3176471f) },
                { typeof(PiggyBankStealNewsItem), new Color(0.9529412f, 0.5882353f, 0.1019608f) },
                { typeof(RemotePlayerJailedNewsItem), new Color(0.2156863f, 0.5333334f, 0.9686275f) },
                { typeof(InviterRewardNewsItem), new Color(0.2156863f, 0.5333334f, 0.9686275f) },
                { typeof(CarrotKingStealNewsItem), new Color(0.9529412f, 0.5882353f, 0.1019608f) }
            };
        }

        public Sprite GetIcon(BaseNewsItem newsItem)
        {
            // GetType returns the runtime type, so a subclass does not inherit its parent's icon.
            Type type = newsItem.GetType();

            InitializeMapsIfNeeded();
            
            Sprite sprite = _coin;
            
            if (_spriteMap.ContainsKey(type))
            {
                sprite = _spriteMap[type];
            }
            else if (type == typeof(DamageDestroyNewsItem))
            {
                DamageDestroyNewsItem damageDestroyNewsItem = newsItem as DamageDestroyNewsItem;
                // Destroy gets the destroy sprite, and every other DamageType gets the damage
                // sprite.
                sprite = damageDestroyNewsItem.DamageType == BuildingDamageType.Destroy ? _destroy : _damage;
            }
            else
            {
                JellyLogger.Log("No icon for " + type, LogLevelType.Error);
            }

            return sprite;
        }

        /// <summary>
        /// Takes a Type rather than an instance and needs an exact key match. Unknown types return
        /// black and log an error.
        /// </summary>
        public Color GetColor(Type newsItemType)
        {
            InitializeMapsIfNeeded();

            Color color = Color.black;
            
            if (_colorMap.ContainsKey(newsItemType))
            {
                color = _colorMap[newsItemType];
            }
            else
            {
                JellyLogger.Log("No color for " + newsItemType, LogLevelType.Error);
            }

            return color;
        }
    }
}
