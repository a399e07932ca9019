/*
 * Serializable pairing of an avatar id with its sprite, editable in the Unity inspector.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.ChooseAvatarPanel
{
   [Serializable] public class AvatarSelectionData 
    {
        public int AvatarId;
        public Sprite Image;
    }
}
