/*
 * Unity view that shows the download notice: it registers with DownloadingStatsService on Awake
 * and unregisters on OnDestroy, and each Update advances an optional slide before raising
 * OnFrameUpdate, which drives the service. Showing or hiding either toggles the view object at
 * once or slides it over 0.25 s between two serialized Y positions, keeping the object active
 * until the slide ends. IsActive reports that object's own active flag, and the fallback label is
 * visible whenever the notice is not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.DownloadingStats
{
	public class DownloadingStatsTargetView : MonoBehaviour, IDownloadingStatsTarget
	{
		public event Action<IDownloadingStatsTarget> OnFrameUpdate;

		[SerializeField] 
		private Text _reportingLabel;
		[SerializeField] 
		private Placement _placement;
		[SerializeField] 
		private TextOptionOutput _textOutput;
	
		[SerializeField] 
		private GameObject _view;
		[SerializeField] 
		private AnimatedText _fallbackLabel;

		[SerializeField]
		private float viewAnimationFinishAnchoredPositionY;
		[SerializeField] 
		private float viewAnimationStartAnchoredPositionY;
	
		private RectTransform _rectTransform;
		private bool _isAnimated;
		private bool _isActive;
		private float _startY;
		private float _finishY;
		
		private float _startAnimationTime;

		private void Awake()
		{
			DownloadingStatsService.RegisterTarget(this);
		}

		private void Update()
		{
			if (_isAnimated)
			{
				var animatedPosition = Vector2.zero;
				
				// Progress over 0.25 s; Lerp clamps past 1, X stays 0, and on reaching 1 the
				// object takes its final active state.
				var time = (Time.realtimeSinceStartup - _startAnimationTime) / 0.25f;
				animatedPosition.y = Mathf.Lerp(_startY, _finishY, time);
				_rectTransform.anchoredPosition = animatedPosition;

				if (time >= 1.0f)
				{
					_isAnimated = false;
					_view.SetActive(_isActive);
				}
			}

			if(OnFrameUpdate != null)
				OnFrameUpdate(this);
		}

		private void OnDestroy()
		{
			OnFrameUpdate = null;
			DownloadingStatsService.UnRegisterTarget(this);
		}

		void IDownloadingStatsTarget.SetActive(bool isActive, bool isAnimated)
		{
			_isAnimated = isAnimated;
			_isActive = isActive;
			
			if (_isAnimated)
			{
				_rectTransform = _view.GetComponent<RectTransform>();
				// Showing slides from the start Y to the finish Y, hiding reverses it.
				_startY = isActive ? viewAnimationStartAnchoredPositionY : viewAnimationFinishAnchoredPositionY;
				_finishY = isActive ? viewAnimationFinishAnchoredPositionY : viewAnimationStartAnchoredPositionY;
				_rectTransform.anchoredPosition = new Vector2(0,_startY);
				_startAnimationTime = Time.realtimeSinceStartup;
				_view.SetActive(true);
			}
			else
			{
				_view.SetActive(_isActive);
			}

			if (_fallbackLabel != null)
			{
				_fallbackLabel.gameObject.SetActive(!isActive);
			}
		}
		
		void IDownloadingStatsTarget.SetData(string id, string assetName, string size)
		{
			// For example "Downloading New board [3MB]", upper-cased when the output option is
			// UpperCase.
			var result = id + " " + assetName + " [" + size + "]";
			_reportingLabel.text = (TextOptionOutput.UpperCase == _textOutput) ? result.ToUpper() : result;
		}

		Placement IDownloadingStatsTarget.GetPlacement
		{
			get { return _placement; }
		}

		bool IDownloadingStatsTarget.IsActive
		{
			get { return _view.activeSelf; }
		}
	}
}
