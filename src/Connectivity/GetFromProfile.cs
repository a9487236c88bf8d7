/*
 * Each time the object is enabled, shows one named field of a stored profile in its Text, leaving
 * the text unchanged when that field is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Connectivity{
	public class GetFromProfile: MonoBehaviour {
		
		Text myText;

		public string profile = "users";
		public string profileInfo = string.Empty;
		
		void Awake () {
			myText = GetComponent<Text>();
		}
		
		void OnEnable () {
			if(DBProfile.GetData(profile).data.ContainsKey(profileInfo))
				myText.text = DBProfile.GetData(profile).data[profileInfo];
		}
	}
}
