/*
 * A signal whose payload describes a bought shop resource: its indicator resource type, the amount
 * to show, and a world-space position.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class ShopResourceBoughtSignal:Signal<ShopResourceBoughtSignalContext> { }
    
    public class ShopResourceBoughtSignalContext
    {
        public ResourceChangeIndicator.ResourceType Type { get; set; }
        public long ResourceVisualAmount { get; set; }
        public Vector3 WorldPosition { get; set; }
        
    }
}
