/*
 * A UI Image whose material can be altered by a callback: GetModifiedMaterial takes the base
 * result and, when an action is set, returns what the action makes of it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook
{
public class StickerFrameImage : Image
{
    private Func<Image, Material, Material> _action;

    public void SetAction(Func<Image, Material, Material> action)
    {
        _action = action;
    }

    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        Material material = base.GetModifiedMaterial(baseMaterial);
        return _action != null ? _action(this, material) : material;
    }
}
}
