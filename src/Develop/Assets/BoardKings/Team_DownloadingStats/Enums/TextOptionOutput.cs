/*
 * Text output option: upper case or unchanged.
 */
namespace BoardKings.DownloadingStats
{
	public enum TextOptionOutput
	{
		UpperCase,
		NoModifiaction
	}
}
