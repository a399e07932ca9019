/*
 * Serializable wrapper holding the array of audio key and clip path pairs.
 */
using System;

namespace BoardKings.Audio.Configuration
{
    [Serializable]
    public class AudioResourcesHolder
    {
        public AudioKeyResourcePair[] AudioResources;
    }
}
