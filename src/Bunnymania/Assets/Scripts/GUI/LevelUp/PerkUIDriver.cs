/*
 * Drives one perk card. Initialize sets the icon at native size, the three labels and their
 * colors, activates the card and snaps its animator to the default state. Appear, Hide and Enlarge
 * only fire animator triggers, so Initialize must run first.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.LevelUp
{
    public class PerkUIDriver : MonoBehaviour
    {
        [SerializeField] protected Animator _animator;
        [SerializeField] private Image _perkPicture;
        [SerializeField] protected Text _perkWhatNumberLabel;
        [SerializeField] protected Text _perkWhatLabel;
        [SerializeField] protected Text _perkWhyLabel;

        private readonly int HideHash = Animator.StringToHash("Hide");
        private readonly int ChooseHash = Animator.StringToHash("Choose");
        private readonly int AppearHash = Animator.StringToHash("Appear");

        public void Initialize(BasePerkPack perkPack,
            Color? whatNumberColor = null,
            string whatNumberText = null,
            string whatText = null,
            string whyText = null)
        {
            _perkPicture.sprite = perkPack.Sprite;
            _perkPicture.SetNativeSize();

            _perkWhatNumberLabel.text = whatNumberText;
            _perkWhatLabel.text = whatText;
            _perkWhyLabel.text = whyText;


            // Without a given number color, the number label uses the pack's whyColor, as the why
            // label does.
            _perkWhatNumberLabel.color = whatNumberColor.HasValue ? whatNumberColor.Value : perkPack.whyColor;
            _perkWhyLabel.color = perkPack.whyColor;

            gameObject.SafeSetActive(true);
            // Rebind and Update(0) clear any Hide or Choose state left from the card's previous
            // use.
            _animator.Rebind();
            _animator.Update(0);
        }

        public void Appear()
        {
            _animator.SetTrigger(AppearHash);
        }

        public void Hide()
        {
            _animator.SetTrigger(HideHash);
        }

        public void Enlarge()
        {
            _animator.SetTrigger(ChooseHash);
        }
    }
}
