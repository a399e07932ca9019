/*
 * Serializable link between a card type and its resource path, with a display duration defaulting
 * to 4 and click-to-skip on.
 */
using System;
using UnityEngine;

namespace BoardKings.Cards
{
[Serializable]
public class CardResource 
{
    public const float DEAFULT_CARD_DURATION = 4.0f;
    
    public BaseCardView Card { get; set; }
    public CardType CardType;
    public string ResourcePath;
    public float Duration = DEAFULT_CARD_DURATION;
    public bool ClickToSkip = true;
}
}
