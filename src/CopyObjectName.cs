using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component copy the name of a target object to the text early in the same object
/// </summary>
[ExecuteInEditMode]
public class CopyObjectName : MonoBehaviour
{
	Text myText;
	public GameObject target;
	
	void Start ()
	{
		Find();
		if (target != null)
		{
			myText.text = target.name;
		}
	}

	/// <summary>
	/// Copies every frame, in edit mode too, so renaming the target updates the text at once.
	/// </summary>
	void Update()
	{
		Find();
		if (target != null)
		{
			myText.text = target.name;
		}
	}

	void Find()
	{
		if (myText != null)
		{
			return;
		}

		myText = GetComponent<Text>();
	}
}
