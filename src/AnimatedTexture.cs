using UnityEngine;

/*****************************************************************************
This class animates a texture by stepping through the texture uv offset in
fixed increments.
*****************************************************************************/
public class AnimatedTexture : MonoBehaviour
{
	/// <summary>
	/// Tile counts per sheet are given as columns (x) and rows (y); frameCount is x*y.
	/// </summary>
	public Vector2 tiles =new Vector2(1,1);
	public float framesPerSec = 30.0f;
	public AnimationMode animationMode;
	public string textureName = "_MainTex";
	public enum AnimationMode
	{
		FORWARD,  
		BACKWARD,  
		PINGPONG
	}
	
	private MeshRenderer meshRenderer;
	
	void Start()
	{
		//Get the material and set it to repeat
		meshRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		
		if(meshRenderer)
		{
			// Assigning `materials` to itself gives this renderer its own material copies, so the
			// offsets set below do not change other objects.
			meshRenderer.materials = meshRenderer.materials; //copy the materials array to file every material gets unique and animations can behave as they should.
			foreach(Material material in meshRenderer.sharedMaterials)
			{
				if(material.HasProperty(textureName))
				{
					// Repeat wrap is needed so offsets outside 0..1 still show the right tile; a
					// property with no texture has nothing to wrap.
					if(material.GetTexture(textureName) != null)
						material.GetTexture(textureName).wrapMode = TextureWrapMode.Repeat;
				}else{
					Debug.LogWarning(material.name + " doesn't have a texture property named " + textureName);
				}
			}
		}else{
			Debug.LogError("No MeshRenderer attached", this);
			enabled = false;
			return;
		}
					
	}
	
	void Update()
	{
		//Compute the current frame number: if the framesPerSec were 1, we'd get 0, 1, 2, 3, .... Floor() returns the largest integer less than or equal to it's arguement.
		//floor (2.3) is 2, floor(9.9999) is 9, floor(0.00003) is 0, floor(-0.3) is -1. (-1 is bigger than -0.3!)
		
		//Calculate number of frames
		float frameCount = this.tiles.x * this.tiles.y;
		
		foreach(Material material in meshRenderer.sharedMaterials)
		{
			float currentFrameNo = 0;
			switch (animationMode)
			{
				case AnimationMode.FORWARD:
					currentFrameNo = Mathf.Floor(framesPerSec * Time.time) % frameCount;
					break;
				case AnimationMode.BACKWARD:
					// The remainder of a negative number is zero or negative here, for example -5
					// % 4 = -1. The u and v maths below then wraps it through the Repeat texture.
					currentFrameNo = Mathf.Floor(-framesPerSec * Time.time) % frameCount;
					break;
				case AnimationMode.PINGPONG:
					// t1 is the fraction of the current pass and t2 counts passes modulo 2. On odd
					// passes t3 = t2 - 2*t1 = 1 - t1, so the frames run back down. For example, t2
					// = 1.25 gives t1 = 0.25 and t3 = 0.75.
					float t1 = framesPerSec / frameCount * Time.time % 1;
					float t2 = framesPerSec / frameCount * Time.time % 2;
					float t3 = t2 - t1 * Mathf.Floor(t2) * 2;
					
					currentFrameNo = Mathf.Floor(t3 * frameCount);
					break;
				default:
					Debug.LogError("Unknown AnimationMode ["+animationMode+"] in AnimatedTexture", this);
					break;
			}
			
			//Calculate current tile  If framesPerSec is 2, then currentFrameNo will be 0,0,1,1,2,2,3,3 ... an array will be created using these number as indexes; ie, element 0 is output twice, element 1 is output twice etc. Finally, the texture is divided by tileCount which creates the 0, .25, .5 and .75 numbers required to map the texture to the index of the array.
			float u = currentFrameNo % tiles.x / tiles.x;
			
			//now the ugly thingo - the v value. each row will be a differnent texture  
			// when framesPerSec is 2, this should produce 0,0,0,0,1,1,1,1,2,2,2,2,3,3,3,3 + the tile correction - ie, there will be four versions of each number in each horizontal row.
			
			//also remember we need to scroll from the top rather than bottom!
			
			//so firstly, get a value 1-4
			float v1 = Mathf.Ceil((currentFrameNo + 1) / tiles.x);
			//now turn into 0-3...
			float v2 = 1 - (v1 / tiles.y);
			
			
			//set the texture offset
			material.SetTextureOffset (textureName, new Vector2(u,v2));
		}
	}
	

}
