using UnityEngine;

namespace BoardKings.Layouts.Theme
{
    /// <summary>
    /// Glue (the decor between tiles) that puts the theme's glue models in place
    /// </summary>
    public class BaseGlue : MonoBehaviour
    {
        protected GameObject InitModel(GameObject fab, Transform parent)
        {
            var item = Instantiate(fab, parent);
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;
            return item;
        }
    }
}
