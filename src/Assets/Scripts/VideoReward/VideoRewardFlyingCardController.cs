/*
 * Each movement method first stops any floating, then tweens the card through CardTweener with the
 * shared curve and returns the tween's promise, so callers chain draw, float, reveal and hide in
 * order. Floating runs as a coroutine until the next movement, ResetCard, or the object's
 * deactivation.
 */
using System.Collections;
using BoardKings.Cards;
using RSG;
using UnityEngine;

namespace BoardKings.VideoReward
{
    /// <summary>
    /// The video card drawn from the deck: it flies to the player, floats while the video plays, turns to show its prize and hides back.
    /// </summary>
    public class VideoRewardFlyingCardController : MonoBehaviour
    {
        [SerializeField] private CardTweener _cardTweener;
        [SerializeField] private ConfigurableCardController _cardFace;
        [SerializeField] private AnimationCurve _movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        [SerializeField] private float _drawDuration = 0.5f;
        [SerializeField] private float _revealDuration = 0.4f;
        [SerializeField] private float _hideDuration = 0.3f;
        [SerializeField] private float _floatHeight = 0.1f;
        [SerializeField] private float _floatSpeed = 2f;

        /// <summary>
        /// Null whenever the card is not floating; StopFloating relies on that.
        /// </summary>
        private Coroutine _floatingCoroutine;

        public bool IsVisible
        {
            get { return gameObject.activeSelf; }
            // Deactivating the object also halts floating, since Unity stops a behaviour's
            // coroutines along with its object.
            set { gameObject.SetActive(value); }
        }

        public IPromise DrawCardFromDeck(Vector3 targetPosition, Quaternion targetRotation)
        {
            StopFloating();
            // The face is cleared so the drawn card shows no prize until RevealCardFace.
            _cardFace.Clear();
            return _cardTweener.TweenTo(targetPosition, targetRotation, _movementCurve, _drawDuration);
        }

        public IPromise RevealCardFace(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            StopFloating();
            _cardFace.SetCardData(cardData);
            return _cardTweener.TweenTo(targetPosition, targetRotation, _movementCurve, _revealDuration);
        }

        public void PlayFloatingAnimation()
        {
            StopFloating();
            // Floats the tweened card from wherever it stands now, not this object's own
            // transform.
            _floatingCoroutine = StartCoroutine(FloatCoroutine(_cardTweener.transform));
        }

        public IPromise PlayHidingAnimation()
        {
            StopFloating();
            // Hides the card by tweening it back to this controller's own position and rotation.
            return _cardTweener.TweenTo(transform.position, transform.rotation, _movementCurve, _hideDuration);
        }

        public void ResetCard()
        {
            StopFloating();
            _cardTweener.ResetToParent();
            _cardFace.Clear();
        }

        private void StopFloating()
        {
            if (_floatingCoroutine != null)
            {
                StopCoroutine(_floatingCoroutine);
                _floatingCoroutine = null;
            }
        }

        private IEnumerator FloatCoroutine(Transform card)
        {
            // With the defaults, the offset is sin(2t) × 0.1: it swings between −0.1 and +0.1
            // units around the captured base, completing one cycle about every 3.14 s.
            Vector3 basePosition = card.position;
            float startTime = Time.time;
            while (true)
            {
                card.position = basePosition + Vector3.up * (Mathf.Sin((Time.time - startTime) * _floatSpeed) * _floatHeight);
                yield return null;
            }
        }
    }
}
