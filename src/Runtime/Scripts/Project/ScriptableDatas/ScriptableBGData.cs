/*
 * Asset holding the background gradient and transition gradient textures.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Backgound Data")]
public class ScriptableBGData : ScriptableObject
{
       public  Texture BackgroundGradient;
        public Texture TransitionGradient;
}
