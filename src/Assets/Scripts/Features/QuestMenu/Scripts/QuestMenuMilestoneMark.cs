/*
 * Shows one milestone marker on the quest progress bar. Initialize stores the entry, resets both
 * animators and picks the icon whose perk type matches, keeping the current sprite when none
 * matches. AnimateMarkReached shows the marker, fires the main animation and returns a promise
 * that a coroutine resolves after _animationDuration seconds, independent of the clip's length.
 */
using System.Collections;
using System.Linq;
using BoardKings.LevelUp.Communication;
using BoardKings.Progression.Communication;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuMilestoneMark : MonoBehaviour
    {
        /// <summary>
        /// Hashed once and shared by both animators as the trigger id.
        /// </summary>
        private static readonly int PlayHash = Animator.StringToHash("Play");

        [SerializeField] private Image _milestoneIcon;

        [SerializeField] private Animator _mainAnimator;
        [SerializeField] private Animator _scoreAnimator;
        [SerializeField] private Text _scoreText;

        /// <summary>
        /// Seconds before AnimateMarkReached resolves. If the object is deactivated first, Unity
        /// stops the coroutine and the promise stays pending.
        /// </summary>
        [SerializeField] private float _animationDuration = 0.9f;

        [SerializeField] private MilestoneSpriteToType[] _milestonesToTypes;

        public float SliderValue { get; set; }

        public ProgressBarEntry MilestoneProgressBarEntry
        {
            get { return _milestone; }
        }

        private ProgressBarEntry _milestone;

        public void Initialize(ProgressBarEntry milestone)
        {
            _milestone = milestone;

            // Rebind returns both animators to their default state, so a reused marker doesn't
            // keep the look of a previous play.
            _mainAnimator.Rebind();
            _scoreAnimator.Rebind();

            MilestoneSpriteToType? sprite = GetMilestoneSprite(milestone.PerkType);
            if (sprite != null)
            {
                _milestoneIcon.sprite = sprite.Value.MilestoneSprite;
            }
        }

        public void AnimateScore()
        {
            _scoreAnimator.enabled = true;
            _scoreAnimator.SetTrigger(PlayHash);
        }

        public IPromise AnimateMarkReached()
        {
            _mainAnimator.enabled = true;
            SetActive(true);
            _mainAnimator.SetTrigger(PlayHash);

            Promise promise = new Promise();
            StartCoroutine(DelayFinish(promise));
            return promise;
        }

        public void SetScoreText(int score)
        {
            _scoreText.text = StringFormattingUtils.GetCommaCurrency(score);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetNewXPosition(float x)
        {
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }

        private IEnumerator DelayFinish(Promise promise)
        {
            yield return new WaitForSeconds(_animationDuration);
            promise.Resolve();
        }

        /// <summary>
        /// The cast to nullable makes FirstOrDefault return null rather than a default struct when
        /// nothing matches. With duplicate types, the first entry wins.
        /// </summary>
        private MilestoneSpriteToType? GetMilestoneSprite(UpgradePerkType milestoneType)
        {
            if (_milestonesToTypes == null)
            {
                return null;
            }

            return _milestonesToTypes.Where(milestoneSprite => milestoneSprite.MilestoneType == milestoneType)
                                     .Cast<MilestoneSpriteToType?>()
                                     .FirstOrDefault();
        }

        [System.Serializable]
        private struct MilestoneSpriteToType
        {
            public UpgradePerkType MilestoneType;
            public Sprite MilestoneSprite;
        }
    }
}
