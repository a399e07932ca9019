using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Preloader.UI
{
    /// <summary>
    /// Shows a given tip string in a serialized UI Text, replacing its current text.
    /// </summary>
    public class LoadingTipsView : View
    {
        [SerializeField] private Text _tipText;
        
        public void UpdateTip(string tip)
        {
            _tipText.text = tip;
        }
    }
}
