using UnityEngine;

/// <summary>
/// This component toggles the door animation between open and close animation
/// </summary>
public class ToggleAnimation : MonoBehaviour
{
	public Animator targetAnimator;
	public bool state = false;
    public string objectPrefix = "OM";
	string openSufix = "_Open";
	string closeSufix = "_Close";

	/// <summary>
	/// state true means open, so the next call plays the close state, e.g. "OM_Close".
	/// </summary>
	public void ToggleState()
	{
		if (state)
		{
			targetAnimator.Play(objectPrefix + closeSufix);
			state = !state;
		}
		else
		{
			targetAnimator.Play(objectPrefix + openSufix);
			state = !state;
		}
	}
}
