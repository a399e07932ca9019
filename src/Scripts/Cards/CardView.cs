/*
 * Shows a card with a text amount. The first ShowCard finds the Text child if none is assigned,
 * and records its Shadow outlines and base colours. ShowCardWithAmount calls ShowCard, then writes
 * the number. Keys amounts get a short suffixed form and a colour from the number's description
 * type. Other resources get the plain digits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.GUI;
using BoardKings.Utils;

namespace BoardKings.Cards
{
public class CardView : BaseCardView
{
    // Unity UI inspector links
    [SerializeField] private Text               _amount;

    [SerializeField] private CardType           _type;

    private Shadow[] _shadows;
    private Color    _baseTextColor;
    private Color    _baseOutlineColor;

    [SerializeField] private Color              _inverseOutlineColor = Color.white;

    public override CardType CardType => _type;

    public override void ShowCard()
    {
        gameObject.SafeSetActive(true);
        
        if (_amount == null)
        {
            _amount = GetComponentInChildren<Text>();
        }
        
        if (_shadows == null && _amount != null)
        {
            _shadows = _amount.GetComponents<Shadow>();
            // This caching runs only while _shadows is null, so the base colours are the ones
            // present on the first show.
            _baseOutlineColor = _shadows[0].effectColor;
            _baseTextColor = _amount.color;
        }
    }

    public override void ShowCardWithAmount(long amount, GUI.ResourceChangeIndicator.ResourceType resourceType)
    {
        ShowCard();
        
        var numberDescriptionType = NumberUtils.DescriptionTypeForNumber(amount);
        
        if (resourceType == GUI.ResourceChangeIndicator.ResourceType.Keys)
        {
            _amount.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(amount);
            SetAmountColor(numberDescriptionType);
        }else
        {
            _amount.text = amount.ToString();
        }
    }

    public override void HideCard()
    {
        gameObject.SafeSetActive(false);
    }

    /// <summary>
    /// Sets number color based on the number ammount description type.
    /// </summary>
    /// <param name="numberDescriptionType">Type of the number.</param>
    private void SetAmountColor(NumberDescriptionType numberDescriptionType)
    {
        // The colour is derived from the recorded base text colour, not the current one, so
        // repeated calls do not compound.
        _amount.color = numberDescriptionType.NumberColor(_baseTextColor);
        
        if (_shadows != null)
        {
            // Amounts of QuadDrillion type and above switch every outline to _inverseOutlineColor;
            // smaller ones get the first outline's recorded colour back.
            var numberOutlineColor = (int) numberDescriptionType >= (int) NumberDescriptionType.QuadDrillion ? _inverseOutlineColor : _baseOutlineColor;
            
            foreach (var shadow in _shadows)
            {
                shadow.effectColor = numberOutlineColor;
            }
        }
    }
}
}
