/*
 * Static helpers for mini game scenes: one fires and waits on animation triggers, the other
 * destroys a transform's children.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MiniGames
{
    public class MiniGameHelper : MonoBehaviour
    {
        /// <summary>
        /// Sets the trigger and, when the controller has a clip with the same name and playParalel
        /// is false, waits for the clip length plus value. For example, a 1.5 second clip with
        /// value -0.5 waits 1 second, and a total of zero or less means no wait. A null animator
        /// does nothing. A missing clip still sets the trigger but causes no wait.
        /// </summary>
        public static IEnumerator ActivateTrigger(Animator anim, string name, bool playParalel, float value = 0)
        {
            if (anim != null)
            {
                var clip = anim.runtimeAnimatorController.animationClips.FirstOrDefault(x => x.name == name);
                anim.SetTrigger(name);
                if (clip != null && !playParalel)
                {
                    var waitTime = clip.length + value;
                    if (waitTime > 0)
                        yield return new WaitForSeconds(waitTime);
                }
            }
            
        }
        
        public static void ClearChilds(Transform holder)
        {
            if (holder != null && holder.childCount > 0)
            {
                // The children are copied into an array before any Destroy call. Unity defers
                // destruction until the end of the frame, so the children remain until then.
                GameObject[] childs = new GameObject[holder.childCount];
                for (int i = 0; i < holder.childCount; i++)
                {
                    childs[i] = holder.GetChild(i).gameObject;   
                }
                for (int i = 0; i < childs.Length; i++)
                {
                    Destroy(childs[i]);
                }
            }
        }
    }
}
