/*
 * Serializable per-template settings that MayhemController's HandleSpawning, StartSpawn and the
 * throw and appear coroutines read by array index into spawnSet.
 */
using UnityEngine;

[System.Serializable]
public class SpawnObject{
	public GameObject actualObject;
	/// <summary>
	/// THROW templates launch along a random screen-crossing path and APPEAR templates show at a
	/// random point; StartSpawn logs a warning for any other type.
	/// </summary>
	public SpawnObjectType type;
	public float firstSpawnTime;
	public float maxSpawnFrequency;
	public float minSpawnFrequency;
	public float startingSpawnFrequency;
	public bool changePerSpawnIsRandom;
	public float frequencyChangePerSpawn;
	public bool randomRotationOnThrow;
	public float moveSpeedOnThrow;
	public float lifeSpan;
	/// <summary>
	/// Applied uniformly on all three axes through Vector3.one * objectScale when the object is
	/// instantiated.
	/// </summary>
	public float objectScale = 1.0f;
}
