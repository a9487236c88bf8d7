using UnityEngine;

/// <summary>
/// This componente destroys the object by a percentage
/// </summary>
public class DestroyByChance : MonoBehaviour
{
	public int chance = 50;
	
	void Start()
	{
		// Integer range yields 0 to 99, so chance is a percentage: 0 never destroys, 100 always
		// does.
		if (Random.Range(0,100) < chance)
		{
			Destroy(gameObject);
		}
	}
}
