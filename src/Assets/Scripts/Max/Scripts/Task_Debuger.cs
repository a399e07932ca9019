/*
 * Shows one translucent label per scenario task under lable_Holder and highlights the current one
 * by raising its alpha. Draw_Lables_For_Tasks adds the labels and highlights index 0, and
 * Hide_Pointer removes every label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts;

public class Task_Debuger : MonoBehaviour
{
    public GameObject lable_fab, Active_lable_fab;
    public Transform lable_Holder;

    public void Draw_Lables_For_Tasks(List<PopulationScenarioTask> _task_list) {
        var count = 0;
        foreach (var task in _task_list)
        {
            var Clone = GameObject.Instantiate(lable_fab);
            Clone.transform.parent = lable_Holder;
            var Rect = Clone.GetComponent<RectTransform>();
            Rect.anchoredPosition3D = Vector3.zero;
            Rect.localScale = Vector3.one;
            Rect.localRotation = Quaternion.identity;
            var img = Clone.GetComponent<Image>();
            var c = img.color;
            c.a = 0.1f;
            img.color = c;
            var t = Clone.transform.GetChild(0).GetComponent<Text>();
            count++;
        }
        Draw_Pointer(0);
    }

    public void Draw_Pointer(int _index) {
        // Index 0 maps to the last child, so with 4 labels, index 1 highlights child 2. An index
        // outside the children throws.
        var t = lable_Holder.GetChild(lable_Holder.childCount - 1 - _index).transform;
        var img = t.GetComponent<Image>();
        var c = img.color;
        c.a = 0.9f;
        img.color = c;
    }

    public void Hide_Pointer() {
        // DestroyImmediate removes the child at once. With a deferred Destroy, childCount would
        // not drop, and this loop would never end.
        while (lable_Holder.childCount > 0) {
            GameObject.DestroyImmediate(lable_Holder.GetChild(0).gameObject);
        }
    }

}
