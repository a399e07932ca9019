/*
 * Exposes a public method that forces an immediate app crash through Crashlytics.
 */
using UnityEngine;

namespace BoardKings.Admin
{
    public class CrashInitiator : MonoBehaviour
    {
        public void Crash()
        {
            Fabric.Crashlytics.Crashlytics.Crash();
        }
    }
}
