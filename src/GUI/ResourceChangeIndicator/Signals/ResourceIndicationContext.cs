/*
 * Describes one resource change animation: its type, amount, world start point, delay, scale,
 * colour and display flags, plus a Promise for its completion. The copy constructor clones the
 * display settings. FromBKResource uses it to split a bundle of resources into one context per
 * non-zero resource type.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourcesIndication;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator.Signals
{
    public class ResourceIndicationContext
    {
        /// <summary>
        /// Defaults are full scale, no particles, animate to the UI and indication shown; every new
        /// context gets its own Promise.
        /// </summary>
        public ResourceIndicationContext()
        {
            Scale = 1f;
            ShowParticles = false;
            AnimateToUI = true;
            Promise = new Promise();
            ShowIndication = true;
        }
        
        /// <summary>
        /// Copies type, amount, position, delay and scale, plus the icon, particle, UI and
        /// indication flags. Color, OverrideSettingName and IsReversed are not copied and keep
        /// their defaults. The Promise is always new, so resolving a copy never resolves the
        /// original.
        /// </summary>
        public ResourceIndicationContext(ResourceIndicationContext original)
        {
            ResourceType = original.ResourceType;
            ResourceAmount = original.ResourceAmount;
            WorldPosition = original.WorldPosition;
            Delay = original.Delay;
            Scale = original.Scale;
            HideResourceIcon = original.HideResourceIcon;
            ShowParticles = original.ShowParticles;
            AnimateToUI = original.AnimateToUI;
            ShowIndication = original.ShowIndication;
            
            Promise = new Promise();
        }
        
        public ResourceType ResourceType { get; set; }
        public long ResourceAmount { get; set; }
        public Vector3 WorldPosition { get; set; }
        public float Delay { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// whether the Icon will be visible
        /// false the icon is visible
        /// true the icon id invisible
        /// </summary>
        public bool HideResourceIcon { get; set; }

        /// <summary>
        /// Animate towards the User Interface
        /// </summary>
        public bool AnimateToUI { get; set; }

        public bool ShowParticles { get; set; }

        public Promise Promise { get; private set; }

        public bool ShowIndication { get; set; }

        public Color Color { get; set; }

        public string OverrideSettingName { get; set; }
        
        public bool IsReversed { get; set; }
        
        /// <summary>
        /// Order is keys, gems, energy. A resource with Keys 5, PremiumCurrency 0 and Energy 3
        /// gives two contexts: keys 5, then energy 3. An all-zero resource gives an empty list, and
        /// negative amounts also pass the non-zero test. Each context starts as a copy of original
        /// with only type and amount replaced.
        /// </summary>
        public static List<ResourceIndicationContext> FromBKResource(BKResource resource, ResourceIndicationContext original)
        {
            List<ResourceIndicationContext> contexts = new List<ResourceIndicationContext>();

            if (resource.Keys != 0)
            {
                contexts.Add(new ResourceIndicationContext(original)
                             {
                                 ResourceType   = ResourceType.Keys, 
                                 ResourceAmount = resource.Keys, 
                             });
            }

            if (resource.PremiumCurrency != 0)
            {
                contexts.Add(new ResourceIndicationContext(original)
                             {
                                 ResourceType   = ResourceType.Gems, 
                                 ResourceAmount = resource.PremiumCurrency,
                             });
            }

            if (resource.Energy != 0)
            {
                contexts.Add(new ResourceIndicationContext(original)
                             {
                                 ResourceType   = ResourceType.Energy, 
                                 ResourceAmount = resource.Energy,
                             });
            }
            return contexts;
        }
    }
}
