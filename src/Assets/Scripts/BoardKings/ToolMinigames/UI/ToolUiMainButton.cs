/*
 * Arms the main button on Open so that the next press calls Game.StartMove once; later presses are
 * ignored until Open runs again, and Close only plays its animation.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool {
    public class ToolUiMainButton : MonoBehaviour {
        public ToolManagerGame Game;
        public Animator Anim;

        bool isActive;

        public void OnDown() {
            if( isActive ) {
                Game.StartMove();
                isActive = false;
            }
        }

        public void Open() {
            isActive = true;
            Anim.SetTrigger("Open");
        }

        public void Close() {
            Anim.SetTrigger("Close");
        }
    }
}
