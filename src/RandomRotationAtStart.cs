using UnityEngine;

/// <summary>
/// This component rotates the target object a random amount based on minimum and maximum values
/// </summary>
public class RandomRotationAtStart : MonoBehaviour
{
	public float minAngle;
	public Vector3 axis = new Vector3(0, 1, 0);
	public float maxAngle = 360;
	
	void Start ()
	{
		Rotate();
	}

	public void Rotate()
	{
		float rot = Random.Range(minAngle, maxAngle);
		// Adds to the current rotation in local space; calling Rotate again turns it further.
		GetComponent<Transform>().Rotate(axis, rot);
	}
}
