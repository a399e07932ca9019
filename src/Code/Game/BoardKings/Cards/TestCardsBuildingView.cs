/*
 * Shows or hides its GameObject by changing its active state; an inactive object also stops its
 * components' per-frame updates.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Cards
{
    public class TestCardsBuildingView : View
    {
        public TestCardsBuildingView()
        {
        }

        public void ShowHide(bool isShown)
        {
            gameObject.SetActive(isShown);
        }

    }
}
