/*
 * Plays the intro on scene start: it collects the IntroTrack components under its object, sorts
 * them by priority and starts each one on the state named by introState with an "s_" prefix. Every
 * frame it checks for a key or mouse press, or for all tracks having finished, and then stops
 * every track and loads the next level.
 */
using System;
using UnityEngine;

public class IntroPlayer : MonoBehaviour {
  private IntroTrack[] tracks;
  public string introState = "Intro";
  
  #region Monobehaviour

  void Start() {
    Execute();
  }

  void Update() {
    bool interrupt = Input.GetKeyDown(KeyCode.Escape)
      || Input.GetKeyDown(KeyCode.Space)
      || Input.GetMouseButtonDown(0)
      || Input.GetMouseButtonDown(1);

    bool finished = true;
    // The loop ends at the first track that is still executing, because one such track is enough
    // to keep the intro running.
    for (int i = 0; i < tracks.Length && finished; i++) {
      finished = finished && !tracks[i].isExecuting;
    }
    
    if (interrupt || finished) {
      Stop();
    }
  }

  #endregion // Monobehaviour

  private void Init() {
    Component[] comps = gameObject.GetComponentsInChildren(typeof(IntroTrack));
    if (comps != null) {
      tracks = new IntroTrack[comps.Length];
      for (int i = 0; i < comps.Length; i++) {
        tracks[i] = (comps[i]) as IntroTrack;
      }
    } else {
      Debug.LogWarning("Please add some IntroTracks as child GameObjects", this);
    }
  }

  private void Execute() {
    Init();

    if (tracks != null) {
      Debug.Log("Playing intro");

      // The cursor stays hidden while the intro plays, and Stop shows it again.
      Screen.showCursor = false;
      // Sorting uses the CompareTo of IntroTrack, which puts HIGH priority tracks before NORMAL
      // ones.
      Array.Sort(tracks);

      foreach (IntroTrack track in tracks) {
        track.Init("s_" + introState);
        track.Execute();
      }
    }
  }

  private void Stop() {
    if (tracks != null) {
      foreach (IntroTrack track in tracks) {
        track.Stop();
      }

      Screen.showCursor = true;

      Debug.Log("Intro stopped. Loading next scene.");
      LevelLoader.get.Load(Mathf.Max(Application.loadedLevel, 0) + 1);
      // Disabling the component stops Update, so the stop and the level load happen once.
      enabled = false;
    }
  }
}
