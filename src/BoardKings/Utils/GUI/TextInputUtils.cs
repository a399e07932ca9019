using System.Text.RegularExpressions;

namespace BoardKings.Utils.GUI
{
	public static class TextInputUtils
	{
		// InputField.OnValidateInput: letters, digits and spaces pass; any other character is dropped
		public static char IsValidCharacter(string text, int charIndex, char addedChar)
		{
			return char.IsLetterOrDigit(addedChar) || addedChar == ' ' ? addedChar : '\0';
		}

		public static char IsValidCharacter(char addedChar, Regex validCharacters)
		{
			return validCharacters.IsMatch(addedChar.ToString()) ? addedChar : '\0';
		}
	}
}
