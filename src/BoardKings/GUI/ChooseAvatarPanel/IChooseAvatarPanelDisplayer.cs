/*
 * A displayer whose avatar choice comes back as an int through a promise.
 */
using RSG;
using UnityEngine;

namespace BoardKings.GUI.ChooseAvatarPanel
{
    public interface IChooseAvatarPanelDisplayer : BoardKings.Game.DisplayManager.IDisplayer
    {
        strange.extensions.promise.api.IPromise<int> DisplayChoice();
    }
}
