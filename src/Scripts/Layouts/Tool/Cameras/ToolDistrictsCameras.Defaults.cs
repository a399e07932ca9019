using BoardKings.Path.Data;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public partial class ToolDistrictsCameras
    {
        // A new district camera looks at the district's dependency tiles, turned as the first of them
        private void CalculateDistrictDefaultPos(DistrictType type, out Vector3 pos, out Quaternion rot)
        {
            pos = Vector3.zero;
            rot = Quaternion.identity;

            var tiles = Layout.Connections.Tiles.Tiles.FindAll(x => x != null && x.Type.ConvertTileTypeToDistrict() == type);
            if (tiles.Count == 0)
            {
                return;
            }

            foreach (var tile in tiles)
            {
                pos += tile.transform.position;
            }

            pos /= tiles.Count;
            rot = tiles[0].transform.rotation;
        }
    }
}
