/*
 * Pairs a resource change type with the sprite its popup shows.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator {

[Serializable]
public class ResourceChangeMapping {
    public ResourceChangeType ChangeType;
    public Sprite ChangeIcon;
}
}
