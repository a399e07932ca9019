/*
 * Drives the name-entry popup. On initialization it builds a character regex from the tutorial
 * state, checks each typed character against it, wires the go button and hides the warning.
 * Pressing go reads the entered text and shows the warning if the trimmed name is shorter than
 * three characters or matches the forbidden-words pattern. Otherwise it stores the name in the
 * tutorial state and closes the popup. Each change to the view is made through a new PopupConfig
 * applied to the view.
 */
using System.Text.RegularExpressions;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GameSettings;
using BoardKings.Tutorial;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Popup
{
  public class PopupEnterNameMediator : BasePopupMediator
  {
    private const string GO_BUTTON_NAME         = "goButton";
    /// <summary>
    /// Text is read from the "inputText" element while validation is attached to the "input"
    /// element, so the two names address different elements.
    /// </summary>
    private const string INPUT_TEXT_NAME        = "inputText";
    private const string INPUT_FIELD_NAME       = "input";
    private const string WARNING_MESSAGE_NAME   = "warningMessage";
    private const int MINIMUM_CHARACTERS_IN_NAME = 3;

    private Regex _inputCharacterRegexp;

    [Inject]
    public IGameSettingsModel GameSettingsModel { get; set; }

    [Inject]
    public PopupEnterNameView MedaitedPopupEnterNameView { get; private set; }

    [Inject]
    public ITutorialModel TutorialModel { get; private set; }

    [Inject]
    public LoginContext LoginContext { get; private set; }

    protected override PopupType PopupType
    {
      get { return PopupType.Welcome; }
    }

    protected override PopupView MediatedBasePopupView
    {
      get { return MedaitedPopupEnterNameView; }
    }

    protected override void OnInitialize()
    {
      // Built once per initialization and reused for every typed character.
      _inputCharacterRegexp = new Regex(TutorialModel.TutorialState.NameRegex);

      PopupConfig config = new PopupConfig();
      config.SetOnClick(GO_BUTTON_NAME, OnGoButtonClicked);
      // Only the newly added character is checked; the current text and the insertion index are
      // ignored.
      config.AddValidateInput(INPUT_FIELD_NAME, (input, charIndex, addedChar) => InputValidate(addedChar));
      config.SetVisible(WARNING_MESSAGE_NAME, false);
      config.ApplyToPopup(MedaitedPopupEnterNameView);
    }

    private void OnGoButtonClicked()
    {
      string inputText = GetInputText();
      CheckBadWords(inputText);
    }

    private string GetInputText()
    {
      PopupConfig config = new PopupConfig();
      return config.GetText(INPUT_TEXT_NAME, MedaitedPopupEnterNameView);
    }

    private void SetInputText(string text)
    {
      PopupConfig config = new PopupConfig();
      config.SetText(INPUT_TEXT_NAME, text);
      config.ApplyToPopup(MedaitedPopupEnterNameView);
    }

    private void CheckBadWords(string inputName)
    {
      // ForbiddenWords is inserted as pattern text, not escaped, so any regex syntax in it, such
      // as alternatives separated by "|", takes effect.
      Regex badWordsRegexp = new Regex("((" + TutorialModel.TutorialState.ForbiddenWords + "))");
      // The input is lowercased before matching, so the pattern is compared against lowercase
      // text.
      Match match = badWordsRegexp.Match(inputName.ToLower());
      // Length is measured after trimming: "  ab " trims to "ab", 2 < 3, and the warning is shown.
      if (inputName.Trim().Length < MINIMUM_CHARACTERS_IN_NAME || match.Success)
      {
        ShowWarningMessage(true);
      }
      else
      {
        OnEnteredGoodName(inputName);
      }
    }

    private void ShowWarningMessage(bool show)
    {
      PopupConfig config = new PopupConfig();
      config.SetVisible(WARNING_MESSAGE_NAME, show);
      config.ApplyToPopup(MedaitedPopupEnterNameView);
    }

    private void OnEnteredGoodName(string name)
    {
      // The name is stored as typed, untrimmed, even though the length check used the trimmed
      // text.
      TutorialModel.TutorialState.ChosenPlayerName = name;
      MedaitedPopupEnterNameView.Close();
    }

    private char InputValidate(char charToValidate)
    {
      // The returned char decides what InputField inserts, and Unity treats '\0' as rejecting the
      // character.
      return TextInputUtils.IsValidCharacter(charToValidate, _inputCharacterRegexp);
    }
  }
}
