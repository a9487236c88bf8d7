using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component changes the texture of the material based on a random texture choosen from the list
/// </summary>
public class RandomTexture : MonoBehaviour
{
	Material myMaterial;
	public List<Texture> textures = new List<Texture>();

	void Awake ()
	{
		// Own material copy keeps the shared material's texture unchanged; textures must not be
		// empty.
		myMaterial = new Material(GetComponent<Renderer>().sharedMaterial);
		GetComponent<Renderer>().material = myMaterial;
		myMaterial.SetTexture("_MainTex", textures[Random.Range(0, textures.Count)]);
	}
}
