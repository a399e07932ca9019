/*
 * Serializable inspector data for the platformer tutorial: the objects for its animation acts and
 * the colours for its background and close-button parts.
 */
using System;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    public class PlatformerTutorialDefinitions
    {
        public GameObject[] AnimationActs;
        public Color TutorialBackground;
        public Color TutorialCloseButton;
        public Color TutorialCloseButtonBackground;
        public Color TutorialCloseButtonX;
    }
}
