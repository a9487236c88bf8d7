using UnityEngine;

/// <summary>
/// This component changes the speed property of an animator component attached to the GameObject
/// </summary>
public class RandomAnimatorSpeed : MonoBehaviour
{
	Animator anim;
	public float minSpeed = 0.8f;
	public float maxSpeed = 1.6f;
	
	void Awake ()
	{
		anim = GetComponent<Animator>();
		// Picked once; float Random.Range can return either bound.
		anim.speed = Random.Range(minSpeed, maxSpeed);
	}
}
