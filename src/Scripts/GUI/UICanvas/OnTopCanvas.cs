/*
 * Exposes a Canvas assigned in the inspector through IOnTopCanvas.
 */
using UnityEngine;

namespace BoardKings.GUI.UICanvas
{
    public class OnTopCanvas : MonoBehaviour, IOnTopCanvas
    {
        [SerializeField]
        private Canvas _canvas = null;
        
        public Canvas Canvas
        {
            get { return _canvas;}
        }
    }
}
