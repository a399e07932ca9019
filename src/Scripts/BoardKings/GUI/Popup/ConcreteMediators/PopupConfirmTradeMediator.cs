/*
 * Runs the popup that asks the player to confirm a sticker trade. Each time it is shown, the main
 * text is rebuilt from the duplicates model: a fixed first line, then a saved-stars row and a
 * lost-stars row that appear only when their counts are positive. Confirm answers the context's
 * promise with true, runs the base click handling and closes the popup. Cancel and back answer it
 * with false before the base back handling runs.
 */
using System;
using StickerSystem.Services;
using UnityEngine;
using BoardKings.GUI.Popup;

public class PopupConfirmTradeMediator : BasePopupMediator
{
    private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
    private const string CANCEL_BUTTON_NAME = "CancelButton";
    private const string CONFIRM_POPUP_MAIN_TEXT_NAME = "ConfirmPopupMainText";

    private const string CONFIRM_POPUP_MAIN_VALUE = "You have more stars than you need!";
    private const string CONFIRM_POPUP_SECOND_ROW_VALUE = "stars will be saved";
    private const string CONFIRM_POPUP_THIRD_ROW_VALUE = "stars will be lost";

    [Inject]
    public PopupConfirmTradeView PopupConfirmTradeView
    {
        get;
        set;
    }

    [Inject]
    public IStickerBookDuplicatesModel StickerBookDuplicatesModel
    {
        get;
        set;
    }

    private PopupType _popupType;
    private string _loggerPrefix;

    protected override void OnInitialize()
    {
        var popupConfig = new PopupConfig();
        popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnButtonClicked);
        popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnBackClicked);
        popupConfig.ApplyToPopup(PopupConfirmTradeView);
        IsAudioPlayedOnButtonClick = true;
    }

    protected override void OnPopupShown(PopupView source)
    {
        // Text is built on each show rather than in OnInitialize, so the star counts come from the
        // model's values at that moment.
        base.OnPopupShown(source);

        var popupConfig = new PopupConfig();
        popupConfig.SetText(CONFIRM_POPUP_MAIN_TEXT_NAME, GetConfirmationText());
        popupConfig.ApplyToPopup(PopupConfirmTradeView);
    }

    private String GetConfirmationText()
    {
        return string.Format("{0}{1}{2}", CONFIRM_POPUP_MAIN_VALUE, GetSavedStarsText(), GetLostStarsText());
    }

    private String GetSavedStarsText()
    {
        // Saved stars are the selected stars the conversion does not use: 10 selected and 7 used
        // gives "\n3 stars will be saved", and 0 or less gives no row.
        var starsToBeSaved = StickerBookDuplicatesModel.TotalSelectedStars -
                             StickerBookDuplicatesModel.GetCurrentConversionResult().TotalUsedStars;
        if (starsToBeSaved > 0)
        {
            return string.Format("\n{0} {1}", starsToBeSaved, CONFIRM_POPUP_SECOND_ROW_VALUE);
        }
        return string.Empty;
    }

    private String GetLostStarsText()
    {
        // Lost stars come straight from the conversion result; with 0 lost the row is left out and
        // the text ends after the saved row.
        var starsToBeLost = StickerBookDuplicatesModel.GetCurrentConversionResult().LostStars;
        if (starsToBeLost > 0)
        {
            return string.Format("\n{0} {1}", starsToBeLost, CONFIRM_POPUP_THIRD_ROW_VALUE);
        }
        return string.Empty;
    }

    protected override PopupType PopupType
    {
        get { return PopupType.StickerBookConfirmTrade; }
    }

    protected override PopupView MediatedBasePopupView
    {
        get { return PopupConfirmTradeView; }
    }

    protected override void OnBackClicked()
    {
	    // A context that isn't a ConfirmPopupContext gets no answer, but the base back handling
	    // still runs.
	    var confirmPopupContext = MediatedBasePopupView.Context as ConfirmPopupContext;

		if (confirmPopupContext != null)
        {
			confirmPopupContext.ConfirmPromise.Dispatch(false);
		}

		base.OnBackClicked();
	}

    protected override void OnButtonClicked()
	{
        var confirmPopupContext = MediatedBasePopupView.Context as ConfirmPopupContext;

        if (confirmPopupContext != null)
		{
            // The answer is dispatched before the popup closes, so listeners get it while the view
            // is still open.
            confirmPopupContext.ConfirmPromise.Dispatch(true);
		}

		base.OnButtonClicked();
        MediatedBasePopupView.Close();
	}
}
