/*
 * Police refresh offer bunny view. It sets the buy label to the comma-formatted offer price and
 * shrinks the bubble through an animator flag once the bubble has been opened at least once.
 */
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Quests
{
  public class PoliceBunnyQuestView : BaseBunnyQuestView
  {
    protected static readonly int IsSmallerSizeAnimatorParam = Animator.StringToHash( "IsSmallerSize" );

    /// <summary>
    /// Stays false until the first OpenBubble, so closing before that leaves the size flag alone.
    /// </summary>
    bool _openedFirstTime = false;

    public override void Setup( BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel )
    {
      base.Setup( upgradeData, bunnyTransform, playerLevel );
      InternalSetup( bunnyTransform );
    }

    public void UpdatePoliceRefreshOfferPrice( int offerPrice )
    {
      _buyButtonText.text = StringFormattingUtils.GetCommaCurrency( offerPrice );
    }

    public override void CloseBubble()
    {
      base.CloseBubble();

      if( _openedFirstTime ) _questAnimator.SetBool( IsSmallerSizeAnimatorParam, true );
    }

    public override void OpenBubble()
    {
      base.OpenBubble();

      _openedFirstTime = true;
      // Opening always resets the bubble to full size.
      _questAnimator.SetBool( IsSmallerSizeAnimatorParam, false );
    }
  }
}
