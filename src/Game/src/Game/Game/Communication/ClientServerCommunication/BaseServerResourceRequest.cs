/*
 * Base for requests that may name resources to collect and how bunnies resources are collected.
 */
using BoardKings.Economy;

namespace BoardKings.Game.Communication
{
	public class BaseServerResourceRequest : BaseServerRequest
	{
		public BKResource? ResourcesToCollect { get; set; }
		public CollectBunniesResourcesType CollectBunniesResourcesType { get; set; }
	}
}
