/*
 * Queues messages and shows them one at a time in an animated box. DisplayWarning adds the prefix
 * "Aviso: ", while DisplaySign adds the text unchanged; both default to 5 seconds. Update starts
 * the message at the head of the queue whenever nothing is being displayed. The coroutine opens
 * the box, waits delayTime, plays the close state, waits one more second and hides the box. Only
 * then does it remove the entry and clear isDisplaying.
 */
using System.Collections;
using System.Collections.Generic;
using AppMenu;
using Connectivity;
using UnityEngine;
using UnityEngine.UI;

namespace AppMenu
{
    public class WarningManager : MonoBehaviour
    {

        private static WarningManager _instance;
        [HideInInspector]
        public bool isDisplaying;

        [Header("References")]
        public Animator warningBoxAnimation;
        public Text warningTextBox;

        [Header("Animation Management")]
        public string animationPrefix = "Rect";
        public string closeAnim = "Close";
        public string openAnim = "Open";

        private List<WarningSign> warnings = new List<WarningSign>();

        //Create self referencing singleton
        public static WarningManager instance
        {
            get
            {
                // The scene is searched on every access; a bare WarningManager made here has no
                // box or text references set.
                _instance = FindObjectOfType<WarningManager>();
                if (_instance == null)
                {
                    GameObject container = new GameObject("WarningManager");
                    _instance = container.AddComponent<WarningManager>();
                }
                return _instance;
            }
        }


        public void DisplayWarning(string warning)
        {
            DisplayWarning(warning, 5);
        }

        public void DisplayWarning(string warning, float delayTime)
        {
            WarningSign w = new WarningSign();
            w.warning = "Aviso: " + warning;
            w.delayTime = delayTime;
            this.warnings.Add(w);
        }

        public void DisplaySign(string sign)
        {
            DisplaySign(sign, 5);
        }

        public void DisplaySign(string sign, float delayTime)
        {
            WarningSign w = new WarningSign();
            w.warning = sign;
            w.delayTime = delayTime;
            this.warnings.Add(w);
        }

        void Update()
        {
            // Checked every frame, so a message added while another is showing waits its turn.
            if (this.warnings.Count > 0 && !isDisplaying)
            {
                ShowWarning(this.warnings[0]);
            }
        }

        void ShowWarning(WarningSign warning)
        {
            StartCoroutine(CallWarningScreen(warning));
            // Set right after starting the coroutine so the next Update does not start a second
            // one for the same head entry.
            isDisplaying = true;
        }


        IEnumerator CallWarningScreen(WarningSign warning)
        {
            // The box shows the message while it is open.
            warningTextBox.text = warning.warning;
            warningBoxAnimation.gameObject.SetActive(true);
            warningBoxAnimation.Play(animationPrefix + openAnim);
            // Each message takes delayTime plus one second: with 4 and 5 second messages, the
            // first is gone after 5 s and the second after about 11 s.
            yield return new WaitForSeconds(warning.delayTime);
            warningBoxAnimation.Play(animationPrefix + closeAnim);
            yield return new WaitForSeconds(1);
            warningBoxAnimation.gameObject.SetActive(false);
            // The entry stays at index 0 while it is shown, so it is removed only once the box is
            // hidden.
            warnings.RemoveAt(0);
            isDisplaying = false;
        }

        /// <summary>
        /// One queued message and the seconds it stays open before the close animation.
        /// </summary>
        [System.Serializable]
        class WarningSign
        {
            public string warning;
            public float delayTime;
        }

    }

}
