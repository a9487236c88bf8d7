using UnityEngine;

/// <summary>
/// This component changes the renderqueue of an object or one of its children
/// </summary>
[ExecuteInEditMode]
public class AlterRenderQueue : MonoBehaviour
{
	public int value = 1;

	void Awake ()
	{
		if (gameObject.GetComponent<AnimatedLine>())
			gameObject.GetComponent<AnimatedLine>().sourceMaterial.renderQueue = value;
		
		if (gameObject.GetComponent<MeshRenderer>())
		{
			// materials returns per-renderer copies, so only this object changes.
			foreach (Material m in gameObject.GetComponent<MeshRenderer>().materials)
			{
				m.renderQueue = value;
			}
		}
	}
}
