/*
 * Each frame, in the editor too, turns this object so its forward points from the main game camera
 * toward it; it does nothing while that camera is null.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Look_At : MonoBehaviour
{
	private void Update()
	{
		var cam = BoardKings.GameCamera.RootCamera.MainGameCamera;
		if (cam == null)
		{
			return;
		}

		transform.rotation = Quaternion.LookRotation(transform.position - cam.transform.position);
	}
}
