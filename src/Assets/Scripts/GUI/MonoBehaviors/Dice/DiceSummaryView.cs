/*
 * Shows a dice roll's per-die values and total on UI labels and plays a summary animation chosen
 * by die count, or a double/quadruple entry animation that stays up until EndDoubleAnimation
 * queues its exit. ShowDiceResult must run first, since it sets the flag that EndDoubleAnimation
 * checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace BoardKings.GUI
{
	public class DiceSummaryView : View
	{
		private const string DOUBLE_FACTOR_FORMAT = "X{0}";
		private const string DOUBLE_ENTRY_ANIMATION = "Double_Entry";
		private const string QUADRUPLE_ENTRY_ANIMATION = "Quadruple_Entry";
		private const string DOUBLE_EXIT_ANIMATION = "Double_Exit";
		private const string DICE_SUMMARY_ANIMATION = "DiceSummary_{0}Dice";

		#region SerializeFields
		[SerializeField]
		private float _diceSummaryAnimationSpeed = 1f;
		[SerializeField]
		private UnityEngine.Animation _animation;
		[SerializeField]
		private List<Text> _diceLables;
		[SerializeField]
		private Text _diceSummaryLable;
		[SerializeField]
		private Text _doubleBonusFactor;
		#endregion

		private float _animationTimer;
		private float _animationDuration;
		private bool _playingDouble;

		/// <summary>
		/// Each clip's state on the Animation component gets the configured speed once here, so
		/// every later Play of those clips runs at that speed.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			foreach(var a in _animation)
			{
				if(a as AnimationState != null)
				{
					(a as AnimationState).speed = _diceSummaryAnimationSpeed;
				}
			}
		}

		public void ShowDiceResult(List<byte> diceResults, bool isDouble, int? doubleBonusFactor)
		{
			if(doubleBonusFactor.HasValue)
			{
				_doubleBonusFactor.text = string.Format(DOUBLE_FACTOR_FORMAT, doubleBonusFactor.Value.ToString());
			}

			// The count is clamped to 1–5 and also picks the clip name, e.g. 3 dice plays
			// "DiceSummary_3Dice".
			var resultsCount = Mathf.Clamp(diceResults.Count, 1, 5);
			for(int i = 0; i < resultsCount; i++)
			{
				_diceLables[i].text = diceResults[i].ToString();
			}

			// The total sums every entry in diceResults, including any past the fifth label.
			_diceSummaryLable.text = diceResults.Sum(x => x).ToString();
			_playingDouble = isDouble;
			_animation.Stop();

			// A double entry plays only for exactly 2 or 4 dice; any other count clears the flag,
			// so EndDoubleAnimation later does nothing.
			if(_playingDouble && resultsCount == 2)
			{
				_animation.Play(DOUBLE_ENTRY_ANIMATION);
			}
			else if(_playingDouble && resultsCount == 4)
			{
				_animation.Play(QUADRUPLE_ENTRY_ANIMATION);
			}
			else
			{
				_playingDouble = false;
				_animation.Play(string.Format(DICE_SUMMARY_ANIMATION, resultsCount.ToString()));
			}
		}

		public void EndDoubleAnimation()
		{
			if(_playingDouble)
			{
				// The queued exit runs after the entry finishes, and its returned state is given
				// the same speed that Awake applied.
				var animState = _animation.PlayQueued(DOUBLE_EXIT_ANIMATION);
				animState.speed = _diceSummaryAnimationSpeed;
				_playingDouble = false;
			}
		}
	}
}
