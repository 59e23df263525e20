/*
 * Shows an image on the owning track for the action's duration and then clears it; Stop clears it
 * early.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Image/Show Image")]
public class ShowImageIntroAction : IntroAction {
  public Texture image;
  public bool fullscreen;
  public float scale = 1;

  #region IntroAction implementation

  public override IEnumerator Execute() {
    track.ShowImage(image, fullscreen, scale);
    yield return new WaitForSeconds(duration);
    // Clears the image after the wait.
    track.ShowImage(null, fullscreen, 1);
  }

  public override void Stop() {
    base.Stop();

    if (track != null) {
      track.ShowImage(null, fullscreen, scale);
    }
  }

  public override string GetLabel(bool adv) {
    return image != null ? image.name : "No image";
  }

  protected override void CheckForErrors(bool verbose) {
    error = false;

    if (image == null) {
      error = true;
      if (verbose) {
        Debug.LogWarning("Image is null");
      }
    }
  }

  protected override void OnValidate() {
    base.OnValidate();

    // Scale cannot drop below zero, and a fullscreen image is capped at 1, since the track trims
    // any larger size to the screen anyway.
    scale = Mathf.Clamp(scale, 0, fullscreen ? 1 : Mathf.Infinity);
  }

  #endregion // IntroAction implementation
}
