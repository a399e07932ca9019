/*
 * ScriptableObject holding a map's id, colour, content prefab and closed-board sprite, plus a
 * serialisable bundle record whose Name is its Id.
 */
using BoardKings.AssetBundles;
using UnityEngine;

namespace BoardKings.ProgressionMap
{
    [CreateAssetMenu(fileName = "MapBundle", menuName = "Scriptables/Map Bundle")]
    public class ProgressionMapBundle : ScriptableObject
    {
        public string Id;
        public Color MapColor;

        public ProgressionMapContentConnections MapContent;
        public Sprite ClosedBoard;
    }

    [System.Serializable]
    public class ProgressionMapBundleData : AssetBundleData<string>
    {
        public override string Name => Id;
    }
}
