/*
 * Serializable pairing of an audio key with the Resources path of its AudioClip; the two constants
 * match the names of the serialized backing fields.
 */
using System;
using BoardKings.Tools;
using UnityEngine;

namespace BoardKings.Audio.Configuration
{
    [Serializable]
    public class AudioKeyResourcePair
    {
        public const string KEY_PROPERTY_NAME = "_key";
        public const string PATH_PROPERTY_NAME = "_sound";

        [SerializeField] private string _key;
    
        [SerializeField, AssetPath(typeof(AudioClip), AssetPathAttribute.PathType.Resources)]
        private string _sound;

        public string Key => _key;
        public string Path => _sound;
    }
}
