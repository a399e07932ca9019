/*
 * Concrete dynamic scroll list typed to landmark list items; its behaviour comes from the generic
 * base.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkItemsList : BaseDynamicScrollList<LandmarkListItem>
    {

    }
}
