using UnityEngine;

/// <summary>
/// This component plays an animation in an animator when activated
/// </summary>
public class PlayAnimationOnEnable : MonoBehaviour
{
	public Animator anim;
	public string animationName;
	
	void OnEnable ()
	{
		// Runs on every enable, restarting the state each time the object is activated.
		anim.Play(animationName);
	}
}
