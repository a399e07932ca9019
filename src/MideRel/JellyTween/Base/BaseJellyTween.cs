using System;
using MideRel.JellyTween.Base.Easing;
using UnityEngine;

namespace MideRel.JellyTween.Base {
  /// <summary>
  /// A tween on a GameObject: after Delay it runs for Duration seconds of game time, applying the eased
  /// progress each frame, then calls OnTweenComplete. PlayOnStart plays it on Start unless it already runs.
  /// </summary>
  public abstract class BaseJellyTween : MonoBehaviour {
    public bool PlayOnStart;
    public float Duration = 1f;
    public float Delay;
    public EaseType Ease = EaseType.linear;
    public bool Loop;
    public Action OnTweenComplete;

    private float _elapsed;

    public bool IsRunning { get; private set; }

    public void Play() {
      OnTweenStarted();
      _elapsed = -Delay;
      IsRunning = true;
    }

    /// <summary>
    /// Stops the tween; complete sets the end value and calls OnTweenComplete.
    /// </summary>
    public void Stop(bool complete) {
      if(!IsRunning) {
        return;
      }
      IsRunning = false;
      if(complete) {
        ApplyProgress(1f);
        CallComplete();
      }
    }

    protected abstract void OnTweenStarted();

    protected abstract void ApplyProgress(float easedProgress);

    protected void Start() {
      if(PlayOnStart && !IsRunning) {
        Play();
      }
    }

    protected void Update() {
      if(!IsRunning) {
        return;
      }
      _elapsed += Time.deltaTime;
      if(_elapsed < 0f) {
        return;
      }
      float progress = Duration > 0f ? Math.Min(1f, _elapsed / Duration) : 1f;
      ApplyProgress(Evaluate(Ease, progress));
      if(progress < 1f) {
        return;
      }
      if(Loop) {
        _elapsed = 0f;
        return;
      }
      IsRunning = false;
      CallComplete();
    }

    private void CallComplete() {
      if(OnTweenComplete != null) {
        OnTweenComplete();
      }
    }

    public static float Evaluate(EaseType ease, float t) {
      switch(ease) {
        case EaseType.easeInOutCubic:
          return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
        case EaseType.easeInBack:
          const float overshoot = 1.70158f;
          return (overshoot + 1f) * t * t * t - overshoot * t * t;
        case EaseType.easeInOutSine:
          return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
        default:
          return t;
      }
    }
  }
}
