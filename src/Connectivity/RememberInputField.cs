/*
 * Saves an input's text and a remember flag to PlayerPrefs under a key built from the input's
 * object name, and restores both at Start when the flag is 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Connectivity{
	public class RememberInputField :MonoBehaviour{
		public InputField input;
		public Toggle toggle;

		string fieldPrefName = string.Empty;
		// Use this for initialization
		void Awake () {
			fieldPrefName = "inputfield:" + input.gameObject.name;
		}
		
		void Start () {
			if(PlayerPrefs.GetInt(fieldPrefName + "RememberToggle",0) ==1)
			{
				input.text = PlayerPrefs.GetString(fieldPrefName,string.Empty);
				toggle.isOn = true;
			}
		}

		public void SavePreferences(){
			if(toggle.isOn){
				PlayerPrefs.SetString(fieldPrefName, input.text);
				PlayerPrefs.SetInt(fieldPrefName + "RememberToggle", 1);
			}else{
				// Unchecking stores an empty string, which also stops AutoLoginOnStart, since it
				// only sends a request for a non-empty saved value.
				PlayerPrefs.SetString(fieldPrefName, string.Empty);
				PlayerPrefs.SetInt(fieldPrefName + "RememberToggle",0);
			}
		}
	}
}
