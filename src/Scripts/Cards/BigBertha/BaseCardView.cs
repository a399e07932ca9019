using System;
using UnityEngine;

namespace BoardKings.Cards
{
[Serializable]
public abstract class BaseCardView : MonoBehaviour
{
    public abstract CardType CardType { get; }
    
    /// <summary>
    /// Shows card sprite with cards amount text.
    /// </summary>
    /// <param name="amount">What is the amount showed by the card.</param>
    /// <param name="resourceType">What is the type of resource of card.</param>
    public abstract void ShowCardWithAmount(long amount, GUI.ResourceChangeIndicator.ResourceType resourceType);
    
    /// <summary>
    /// Shows card by setting the GameObject to active and warms up needed stuff.
    /// </summary>
    public abstract void ShowCard();

    /// <summary>
    /// Hides card by setting GameObject to inactive.
    /// </summary>
    public abstract void HideCard();

    /// <summary>
    /// When reusing cards (showing the same card twice), this ensures any internal card animation is properly stopped.
    /// </summary>
    public virtual void StopCardInternalAnimations()
    {
        
    }
}
}
