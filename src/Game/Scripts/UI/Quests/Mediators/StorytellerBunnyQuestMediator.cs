/*
 * Connects the storyteller bunny view to the sticker book. A bubble click requests the sticker
 * album view with the storyteller trigger and clears the background highlight. Sticker state
 * changes refresh the view's new and lucky flags, and the sort signal raises this quest's
 * highlight. Purchase logic is inert, because the quest always counts as affordable and has no
 * price to display.
 */
using BoardKings.Stickerbook.Signals;
using BoardKings.GUI;
using BoardKings.GUI.StickerBook;
using BoardKings.StickerSystem.Services;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
  public class StorytellerBunnyQuestMediator : BaseBunnyQuestMediator
  {
    [Inject]
    public StorytellerBunnyQuestView StorytellerBunnyQuestView { get; private set; }
    [Inject]
    public StickerAlbumsViewRequestSignal StickerAlbumsViewRequestSignal { get; private set; }
    [Inject]
    public SetStorytellerSortSignal SetStorytellerSortSignal { get; private set; }
    [Inject]
    public HighlightBackgroundSignal HighlightBackgroundSignal { get; private set; }
    [Inject]
    public IStickerBookService StickerBookService { get; private set; }

    public override BaseBunnyQuestView MediatedBunnyQuestView
    {
      get { return StorytellerBunnyQuestView; }
    }

    #region AbstractMethods
    
    public override void OnRegister()
    {
      // Every subscription made here is undone in OnRemove.
      StorytellerBunnyQuestView.BubbleClicked += OnBubbleClicked;
      StickerBookService.OnNewStickersStateChange.AddListener( OnStickerNewState );
      SetStorytellerSortSignal.AddListener( SetQuestHighlight );
      // Passing the service lets the view seed its flags before any state-change event arrives.
      StorytellerBunnyQuestView.SetStickerBookService( StickerBookService );
      base.OnRegister();
    }

    public override void OnRemove()
    {
      StorytellerBunnyQuestView.BubbleClicked -= OnBubbleClicked;
      StickerBookService.OnNewStickersStateChange.RemoveListener( OnStickerNewState );
      SetStorytellerSortSignal.RemoveListener( SetQuestHighlight );
      base.OnRemove();
    }

    void OnBubbleClicked()
    {
      StickerAlbumsViewRequestSignal.Dispatch( new StickerAlbumViewRequestContext() { StickerBookOpenAlbumTriggerType = BoardKings.GUI.StickerBook.AnalyticsHelpers.StickerBookOpenAlbumTriggerType.StoryTeller } );
      // A null context is dispatched right after the album request.
      HighlightBackgroundSignal.Dispatch( null );
    }

    void OnStickerNewState()
    {
      // Reads both states fresh from the service on each change event and hands them to the view.
      var hasNewStickers = StickerBookService.BookContainsNewStickers();
      var containsLuckyGameStickers = StickerBookService.BookContainsHasLuckyMiniGameStickers();
      StorytellerBunnyQuestView.UpdateNotificationState( hasNewStickers, containsLuckyGameStickers );
    }

    void SetQuestHighlight()
    {
      // Passes this mediator's game object with both flags set to true.
      HighlightBackgroundSignal.Dispatch( new SortingOrderContext( gameObject, true, true ) );
    }

    protected override bool CanAffordQuest()
    {
      return true;
    }

    protected override void UpdateViewAffordability()
    {}

    #endregion
  }
}
