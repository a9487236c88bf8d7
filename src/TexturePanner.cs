using UnityEngine;

/// <summary>
/// This component changes the position of a texture in a material, since the material needs to have a sampler called _MainTex in it
/// </summary>
public class TexturePanner : MonoBehaviour
{
	Material myMat;
	Vector2 offset;
	public float verticalSpeed = 0.05f;
	public float horizontalSpeed = 0.05f;
	
	void Start ()
	{
		myMat = new Material(GetComponent<Renderer>().material);
		GetComponent<Renderer>().material = myMat;
	}
	
	void Update ()
	{
		// Speeds are UV units per second; % 1 keeps offsets inside (-1, 1), so 0.05 wraps every 20
		// seconds.
		float resultX = (offset.x + Time.deltaTime * horizontalSpeed) % 1;
		float resultY = (offset.y + Time.deltaTime * verticalSpeed) % 1;

		offset = new Vector2(resultX, resultY);
		
		myMat.SetTextureOffset ("_MainTex", offset); 
	}
}
