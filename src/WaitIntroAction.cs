/*
 * Intro step that only holds its track for the action's duration in seconds before the next action
 * starts.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Wait")]
public class WaitIntroAction : IntroAction {
  #region IntroAction implementation

  public override IEnumerator Execute() {
    yield return new WaitForSeconds(duration);
  }

  public override string GetLabel(bool adv) {
    return "Wait";
  }

  #endregion // IntroAction implementation
}
