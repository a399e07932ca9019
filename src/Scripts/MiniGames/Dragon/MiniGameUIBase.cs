/*
 * Base Unity component for mini game UI whose virtual coroutines set default timing. Activating
 * input waits one frame, showing waits for the end of the frame, hiding waits 0.2 seconds, and the
 * default result is 0.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Dragon
{
    public class MiniGameUIBase : MonoBehaviour
    {
        public bool Trigger;

        public virtual IEnumerator ActivateInput()
        {
            yield return null;
        }
        
        /// <summary>
        /// Trigger is not cleared here, so if it is already true the wait ends at once; otherwise
        /// it polls once per frame.
        /// </summary>
        public virtual IEnumerator WaitToInput()
        {
            while (!Trigger)
            {
                yield return null;
            }
        }
        

        public virtual void Awake()
        {
        }

        public virtual IEnumerator ShowUI()
        {
            yield return new WaitForEndOfFrame();
        }

        public virtual IEnumerator HideUI()
        {
            yield return new WaitForSeconds(0.2f);
        }

        public virtual float GetUIResalt()
        {
            return 0f;
        }
    }
}
