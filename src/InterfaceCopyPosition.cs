using UnityEngine;

/// <summary>
/// Changes position of a rect to another one in interface
/// </summary>
[ExecuteInEditMode]
public class InterfaceCopyPosition : MonoBehaviour
{
	public RectTransform targetRect;
	RectTransform self;
	
	void Awake ()
	{
		self = GetComponent<RectTransform>();
	}
	
	void Update ()
	{
		// Copies world position, not anchoredPosition, and writes only when the two differ.
		if (targetRect != null && self.position != targetRect.position)
		{
			self.position = targetRect.position;
		}
	}
}
