/*
 * An empty PopupView subclass that gives the out-of-gems mediator its own view type to be injected
 * with.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfGemsView : PopupView
    {

    }
}
