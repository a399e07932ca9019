/*
 * Runs a mayor chat bubble built from child story objects under a Stories container, shown one at
 * a time, with an optional pager of colored dots. Enabling the view starts a coroutine that waits
 * for the bubble's open animation, then loops, waiting each story's animator state length before
 * advancing; Skip and Restart stop and restart that loop. The first wrap back to story 0 reveals
 * the auxiliary buttons loaded from Resources, and every wrap counts toward the limit Skip uses to
 * close. Close plays the close trigger, waits its length and destroys the object.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BoardKings.Utils;

namespace BoardKings.DependencyBunnies
{
    public class MayorChatView : View, IPointerClickHandler
	{
		/// <summary>
		/// Skip closes once _resetCount exceeds this, so from the eleventh wrap on; the auto-play
		/// loop never checks it.
		/// </summary>
		private const int MAX_RESET_AMOUNT = 10;
		private const float BUBBLE_Y_OFFSET = 120f;      //120 pixel difference
		private const string STORIES_CONTAINER_NAME = "Stories";
		private const string PAGER_NAME = "Pager";
		private const string CHAT_BUTTONS_PATH = "MayorChat/ChatButtons";
		
		private static readonly int ANIMATOR_TRIGGER_CLOSE = Animator.StringToHash("Close");

		private GameObject[] _stories;
		private Image[] _pagers;
		private int _currStoryIndex;
		private Coroutine _autoPlayStoriesRoutine;
		private Transform _storiesContainer;
		private Animator _bubbleAnimator;
		/// <summary>
		/// Stays set once closing starts, so repeated Close calls never start a second close
		/// coroutine.
		/// </summary>
		private bool _isClosing;
		private int _resetCount;
		private MayorChatButtons _chatButtons;

		private readonly Color32 _pagerOnColor = new Color32(255, 201, 56, 255);
		private readonly Color32 _pagerOffColor = new Color32(206, 206, 206, 255);
		
		public bool HasStoryEnded { get; private set; }
		public bool IsInitialized { get; private set; }
		
		public void Close()
		{
			if (_isClosing)
			{
				return;
			}
			StartCoroutine(CloseInternal());
		}

		public void Skip()
		{
			// Advancing first and then restarting the loop gives the new story its full animation
			// time instead of the rest of the old wait.
			PlayNextStory(_currStoryIndex + 1);
			RestartChatRoutine();
			if (_resetCount > MAX_RESET_AMOUNT)
			{
				Close();
			}
		}
		
		public void Restart()
		{
			PlayNextStory(0);
			RestartChatRoutine();
		}

		protected override void Awake()
		{
			base.Awake();
			_bubbleAnimator = GetComponent<Animator>();
			InitStories();
			InitPagers();
			AddAuxilaryButtons();
		}

		private IEnumerator CloseInternal()
		{
			_isClosing = true;
			GameObjectUtils.SafeDestroyGameObject(_chatButtons);
			if (_bubbleAnimator != null)
			{
				_bubbleAnimator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
				// The length is read right after setting the trigger, from whatever state layer 0
				// reports at that moment.
				float closeAnimationTime = _bubbleAnimator.GetCurrentAnimatorStateInfo(0).length;
				yield return new WaitForSeconds(closeAnimationTime);
			}
			Destroy(gameObject);
		}

		private void InitPagers()
		{
			Transform pagerTransform = transform.Find(PAGER_NAME);
			if (pagerTransform == null)
			{
				return;
			}

			int size = pagerTransform.childCount;
			// With zero or one dot there is nothing to page through, so the pager is hidden and
			// _pagers stays null, which SetPageActive checks.
			if (size <= 1)
			{
				pagerTransform.gameObject.SetActive(false);
				return;
			}
			_pagers = new Image[size];
			for (int i = 0; i < size; i++)
			{
				_pagers[i] = pagerTransform.GetChild(i).GetComponent<Image>();
				_pagers[i].color = _pagerOffColor;
			}
		}

		private void InitStories()
		{
			_storiesContainer = transform.Find(STORIES_CONTAINER_NAME);
			if (_storiesContainer == null)
			{
				// Without a Stories container the bubble destroys itself and IsInitialized stays
				// false, which the mediator reports as a load error on disable.
				Destroy(this.gameObject);
				return;
			}
			int size = _storiesContainer.childCount;
			_stories = new GameObject[size];
			for (int i = 0; i < size; i++)
			{
				var story = _storiesContainer.GetChild(i).gameObject;
				_stories[i] = story;

				story.SetActive(false);
			}
			IsInitialized = true;
		}


        protected override void Start()
        {
            base.Start();
            var rect = GetComponent<RectTransform>();
            if (rect == null)
            {
                return;
            }

            // Shifts the bubble up by BUBBLE_Y_OFFSET (120) anchored units, once per instance.
            rect.anchoredPosition += new Vector2(0, BUBBLE_Y_OFFSET);
        }

        protected override void OnDisable()
		{
			base.OnDisable();
			if (_autoPlayStoriesRoutine != null)
			{
				StopCoroutine(_autoPlayStoriesRoutine);
			}

			if (_stories == null)
			{
				return;
			}

			// Hides every story so the next OnEnable starts with only story 0 turned on.
			foreach (var story in _stories)
			{
				story.SetActive(false);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Each enable clears HasStoryEnded and sets the current index back to 0 through
			// SetPageActive.
			HasStoryEnded = false;
			SetPageActive(0, true);
			_autoPlayStoriesRoutine = StartCoroutine(OpenChatAndPlay());
		}

		private void SetPageActive(int index, bool isActive)
		{
			_currStoryIndex = index;
			_stories[index].SetActive(isActive);
			if (_pagers != null)
			{
				_pagers[index].color = isActive ? _pagerOnColor : _pagerOffColor;
			}
		}

		private IEnumerator OpenChatAndPlay()
		{
			if (_bubbleAnimator != null)
			{
            	float openAnimationTime = _bubbleAnimator.GetCurrentAnimatorStateInfo(0).length;
    			yield return new WaitForSeconds(openAnimationTime);
			}
			
			// The loop replaces the opener in _autoPlayStoriesRoutine, so RestartChatRoutine and
			// OnDisable stop the loop rather than the finished opener.
			_autoPlayStoriesRoutine = StartCoroutine(PlayChatRoutine());
		}

		private void RestartChatRoutine()
		{
			// If this runs during the opening wait, it stops the opener and starts the loop at
			// once.
			StopCoroutine(_autoPlayStoriesRoutine);
			_autoPlayStoriesRoutine = StartCoroutine(PlayChatRoutine());
		}

        private IEnumerator PlayChatRoutine()
        {
	        while (true)
	        {
		        yield return WaitUntilStoryEnds();
				PlayNextStory(_currStoryIndex + 1);
	        }
        }

        private IEnumerator WaitUntilStoryEnds()
        {
            // A story without an Animator ends without waiting for any animation, so the loop
            // moves straight on.
            Animator animator = _stories[_currStoryIndex].GetComponent<Animator>();
            if (animator == null)
            {
                yield break;
            }

            float animationTime = animator.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(animationTime);
        }

        private void PlayNextStory(int nextStoryIndex)
		{
			SetPageActive(_currStoryIndex, false);

			_currStoryIndex = nextStoryIndex;
			// The index wraps: with 3 stories and current index 2, passing 3 gives 0, which counts
			// as one full pass.
			_currStoryIndex %= _stories.Length;
			if( _currStoryIndex == 0)
			{
				// The buttons are revealed only on the first wrap; HasStoryEnded then stays true
				// until the next OnEnable.
				if (HasStoryEnded == false)
				{
					SetAuxilaryButtonsVisibility(true);
				}

				HasStoryEnded = true;
				_resetCount++;
			}
			SetPageActive(_currStoryIndex, true);
		}
		
		private void SetAuxilaryButtonsVisibility(bool isVisible)
		{
			if (_chatButtons != null)
			{
				GameObjectUtils.SafeSetActive(_chatButtons.gameObject, isVisible);
			}
		}

		private void AddAuxilaryButtons()
		{
			// The buttons are parented to the bubble without keeping world position; their close
			// and restart actions call back into Close and Restart.
			_chatButtons = Instantiate(Resources.Load<MayorChatButtons>(CHAT_BUTTONS_PATH), transform, false);
			if (_chatButtons != null)
			{
				_chatButtons.RegisterActions(Close, Restart);
			}
			// Hidden until the first full pass through the stories.
			SetAuxilaryButtonsVisibility(false);
		}

		
		public void OnPointerClick(PointerEventData eventData)
		{
			Skip();
		}
    }
}
