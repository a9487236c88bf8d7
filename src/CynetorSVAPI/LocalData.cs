/*
 * Awake publishes the static instance and sets regDone when PlayerPrefs stores 1 under regDone.
 */
using UnityEngine;

namespace CynetorSVAPI{
    public class LocalData : MonoBehaviour {
        public static LocalData instance;
        public bool regDone;
        void Awake(){
            instance = this;
            regDone = PlayerPrefs.GetInt ("regDone", 0) == 1;
        }
    }
}
