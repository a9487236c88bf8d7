using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component toggles objects if the linked scrollrect can be further scrolled in the vertical axis
/// </summary>
public class ShowScrollRectLimit : MonoBehaviour
{
	ScrollRect rect;
	public bool showActualLimit;
	public float MinimumSize = 1600;
	public GameObject upperMarker;
	public GameObject lowerMarker;
	
	void Awake ()
	{
		rect = GetComponent<ScrollRect>();
	}
	
	void Update ()
	{
		if (showActualLimit)
		{
			Debug.Log(rect.content.sizeDelta.y);
		}
		// Markers appear only when content is taller than MinimumSize; otherwise both stay hidden.
		if (rect.content.sizeDelta.y > MinimumSize)
		{
			// 1 is the top and 0 the bottom; 0.999 and 0.001 accept positions that stop just short
			// of either end.
			if (rect.verticalNormalizedPosition >= 0.999f)
			{
				upperMarker.SetActive(false);
			}
			else
			{
				upperMarker.SetActive(true);
			}
		
			if (rect.verticalNormalizedPosition <= 0.001f)
			{
				lowerMarker.SetActive(false);
			}
			else
			{
				lowerMarker.SetActive(true);
			}	
		}
		else
		{
			lowerMarker.SetActive(false);
			upperMarker.SetActive(false);
		}

	}
}
