/*
 * Occupy sign drawn as boxes wrapped around a building. After the base setup, SetupView sizes a
 * bottom box and a top box from the building's bounds. It places them at the centre of the bounds
 * at root height, and tints renderers with a texture chosen from the building's position. It
 * records the top position in TopVector. While playing, the layout runs again one frame later.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.GUI.Base;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.Player.Profile;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Occupy
{
public class PresentOccupyView : Player3DProfileView 
{
    private const string                TEXTURE_NAME                   = "_Color_Map";
    private const float                 X_BOUND                        = 0.4390027f;
    private const float                 Y_BOUND                        = 0.5892407f;
    private const float                 Z_BOUND                        = 0.423851f;
    private const float                 X_TOP_BOUND                    = 1.0508f;
    private const float                 Z_TOP_BOUND                    = 1.0226f;
    private const float                 Y_TOP_BOUND                    = 0.5906f;
    private const float                 EXTRA_TOP_PAD                  = 0.15f;
    private const float                 BOUND_WRAP_MUL                 = 1.1f;
    private const float                 TOP_SIT_HEIGHT                 = 0.5f;
    private const float                 EXTRA_TOP_OFFSET               = 0.485f;

    [SerializeField] private            Texture2D[]                    _colorVariations;
    [SerializeField] private            MeshRenderer[]                 _colorRenderers;
    [SerializeField] private            Transform                      _topBox;
    [SerializeField] private            Transform                      _bottomBox;
    [SerializeField] private            Transform                      _extraStuff;

    private Vector3 _topVector;

    public Vector3 TopVector => _topVector;

    public override void SetupView
    (
        BasePlayer player,
        IProfilePictureProvider profilePictureProvider,
        Transform buildingModelRoot = null,
        Transform occupyAnchor = null
    )
    {
        base.SetupView(player, profilePictureProvider, buildingModelRoot, occupyAnchor);

        // The box layout runs whenever a model root is given, even if the base call cleaned up for
        // a null player.
        if (buildingModelRoot == null)
        {
            return;
        }

        SetupBoxes(buildingModelRoot);

        if (Application.isPlaying)
        {
            // Started on the helper object rather than this view; SetupBoxes repeats after one
            // yielded frame.
            JBMonoHelper.HelperGameObject.StartCoroutine(FixBoxWrapHack(buildingModelRoot));
        }
    }

    public void PrepareBoxForOccupyMinigame()
    {
        // Moves the top box to the sign's local origin and puts the extra pieces back on it.
        _topBox.localPosition = Vector3.zero;
        _extraStuff.position = _topBox.TransformPoint(Vector3.forward * EXTRA_TOP_OFFSET);
    }

    private IEnumerator FixBoxWrapHack(Transform buildingModelRoot)
    {
        yield return null;
        SetupBoxes(buildingModelRoot);
    }

    private void SetupBoxes(Transform buildingModelRoot)
    {
        Bounds buildingBounds = BuildingUtils.GetBuildingBounds(buildingModelRoot);

        SetupColors(buildingModelRoot);

        // Width and depth are widened by BOUND_WRAP_MUL while height is kept, so bounds of size
        // (2, 3, 4) give (2.2, 3, 4.4).
        Vector3 localSize = new Vector3
        (
            Mathf.Abs(buildingBounds.size.x) * BOUND_WRAP_MUL,
            Mathf.Abs(buildingBounds.size.y),
            Mathf.Abs(buildingBounds.size.z) * BOUND_WRAP_MUL
        );

        // Each axis is divided by its constant to get the scale; in the example, the bottom x
        // scale is 2.2 / X_BOUND.
        _bottomBox.localScale = new Vector3
        (
            localSize.x / X_BOUND,
            localSize.y / Y_BOUND,
            localSize.z / Z_BOUND
        );

        // The top box keeps a y scale of 1 and adds EXTRA_TOP_PAD after dividing, for example 2.2
        // / X_TOP_BOUND + 0.15.
        _topBox.localScale = new Vector3
        (
            localSize.x / X_TOP_BOUND + EXTRA_TOP_PAD,
            1f,
            localSize.z / Z_TOP_BOUND + EXTRA_TOP_PAD
        );

        Vector3 worldPosAfterOffset = new Vector3
        (
            buildingBounds.center.x,
            buildingModelRoot.position.y,
            buildingBounds.center.z
        );

        transform.position = worldPosAfterOffset;
        _bottomBox.transform.position = worldPosAfterOffset;

        // The top sits TOP_SIT_HEIGHT below the full height: with height 3 and root y 0 it lands
        // at y 2.5.
        Vector3 topPos = new Vector3
        (
            buildingBounds.center.x,
            buildingModelRoot.position.y + localSize.y - TOP_SIT_HEIGHT,
            buildingBounds.center.z
        );

        _topVector = topPos;

        _topBox.transform.position = topPos;

        // The extra pieces follow the top box, placed EXTRA_TOP_OFFSET along its local forward
        // axis.
        _extraStuff.position = _topBox.TransformPoint(Vector3.forward * EXTRA_TOP_OFFSET);
    }

    private void SetupColors(Transform buildingModelRoot)
    {
        // Equal positions always give equal colours. A root at x 1.2, z 3 gives round(11.4) = 11,
        // which is index 3 with four textures. Abs keeps negative positions in range.
        int position_aux = Mathf.RoundToInt(buildingModelRoot.position.x * 7f + buildingModelRoot.position.z);
        int colorIndex = Mathf.Abs(position_aux) % _colorVariations.Length;

        foreach (MeshRenderer colorRenderer in _colorRenderers)
        {
            colorRenderer.material.SetTexture(TEXTURE_NAME, _colorVariations[colorIndex]);
        }
    }


    public override void Cleanup()
    {
        base.Cleanup();
        // Clears the recorded top position so TopVector does not keep the previous building's
        // value.
        _topVector = Vector3.zero;
    }

}
}
