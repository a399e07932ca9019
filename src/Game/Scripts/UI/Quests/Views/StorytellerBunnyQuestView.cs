/*
 * Animates the storyteller bunny by cycling named animation sequences. Enabling the view starts
 * the sequence named None. Each time a sequence finishes, all of them are disabled and the next
 * one is picked from the new-sticker and lucky-sticker flags. SetStickerBookService seeds those
 * flags and UpdateNotificationState replaces them, so a change appears only when the current
 * sequence ends. The bubble overrides are empty; clicks reach the mediator through OnBubbleClicked
 * and the BubbleClicked event.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using BoardKings.Building;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.Quests
{
  public class StorytellerBunnyQuestView : BaseBunnyQuestView
  {
    /// <summary>
    /// Raised by OnBubbleClicked; the storyteller mediator subscribes to it.
    /// </summary>
    public event Action BubbleClicked;

    /// <summary>
    /// These must equal the GameObject names of entries in animationSequences, because sequences
    /// are looked up by name.
    /// </summary>
    const string ALL_ANIMATIONS = "AllAnimations";
    const string NEW_ANIMATIONS = "NewAnimations";
    const string LUCKY_ANIMATIONS = "LuckyAnimations";
    const string NONE_ANIMATIONS = "None";

    [SerializeField]
    List<AnimationsSequence> animationSequences = new List<AnimationsSequence>();

    AnimationsSequence _currentAnimation;

    bool _hasNew;
    bool _hasLucky;
    IStickerBookService StickerBookService;

    public override void Setup( BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel )
    {
      base.Setup( upgradeData, bunnyTransform, playerLevel );
      InternalSetup( bunnyTransform );
    }

    public void SetStickerBookService( IStickerBookService stickerBookService )
    {
      StickerBookService = stickerBookService;
      
      if( StickerBookService != null )
      {
	      // A null service leaves both flags at their current values.
	      _hasNew = StickerBookService.BookContainsNewStickers();
	      _hasLucky = StickerBookService.BookContainsHasLuckyMiniGameStickers();
      }
    }

    public void OnBubbleClicked()
    {
      BubbleClicked.SafeInvoke();
    }

    public void UpdateNotificationState( bool hasNotification, bool hasLuckySticker )
    {
      // The flags are only stored here; the visible sequence changes when the current one
      // finishes.
      _hasNew = hasNotification;
      _hasLucky = hasLuckySticker;
    }

    #region MonoBehaviour

    /// <summary>
    /// Subscribed in Awake and released in OnDestroy, so the handlers last for the object's
    /// lifetime, across enable and disable cycles.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      foreach( var a in animationSequences )
      {
        a.SequenceFinished += OnSequenceFinished;
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      foreach( var a in animationSequences )
      {
        a.SequenceFinished -= OnSequenceFinished;
      }
    }

    private void DisableAllAnimation()
    {
      foreach( var animation in animationSequences )
      {
        animation.gameObject.SetActive( false );
      }
    }

    void OnSequenceFinished()
    {
      DisableAllAnimation();

      // Both flags pick AllAnimations, a single flag picks NewAnimations or LuckyAnimations, and
      // neither picks None. For example, new stickers without lucky ones play NewAnimations.
      if( _hasNew && _hasLucky )
      {
        _currentAnimation = animationSequences.Find( x => x.name.Equals( ALL_ANIMATIONS ) );
      }
      else if( _hasNew )
      {
        _currentAnimation = animationSequences.Find( x => x.name.Equals( NEW_ANIMATIONS ) );
      }
      else if( _hasLucky )
      {
        _currentAnimation = animationSequences.Find( x => x.name.Equals( LUCKY_ANIMATIONS ) );
      }
      else
      {
        _currentAnimation = animationSequences.Find( x => x.name.Equals( NONE_ANIMATIONS ) );
      }

      _currentAnimation.gameObject.SetActive( true );
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      DisableAllAnimation();
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // Always starts with None whatever the flags are; the flagged sequence appears only after
      // this one finishes.
      _currentAnimation = animationSequences.Find( x => x.name.Equals( NONE_ANIMATIONS ) );
      _currentAnimation.gameObject.SetActive( true );
    }

    #endregion

    #region BaseBunnyQuestView
    
    protected override void InternalDisableQuestView()
    {}

    protected override void InternalEnableQuestView()
    {}

    protected override void ApplyColors( bool isEnabled )
    {}

    protected override void ShowClosedState()
    {}

    protected override void ShowOpenedState()
    {}

    /// <summary>
    /// Empty, so the bubble never opens or closes visually.
    /// </summary>
    public override void CloseBubble()
    {}

    public override void OpenBubble()
    {}

    protected override void TriggerCloseAnimation()
    {}

    protected override void TriggerOpenAnimation()
    {}

    #endregion
  }
}
