using UnityEngine;

/// <summary>
/// This componentes continously rotates the object in a axis
/// </summary>
public class RotateConstantly : MonoBehaviour
{

    public float speed = 1;
    public Vector3 direction = new Vector3(0, 1, 0);
    
	void Update ()
	{
        // Degrees per second about direction, times speed; deltaTime keeps it frame-rate
        // independent.
        transform.Rotate(direction * speed * Time.deltaTime);
	}
}
