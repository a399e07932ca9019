/*
 * One remote board tile: its MingleTileType and linked building index.
 */
namespace BoardKings.Mingleboard.Data
{
    public class RemotePathTileData
    {
        public byte LinkedBuildingIndex { get; set; }

        public MingleTileType Type { get; set; }
    }
}
