/*
 * A timeline track that holds the intro actions of one state and runs them one after another in a
 * coroutine, with isExecuting reporting whether it is still busy. Tracks are ordered by priority
 * through IComparable. An image set by ShowImage is drawn centred in the camera's screen rect on
 * each OnGUI.
 */
using System.Collections;
using UnityEngine;

public class IntroTrack : Timeline, System.IComparable {
  public enum Priority { NORMAL, HIGH }

  public Priority priority = Priority.NORMAL;
  private IntroAction[] actions;
  private bool executing;

  private Texture image;
  private bool imageFullscreen;
  private float imageScale = 1;

  #region System.IComparable

  int System.IComparable.CompareTo(object obj) {
    int value;
    // Higher priority compares as smaller: HIGH (1) against NORMAL (0) gives a difference of 1 and
    // a result of -1, so HIGH sorts first.
    float difference = (int)priority - (int)(obj as IntroTrack).priority;
    if (difference < 0) {
      value = 1;
    } else if (difference == 0) {
      value = 0;
    } else {
      value = -1;
    }
    return value;
  }
  
  #endregion // System.IComparable

  public bool isExecuting {
    get {
      return executing;
    }
  }

  public void Init(string introState) {
    TimelineState state = GetState(introState);
    if (state != null) {
      TimelineComponent[] comps = state.actions;
      // The state's first component is skipped and the rest become the actions, so components [c0,
      // a, b] yield actions [a, b].
      actions = new IntroAction[comps.Length - 1];
      
      for (int i = 0; i < actions.Length; i++) {
        actions[i] = (IntroAction)comps[i + 1];
      }
    } else {
      // A missing state gives an empty list, so DoExecute ends at once and the track stops.
      actions = new IntroAction[0];
    }
  }

  public void Execute() {
    // The flag is set before the coroutine starts, so the player never sees the track as finished
    // before it begins.
    executing = true;
    StartCoroutine("DoExecute");
  }

  private IEnumerator DoExecute() {
    if (actions != null) {
      int actionIndex = 0;
      while (actionIndex < actions.Length) {
        IntroAction action = actions[actionIndex];
        action.Init(this);
        // Waiting on the action's own coroutine makes each action start only after the previous
        // one has ended.
        yield return action.StartCoroutine("Execute");
        actionIndex++;
      }
    }
    Stop();
  }

  public void Stop() {
    if (actions != null) {
      // Every action gets Stop, including those not yet started, so the reset steps of all of them
      // run.
      StopCoroutine("DoExecute");
      foreach (IntroAction action in actions) {
        action.Stop();
      }
    }
    executing = false;
  }

  public void ShowImage(Texture image, bool fullscreen, float scale) {
    this.image = image;
    this.imageFullscreen = fullscreen;
    // Only a lower bound is applied, so any positive scale is kept.
    this.imageScale = Mathf.Clamp(scale, 0, Mathf.Infinity);
  }

  protected Rect GetTextureScreenRect(Texture texture, bool fullscreen, float scale) {
    Rect screenRect = CameraController.get.screenRect;
    // Sizes are capped at the screen: a 400x300 texture on an 800x600 screen at scale 1 gives
    // 400x300 placed at (200, 150), and at scale 3 it fills the screen at (0, 0).
    float width = Mathf.Min((fullscreen ? screenRect.width : texture.width) * scale, screenRect.width);
    float height = Mathf.Min((fullscreen ? screenRect.height : texture.height) * scale, screenRect.height);
    float x = (screenRect.width - width) / 2;
    float y = (screenRect.height - height) / 2;

    return new Rect(x, y, width, height);
  }

  #region Monobehaviour

  /// <summary>
  /// Left empty; the track's actions are chosen only through Init.
  /// </summary>
  protected override void ChangeState(string state) {
  }

  private void OnGUI() {
    if (image != null) {
      // The rect from GetTextureScreenRect is relative to this group, which is the camera's screen
      // rect.
      GUI.BeginGroup(CameraController.get.screenRect);
      GUI.DrawTexture(GetTextureScreenRect(image, imageFullscreen, imageScale), image);
      GUI.EndGroup();
    }
  }

  #endregion // Monobehaviour
}
