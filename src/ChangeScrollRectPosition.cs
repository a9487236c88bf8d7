using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component changes the scrollNormalPosition value of a scrollrect, allowing it to stay on certain places when toggled
/// </summary>
public class ChangeScrollRectPosition : MonoBehaviour
{
    public ScrollRect targetRect;
    /// <summary>
    /// Normalized: 0 is the bottom of the content and 1 the top.
    /// </summary>
    public float targetRange;

    public void ChangeValue()
    {
        targetRect.verticalNormalizedPosition = targetRange;
    }
}
