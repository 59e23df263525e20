using UnityEngine;

/// <summary>
/// Maps world positions into minimap pixel space for the loaded navigator level.
/// </summary>
public class Minimap : MonoBehaviour {
	public float[] minimapWidth = new float[0];
    // minimap textures created in Photoshop are 535 x 475 for min:1 & min:2
    // min:3 prob 535 x 245 
	public float[] minimapHeight = new float[0];
    // ratios to translate the worldspace coords to pixel coords in minimap for ship/target
	private float _widthRatio;
	private float _heightRatio;
	
	public GameObject topLeft; // both are world space points at opposite corners of map
	public GameObject bottomRight; // used to find world space to map pixel space ratio

	// Use this for initialization
	void Start () {
		if(topLeft== null || bottomRight == null){
			Debug.LogWarning("minimap borders not set");
			return;
		}
		GetBoundaries();
	}
	
	/// <summary>
	/// Level names other than the three listed fall back to index 0.
	/// </summary>
	public int navigatorNumber { // to use information for ideal game mode
		get {
			switch(Application.loadedLevelName)
			{
			case "Navigator":
				return 0;
				
			case "Navigator2":
				return 1;
				
			case "Navigator3":
				return 2;
				
			default:
				return 0;
			}
		}
	}

	void GetBoundaries ()
	{
		Vector3 topLeftPos = topLeft.transform.position;
		Vector3 bottomRightPos = bottomRight.transform.position;
		
		// Assumes bottomRight has the larger x and smaller z; equal values would give a zero
		// divisor.
		float worldWidth = bottomRightPos.x - topLeftPos.x; // recieve diff between coords to find total width
		float worldHeight = topLeftPos.z - bottomRightPos.z; // bottomRight is higher Z value

		// minimapWidth and minimapHeight need an entry for each navigatorNumber, here at least
		// three.
		_widthRatio = minimapWidth[navigatorNumber] / worldWidth;
        // the ratio of minimap pixels to the world width: if the minimap is 100 units
        // and 520 pixels then the widthRatio is 5.2. multiply to create worldspacemap
		_heightRatio = minimapHeight[navigatorNumber] / worldHeight;
	}

	// read-only access to the computed ratios
	public float widthRatio {
		get {return _widthRatio;}
	}
	public float heightRatio
	{
		get {return _heightRatio;}
	}
	
	public Vector3 OffsetPosition (Vector3 unfixed) {
		// offsets a world position so that it is relative to the topLeft corner of the map
		// Positions are relative to topLeft; multiply by the ratios to get minimap pixels.
		return unfixed - topLeft.transform.position;
	}
	

	// Update is called once per frame
	void Update () {
	}
}
