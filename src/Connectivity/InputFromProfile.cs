/*
 * Each time the object is enabled, puts one named field of a stored profile into its InputField; a
 * missing field leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Connectivity{
	public class InputFromProfile : MonoBehaviour {
		

		InputField myText;

		public string profile = "users";
		public string profileInfo = string.Empty;

		void Awake () {
			myText = GetComponent<InputField>();
		}

		void OnEnable () {
			if(DBProfile.GetData(profile).data.ContainsKey(profileInfo))
				myText.text = DBProfile.GetData(profile).data[profileInfo];
		}
	}
}
