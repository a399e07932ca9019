/*
 * Empty MonoBehaviour with no fields or methods, usable only as a component marker.
 */
using UnityEngine;

namespace BoardKings.Helpers
{
	public class EditorPopupProxyGetter : MonoBehaviour
	{
	}
}
