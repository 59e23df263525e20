/*
 * Merges the meshes of enabled child renderers into one mesh per material at startup. Start groups
 * mesh instances by shared material in a Hashtable, hiding each source renderer it takes, then
 * builds each merged mesh with MeshCombineUtility.Combine. With exactly one material the result
 * goes onto this object's own MeshFilter and renderer; otherwise each material gets a new child
 * object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Optimization Tools/Combine Children")]
public class CombineChildren : MonoBehaviour {
	
	public bool generateTriangleStrips = true;
	
	void Start () {
		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		// Maps each child's world matrix into this object's local space, so combined vertices land
		// where the children were.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer  = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if(curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// A renderer with more materials than submeshes reuses its last submesh for
					// the extra materials.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
				
					// Keys are Material references, so children sharing one material asset end up
					// in the same list.
					ArrayList objects  = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add(instance);
					}
					else {
						objects  = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add (materials[m], objects);
					}
				}
				
				// Only renderers taken into the combine are hidden; disabled or mesh-less ones are
				// left as they were.
				curRenderer.enabled = false;
			}
		}
		
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// A single material lets the result live on this object itself, adding a filter and
			// renderer if absent.
			if(materialToMesh.Count == 1) {
				if(GetComponent(typeof(MeshFilter))==null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");	
				MeshFilter meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else {
				// The zeroed local transform keeps the child's space equal to this object's,
				// matching the myTransform used for the vertices.
				GameObject go  = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter meshFilter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
