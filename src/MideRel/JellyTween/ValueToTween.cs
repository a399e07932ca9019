/*
 * Tweens a float rather than a transform, handing each eased value between From and Target to
 * OnValueChanged; the long Play overload sets every setting, then starts.
 */
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;

namespace MideRel.JellyTween {
  /// <summary>
  /// Tweens a float from From to Target and hands each value to OnValueChanged.
  /// </summary>
  public class ValueToTween : BaseJellyTween {
    public delegate void ValueToHandler(float value);

    public float From;
    public float Target = 1f;
    public ValueToHandler OnValueChanged;

    public void Play(float from, float to, float duration, EaseType ease = EaseType.linear, float delay = 0f, bool loop = false) {
      From = from;
      Target = to;
      Duration = duration;
      Ease = ease;
      Delay = delay;
      Loop = loop;
      Play();
    }

    protected override void OnTweenStarted() {
    }

    protected override void ApplyProgress(float easedProgress) {
      if(OnValueChanged != null) {
        // From 2, Target 6 and eased progress 0.25 give 3.
        OnValueChanged(From + (Target - From) * easedProgress);
      }
    }
  }
}
