/*
 * Holds references, set in the editor, to the board, glue, tiles and buildings roots.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ExportLayoutConnections : MonoBehaviour
    {
        public Transform Board;
        public Transform Glue;
        public Transform Tiles;
        public Transform Buildings;
    }
}
