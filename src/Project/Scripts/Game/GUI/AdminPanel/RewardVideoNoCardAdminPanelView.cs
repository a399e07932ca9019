/*
 * Admin button that plays an IronSource rewarded video when one is ready. Each click checks
 * availability, recolors and relabels the button to match, and shows the video only if one is
 * available.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
	public class RewardVideoNoCardAdminPanelView : MonoBehaviour
	{
		[SerializeField]
		private Button _button;
		[SerializeField]
		private Text _buttonText;
		[SerializeField]
		private Image _image;

		private bool _videoAvailability;
		
		private void OnEnable()
		{
			// Subscribing on enable and unsubscribing on disable keeps a single listener however
			// often the panel is toggled.
			this._button.onClick.AddListener(this.ButtonClicked);
		}
		
		private void OnDisable()
		{
			this._button.onClick.RemoveListener(this.ButtonClicked);
		}

		private void ButtonClicked()
		{
			if (this.CheckVideoAvailability())
			{
				IronSource.Agent.showRewardedVideo();
			}
		}

		private bool CheckVideoAvailability()
		{
			if (IronSource.Agent.isRewardedVideoAvailable())
			{
				this.SetButtonAppearance(true);
				return true;
			}
			this.SetButtonAppearance(false);
			return false;
		}
		
		/// <summary>
		/// The button keeps its last look until the next click, since availability is checked only
		/// then.
		/// </summary>
		private void SetButtonAppearance(bool videoAvailable)
		{
			if (videoAvailable)
			{
				this._image.color = Color.white;
				this._buttonText.text = "Play Reward Video without Card Animation";
			}
			else
			{
				this._image.color = Color.red;
				this._buttonText.text = "Reward Video is not AVAILABLE";
			}
			this._videoAvailability = videoAvailable;
		}
	}
}
