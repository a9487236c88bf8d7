using UnityEngine;

/// <summary>
/// This component changes a random color value in the material of an object
/// </summary>
public class RandomColorAtStart : MonoBehaviour
{
	public string colorTag = "_MainColor";
	
	void Awake ()
	{
		// material gives this renderer its own copy, so other objects keep their color.
		GetComponent<Renderer>().material.SetColor(colorTag, new Color(Random.Range(0f,1.001f), Random.Range(0f,1.001f), Random.Range(0f,1.001f)));
	}
}
