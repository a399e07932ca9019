/*
 * Declares a StrangeIoC signal that carries a TimeSpan for the mission quest bar timer display.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestShowBarTimerSignal : Signal<TimeSpan> { }
}
