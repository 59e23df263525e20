/*
 * Holds a wind whose yaw is this object's rotation and whose strength is a number. Once
 * ActivateWind is called, each frame pushes the "Ship" object's NavigatorShip along that
 * direction. At set intervals the direction and strength drift by random amounts. While active it
 * also draws a compass, a rotated arrow and the strength value through a GUIController block.
 * DeactivateWind stops the pushing and closes that block.
 */
using UnityEngine;

public class GlobalWind : MonoBehaviour {
	
	public float startingWindStrength;
	public float startingWindDirection;
	
	private float currentWindDirection;
	private float currentWindStrength;
	
	public float strengthRandomizer;
	public float directionRandomizer;
	public float maxStrength ;
	public float randomizerFrequency;
	
	private float lastRandomizerAdjustment;
	
	
	private bool activated = false;
	
	
	/* GUI VARS */
	protected GUIController.GUIBlock windBlock;
	private bool finishedUp  = false;
	
	public Rect scoreRect    = new Rect();
	
	public float guiRotateAngle;
	public Vector2 guiRotatePivot   = new Vector2();
	
	public Font guiFont;
	public Texture2D windArrow;
	
	public Vector2 compassPosition   = new Vector2();
	
	public Rect windArea              = new Rect();
	public GUIStyle windStyle;
	public Texture2D guiCompass;
	
	// Use this for initialization
	void Start () {
        lastRandomizerAdjustment = Time.time;
        // The yaw set here is what makes transform.forward the push direction used in
        // PushPlayerShip.
        gameObject.transform.eulerAngles=new Vector3(0f, startingWindDirection, 0f);
		currentWindDirection = startingWindDirection;
		currentWindStrength = startingWindStrength;
	}

	void Update () {
		if(!activated){ return;}
		
        // Example: with randomizerFrequency 2 and the last change at 10 s, the next change comes
        // on the first frame after 12 s.
        if(Time.time>(lastRandomizerAdjustment+randomizerFrequency)){
            AdjustWind();
		}
		PushPlayerShip();
	}
	
	void AdjustWind () {
		//randomly adjust direction
		float directionAdjustment = UnityEngine.Random.Range(-directionRandomizer, directionRandomizer);
		// Direction is not wrapped, so it can grow past 360 or below 0; both the transform and the
		// arrow accept any angle.
		currentWindDirection +=  directionAdjustment;
		gameObject.transform.eulerAngles = new Vector3(0f, currentWindDirection ,0f);
		
		
		//randomly adjust strength
		float strengthAdjustment = UnityEngine.Random.Range(-strengthRandomizer, strengthRandomizer);

		currentWindStrength +=  strengthAdjustment;
		// Keeps strength in 0..maxStrength, e.g. 0.9 + 0.3 with max 1 becomes 1, and 0.1 - 0.3
		// becomes 0.
		if(currentWindStrength > maxStrength){
			currentWindStrength = maxStrength;
			
		}
		if(currentWindStrength < 0f){
			currentWindStrength = 0f;
		}
		
        // The timer restarts from now, so intervals are measured from the last change.
        lastRandomizerAdjustment = Time.time;
	}
	
	
	public void ActivateWind () {
		activated = true;
		ShowWindGUI();
	}
	
	public void DeactivateWind () {
		activated = false;
		HideWindGUI();
	}
	
	
	
	private void PushPlayerShip () {
		if(GameObject.Find("Ship")){
			NavigatorShip script = GameObject.Find("Ship").GetComponent(typeof(NavigatorShip)) as NavigatorShip;
			// The push is applied every active frame, scaled by the current strength, so a zero
			// strength exerts no push.
			script.Pushed(gameObject.transform.forward * currentWindStrength);			
		}else{
			Debug.LogWarning("Didn't find a Ship to push");
		}
	}
	
	
	    /* GUI */
    protected void ShowWindGUI()
    {
        if (windBlock == null)
        {
            // The null check stops a second block from being registered if wind is activated
            // twice.
            windBlock = GUIController.get.ShowBlock(DrawWindGUI, 0);
        }
    }

    public void HideWindGUI()
    {
        // GUIController.exist is checked so closing during scene teardown does not reach a missing
        // controller; the field is cleared so ShowWindGUI can open a new block later.
        if (windBlock != null && GUIController.exist)
        {
            GUIController.get.CloseBlock(windBlock);
            windBlock = null;
        }
    }

    protected void DrawWindGUI(GUIController.GUIBlock block)
    {
		// Returns early so nothing is drawn while the wind is inactive.
		if(!activated){return;}

        GUILayout.BeginArea(CameraController.get.screenRect);

        DrawGlobalWind();

        GUILayout.EndArea();
    }

	private void DrawGlobalWind () {
        //Draw compass image
        GUI.DrawTexture(new Rect(CameraController.get.screenWidth - guiCompass.width / 2,
            compassPosition.y,
            guiCompass.width / 2,
            guiCompass.height / 2),
            guiCompass);

        //draw direction marker
        windArea.x = CameraController.get.screenWidth - guiCompass.width / 2 + 30;
        // The arrow area is 1.5 times the arrow texture; its y comes from the inspector value.
        windArea.width = windArrow.width * 1.5f;
        windArea.height = windArrow.height * 1.5f;
        // Rotates the GUI around the centre of the arrow area by the same angle as the wind yaw.
        GUIUtility.RotateAroundPivot(currentWindDirection, new Vector2(windArea.x + windArea.width / 2, windArea.y + windArea.height / 2));
        GUI.DrawTexture(windArea, windArrow, ScaleMode.ScaleToFit);


        //Label wind strength
        GUI.matrix = Matrix4x4.identity;
        // Resetting GUI.matrix above undoes the rotation so the number stays upright; strength is
        // shown times 110 and rounded, e.g. 0.5 becomes 55.
        GUI.Label(windArea, (Mathf.RoundToInt(currentWindStrength * 110f)).ToString(), windStyle);
    }
	
}
