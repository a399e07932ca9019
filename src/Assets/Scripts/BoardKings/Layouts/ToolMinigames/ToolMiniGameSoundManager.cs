/*
 * Plays each clip on a new AudioSource added to this object and destroys that source 0.1 s after
 * the clip's length; Instance is the last one to run Awake.
 */
using UnityEngine;

public class ToolSoundManager : MonoBehaviour
{
    public static ToolSoundManager Instance;
	
    void Awake()
    {
        Instance = this;
    }

    public void StartSound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null) return;
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        // pitch is a 0–1 blend with clamping: 0 gives 0.85, 0.5 gives 1.225 and 1 gives 1.6.
        source.pitch = Mathf.Lerp(0.85f, 1.6f, pitch);
        source.Play();

        Destroy(source, clip.length + 0.1f);
    }
}
