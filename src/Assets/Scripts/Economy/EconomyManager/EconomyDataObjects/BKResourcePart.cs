/*
 * Serializable pair of a resource type and a long amount; IsZero holds only when the amount is 0
 * and the type is Unknown, as in the shared Zero value.
 */
using BoardKings.GUI.ResourceChangeIndicator;

namespace BoardKings.Economy
{
	[System.Serializable]
	public struct BKResourcePart
	{
		public ResourceType Type;
		public long Amount;

		public static BKResourcePart Zero
		{
			get { return _zero; }
		}

		public bool IsZero
		{
			get
			{
				return Amount == 0 && Type == ResourceType.Unknown;
			}
		}

		private static BKResourcePart _zero = new BKResourcePart() {Amount = 0, Type = ResourceType.Unknown};
	}
}
