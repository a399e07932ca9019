/*
 * Tracks how far an enemy has been pushed toward its target. Hits add low or high damage to a
 * running value that starts at zero, and timer refreshes subtract points. Reached and normalized
 * checks compare that value with the absolute distance between the start and target values, so the
 * direction of the configured range does not matter.
 */
using DG.Tweening;
using MiniGames;
using MiniGames.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace BoardKings.Layouts.Tool.MiniGames
{
	public class ToolMiniGameEnemy: MonoBehaviour
	{
		[SerializeField]
		private MiniGameEnemyData _data;

		public float progressionValue;

		public void Init(MiniGameEnemyData data)
		{
			_data = data;
			Reset();
		}

		public void Reset()
		{
            progressionValue = 0;
		}
		
		public bool IsProgressionReached()
		{
			// For example, with start 100 and target 0, the delta is 100, so five high hits of 20
			// reach it.
			if (progressionValue >= GetPositiveDelta(_data.ProgressionData))
			{
				return true;
			}
			return false;
		}
		
		public float GetProgressionNormalizedValue()
		{
			// If start equals target, the float division yields infinity for positive progress and
			// NaN for zero.
			return progressionValue / GetPositiveDelta(_data.ProgressionData);
		}
		
		public float GetProgressionValue()
		{
			return progressionValue;
		}

		public void ApplyDamage(bool isHighResult)
		{
			int damage = isHighResult ? _data.DamageData.HighDamage : _data.DamageData.LowDamage;
			print("ApplyDamage: " + damage);
			progressionValue += damage;
		}

        public void DecreaseProgression()
        {
            // No clamping is applied, so progress can drop below zero.
            progressionValue -= _data.UiData.TimerData.RefreshPoints;
        }
        
        public float GetPositiveDelta(global::MiniGames.MiniGameReachProgression data)
        {
	        return Mathf.Max(data.TargetValue, data.StartValue) - Mathf.Min(data.TargetValue, data.StartValue);
        }
	}
}
