/*
 * Fades the screen in or out as one intro step: Execute starts matching fades on the camera and
 * the GUI, then waits out the duration while those controllers animate. Stop asks both for an
 * instant fade in.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Screen Effects/Fade Screen")]
public class FadeScreenIntroAction : IntroAction {
  public FadeType fading;
  public Color color = Color.black;

  #region IntroAction implementation

  public override IEnumerator Execute() {
    switch (fading) {
    case FadeType.FADE_OUT:
      CameraController.get.FadeOut(duration, color);
      GUIController.get.Fade(fading, duration);
      break;
    case FadeType.FADE_IN: 
      CameraController.get.FadeIn(duration);
      GUIController.get.Fade(fading, duration);
      break;
    default:
      Debug.LogWarning(string.Format("FadeType not handled: {0}", fading));
      break;
    }

    // The controllers run the fades themselves, so this wait only holds the track until the full
    // duration has passed.
    yield return new WaitForSeconds(duration);
  }

  public override void Stop() {
    base.Stop();

    // A zero duration makes the reset immediate, so an interrupted intro does not stay dark.
    CameraController.get.FadeIn(0);
    GUIController.get.Fade(FadeType.FADE_IN, 0);
  }

  public override string GetLabel(bool adv) {
    return "Fade " + (fading == FadeType.FADE_IN ? "in" : "out");
  }

  protected override void CheckForErrors(bool verbose) {
    error = false;

    // This flags the same cases that the default branch of Execute only warns about at run time.
    if (fading != FadeType.FADE_IN && fading != FadeType.FADE_OUT) {
      error = true;
      if (verbose) {
        Debug.LogWarning(string.Format("FadeType not handled: {0}", fading));
      }
    }
  }

  #endregion // IntroAction implementation
}
