/*
 * Switches between MenuWindow objects by label. Awake collects the MenuWindows in loaded scenes,
 * including inactive ones. Start waits startDelay seconds, then opens the window labelled
 * startLabel. Each switch records the current and previous windows and closes the previous one. It
 * then waits delayBetweenAnimations so the close animation can play, deactivates the previous
 * window, and activates and opens the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AppMenu
{
    public class MenuController : MonoBehaviour
    {

        private static MenuController _instance;


        [Header("Start Config")]
        public float startDelay = 0;
        public string startLabel;
        private MenuWindow currentWindow;
        private MenuWindow previousWindow;
        bool openedWindow = false;
        bool isDebugging = false;

        [Header("Menu Windows")]
        public List<MenuWindow> windows = new List<MenuWindow>();

        [Header("Flow Control")]
        public float delayBetweenAnimations = 1;

        // Basic Singleton
        public static MenuController instance
        {
            get
            {
                // The scene is searched on every access; an object named MenuController is created
                // only when none exists.
                _instance = FindObjectOfType<MenuController>();
                if (_instance == null)
                {
                    GameObject container = new GameObject("MenuController");
                    _instance = container.AddComponent<MenuController>();
                }
                return _instance;
            }
        }

        void Awake()
        {

            // FindObjectsOfTypeAll also returns inactive windows and loaded assets, so windows
            // hidden at start are found; assets and windows already set in the inspector are skipped.
            foreach (MenuWindow w in Resources.FindObjectsOfTypeAll(typeof(MenuWindow)))
            {
                if (w.gameObject.scene.IsValid() && !windows.Contains(w))
                    windows.Add(w);
            }
        }

        void Start()
        {
            StartCoroutine(DelayedStart());
        }

        IEnumerator DelayedStart()
        {
            // With startDelay 0, WaitForSeconds still yields, so the first window opens on a later
            // frame.
            yield return new WaitForSeconds(startDelay);
            if (isDebugging)
                Debug.Log("entering " + startLabel);
            GoToWindow(startLabel);
        }

        /// <summary>
        /// Every window whose label matches starts its own switch; with duplicate labels the last
        /// match is the one left shown. An unknown label does nothing.
        /// </summary>
        public void GoToWindow(string label)
        {
            foreach (MenuWindow w in windows)
            {
                if (w.label == label)
                {
                    if (isDebugging)
                        Debug.Log("found " + w.label);
                    GoToWindow(w);
                }
            }
        }

        private void GoToWindow(MenuWindow nextWindow)
        {
            previousWindow = currentWindow;
            currentWindow = nextWindow;
            StartCoroutine(CrossFadeWindows());
        }

        IEnumerator CrossFadeWindows()
        {
            // previousWindow is null on the first switch, so there is nothing to close.
            if (previousWindow != null)
            {
                previousWindow.CloseWindow();
            }

            // The fields are read again after the wait, so a GoToWindow call made during the wait
            // changes which windows this coroutine hides and shows.
            yield return new WaitForSeconds(delayBetweenAnimations);

            if (previousWindow != null)
                previousWindow.gameObject.SetActive(false);
            currentWindow.gameObject.SetActive(true);
            currentWindow.OpenWindow();

        }
    }
}
