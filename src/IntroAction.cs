/*
 * Base for one timed intro step: a track calls Init with itself, starts Execute as a named
 * coroutine, waits on it, and later calls Stop.
 */
using System.Collections;
using UnityEngine;

public class IntroAction : TimelineComponent {
  protected IntroTrack track;
  public float duration = 2;

  public virtual void Init(IntroTrack track) {
    this.track = track;
  }

  public virtual IEnumerator Execute() {
    yield return 0;
  }

  public virtual void Stop() {
    // Stopping by name only halts an Execute that was started by string name on this component, as
    // the track does.
    StopCoroutine("Execute");
  }

  // Overridden methods
  public override float GetExecutionTime(ref Vector3 position) {
    CheckForErrors(false);
    return duration;
  }

  public override string GetLabel(bool adv) {
    return this.GetType().ToString();
  }

  #region Monobehaviour

  protected override void OnValidate() {
    base.OnValidate();

    // Keeps the duration from going negative in the editor.
    duration = Mathf.Max(0, duration);
  }

  #endregion // Monobehaviour
}
