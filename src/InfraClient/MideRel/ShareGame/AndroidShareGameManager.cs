/*
 * Shares a title and text on Android by building an ACTION_SEND intent through Unity's Java bridge
 * and launching it inside a system chooser from the current Unity activity. ShareGameInternal
 * creates the Intent class and object, has ConfigureShareTextIntent set the action, the text/plain
 * type and the extras, then wraps the intent with createChooser and starts it. The Java class,
 * method and field names it uses are kept as constants. Exceptions thrown by the bridge are not
 * caught here; BaseShareGameManager.ShareMessage turns them into a logged message and a false
 * result.
 */
using UnityEngine;
#pragma warning disable 168


namespace MideRel.ShareGame
{
    public class AndroidShareGameManager : BaseShareGameManager
    {
        private const string INTENT_CLASS_NAME = "android.content.Intent";
        private const string UNITY_PLAYER_ACTIVITY_CLASS_NAME = "com.unity3d.player.UnityPlayer";
        private const string CURRENT_UNITY_ACTIVITY_PROPERTY_NAME = "currentActivity";
        private const string START_ACTIVITY_METHOD_NAME = "startActivity";
        private const string PUT_EXTRA_METHOD_NAME = "putExtra";
        private const string SET_ACTION_METHOD_NAME = "setAction";
        private const string SET_TYPE_METHOD_NAME = "setType";
        private const string CREATE_CHOOSER_METHOD_NAME = "createChooser";
        private const string ACTION_SEND_PROPERTY_NAME = "ACTION_SEND";
        private const string TEXT_MESSAGE_MIME_TYPE = "text/plain";
        private const string EXTRA_SUBJECT_FIELD_NAME = "EXTRA_SUBJECT";
        private const string EXTRA_TITLE_FIELD_NAME = "EXTRA_TITLE";
        private const string EXTRA_TEXT_FIELD_NAME = "EXTRA_TEXT";

        /// <summary>
        /// Reads the static currentActivity field of UnityPlayer; this activity is the one that
        /// starts the chooser.
        /// </summary>
        private AndroidJavaObject GetCurrentUnityActivity()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass(UNITY_PLAYER_ACTIVITY_CLASS_NAME);
            return unityPlayer.GetStatic<AndroidJavaObject>(CURRENT_UNITY_ACTIVITY_PROPERTY_NAME);
        }

        protected override bool ShareGameInternal(string title, string text)
        {
            // Create the intent class
            using (AndroidJavaClass intentClass = new AndroidJavaClass(INTENT_CLASS_NAME))
            {
                // Create an intent object
                using (AndroidJavaObject intentObject = new AndroidJavaObject(INTENT_CLASS_NAME))
                {
                    AndroidJavaObject currentUnityActivity = GetCurrentUnityActivity();

                    ConfigureShareTextIntent(intentClass, intentObject, title, text);

                    // createChooser takes the configured intent and uses the title as the chooser
                    // heading; the chooser object is only needed for the startActivity call, so it
                    // is disposed right after.
                    using (AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>(CREATE_CHOOSER_METHOD_NAME, intentObject, title))
                    {
                        // Start the activity
                        currentUnityActivity.Call(START_ACTIVITY_METHOD_NAME, jChooser);
                    }

                    // True only means the chooser was launched without an exception, not that the
                    // user finished a share.
                    return true;
                }
            }
        }

        /// <summary>
        /// Reads ACTION_SEND from the Intent class, then calls setAction and setType on the intent;
        /// the Intent objects these calls return are discarded.
        /// </summary>
        private void ConfigureShareTextIntent(AndroidJavaClass intentClass, AndroidJavaObject intentObject, string title, string text)
        {
            // Get the 'ACTION_SEND' constant property
            string actionSendPropertyValue = intentClass.GetStatic<string>(ACTION_SEND_PROPERTY_NAME);

            // Set the appropriate configuration
            intentObject.Call<AndroidJavaObject>(SET_ACTION_METHOD_NAME, actionSendPropertyValue);
            intentObject.Call<AndroidJavaObject>(SET_TYPE_METHOD_NAME, TEXT_MESSAGE_MIME_TYPE);

            // Android 5.0 (Lollipop) <= does not support subject, so use the title instead.
            if (!string.IsNullOrEmpty(title))
            {
                // The extra key is read as a static field through the intent object; the title
                // goes into both EXTRA_SUBJECT and EXTRA_TITLE, and neither is added when the
                // title is null or empty.
                intentObject.Call<AndroidJavaObject>(PUT_EXTRA_METHOD_NAME, intentObject.GetStatic<string>(EXTRA_SUBJECT_FIELD_NAME), title);
            }

            if (!string.IsNullOrEmpty(title))
            {
                intentObject.Call<AndroidJavaObject>(PUT_EXTRA_METHOD_NAME, intentObject.GetStatic<string>(EXTRA_TITLE_FIELD_NAME), title);
            }

            if (!string.IsNullOrEmpty(text))
            {
                // A null or empty text adds no EXTRA_TEXT, and the chooser still opens with
                // whatever title extras were set.
                intentObject.Call<AndroidJavaObject>(PUT_EXTRA_METHOD_NAME, intentObject.GetStatic<string>(EXTRA_TEXT_FIELD_NAME), text);
            }
        }
    }
}
