/*
 * Plays the chosen clip through an AudioSource on the camera, waits the clip's length, then stops
 * it; Stop can cut playback short, and editor validation keeps the action's duration equal to the
 * clip length.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Intro/Audio/Play Audio")]
public class PlayAudioIntroAction : IntroAction {
  public AudioClip audioClip;

  #region IntroAction implementation

  public override IEnumerator Execute() {
    // With no clip, the coroutine ends at once without waiting.
    if (audioClip != null) {
      CameraController camera = CameraController.get;
      
      // Adds an AudioSource to the camera on first use.
      if (camera.audio == null) {
        camera.gameObject.AddComponent(typeof(AudioSource));
      }
      camera.audio.clip = audioClip;
      camera.audio.Play();

      // Waits the clip length, not duration.
      yield return new WaitForSeconds(audioClip.length);

      camera.audio.Stop();
    }
  }

  public override void Stop() {
    base.Stop();

    CameraController camera = CameraController.get;
    // Playback is halted only when the camera has a source with a clip loaded.
    if (camera.audio != null && camera.audio.clip != null) {
      camera.audio.Stop();
    }
  }

  public override string GetLabel(bool adv) {
    return audioClip != null ? audioClip.name : "No audio";
  }

  protected override void OnValidate() {
    base.OnValidate();

    if (audioClip != null) {
      // Keeps the timeline duration matching the clip length.
      duration = audioClip.length;
    }
  }

  protected override void CheckForErrors(bool verbose) {
    error = false;

    // A missing clip marks the action as an error; the warning is logged only when verbose.
    if (audioClip == null) {
      error = true;
      if (verbose) {
        Debug.LogWarning("AudioClip is null");
      }
    }
  }

  #endregion // IntroAction implementation
}
