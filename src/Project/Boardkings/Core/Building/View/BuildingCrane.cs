/*
 * A crane component whose Y offset and level come only from serialized private fields set in the
 * inspector. Both values are exposed through read-only properties.
 */
using UnityEngine;

namespace BoardKings.Building
{
	public class BuildingCrane : MonoBehaviour
	{
		[SerializeField, Tooltip("Edit in inspector to set the Y offset that the crane will provide for the quests")]
		private float _yOffset;
		public float YOffset
		{
			get { return _yOffset; }
		}

		[SerializeField, Tooltip("Specify the level until which this crane will be used")]
		private int _level;
		public int Level
		{
			get { return _level; }
		}
	}
}
