
/*
 * A tile as seen from view code: it exposes only its marker position as a Vector3.
 */
namespace BoardKings.Board
{
    public interface IViewTile
    {
        UnityEngine.Vector3 MarkerPosition { get; }
    }
}
