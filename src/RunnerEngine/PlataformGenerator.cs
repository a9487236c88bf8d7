/*
 * A singleton made on demand: instance returns the cached component, else the first one on an
 * active object, else a new PlataformGenerator object carrying one. A destroyed cache compares
 * equal to null, so it is looked up again.
 */
using UnityEngine;

namespace RunnerEngine {
    /// <summary>
    /// Holds the world's speed, which the runner's movers and timers scale by.
    /// </summary>
    public class PlataformGenerator : MonoBehaviour {
        public float speed = 1;

        private static PlataformGenerator _instance;

        public static PlataformGenerator instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<PlataformGenerator>();
                }

                if (_instance == null) {
                    GameObject obj = new GameObject("PlataformGenerator");
                    _instance = obj.AddComponent<PlataformGenerator>();
                }

                return _instance;
            }
        }
    }
}
