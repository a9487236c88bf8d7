using UnityEngine;

/// <summary>
/// This component toggles the active state of an object in hierarchy
/// </summary>
public class ToggleObject : MonoBehaviour
{
	public GameObject target;
	
	public void Toggle ()
	{
		// Uses activeSelf, so it flips correctly even under an inactive parent.
		target.SetActive(!target.activeSelf);
	}
}
