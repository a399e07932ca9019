/*
 * Defines a Unity asset, created from the Scriptables menu, that lists landmark bundle entries
 * (id, asset bundle name, prefab and version) along with shared dependency objects and a common
 * version number.
 */
using System;
using UnityEngine;

namespace BoardKings.Scriptables.Landmarks
{
  [CreateAssetMenu( menuName = "Scriptables/Landmark Bundle Data" )]
  public class ScriptableLandmarksBundle : ScriptableObject
  {
    public LandmarkBundleHolder[] LandmarkBundlesData;

    public UnityEngine.Object[] Dependencies;

    public int CommonVersion;
  }

  [Serializable]
  public class LandmarkBundleHolder
  {
    public int Id;
    public string AssetBundleName;
    public GameObject LandmarkPrefab;
    public int Version;
  }
}
