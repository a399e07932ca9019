using BoardKings.Scriptables;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI {

    /// <summary>
    /// A view that looks up the relevant global color as described in <see cref="BKGraphicSettings"/>.
    /// </summary>
    public class GlobalColorBinder : MonoBehaviour {

        [SerializeField]
        private BKColorType _colorType;

        private void Awake() {
            GetComponent<Graphic>().color = BKGraphicSettings.Settings.GetColor(_colorType);
        }
    }
}
