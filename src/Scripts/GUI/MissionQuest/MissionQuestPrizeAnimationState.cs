/*
 * Declares an empty subclass of BasicAnimationState; it adds no members, so all of its behaviour
 * comes from that base type.
 */
using BoardKings.Platformer;
using BoardKings.Utils.Animation;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using DG.Tweening;
using BoardKings.Utils;
using UnityEngine.UI;
using Utils.GUI;
using RSG;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestPrizeAnimationState : BasicAnimationState
    {
    }
}
