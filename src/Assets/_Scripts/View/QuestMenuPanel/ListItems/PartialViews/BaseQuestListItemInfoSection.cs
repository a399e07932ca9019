/*
 * Shows two avatar images, before and after an upgrade, whose sprites arrive later through
 * promises. Subclasses fill their own text fields and then call PopulateImages. That call hides
 * both images and turns on the optional loading effects. As each promise resolves, the matching
 * image is filled and shown and its effect is turned off. The two promises are handled
 * independently, so either avatar may appear first.
 */
using UnityEngine;

using UnityEngine.UI;

using RSG;



namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews{

	public class BaseQuestListItemInfoSection : MonoBehaviour {

		[SerializeField] Image _avatarPreUpgradeImage;
		[SerializeField] Image _avatarPostUpgradeImage;

		[SerializeField] [Tooltip("This gameobject will be turned on as long as the sprite image is still loading")]
		GameObject _preUpgardeSpriteLoadingEffect;
		[SerializeField] [Tooltip("This gameobject will be turned on as long as the sprite image is still loading")]
		GameObject _postUpgardeSpriteLoadingEffect;

		GameObject _cachedPreUpgradeImageGameObject;
		GameObject _cachedPostUpgradeImageGameObject;

		/// <summary>
		/// Fetches the image's game object on first access and reuses it afterwards, so the avatar
		/// image field must be assigned before any populate call.
		/// </summary>
		GameObject CachedPreUpgradeImageGameObject{
			get{
				if (_cachedPreUpgradeImageGameObject == null){
					_cachedPreUpgradeImageGameObject = _avatarPreUpgradeImage.gameObject;
				}
				return _cachedPreUpgradeImageGameObject;
			}
		}

		GameObject CachedPostUpgradeImageGameObject{
			get{
				if (_cachedPostUpgradeImageGameObject == null){
					_cachedPostUpgradeImageGameObject = _avatarPostUpgradeImage.gameObject;
				}
				return _cachedPostUpgradeImageGameObject;
			}
		}

		protected void PopulateImages(IPromise<Sprite> preUpgradeSpritePromise, IPromise<Sprite> postUpgradeSpritePromise){
			// Hiding both images first means a reused list item never shows the previous item's
			// avatars while the new sprites load.
			CachedPreUpgradeImageGameObject.SetActive(false);
			CachedPostUpgradeImageGameObject.SetActive(false);

			SetLoadingEnabledIfEffectExists(_preUpgardeSpriteLoadingEffect, true);
			SetLoadingEnabledIfEffectExists(_postUpgardeSpriteLoadingEffect, true);

			// Only a resolved promise runs this callback. If a promise never resolves or is
			// rejected, that image stays hidden and its loading effect stays on.
			preUpgradeSpritePromise.Then(sprite => {
				ApplyPreUpgradeAvatar(sprite);
			});

			postUpgradeSpritePromise.Then(sprite => {
				ApplyPostUpgradeAvatar(sprite);
			});
		}

		void ApplyPreUpgradeAvatar(Sprite avatar){
			SetAvatarSprite(_avatarPreUpgradeImage, avatar);
			SetLoadingEnabledIfEffectExists(_preUpgardeSpriteLoadingEffect, false);
			CachedPreUpgradeImageGameObject.SetActive(true);
		}

		void ApplyPostUpgradeAvatar(Sprite avatar){
			SetAvatarSprite(_avatarPostUpgradeImage, avatar);
			SetLoadingEnabledIfEffectExists(_postUpgardeSpriteLoadingEffect, false);
			CachedPostUpgradeImageGameObject.SetActive(true);
		}

		/// <summary>
		/// A null sprite turns off the Image component, although ApplyPre/PostUpgradeAvatar still
		/// activate its game object.
		/// </summary>
		void SetAvatarSprite(Image image, Sprite avatar){
			image.enabled = avatar != null;
			image.sprite = avatar;
		}

		/// <summary>
		/// The loading effects are optional inspector references, so a missing one is skipped
		/// instead of throwing.
		/// </summary>
		void SetLoadingEnabledIfEffectExists(GameObject loadingEffectGameObject, bool value){
			if (loadingEffectGameObject == null){
				return;
			}
			loadingEffectGameObject.SetActive(value);
		}
	}



}
