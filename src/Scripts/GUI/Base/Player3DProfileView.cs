/*
 * Puts a player's avatar on a 3D mesh and places it at a building. SetupView registers ApplySprite
 * as the picture loader's UpdateSprite callback, so the texture is applied whenever the loader
 * supplies a sprite. ApplySprite switches the renderer to a per-view material copy that holds that
 * texture. Cleanup also runs when SetupView gets no player; it restores the shared material and
 * destroys the copy.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;


namespace BoardKings.GUI.Base
{
public class Player3DProfileView : View
{
    private const string            TEXTURE_NAME            = "_MainTex";

    #region Unity Inspector fields

    [SerializeField] private MeshRenderer            _faceRenderer;

    #endregion

    private Material                _savedMaterial;
    private Material                _sharedMaterial;

    public virtual void SetupView
    (
        BasePlayer player, IProfilePictureProvider profilePictureProvider,
        Transform buildingModelRoot = null, Transform occupyAnchor = null
    )
    {
        if (player == null)
        {
            Cleanup();
            return;
        }

        if (profilePictureProvider != null)
        {
            IProfilePictureLoader profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
            profilePictureLoader.UpdateSprite = ApplySprite;
        }

        // With neither transform given, the view keeps its current position. When both are set,
        // the anchor takes priority over the model root.
        if (buildingModelRoot == null && occupyAnchor == null)
        {
            return;
        }

        transform.position = occupyAnchor == null ? buildingModelRoot.position : occupyAnchor.position;
        transform.localRotation = Quaternion.identity;
    }

    private void ApplySprite(Sprite playerAvatarSprite)
    {
        if (playerAvatarSprite == null || this.IsNull())
        {
            return;
        }

        _sharedMaterial = _faceRenderer.sharedMaterial;
        // A new material is used so that the avatar texture does not change the shared material
        // that other renderers also use.
        _savedMaterial = new Material(_faceRenderer.sharedMaterial);
        _savedMaterial.SetTexture(TEXTURE_NAME, playerAvatarSprite.texture);
        _faceRenderer.material = _savedMaterial;
    }

    public virtual void Cleanup()
    {
        // Assign back to default shared material to free reference
        if (_sharedMaterial != null)
        {
            _faceRenderer.material = _sharedMaterial;
        }

        // Clean up cachced instanced material
        if (_savedMaterial != null)
        {
            Destroy(_savedMaterial);
        }
    }

}
}
