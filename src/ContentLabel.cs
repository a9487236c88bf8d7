using UnityEngine;

/// <summary>
/// This component assigns the target object with a labeling string that can be compared to another one
/// </summary>
public class ContentLabel : MonoBehaviour
{
	/// <summary>
	/// Data only; this component itself never reads or changes the label.
	/// </summary>
	public string label = string.Empty;
}
