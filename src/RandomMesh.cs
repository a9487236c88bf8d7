using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component changes the mesh based on a list of meshes
/// </summary>
public class RandomMesh : MonoBehaviour
{
	public List<Mesh> meshes = new List<Mesh>();
	
	void Start ()
	{
		// Integer range excludes Count, so the index is valid; the list must not be empty.
		GetComponent<MeshFilter>().mesh = meshes[Random.Range(0, meshes.Count)];
	}
}
