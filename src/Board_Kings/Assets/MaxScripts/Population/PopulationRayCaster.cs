/*
 * Each left mouse release casts a ray from the main game camera through the pointer and sends
 * OnClick to the hit object.
 */
using BoardKings.GameCamera;
using UnityEngine;

public class PopulationRayCaster : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField]
    private LayerMask _mask;
#pragma warning restore 0649

    /// <summary>
    /// Hits beyond 200 units or outside _mask layers are ignored.
    /// </summary>
    private const float RAYCAST_DISTANCE = 200f;

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Cast();
        }
    }

    private void Cast()
    {
        Ray ray = RootCamera.MainGameCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out var hit, RAYCAST_DISTANCE, _mask))
        {
            hit.collider.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
