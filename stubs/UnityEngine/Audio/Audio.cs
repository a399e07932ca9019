// Stand-in for Unity's engine (UnityEngine): audio is silent; a source plays for its clip's length (0 s unless set) as Time.time runs.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get { return m_Playing ? Time.time - m_StartTime : 0f; } set { m_StartTime = Time.time - value; } }
        public bool isPlaying { get { return m_Playing && clip != null && (loop || time < clip.length); } }
        public void Play() { m_Playing = true; m_StartTime = Time.time; }
        public void Stop() { m_Playing = false; }
    }
}
