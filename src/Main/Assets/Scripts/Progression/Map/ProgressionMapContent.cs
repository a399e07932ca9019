/*
 * Manages one map slot's visuals. CreateContent instantiates the bundle's content prefab under
 * _root, while the background tiles and an optional closed-board hint come from shared pools
 * supplied by SetPools. TurnOn and TurnOff show or hide the slot and take or return its tile
 * object. DestroyContent destroys the content and returns the hint to its pool. SetPools must come
 * before TurnOn and SetHintContent, and CreateContent must come before SetHintContent and
 * SetRevealNumber, which read the created content.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapContent : MonoBehaviour
    {
        /// <summary>
        /// Format for the reveal label; the number shown is one more than the stored level.
        /// </summary>
        private const string MAP_REVEAL_DISPLAY = "REVEAL AT LEVEL: {0}";

        [SerializeField] private Transform _root;

        private FastPool _tilePool;
        private FastPool _hintPool;

        private GameObject _tiles;
        private GameObject _hint;

        private ProgressionMapContentConnections _content;
        private ProgressionMapBundle _bundle;

        public Transform Root => _root;

        /// <summary>
        /// True from CreateContent until DestroyContent.
        /// </summary>
        public bool IsCreated => _content != null;

        public void SetPools(FastPool tilePool, FastPool hintPool)
        {
            _tilePool = tilePool;
            _hintPool = hintPool;
        }

        public void CreateContent(ProgressionMapBundle bundle)
        {
            _bundle = bundle;
            // The reveal label starts hidden and is shown only by SetRevealNumber.
            _content = Instantiate(bundle.MapContent, _root);

            if (_content.MapLevelRevealLabel != null)
            {
                _content.MapLevelRevealLabel.gameObject.SafeSetActive(false);
            }
        }

        public void SetHintContent()
        {
            // A bundle without a closed-board sprite leaves the content unchanged, glue included.
            if(_bundle.ClosedBoard == null)
            {
                return;
            }
            
            _content.Glue.SafeSetActive(false);
            
            // The hint is taken from the pool once and reused until DestroyContent returns it.
            if (_hint == null)
            {
                _hint = _hintPool.FastInstantiate(_root);
                // Sibling index 1 keeps the hint above the tiles, which TurnOn places at index 0.
                _hint.transform.SetSiblingIndex(1);
                (_hint.transform as RectTransform).anchoredPosition = Vector3.zero;
            }

            _hint.GetComponentInChildren<Image>().sprite = _bundle.ClosedBoard;
        }

        public void DestroyContent()
        {
            if (_content != null)
            {
                // The content is destroyed outright, while the hint is returned to its pool.
                Destroy(_content.gameObject);
                _content = null;
            }

            if (_hint != null)
            {
                _hintPool.FastDestroy(_hint);
                _hint = null;
            }
        }

        public void SetRevealNumber(int revealAtLevel)
        {
            if(_content.MapLevelRevealLabel == null)
            {
                return;
            }
            
            // Example: revealAtLevel 4 displays "REVEAL AT LEVEL: 5".
            _content.MapLevelRevealLabel.text = string.Format(MAP_REVEAL_DISPLAY, revealAtLevel + 1);
            _content.MapLevelRevealLabel.gameObject.SafeSetActive(true);
        }

        public void TurnOn()
        {
            _root.gameObject.SafeSetActive(true);

            // Tiles are taken once per on-period, so repeated TurnOn calls only reactivate the
            // root.
            if (_tiles != null)
            {
                return;
            }

            _tiles = _tilePool.FastInstantiate(_root);
            _tiles.transform.SetSiblingIndex(0);

            (_tiles.transform as RectTransform).anchoredPosition = Vector3.zero;
        }

        public void TurnOff()
        {
            _root.gameObject.SafeSetActive(false);

            if (_tiles == null)
            {
                return;
            }

            _tilePool.FastDestroy(_tiles);
            _tiles = null;
        }
    }

    public class ProgressionMapContentConnections : MonoBehaviour
    {
        public GameObject OnTop;
        public Text MapNameLabel;
        public Text MapLevelRevealLabel;
        public GameObject Glue;
    }
}
