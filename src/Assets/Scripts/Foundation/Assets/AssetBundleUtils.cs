/*
 * Declares an empty utility class with no members or behavior.
 */
namespace BoardKings.Utils
{
	public class AssetBundleUtils
	{
	}
}
