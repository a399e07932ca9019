/*
 * Plain data object pairing a path tile index with a cop type.
 */
namespace BoardKings.Police.Signals
{
    public class DispatchPoliceToTileSignalContext
    {
        public int PathTileIndex;
        public CopType CopType;
    }
}
