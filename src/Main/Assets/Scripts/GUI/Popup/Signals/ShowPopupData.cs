/*
 * One popup request: its type, an optional context object, a priority that defaults to Regular,
 * and a trigger name. Type and priority are fixed at construction, while context and trigger name
 * can change later. OnShowFinishedSignal tells the requester when the popup is done.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
    public class ShowPopupData
    {
        public ShowPopupData(PopupType popupType, object context = null, PopupPriorityType priority = PopupPriorityType.Regular)
        {
            PopupType = popupType;
            Context = context;
            PopupPriority = priority;
        }

        public PopupType PopupType { get; private set; }

        public object Context { get; set; }

        public PopupPriorityType PopupPriority { get; private set; }

        public string TriggerName { get; set; }

        // dispatched when the popup has been shown and closed (or was not shown)
        public readonly Signal OnShowFinishedSignal = new Signal();
    }
}
