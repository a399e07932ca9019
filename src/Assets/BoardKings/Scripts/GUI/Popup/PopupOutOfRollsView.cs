/*
 * An empty PopupView subclass that gives the out-of-rolls mediator its own view type to be
 * injected with.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfRollsView : PopupView
    {

    }
}
