/*
 * Intro step that plays no video: Execute only waits for the duration, and the label reads "No
 * video".
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Video/Play Video")]
public class PlayVideoIntroAction : IntroAction {
  public bool fullscreen = true;
  public float scale = 1;

  #region IntroAction implementation

  public override IEnumerator Execute() {
    yield return new WaitForSeconds(duration);
  }

  public override void Stop() {
    base.Stop();
  }

  public override string GetLabel(bool adv) {
    return "No video";
  }

  protected override void CheckForErrors(bool verbose) {
    error = false;
    // CheckForErrors always ends with the flag set, so every check reports this action as an
    // error.
    error = true;
  }

  protected override void OnValidate() {
    base.OnValidate();

    // A fullscreen scale is kept between 0 and 1; otherwise only negative values are clamped.
    scale = Mathf.Clamp(scale, 0, fullscreen ? 1 : Mathf.Infinity);
  }

  #endregion // IntroAction implementation
}
