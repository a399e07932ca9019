/*
 * Plays clips through ToolSoundManager.Instance at full or half volume and ignores null clips; the
 * pitch argument 1 gives the manager's highest pitch.
 */
using UnityEngine;

public class ToolMiniGameSoundDataHolder : MonoBehaviour
{
    public void PlaySound(AudioClip clip)
    {
        if (clip != null)
            ToolSoundManager.Instance.StartSound(clip, 1, 1);
    }

    public void PlaySoundHalfVolume(AudioClip clip)
    {
        if (clip != null)
            ToolSoundManager.Instance.StartSound(clip, 0.5f, 1);
    }
}
