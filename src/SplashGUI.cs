/*
 * Plays an intro movie full-screen and moves to the next scene in build order. That happens when
 * the movie stops, when SkipCutscene or the left mouse button is pressed, or at once if no movie
 * is assigned. Start restarts the movie, plays its audio clip under the sound name "_intro", and
 * registers DrawSplash with GUIController. LoadNextScene closes the block, stops that sound and
 * loads the next level, but does nothing while a load is already running, so repeated triggers
 * start only one load.
 */
using UnityEngine;

public class SplashGUI : IngameGUI {
	
	public MovieTexture movie;
	public string moviePath;
	public float movieLength = 0.0f;
	private float _lapsedTime = 0.0f;
	
	protected GUIController.GUIBlock splashBlock;
	
	public static SplashGUI get {
		get { 
			return instance as SplashGUI; 
		}
	}
	
	protected void Start () {
		ShowSplash ();
	}

	protected override void Init () {
		base.Init ();
	}

	public override void Clear () {
		base.Clear ();
		HideSplash();
	}

	protected override void OnEnable (){
		base.OnEnable ();
		GUIController.get.processInput += ProcessInput;
	}

	protected override void OnDisable () {
		base.OnDisable ();
		if (GUIController.exist){
			GUIController.get.processInput -= ProcessInput;
		}
	}
	
	protected void ProcessInput () {
		if (Options.GetKeyDown ("SkipCutscene") || Input.GetMouseButtonDown (0)) {
			Invoke ("LoadNextScene", 0.00f);
		}
	}
	
	protected void ShowSplash() {
		if (splashBlock == null) {
			if ( movie != null) {
					// Stopping before Play restarts the movie from the beginning.
					movie.Stop();
					movie.Play();
				if (movie.audioClip != null) {
					AudioController.get.PlaySound ("_intro", movie.audioClip);
				}
			}
			splashBlock = GUIController.get.ShowBlock(DrawSplash);
			splashBlock.depth = 19;
		}
	}
	
	protected void HideSplash () {
		// Changed order, was called BEFORE set to null which caused singleton to
		// recreate the GUI Controller. I think this stemmed from the 'test' menu
		// that needed to be added.
		if (splashBlock != null && GUIController.exist){
			GUIController.get.CloseBlock (splashBlock);		// Copied from ExitScene/CloseMenu
			splashBlock = null;
		}
	}
	
	protected void DrawSplash(GUIController.GUIBlock block) {
		
		Rect screenRect = CameraController.get.screenRect;
		
		if (movie != null) {
			GUI.DrawTexture(screenRect, movie);
		}
	}
	
	void Update () {
		// Fires on every frame once the movie stops; the isLoading check in LoadNextScene makes
		// the repeats harmless.
		if (movie == null || !movie.isPlaying) {
			Invoke ("LoadNextScene", 0.00f);
		}
	}
	
	void LoadNextScene () {
		if (!LevelLoader.get.isLoading) {
			HideSplash();
			AudioController.get.StopSound("_intro");
			LevelLoader.get.Load(Application.loadedLevel + 1);
		}
	}
}
