using UnityEngine;

public class InterfaceMath
{
	/// <summary>
	/// This method is a utility to define the ideal distance between two UI Rects, measuring the distance between their borders
	/// </summary>
	/// <returns>The ideal distance between x.</returns>
	/// <param name="A">Rect A.</param>
	/// <param name="B">Rect B.</param>
	/// <param name="margin">Margin of distance</param>
	public static float GetIdealDistanceX(RectTransform A, RectTransform B, float margin)
	{
		// Center-to-center distance that leaves margin between the borders, e.g. widths 100 and 60
		// with margin 10 give 50 + 30 + 10 = 90.
		float result = (A.sizeDelta.x / 2) + (B.sizeDelta.x / 2) + margin;
		return result;
	}
	
	/// <summary>
	/// This method is a utility to define the ideal distance between two UI Rects, measuring the distance between their borders
	/// </summary>
	/// <returns>The ideal distance between x.</returns>
	/// <param name="A">Rect A.</param>
	/// <param name="B">Rect B.</param>
	/// <param name="margin">Margin of distance</param>
	public static float GetIdealDistanceY(RectTransform A, RectTransform B, float margin)
	{
		float result = (A.sizeDelta.y / 2) + (B.sizeDelta.y / 2) + margin;
		return result;
	}

	/// <summary>
	/// Gets the edge distance.
	/// </summary>
	/// <returns>UI rect size</returns>
	/// <param name="rect">Rect.</param>
	public static Vector2 GetEdgeDistance(RectTransform rect)
	{
		// sizeDelta equals the rect's size only when its anchors meet at one point; stretched
		// rects report the difference from the parent.
		return rect.sizeDelta/2;
	}
}
