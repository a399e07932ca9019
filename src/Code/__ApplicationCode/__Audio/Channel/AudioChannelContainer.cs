using UnityEngine;

namespace BoardKings.Audio.Channel
{
	/// <summary>
	/// Container for grouping Channel Audiosources. Mounted per Audio Channel.
	/// </summary>
	public class AudioChannelContainer : MonoBehaviour
	{
        public void ParentAudioSource(AudioSource audioSource)
        {
            audioSource.transform.SetParent(this.transform);
        }
	}
}
