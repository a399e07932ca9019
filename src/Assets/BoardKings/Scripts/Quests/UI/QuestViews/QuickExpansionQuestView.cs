/*
 * Gives the quick-expansion quest a view with no visuals of its own: every icon, colour, text,
 * funds and animation hook is an empty override.
 */
using BoardKings.Building;
using BoardKings.Economy;

namespace BoardKings.Quests
{
  public class QuickExpansionQuestView : BaseBuildingQuestView
  {
    #region Abstract

    /// <summary>
    /// Opening the bubble calls QuestBuyClick at once, so an open request goes straight to the
    /// mediator's purchase path without showing a bubble.
    /// </summary>
    public override void OpenBubble()
    {
      QuestBuyClick();
    }

    protected override void ApplyQuestIcon()
    {
    }

    protected override void ApplyColors( bool isEnabled )
    {
    }

    public override void UpdateAvailableFunds( BKResource availableFunds, int currentScore = 0 )
    {
    }

    protected override void ApplyQuestText()
    {
    }

    protected override void ApplyDefaultAnimatorState()
    {
    }

    protected override void UpdateAnimationHoveringState()
    {
    }

    protected override void UpdateAnimationBigQuestState()
    {
    }

    protected override void TriggerOpenAnimation()
    {
    }

    #endregion
  }
}
