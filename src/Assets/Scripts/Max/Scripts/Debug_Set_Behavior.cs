/*
 * A debug button that sends a PopulationEventType event to the first PopulationFacade found in the
 * scene. It can also rename itself and its label after that type.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts;
public class Debug_Set_Behavior : MonoBehaviour
{
    public PopulationEventType Type;
    public Transform trans;
    public void SetBehavior()
    {
        var pop = FindObjectOfType<PopulationFacade>();
        // Without a Transform, the event is placed at the world origin.
        if (trans != null)
        {
            pop.AddEvent(Type, trans.position, null);
        }
        else
        {
            pop.AddEvent(Type, Vector3.zero, null);
        }
    }
    public void SetName()
    {
        gameObject.name = "btn_" + Type.ToString();
        var t = transform.GetChild(0).GetComponent<Text>();
        if (t != null)
        {
            t.text = Type.ToString();
            // Toggling enabled off and on sends the Text through OnDisable and OnEnable right
            // after its text changes.
            t.enabled = false;
            t.enabled = true;
        }
    }
}
