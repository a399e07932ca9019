/*
 * Serializable holder for one landmark prefab reference.
 */
using System;
using UnityEngine;

namespace BoardKings.Scriptables.Landmarks
{
    [Serializable]
    public class LandmarkBundleData
    {
        public GameObject LandmarkPrefab;
    }
}
