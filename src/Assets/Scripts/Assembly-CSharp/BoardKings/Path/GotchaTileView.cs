/*
 * Shows either a locked UI with the bunny count or an animated box. The box appears only when the
 * tile is unlocked and not in close-up. SetTileState switches objects at once. SetCloseState
 * animates the box by scaling it along _scalingCurve over _scalingTime in a coroutine. The
 * _unlocked and _closeUp flags are shared by both paths, so each call combines the new value with
 * the stored one.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Path
{
    public class GotchaTileView : View
    {
        [SerializeField] private Text _bunnieReqLabel;
        [SerializeField] private GameObject _uiRoot;
        [SerializeField] private GameObject _boxRoot;
        [SerializeField] private AnimationCurve _scalingCurve;
        [SerializeField] private float _scalingTime;

        private bool _unlocked;
        private bool _closeUp;

        public void SetBunniesRequirementLabel(int count)
        {
            _bunnieReqLabel.text = count.ToString();
        }

        public void SetTileState(bool unlocked)
        {
            _unlocked = unlocked;
            _uiRoot.SetActive(!unlocked);
            // Toggles instantly, with no scaling animation.
            _boxRoot.SetActive(unlocked && !_closeUp);
        }

        public void SetCloseState(bool closeUp)
        {
            _closeUp = closeUp;
            // Uses the stored unlocked flag, so this gives the right result only after
            // SetTileState has run at least once.
            SetBoxState(_unlocked && !_closeUp);
        }

        private void SetBoxState(bool active)
        {
            // An active box that should hide shrinks first, and the coroutine deactivates it at
            // the end.
            if (_boxRoot.activeSelf && !active)
            {
                StartCoroutine(ScaleBoxDown());
            }
            else if (_boxRoot.activeSelf && _boxRoot.transform.localScale != Vector3.one ||
                     !_boxRoot.activeSelf)
            {
                // Stopping other coroutines first prevents a running scale-down from deactivating
                // the box after it has started growing again.
                if (active)
                {
                    StopAllCoroutines();
                    StartCoroutine(ScaleBoxUp());
                }
            }
        }

        private IEnumerator ScaleBoxDown()
        {
            float timePassed = 0;
            while (timePassed < _scalingTime)
            {
                // Plays the curve backwards from 1 to 0. For example, with _scalingTime 0.5, the
                // frame at 0.25 seconds evaluates the curve at 0.5.
                _boxRoot.transform.localScale =
                    Vector3.one * _scalingCurve.Evaluate(1f - timePassed / _scalingTime);
                timePassed += Time.deltaTime;
                yield return null;
            }
            _boxRoot.SetActive(false);
        }

        private IEnumerator ScaleBoxUp()
        {
            _boxRoot.SetActive(true);
            // Resumes from the current scale. A uniform scale of 0.4 has a magnitude of about
            // 0.69, so the loop starts at 0.69 × _scalingTime.
            float timePassed = _boxRoot.transform.localScale.magnitude * _scalingTime;
            while (timePassed < _scalingTime)
            {
                _boxRoot.transform.localScale = Vector3.one * _scalingCurve.Evaluate(timePassed / _scalingTime);
                timePassed += Time.deltaTime;
                yield return null;
            }
            // Snaps to full size because the last frame of the loop stops short of t = 1.
            _boxRoot.transform.localScale = Vector3.one;
        }

    }
}
