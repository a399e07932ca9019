/*
 * Curves BaseJellyTween.Evaluate maps progress through; linear leaves progress unchanged.
 */
namespace MideRel.JellyTween.Base.Easing {
  public enum EaseType {
    linear,
    easeInOutCubic,
    easeInBack,
    easeInOutSine
  }
}
