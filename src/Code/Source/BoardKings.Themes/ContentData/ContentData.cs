/*
 * Content record for a dice, holding an integer id and its name.
 */
namespace BoardKings.Themes.ContentData
{
	public class Dice
	{
		public int Id { get; set; }
		public string DiceName { get; set; }
	}
}
