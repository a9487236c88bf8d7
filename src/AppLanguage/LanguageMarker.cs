/*
 * On Awake, sets the Text component on the same object to the translation of code; call
 * ChangeByLanguage again after currentLanguage changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AppLanguage
{
    public class LanguageMarker : MonoBehaviour
    {
        private Text myText;
        public string code;

        void Awake()
        {
            myText = GetComponent<Text>();
            ChangeByLanguage();
        }

        public void ChangeByLanguage()
        {
            myText.text = LanguageManager.translate(code);
        }
    }
}
