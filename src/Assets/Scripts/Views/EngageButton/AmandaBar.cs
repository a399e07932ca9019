/*
 * Fills a bar with a player's name, score, resources text and avatar, and opens or closes it
 * through the Open and Close Animator triggers. The trigger names are hashed once into static
 * fields, so calls to SetTrigger avoid string lookups.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;

using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.EngageButton
{
    public class AmandaBar : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator = null;

        [SerializeField]
        private Text _carrotsText = null;

        [SerializeField]
        private Text _scoreText = null;

        [SerializeField]
        private Text _nameText = null;

        [SerializeField]
        private Image _flatAvatarImage = null;

        private static readonly int AnimatorTriggerOpen = Animator.StringToHash("Open");
        private static readonly int AnimatorTriggerClose = Animator.StringToHash("Close");
        
        public void Open()
        {
            _animator.SetTrigger(AnimatorTriggerOpen);
        }

        public void Close()
        {
            _animator.SetTrigger(AnimatorTriggerClose);
        }

        public void SetData(MinglePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            // The texts are set immediately. The avatar is applied whenever the loader invokes
            // UpdateSprite, which is pointed at ApplySprite here.
            IProfilePictureLoader profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
            profilePictureLoader.UpdateSprite = ApplySprite;

            _nameText.text = player.Name;
            _scoreText.text = player.Score.ToString();
            _carrotsText.text = player.Resources.Keys.ToString();
        }

        private void ApplySprite(Sprite sprite)
        {
            _flatAvatarImage.sprite = sprite;
        }
    }
}
