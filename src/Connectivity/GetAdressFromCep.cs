/*
 * Sends the CEP field's text as the "cep" parameter through Connectivity.ConnectToDB, waits for
 * Connectivity.isDone, then copies each value of the stored "adress" profile into the input listed
 * under the same field name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Connectivity{
	public class GetAdressFromCep : MonoBehaviour {
		[Serializable]
		public class FillingInputField
		{
			public string fieldName;
			public InputField field;
		}

		public InputField cepField;
		public List<FillingInputField> inputs = new List<FillingInputField>();

		bool isDebugging = true;

		DataProfile data = new DataProfile();

		bool isDone;
		
		public void GetUserAdress(){
			string command = string.Empty;
			command += Connectivity.toURLParamenter ("cep", cepField.text);
			StartCoroutine (GetAndApplyAdress (command));
		}

		IEnumerator GetAndApplyAdress(string command){
			// isDone stays false while the request runs and is set true once the inputs are
			// filled.
			isDone = false;

			StartCoroutine (Connectivity.ConnectToDB (command, "getAdress","adress",true));
			yield return new WaitUntil (() => Connectivity.isDone);

			// Inputs whose field name is absent from the reply keep their current text.
			foreach (FillingInputField input in inputs) {
				if(DBProfile.GetData ("adress").data.ContainsKey(input.fieldName))
					input.field.text = DBProfile.GetData ("adress").data[input.fieldName];
			}

			isDone = true;
		}
	}
}
