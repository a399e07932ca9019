/*
 * Content record for an idol, holding an integer id and its name.
 */
namespace BoardKings.Themes.ContentData
{
	public class Idol
	{
		public int Id { get; set; }
		public string IdolName { get; set; }
	}
}
