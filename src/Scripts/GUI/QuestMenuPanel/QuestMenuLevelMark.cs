/*
 * Sets up one level marker on the quest progress bar and later plays its "level reached" feedback.
 * InitalizeMark resets both animators, tints the mark, shows Level + 1 and an optional score. It
 * then picks a sprite, size and height from the level's first LevelUp reward: a "new layout" mark
 * hides the number and outline, and a plain level mark keeps them. LevelReached recolors the mark
 * and fires the one-shot animations. The RectTransform cached in Awake is what the levels
 * controller positions and reads to space marks.
 */
using System.Linq;
using BoardKings.Progression.Data;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuLevelMark : MonoBehaviour
    {
        [SerializeField] private Text _levelText;
        [SerializeField] private Text _scoreText;
        [SerializeField] private GameObject _scoreContainer;
        [SerializeField] private Animator _levelReachedAnimator;
        [SerializeField] private Animator _scoreAnimator;

        [SerializeField] private Image _levelMarkImage;
        [SerializeField] private Outline _levelMarkImageOutline;
        [SerializeField] private Sprite _newLayoutSprite;
        [SerializeField] private Sprite _levelSprite;
        [SerializeField] private float _heightOffsetLevelMark;
        [SerializeField] private float _heightOffsetLayoutMark;
        [SerializeField] private Vector2 _levelMarkSize;
        [SerializeField] private Vector2 _layoutMarkSize;

        private RectTransform _markRectTransform;

        public RectTransform MarkRectTransform
        {
            get { return _markRectTransform; }
        }

        /// <summary>
        /// Hashed once and shared, since both animators are driven by the same "Play" trigger.
        /// </summary>
        private static readonly int PlayHash = Animator.StringToHash("Play");

        private void Awake()
        {
            _markRectTransform = GetComponent<RectTransform>();
        }

        public void InitalizeMark(ProgressBarLevel levelData, bool showScore, Color markColor)
        {
            // Init animators
            _scoreAnimator.Rebind();
            // Rebind resets animator state, so a mark reused for a new set of levels does not keep
            // the pose of an animation it played earlier.
            _levelReachedAnimator.Rebind();

            // Color mark
            _levelMarkImage.color = markColor;

            // Level
            _levelText.text = (levelData.Level + 1).ToString();

            // Score
            GameObjectUtils.SafeSetActive(_scoreContainer, showScore);

            // Only the first LevelUp perk reward is considered, and FirstOrDefault gives null when
            // the level has none.
            var layoutReward = levelData.RewardsInLevel.FirstOrDefault(rewardInLevel => rewardInLevel.PerkType == BoardKings.LevelUp.Communication.UpgradePerkType.LevelUp);

            var markRectTransform = _levelMarkImage.rectTransform;
            Vector3 heightOffset = markRectTransform.localPosition;
            // A copy of the current position, so only y is replaced below and x and z are kept.
            var updatedPosition = new Vector3(heightOffset.x, heightOffset.y, heightOffset.z);
            bool isNewLayout = layoutReward != null && layoutReward.IsNewLayout;

            if (isNewLayout)
            {
                _levelMarkImage.sprite = _newLayoutSprite;
                // White replaces the markColor set above, so the layout sprite is shown untinted.
                _levelMarkImage.color = Color.white;
                markRectTransform.sizeDelta = _layoutMarkSize;
                updatedPosition.y = _heightOffsetLayoutMark;
            }
            else
            {
                _levelMarkImage.sprite = _levelSprite;
                markRectTransform.sizeDelta = _levelMarkSize;
                updatedPosition.y = _heightOffsetLevelMark;
            }

            markRectTransform.localPosition = updatedPosition;

            // Hide level when is new layout
            GameObjectUtils.SafeSetActive(_levelText.gameObject, !isNewLayout);

            // Disable outline for new layout mark
            _levelMarkImageOutline.enabled = !isNewLayout;

            // The text is written only when shown, so a hidden score keeps whatever text it had
            // before.
            if (showScore)
            {
                _scoreText.text = StringFormattingUtils.GetCommaCurrency(levelData.Score);
            }
        }

        public void LevelReached(Color newColor)
        {
            _levelMarkImage.color = newColor;

            // Need to enable animators first
            _levelReachedAnimator.enabled = true;
            // The triggers below are set only after the animators are enabled.
            _scoreAnimator.enabled = true;

            // And then play one shot animations
            _levelReachedAnimator.SetTrigger(PlayHash);
            _scoreAnimator.SetTrigger(PlayHash);
        }
    }
}
