/*
 * Attribute marking any target with a size flag and a target type.
 */
namespace BoardKings.Services
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	public class SomethingBigAttribute : System.Attribute
	{
		public bool IsBig;
		public SomethingBigHappenedType TargetType;
	}
}
