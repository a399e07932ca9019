/*
 * Tutorial analytics event recording a tutorial action as its enum name. Its Facebook and
 * AppsFlyer overrides share one builder. It returns a dictionary with a start or end event name
 * only for the TutorialStart and TutorialEnd actions, and null for every other action. Subclasses
 * such as the avatar-chosen event inherit this behaviour.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTutorial : BaseBKAnalyticsSessionEvent
    {
        #region Const Fields

        private const string START_TUTORIAL_EVENT_NAME = "Tutorial_Start";
        private const string END_TUTORIAL_EVENT_NAME = "Tutorial_End";
        /// <summary>
        /// The raw action type is kept to choose the Facebook and AppsFlyer payload.
        /// </summary>
        private readonly TutorialEventType _eventType;
        #endregion

        #region Properties

        public string TutorialActionType { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventTutorial(TutorialEventType tutorialEventType) : base("Tutorial")
        {
            this._eventType = tutorialEventType;
            this.TutorialActionType = tutorialEventType.ToString();
        }
        #endregion

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Any action other than start or end returns null before a dictionary is built, so the
            // switch below only ever sees those two cases.
            if (this._eventType != TutorialEventType.TutorialEnd && this._eventType != TutorialEventType.TutorialStart)
            {
                return null;
            }

            Dictionary<string, object> dictionaryRepresentation = new Dictionary<string, object>();
            switch (this._eventType)
            {
                case TutorialEventType.TutorialStart:
                    dictionaryRepresentation[EVENT_NAME_ATTRIBUTE] = START_TUTORIAL_EVENT_NAME;
                    break;

                case TutorialEventType.TutorialEnd:
                    dictionaryRepresentation[EVENT_NAME_ATTRIBUTE] = END_TUTORIAL_EVENT_NAME;
                    break;
            }
            return dictionaryRepresentation;
        }
    }
}
