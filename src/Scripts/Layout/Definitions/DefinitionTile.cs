/*
 * Scene component holding one tile's layout data, which is read when tiles are spawned. It stores
 * the id, type, UV flip flags, model name, facing rotation, progress type and an optional step
 * animation override. The direction helpers rotate the unit axes by Direction, which the tiles
 * controller also applies to the tile body.
 */
using JetBrains.Annotations;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Tool;
using BoardKings.Scriptables;
using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Dumb data contained of layout tile
    /// </summary>
    public class DefinitionTile : MonoBehaviour
    {
        public int Id;
        //It's the Id value when creating from a layout

        public TileType Type;

        public bool FlipUV = false;
        public bool FlipUVProgress = false;
        public string ModelName;
        public Quaternion Direction;
        public TileActiveProgressType ActiveProgress;
        [TooltipAttribute("Optional Overriding Step Animation Data"), Header("Optional")]
        public ScriptableStepAnimationData StepData;

        public Vector3 Right => Direction * Vector3.right;
        public Vector3 Forward => Direction * Vector3.forward;
        public Vector3 Left => Direction * Vector3.left;
        public Vector3 Up => Direction * Vector3.up;
    }
}
