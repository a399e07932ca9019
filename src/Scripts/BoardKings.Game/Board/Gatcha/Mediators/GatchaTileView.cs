/*
 * Unity view holding a requirement label and a UI root; it writes a count into the label as text
 * and turns the root on or off.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Path
{
    public class GatchaTileView : View
    {
        [SerializeField] private Text _bunnieReqLabel;
        
        [SerializeField] private GameObject _uiRoot;

        public void SetBunniesRequirementLabel(int count)
        {
            _bunnieReqLabel.text = count.ToString();
        }
        
        public void SetTileTextState(bool bunniesToUnlockVisible)
        {
            _uiRoot.SetActive(bunniesToUnlockVisible);
        }
    }
}
