/*
 * Blanks or fills every listed input field; fillRandomly writes the same fixed text into each, not
 * random values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ClearFields : MonoBehaviour {

	public List<InputField> fields = new List<InputField>();

	public void Clear () {
		foreach (InputField field in fields) {
			field.text = string.Empty;
		}
	}

	public void fillRandomly(){
		foreach (InputField field in fields) {
			field.text = "tiozin";
		}
	}
}
