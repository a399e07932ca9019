/*
 * Holds a rubble GameObject together with an integer Id.
 */
namespace BoardKings.Building
{
	using UnityEngine;

	public class PoolableRubbleModel
	{
		public GameObject Rubble { get; set; }
		public int Id { get; set; }
	}
}
