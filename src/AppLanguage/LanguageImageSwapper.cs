/*
 * On Awake and on each ChangeByLanguage call, sets this object's Image sprite to the entry of
 * sprites at index LanguageManager.currentLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace AppLanguage{
	public class LanguageImageSwapper : MonoBehaviour {

		Image myImage;
		public List<Sprite> sprites = new List<Sprite>();

		// Use this for initialization
		void Awake () {
			myImage = this.GetComponent<Image>();
			ChangeByLanguage ();
		}
		public void ChangeByLanguage(){
			myImage.sprite = sprites [LanguageManager.currentLanguage];
		}

	}
}
