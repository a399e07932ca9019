/*
 * Lets a trial change the item body shown by the resource fly animation. OverrideAnimatedPrefab
 * clones the captured source prefab, attaches the given body to every body slot, and installs the
 * inactive clone as _animatedPrefab.
 */
using BoardKings.Effects;
using BoardKings.Tournament.Data;
using BoardKings.Tournament.Effects;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Effects
{
	public class TrialResourcesAnimationMediator : BasicResourcesAnimationMediator<TrialResourcesAnimationView>
	{
	}

	public class TrialResourcesAnimationView : BasicResourcesAnimationView
	{
		private AnimationResourceControl _prefabToUse;

		public void OverrideAnimatedPrefab(GameObject itemBodyPrefab)
		{
			// The source is captured only once, so later calls build from the same prefab instead
			// of stacking bodies on an earlier clone.
			if (_prefabToUse.IsNull())
			{
				_prefabToUse = _animatedPrefab;
			}
			var trialPrefab = Instantiate(_prefabToUse) as TrialAnimationResourceControl;

			if (trialPrefab == null)
			{
				return;
			}
			trialPrefab.ApplyObjectToAllBodies(itemBodyPrefab);

			_animatedPrefab = trialPrefab;
			trialPrefab.gameObject.SetActive(false);
		}
	}
}
