/*
 * Shows floating amount indicators above world pivots for resource rewards and damage, drawing
 * instances from a pool built from one prefab. SetUpDefinition supplies the settings; Initialize
 * must follow it to create the pool and a reward-type lookup, and only then can the Indicate
 * methods run. Each indicator goes back to the pool when its Indicate callback fires.
 */
using UnityEngine;
using System.Collections.Generic;
using BoardKings.MissonQuest;

namespace BoardKings.Platformer
{
	public class PlatformerCanvas : MonoBehaviour
	{
		[SerializeField] private PlatformerAvatar _avatar;
		[SerializeField] private PlatformerResourceIndication _indicationPrefab;
		private Dictionary<MissionRewardType, PlatformerWorldCanvasDefinition.IndicationSetting> _indicationDictionary = new Dictionary<MissionRewardType, PlatformerWorldCanvasDefinition.IndicationSetting>();

		private PlatformerWorldCanvasDefinition _canvasDefinition;

		private FastPool _indicationPool;

		private void Awake()
		{
			// Hides the template placed in the scene.
			_indicationPrefab.gameObject.SetActive(false);
		}

		public void SetUpDefinition(PlatformerWorldCanvasDefinition canvasDefinition)
		{
			_canvasDefinition = canvasDefinition;
		}

		public void Initialize()
		{
			_indicationPool = FastPoolManager.GetPool(_indicationPrefab, true);
			_indicationPool.NotificationType = PoolItemNotificationType.NONE;
			_indicationPool.ParentOnCache = false;

			// When several settings share a reward type, the first one listed is kept.
			foreach (PlatformerWorldCanvasDefinition.IndicationSetting indicationSetting in _canvasDefinition.IndicationSettings)
			{
				if (!_indicationDictionary.ContainsKey(indicationSetting.RewardType))
				{
					_indicationDictionary.Add(indicationSetting.RewardType, indicationSetting);
				}
			}
		}

		/// <summary>
		/// Reward types without a setting show nothing.
		/// </summary>
		public void IndicateResource(MissionRewardType rewardType, long amount, Transform pivot)
		{
			PlatformerWorldCanvasDefinition.IndicationSetting settings;
			if (_indicationDictionary.TryGetValue(rewardType, out settings))
			{
				Indicate(settings, amount, pivot, 1f, true);
			}
		}

		/// <summary>
		/// Damage uses its own setting, three times the scale and no delay.
		/// </summary>
		public void IndicateDamage(long amount, Transform pivot)
		{
			Indicate(_canvasDefinition.DamageIndicationSettings, amount, pivot, 3f, false);
		}

		private void Indicate(PlatformerWorldCanvasDefinition.IndicationSetting settings, long amount, Transform pivot, float scaleFactor, bool withDelay)
		{
			PlatformerResourceIndication indication = _indicationPool.FastInstantiate<PlatformerResourceIndication>(transform);

			indication.SetAmount(amount);
			indication.SetSettings(settings);
			indication.SetScale(scaleFactor);

			// The completion callback returns this very instance to the pool.
			indication.Indicate(pivot, withDelay, () => {
				IndicationDispose(indication);
			});
		}

		private void IndicationDispose(PlatformerResourceIndication indication)
		{
			_indicationPool.FastDestroy(indication);
		}
	}
}
