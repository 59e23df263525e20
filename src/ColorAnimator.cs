/*
 * Drives a color on a target's materials, or on this object's light, through repeated bursts of
 * color transitions. Start caches the target renderer's own material instances and launches the
 * Run coroutine. Run waits a randomized pause, picks a randomized number of effects, and for each
 * one picks a color index by the selection mode and waits on LerpColor to blend to it. LerpColor
 * writes the blended color every frame until the blend completes. All randomized times come from
 * GetRandomValue, which never returns less than zero.
 */
using UnityEngine;
using System.Collections;

public class ColorAnimator : MonoBehaviour {
	
	public Color[] colors = new Color[0];
	public string shaderColorName = "_Color";
	public Transform target;
	public bool isUnityLight = false;
	
	public float timeBetweenSequences = 5.0f;
	public float randomSequenceTimeModifier = 0.0f;
	
	public int numberOfEffects = 3;
	public int randomEffectsNumberModifier = 0;
	
	public float timeBetweenEffects = 3.0f;
	public float randomEffectsTimeModifier = 0.0f;
	
	public float lerpTime = 1.0f;
	public float randomLerpModifier = 0.0f;
	
	public float holdTime = 0.1f;
	public float randomHoldTimeModifier = 0.01f;

	
	public SelectionMode mode;
	public enum SelectionMode
	{
		//goes from first color and loops through the rest, and returns to first
		FROM_FIRST, 
		//goes to a random color
		RANDOM,     
		//goes to the next color in sequence
		SEQUENCE    
	}
	
	//Cached values
	private Material[] cachedMaterials;
	private Transform t_target;
	
	void Start () {
		if(target)
		{
	        t_target = target.transform;
			MeshRenderer meshRenderer = t_target.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			
			if(meshRenderer)
			{
				// Assigning the materials array back to itself leaves the renderer holding its own
				// material instances, so color changes stay off other renderers sharing the same
				// assets.
				meshRenderer.materials = meshRenderer.materials; //copy the materials array to file every material gets unique and animations can behave as they should.
				cachedMaterials = meshRenderer.sharedMaterials;
			}
			else
			{
				Debug.LogError("No MeshRenderer attached", this);
			}
		}
		else
		{
			Debug.LogError("No target attached", this);
		}
		StartCoroutine(Run());
	}
	
	IEnumerator Run()
	{
		int colorIndex = 0;
		int previousColorIndex = 0;
		while(true)
		{
			yield return new WaitForSeconds(GetRandomValue(timeBetweenSequences,randomSequenceTimeModifier));
			// The effect count is jittered by up to randomEffectsNumberModifier either way and
			// floored at 1; e.g. 3 with modifier 2 gives 1 to 4, since integer Random.Range
			// excludes its upper bound.
			int nrOfEffects = (int)Mathf.Clamp(numberOfEffects + Random.Range(-randomEffectsNumberModifier,randomEffectsNumberModifier), 1, float.PositiveInfinity);
			int currentEffect = 1;
			while(currentEffect <= nrOfEffects)
			{					
				previousColorIndex = colorIndex;
				switch (mode)
				{
					case SelectionMode.FROM_FIRST:
						// FROM_FIRST picks any color except index 0 and later fades back;
						// colorIndex is restored after each effect, so the previous index stays 0.
						colorIndex = Random.Range(1, colors.Length);
						break;
					case SelectionMode.RANDOM:
						// Adding a step of 1 to Length-2 and wrapping with Mathf.Repeat gives an
						// index other than the last one; e.g. with 4 colors and previous index 3,
						// steps 1 or 2 give 0 or 1.
						colorIndex = (int)Mathf.Repeat(previousColorIndex + Random.Range(1, colors.Length-1),colors.Length);
						break;
					case SelectionMode.SEQUENCE:
						// Steps to the next color and wraps from the last index back to 0.
						colorIndex = (int)Mathf.Repeat(previousColorIndex + 1, colors.Length);
						break;
				}
				
				
				float lerp = GetRandomValue(lerpTime, randomLerpModifier);
				// Run waits for the whole blend to finish, so effects never overlap.
				yield return StartCoroutine(LerpColor(colors[previousColorIndex], colors[colorIndex], lerp));
				
				switch (mode)
				{
					case SelectionMode.FROM_FIRST:
						yield return new WaitForSeconds(holdTime);
						// Fades back over the same duration as the outgoing blend.
						yield return StartCoroutine(LerpColor(colors[colorIndex], colors[previousColorIndex], lerp));
						colorIndex = previousColorIndex;
						break;
					case SelectionMode.RANDOM:
						break;
					case SelectionMode.SEQUENCE:
						break;
				}
				
				// No pause follows the last effect; the next burst starts after the sequence wait
				// instead.
				if(currentEffect < nrOfEffects)
				{
					yield return new WaitForSeconds(GetRandomValue(timeBetweenEffects, randomEffectsTimeModifier));
				}
				currentEffect++;
			}
		}
	}
	
	IEnumerator LerpColor(Color from, Color to, float time)
	{
		float startTime = Time.time;
		float lerp = 0f;
		while(lerp < 1f)
		{
			// Progress is elapsed time divided by duration, clamped to 0..1; a zero duration jumps
			// to the target color in a single frame.
			lerp = (time>0? Mathf.Clamp01((Time.time - startTime)/time):1);
			// Alpha is forced to 1, so alpha in the configured colors has no effect.
			Color color = new Color(
				Mathf.Clamp01(Mathf.Lerp(from.r, to.r, lerp)),
				Mathf.Clamp01(Mathf.Lerp(from.g, to.g, lerp)),
				Mathf.Clamp01(Mathf.Lerp(from.b, to.b, lerp)),
				1.0f
			);
			
			if(!isUnityLight)
			{
				foreach(Material material in cachedMaterials)
				{
					material.SetColor(shaderColorName, color);
				}
			}
			else
			{
				// This is the Light on this object, not on target.
				light.color = color;
			}
			yield return 0;
		}
		
	}
	
	/// <summary>
	/// Editor validation keeps at least two colors; a shorter array is replaced by two all-zero
	/// colors, discarding what it held.
	/// </summary>
	void OnValidate()
	{
		if(colors.Length < 2) 
		{
			colors = new Color[2];
		}
	}
	
	/// <summary>
	/// Jitters value uniformly by up to randomValue either way and clamps at zero; e.g. 5 with
	/// modifier 2 gives 3 to 7.
	/// </summary>
	float GetRandomValue(float value, float randomValue)
	{
		return Mathf.Clamp(value + Random.Range(-randomValue, randomValue),0f, float.PositiveInfinity);
	}


}
