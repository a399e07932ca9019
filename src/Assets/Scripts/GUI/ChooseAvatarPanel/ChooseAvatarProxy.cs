/*
 * Holds the avatar panel's UI references and forwards its two button clicks to actions supplied by
 * the view. InitializeButtons must run before any click; the view calls it right after creating
 * the prefab instance.
 */
using MideRel.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ChooseAvatarPanel
{
    public class ChooseAvatarProxy : MonoBehaviour
    {

        public Button SelectButton;
        public Image SelectionDisplay;
        public Button RefreshButton;

        private Action _refreshAction;
        private Action _selectAction;

        public void InitializeButtons(Action refreshAction, Action selectAction)
        {
            _refreshAction = refreshAction;
            _selectAction = selectAction;
        }

        public void OnRefreshClicked()
        {
            _refreshAction.SafeInvoke();
        }

        public void OnSelectClicked()
        {
            _selectAction.SafeInvoke();
        }
    }
}
