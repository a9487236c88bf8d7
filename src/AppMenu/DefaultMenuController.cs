/*
 * MenuController subclass with its own instance getter. The getter searches for a
 * DefaultMenuController on every access and, if none is found, adds one to a new object named
 * MenuController.
 */
using UnityEngine;

namespace AppMenu
{
    public class DefaultMenuController : MenuController
    {
        private static DefaultMenuController _instance;



        // Basic Singleton
        public static DefaultMenuController instance
        {
            get
            {
                // This getter hides MenuController.instance; callers that go through the base type
                // use the base lookup instead.
                _instance = FindObjectOfType<DefaultMenuController>();
                if (_instance == null)
                {
                    GameObject container = new GameObject("MenuController");
                    _instance = container.AddComponent<DefaultMenuController>();
                }
                return _instance;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }


    }
}
