/*
 * On enable, hides every direct child of this object; at Start, creates an EventSystem with a
 * StandaloneInputModule when the scene has none, so UI elements can receive input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// ExecuteInEditMode makes OnEnable run in the editor as well, so the children are hidden there
    /// too.
    /// </summary>
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        // Use this for initialization
        void OnEnable()
        {
            CheckEnableControlRig();
        }

		void Start(){
			var eventSystem = FindObjectOfType<EventSystem>();
			if (eventSystem == null){
				var eventSystemObject = new GameObject("EventSystem");
				eventSystemObject.AddComponent<EventSystem>();
				eventSystemObject.AddComponent<StandaloneInputModule>();
			}
		}

        private void CheckEnableControlRig()
        {
            EnableControlRig(false);
        }

        private void EnableControlRig(bool enabled)
        {
            // Iterating a Transform visits only direct children; deeper objects follow their
            // parent's active state.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(enabled);
            }
        }
    }
}
