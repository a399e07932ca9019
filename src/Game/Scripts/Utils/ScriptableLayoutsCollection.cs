/*
 * Unity asset, created from the Scriptables menu, holding an array of SO_LayoutConnections assets.
 */
using BoardKings.Board;
using UnityEngine;

namespace BoardKings.Scriptables
{
  [CreateAssetMenu( menuName = "Scriptables/Layout Bundle Collection" )]
  public class ScriptableLayoutsCollection : ScriptableObject
  {
    public SO_LayoutConnections[] Layouts;
  }
}
