/*
 * Base class for a menu panel with a label, an optional Animator and a content object. OpenWindow
 * and CloseWindow play the animation state named animationPrefix plus a suffix, for example
 * MenuWindow_Open. They track isOpened, so a repeated call does nothing, and they run OnWindowOpen
 * or OnWindowClose afterwards.
 */
using UnityEngine;

namespace AppMenu{
	public class MenuWindow : MonoBehaviour {
		public string label;
		public GameObject content;

		[HideInInspector]
		public bool metTransferConditions = true;

		[Header("Animation Affixes, Only Change if needed")]

		public string openSuffix = "_Open";
		public string closeSuffix = "_Close";

		[Tooltip("Result is gonna be 'prefixOpen or prefixClose for animation Calls")]
		public string animationPrefix = "MenuWindow";

		protected bool isOpened = false;
		protected bool isDebbuging = false;

		protected Animator animator;

		void Awake(){
			if(animator == null){
				// The true argument also finds an Animator on an inactive child.
				animator = GetComponentInChildren<Animator>(true);
			}

			if(content == null){
				Transform[] children = GetComponentsInChildren<Transform>();
				foreach(Transform t in children){
					// Inactive children are not searched; the name match ignores case, and if
					// several children match, the last one wins.
					if(t.gameObject.name.ToLower() == "content"){
						
						content = t.gameObject;
					}
				}
			}
			// Renames the object after its label, for example "MenuWindow : Login", using the
			// label's value at Awake.
			gameObject.name = "MenuWindow : " + label;
		}

		public string GetOpenAnimationName(){
			return animationPrefix + openSuffix;
		}

		public string GetCloseAnimationName(){
			return animationPrefix + closeSuffix;
		}

		public void OpenWindow(){
			// The flag makes repeated opens replay nothing and skip OnWindowOpen.
			if(isOpened)
				return;
			if(animator != null){
				animator.Play(GetOpenAnimationName());
			}

			isOpened = true;
			OnWindowOpen();
		
		}

		public void CloseWindow(){
			
			if(!isOpened)
				return;
			if(animator != null){
				animator.Play(GetCloseAnimationName());
			}
			isOpened = false;
			OnWindowClose();
		}

		/// <summary>
		/// Switches right away; the login, register and update subclasses hide this method with
		/// versions that wait for a server reply first.
		/// </summary>
		public void ChangeWindowIfSuceeded(string nextWindow){
			MenuController.instance.GoToWindow(nextWindow);
		}

		protected	void OnWindowOpen(){
		}

		protected	void OnWindowClose(){
		}



	}
}
