/*
 * On wake, if a value is saved under the same key RememberInputField uses for this input, sends it
 * as a select request and waits for the shared Connectivity flags; a found result leads to OnLogin
 * and CloseScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Connectivity{
	public class AutoLoginOnStart : MonoBehaviour {

		public InputField input;
		public string loginInfo = "email";

		string fieldPrefName = string.Empty;
		void Awake(){
			fieldPrefName = "inputfield:" + input.gameObject.name;
			// An empty or missing saved value skips the request entirely.
			if(PlayerPrefs.GetString(fieldPrefName,	string.Empty) != string.Empty){
				string command = string.Empty;
				command += Connectivity.toURLParamenter(loginInfo,PlayerPrefs.GetString(fieldPrefName,string.Empty));
				StartCoroutine(SendingSelect(command));
			}
		}

		IEnumerator SendingSelect(string command){

			ConnectivityInterfaceManager.instance.PHPSelect (command);
			Debug.Log (command);
				
				yield return new WaitUntil(() => {if(Connectivity.isDone == true) return true; else return false;});
				Debug.Log("AutoLogin: Start");
				if(Connectivity.gotInfo){
					OnLogin();
					Debug.Log("AutoLogin: found");

					StartCoroutine(CloseScreen());
				}
		}

		public void OnLogin(){

		}

		IEnumerator CloseScreen(){
			yield return new WaitForSeconds(1.0f);
		}
	}
}
