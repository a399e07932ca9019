/*
 * Drives an enemy's world-anchored UI widget: a progress fill, a countdown label pair, and an
 * animator for the timer state and an open/close bubble. Init must run first because it stores the
 * data, timer settings and reverse flag that later calls read, and it starts the per-frame
 * position coroutine. The countdown runs as a coroutine that ticks once per second, updates both
 * labels, and calls the optional completion callback at the end. Start, stop and reset use
 * IsTimerActive and the stored Coroutine handle so that only one countdown runs at a time.
 */
using System;
using System.Collections;
using BoardKings.Utils;
using MiniGames;
using MiniGames.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Layouts.Tool.MiniGames
{
	public class ToolMiniGameEnemyUi : MonoBehaviour
	{
        public RectTransform Rect;
        public GameObject Holder;
        public Animator Anim;
        
        [SerializeField]
        private Text _timerLable;
        [SerializeField]
        private Text _timerInnerLable;
        
        [SerializeField]
        private Image _progressLine;
        [SerializeField]
        private Image _background;
        public bool IsTimerActive;
        
        private Coroutine _corUpdatePos;
        private Coroutine _corCountDown;
        
        private Action _onComplete;
        
        private MiniGameEnemyData _data;
        private UiTimerData _timerData;
        
        private bool _isReversed;
        private bool _isOpen;

        /// <summary>
        /// The animator parameter hashes are computed once, so SetBool and SetTrigger avoid string
        /// lookups.
        /// </summary>
        private readonly static int HasTimerHash = Animator.StringToHash("hasTimer");
        private readonly static int OpenHash = Animator.StringToHash("open");
        private readonly static int CloseHash = Animator.StringToHash("close");
        
        public void Init(float canvasScaleFactor, Transform uiPoint, MiniGameEnemyData data, 
        RectTransform canvasRectTransform, MiniGameDataValues values, Action onComplete = null)
        {
	        _data = data;
	        _timerData = data.UiData.TimerData;
	        _onComplete = onComplete;
	        
	        SetColors(values);
	        
	        Anim.SetBool(HasTimerHash, data.UiData.TimerData.HaveTimer);
            
            // The labels show the full duration before any countdown starts, including when the
            // timer waits for a later trigger.
            UpdateTimerText(_timerData.SecondsTillRefresh);

            if (_data.UiData.TimerData.StartTimerTriggerType == EnemyTimerStartTriggerType.OnStart)
            {
	            StartTimer();
            }

            // The reverse flag must be set before SetProgressValues, which reads it. With
            // normalized 0, a reversed bar starts full.
            _isReversed = data.ProgressionData.IsReverse;
            SetProgressValues(0.0f, data.ProgressionData.StartValue);

            // Any earlier tracking coroutine is stopped so that a repeated Init does not leave two
            // loops writing the position.
            if (_corUpdatePos != null)
            {
	            StopCoroutine(_corUpdatePos);
            }
	        _corUpdatePos = StartCoroutine(ToolMiniGameHelper.UpdateUiPos(Rect, uiPoint, canvasScaleFactor, canvasRectTransform));
        }

        private void SetColors(MiniGameDataValues values)
        {
	        ImageUtils.SafeSetColor(_progressLine, values.ProgressColor);
        }

        /// <summary>
        /// This does nothing while a countdown is active, so repeated calls do not restart the
        /// count.
        /// </summary>
        public void StartTimer()
        {
	        if (!IsTimerActive)
	        {
		        IsTimerActive = true;
		        if (_corCountDown != null)
		        {
			        StopCoroutine(_corCountDown);
		        }
		        _corCountDown = StartCoroutine(CountDownProcess(_timerData));
	        }
        }
        
        /// <summary>
        /// Stopping keeps the last shown time. ResetTimer also sets the labels to zero.
        /// </summary>
        public void StopTimer()
        {
	        if (_corCountDown != null)
	        {
		        StopCoroutine(_corCountDown);
	        }
	        IsTimerActive = false;
        }
        
        public void ResetTimer()
        {
	        if (_corCountDown != null)
	        {
		        StopCoroutine(_corCountDown);
	        }
	        
	        IsTimerActive = false;
	        UpdateTimerText(0);
        }

        /// <summary>
        /// This restores the bar to its starting fill: empty, or full when reversed.
        /// </summary>
        public void ResetProgress()
        {
            SetProgressValues(0.0f, _data.ProgressionData.StartValue);
        }
        
        public void OnTimerComplete()
        {
	        IsTimerActive = false;
	        if (_onComplete != null)
	        {
		        _onComplete();
	        }
        }

        /// <summary>
        /// For example, with 3 seconds the labels show 2, 1 and 0 at one-second steps, and
        /// completion fires right after the last step. With zero or fewer seconds, completion fires
        /// immediately when the coroutine starts.
        /// </summary>
        private IEnumerator CountDownProcess(UiTimerData timerData)
        {
	        int targetSeconds = timerData.SecondsTillRefresh;
	        int currSec = 0;

	        while (currSec < targetSeconds)
	        {
		        yield return new WaitForSeconds(1);
		        currSec++;
		        UpdateTimerText(targetSeconds-currSec);
	        }

	        OnTimerComplete();
        }
        
        public void UpdateTimerText(int sec)
        {
	        TimeSpan timeSpan = TimeSpan.FromSeconds(sec);
	        string text = timeSpan.ToTimerDisplayFormat(false);
	        _timerLable.text = text;
	        _timerInnerLable.text = text;
        }

	    public void SetActive(bool isActive)
	    {
		    if (Holder != null)
		    {
			    Holder.SetActive(isActive);
		    }
	    }

	    public void SetProgressValues(float normalizedValue, float value)
	    {
		    // Only the normalized value sets the fill. For example, 0.25 gives a fill of 0.25
		    // normally, or 0.75 when the bar is reversed.
		    float val = _isReversed? (1-normalizedValue): normalizedValue;
		    
		    _progressLine.fillAmount = val;
	    }

	    public void OpenBuble()
	    {
		    // Each call flips the state, which starts closed. The first call fires open, the next
		    // fires close, and so on.
		    _isOpen = !_isOpen;
		    
		    if (_isOpen)
		    {
			    Anim.SetTrigger(OpenHash);
		    }
		    else
		    {
			    Anim.SetTrigger(CloseHash);
		    }
	    }
	    
        /// <summary>
        /// Hide and Show toggle the animator's GameObject. SetActive works separately on Holder.
        /// </summary>
        public void Hide()
        {
            Anim.gameObject.SetActive(false);
        }
        
        public void Show()
        {
            Anim.gameObject.SetActive(true);
        }
    }
}
