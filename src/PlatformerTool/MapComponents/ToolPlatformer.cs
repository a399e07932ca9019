using Cysharp.Threading.Tasks;
using Dreamteck.Splines;
using BoardKings.Platformer.Data;
using MideRel.Extensions;
using BoardKings.Platformer.Models;
using BoardKings.Platformer.Tools;
using BoardKings.Platformer.View.Elements;
using BoardKings.Internal.FileLocations;
using System;
using UnityEngine;
using UnityEngine.Assertions;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;
using RectTransform = UnityEngine.RectTransform;
using BoardKings.Platformer.Model;
using Spline = Dreamteck.Splines.Spline;
using BoardKings.MapMiniGame.ToolsHelper;
using BoardKings.Platformer.Trigger;
using BoardKings.Platformer.Controller;
using TMPro;
using BoardKings.Platformer.Views;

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
