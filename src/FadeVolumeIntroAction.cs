/*
 * Fades the global audio listener volume between silence and full over the action's duration, one
 * step per frame in a coroutine. A fade in goes from 0 to 1 and a fade out from 1 to 0, and Stop
 * restores full volume.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Audio Effects/Fade Volume")]
public class FadeVolumeIntroAction : IntroAction {
  public FadeType fading;

  #region IntroAction implementation

  public override IEnumerator Execute() {
    // Real time since startup keeps the fade at its pace even when Time.timeScale is changed or
    // zero.
    float startTime = Time.realtimeSinceStartup;
    float startVolume = fading == FadeType.FADE_IN ? 0 : 1;
    float targetVolume = (fading == FadeType.FADE_OUT) ? 0 : 1;
    float elapsedTime;
    // For a two second fade out, a frame at 0.5 s sets the volume to Lerp(1, 0, 0.25) = 0.75.
    do {
      elapsedTime = Time.realtimeSinceStartup - startTime;

      // Lerp clamps the factor, so overshooting the last frame settles on the target volume; a
      // zero duration goes to it at once.
      AudioListener.volume = Mathf.Lerp(startVolume, targetVolume, duration > 0 ? elapsedTime / duration : 1);

      // The loop condition uses the time taken before this yield, so the last pass is one where
      // the elapsed time has reached the duration and the volume is set exactly to the target.
      yield return 0;
    } while (duration > elapsedTime);
  }

  public override void Stop() {
    base.Stop();
    // Full volume comes back even when a fade out is cut short.
    AudioListener.volume = 1;
  }

  public override string GetLabel(bool adv) {
    return "Fade " + (fading == FadeType.FADE_IN ? "in" : "out");
  }

  protected override void CheckForErrors(bool verbose) {
    error = false;

    if (fading != FadeType.FADE_IN && fading != FadeType.FADE_OUT) {
      error = true;
      if (verbose) {
        Debug.LogWarning(string.Format("FadeType not handled: {0}", fading));
      }
    }
  }

  #endregion // IntroAction implementation
}
