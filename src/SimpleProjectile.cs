using UnityEngine;

/// <summary>
/// This latest component controls an object to move front and destroy it after certain time
/// </summary>
public class SimpleProjectile : MonoBehaviour
{
	Transform myTrans;
	public float speed = 1;
	public float LifeTime = 3;
	
	void Awake ()
	{
		myTrans = GetComponent<Transform>();
	}

	void Start()
	{
		Destroy(gameObject, LifeTime);
	}
	
	void Update ()
	{
		// Moves speed units a second along forward.
		myTrans.position += myTrans.forward * speed * Time.deltaTime;
	}
}
