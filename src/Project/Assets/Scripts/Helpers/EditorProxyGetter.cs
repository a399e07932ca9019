/*
 * Empty MonoBehaviour with no fields or methods, usable only as a component marker.
 */
using BoardKings.GUI;
using UnityEngine;

namespace BoardKings.Helpers
{
	public class EditorProxyGetter : MonoBehaviour
	{
	}
}
