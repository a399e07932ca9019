/*
 * Holds values set in the inspector: a load index, a new trail name, the scene controller and a
 * popup holder transform. No behaviour is defined here.
 */
using System;
using UnityEngine;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;
using RectTransform = UnityEngine.RectTransform;

namespace BoardKings.Platformer.Tool
{
    public class ToolPlatformer : MonoBehaviour
    {        
        public int IndexLoad;
        public string NewTrailName = "0_TrailName";
        public PlatfomerSceneController Controller;
        public RectTransform ExpiredPopupHolder;        
    }
}
