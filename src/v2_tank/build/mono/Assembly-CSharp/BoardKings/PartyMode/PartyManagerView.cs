/*
 * Party visuals driven by the mediator. It sets global shader values for darkness and for the
 * party dots texture, fades the darkness in, and creates the disco ball on first use. Because the
 * values are global, they affect every shader that reads them, and setup resets darkness to 0. The
 * tile colors are exposed for the path tile controller. CleanUp destroys the disco ball, and the
 * next show rebuilds it.
 */
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BoardKings.PartyMode
{
	public class PartyManagerView : View
	{
		[SerializeField]
		private string _discoBallLoadPath;

		[SerializeField]
		private Texture2D _discoDots;

		/// <summary>
		/// Second component of the _PartyDots values vector, which is scale first and then speed.
		/// </summary>
		[SerializeField]
		private float _discoDotsSpeed = 3f;

		[SerializeField]
		private float _discoDotsScale = 0.12f;

		[SerializeField]
		private List<Color> _tilePartyColors;

		/// <summary>
		/// Target of the fade-in. Setting it to 0 keeps the scene undimmed during a party.
		/// </summary>
		[SerializeField]
		private float _maximumDarknessLevel = 0.5f;

		[SerializeField]
		private float _darknessAnimationDuration = 1f;

		[SerializeField]
		private Color _darknessColor;

		private GameObject _discoBall;

		public List<Color> TilePartyColors
		{
			get
			{
				return _tilePartyColors;
			}
		}

		/// <summary>
		/// Lazily loads the prefab from Resources, parents it under this view with an identity
		/// local transform, and caches it until CleanUp.
		/// </summary>
		private GameObject DiscoBall
		{
			get
			{
				if (_discoBall == null)
				{
					_discoBall = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(_discoBallLoadPath));
					_discoBall.transform.SetParent(base.transform);
					_discoBall.transform.localPosition = Vector3.zero;
					_discoBall.transform.localRotation = Quaternion.identity;
					_discoBall.transform.localScale = Vector3.one;
				}
				return _discoBall;
			}
		}

		[PostConstruct]
		public void Initialize()
		{
			Shader.SetGlobalColor("_DurkGlobalColor", _darknessColor);
			SetGlobalPartyDotsTexture();
			// Starts undimmed, so a previous global darkness value does not persist.
			SetDarkness(0f);
		}

		public void CleanUp()
		{
			// Unity's overloaded == treats a destroyed object as null, so an already destroyed
			// ball is skipped.
			if (!(_discoBall == null))
			{
				UnityEngine.Object.Destroy(_discoBall);
				_discoBall = null;
			}
		}

		public void ShowHideDiscoBall(bool show)
		{
			GameObjectUtils.SafeSetActive(DiscoBall, show);
		}

		/// <summary>
		/// Stopping all of this view's coroutines first keeps a running fade-in from overwriting a
		/// later reset. Turning on fades from 0 to the maximum level over the animation duration.
		/// Turning off drops to 0 at once.
		/// </summary>
		public void ToggleDarkness(bool on)
		{
			StopAllCoroutines();
			if (on)
			{
				StartCoroutine(AnimateDarkness(0f, _maximumDarknessLevel));
			}
			else
			{
				SetDarkness(0f);
			}
		}

		private IEnumerator AnimateDarkness(float from, float to)
		{
			yield return StartCoroutine(ToolAnimations.EvalueteValue(_darknessAnimationDuration, delegate(float progress)
			{
				// Mathf.Lerp clamps progress to the range 0 to 1. For example, with a maximum of
				// 0.5, progress 0.5 gives a darkness of 0.25.
				SetDarkness(Mathf.Lerp(from, to, progress));
			}, null));
		}

		private void SetDarkness(float value)
		{
			Shader.SetGlobalFloat("_DurkGlobalVal", value);
		}

		private void SetGlobalPartyDotsTexture()
		{
			Shader.SetGlobalTexture("_PartyDots", _discoDots);
			Shader.SetGlobalVector("_PartyDotsValues", new Vector4(_discoDotsScale, _discoDotsSpeed, 0f, 0f));
		}
	}
}
