/*
 * A debug button that sends a PopulationEventTransformType event with a Transform to the first
 * PopulationFacade in the scene. SetName labels the button and its first child's Text with the
 * type name.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts;
public class Debug_Set_Behavior_Transform : MonoBehaviour
{
    public PopulationEventTransformType Type;
    public Transform trans;
    public void SetBehavior()
    {
        var pop = FindObjectOfType<PopulationFacade>();
        // Unlike the position variant, trans is passed as is, with no fallback when it is
        // unassigned.
        pop.AddEvent(Type, trans);
    }
    public void SetName()
    {
        gameObject.name = "btn_" + Type.ToString();
        var t = transform.GetChild(0).GetComponent<Text>();
        if (t != null)
        {
            t.text = Type.ToString();
            t.enabled = false;
            t.enabled = true;
        }
    }
}
