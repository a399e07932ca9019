/*
 * Serializable data for one navigation offer: its timer and end time, the action and redirect it
 * triggers, its image URL, and whether it shows in Mingle.
 */
using System;
using UnityEngine;

namespace BoardKings.Navigation
{
    [Serializable]
    public class NavigationOffer
    {
        public bool HasTimer { get; set; }
        public long EndTime { get; set; }
        public NavigationActionType NavigationAction { get; set; }
        public string RedirectionURL { get; set; }
        public string NavigationImageURL { get; set; }
        public bool AvailableInMingle { get; set; }
    }
}
