using UnityEngine;

/// <summary>
/// This component scales the object a random amount based on a minimum and a maximum value
/// </summary>
public class RandomScaleAtStart : MonoBehaviour
{
	public float minMultiplier = 0.8f;
	public float maxMultipllier = 1.4f;
	
	void Start ()
	{
		// Uniform factor on the existing scale, e.g. (1, 2, 1) × 1.2 gives (1.2, 2.4, 1.2).
		GetComponent<Transform>().localScale = GetComponent<Transform>().localScale * Random.Range(minMultiplier, maxMultipllier);
	}
}
