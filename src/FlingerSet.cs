/*
 * Serializable record of throw speed, two textures and sound clips; GetRandomSound returns one
 * clip picked uniformly.
 */
using UnityEngine;

[System.Serializable]
public class FlingerSet{
	public string name = string.Empty;
	public float throwSpeed;
	public Texture2D flingFromBottomImage;
	public Texture2D flingObjImage;
	public AudioClip[] sounds = new AudioClip[0];

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so with 3 clips the index is 0, 1 or
	/// 2.
	/// </summary>
	public AudioClip GetRandomSound(){
		return sounds[Random.Range(0,sounds.Length)];
	}
}
