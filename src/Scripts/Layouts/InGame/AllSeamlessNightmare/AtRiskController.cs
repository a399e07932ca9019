/*
 * Drives the at-risk marker shown on a tile. SetAtRiskState picks which one of three indicators
 * (Damage, Destroy or Occupy) is visible inside Holder, or hides Holder altogether. Open, Close
 * and Half fire animator triggers, and each of them does nothing while the animator's object is
 * inactive. Close also starts a coroutine that hides Holder half a second later; SetAtRiskState
 * stops that coroutine first, so a state set within the delay keeps its holder visible.
 */
using System.Collections;
using BoardKings.Layouts.Tool;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.InGame
{
    public class AtRiskController : MonoBehaviour
    {
        [SerializeField] private GameObject Holder;
        [SerializeField] private GameObject Damage;
        [SerializeField] private GameObject Destroy;
        [SerializeField] private GameObject Occupy;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// Trigger names are hashed once into static fields and shared by every instance, so
        /// SetTrigger needs no string lookup.
        /// </summary>
        private static readonly int HideHash = Animator.StringToHash("Hide");
        private static readonly int ShowHash = Animator.StringToHash("Show");
        private static readonly int FallDownHash = Animator.StringToHash("FallDown");

        public void SetAtRiskState(TileAtRiskStateType type)
        {
            // Stopping coroutines cancels a pending DeActivateHolder from an earlier Close, which
            // would otherwise hide the holder after it was shown again. All three indicators are
            // cleared before the switch turns at most one back on.
            StopAllCoroutines();
            Damage.SetActive(false);
            Destroy.SetActive(false);
            Occupy.SetActive(false);

            switch (type)
            {
                // None hides the whole holder; a value not listed here leaves the holder as it
                // was, with all indicators off.
                case TileAtRiskStateType.None:
                    ToggleHolder(false);
                    break;
                case TileAtRiskStateType.Damage:
                    ToggleHolder(true);
                    Damage.SetActive(true);
                    break;
                case TileAtRiskStateType.Destroy:
                    ToggleHolder(true);
                    Destroy.SetActive(true);
                    break;
                case TileAtRiskStateType.Occupy:
                    ToggleHolder(true);
                    Occupy.SetActive(true);
                    break;
            }
        }

        private void ToggleHolder(bool enable)
        {
            GameObjectUtils.SafeSetActive(Holder, enable);
        }

        public void Open()
        {
            // When the animator's object is not active in the hierarchy, the Show trigger is never
            // set.
            if (!_animator.gameObject.activeInHierarchy || !_animator.gameObject.activeSelf)
            {
                return;
            }

            _animator.SetTrigger(ShowHash);
        }

        public void Close()
        {
            if (!_animator.gameObject.activeInHierarchy || !_animator.gameObject.activeSelf)
            {
                return;
            }

            _animator.SetTrigger(HideHash);
            // DeActivateHolder switches the holder off 0.5 seconds after the Hide trigger is set,
            // unless SetAtRiskState is called first.
            StartCoroutine(DeActivateHolder());
        }

        public void Half()
        {
            if (!_animator.gameObject.activeInHierarchy || !_animator.gameObject.activeSelf)
            {
                return;
            }

            _animator.SetTrigger(FallDownHash);
        }

        private IEnumerator DeActivateHolder()
        {
            // WaitForSeconds counts scaled time, so with a timeScale of 0 the holder stays visible
            // until time resumes.
            yield return new WaitForSeconds(0.5f);
            Holder.SetActive(false);
        }
    }
}
