/*
 * Spawns copies of guideObject under each transform in lines, at random intervals measured in
 * speed-scaled time. Update adds up that time, and once it reaches waitTime it raises
 * readyToGenerate. CheckForGeneration then spawns one copy per line and draws the next waitTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RunnerEngine {
    public class GuideLineCreator : MonoBehaviour {
        public GameObject        guideObject;
        public float             waitTime = 5;
        public float             minInterval = 1;
        public float             maxInterval = 3;
        public List<Transform>   lines        = new List<Transform>();
        private float genTimer;
        /// <summary>
        /// Starts true, so the first Update spawns a set at once, before any interval has elapsed.
        /// </summary>
        private bool  readyToGenerate = true;

        /// <summary>
        /// The timer scales with world speed and elapsed time, like WorldSshaderOrienter's timers.
        /// </summary>
        void Update() {
            genTimer += (Time.deltaTime * PlataformGenerator.instance.speed);
            if (genTimer >= waitTime) {
                readyToGenerate = true;
                genTimer        = 0;
            }

            CheckForGeneration();
        }

        void CheckForGeneration() {
            if (!readyToGenerate) {
                return;
            }

            readyToGenerate = false;
            foreach (Transform genRoutine in lines) {
                // Each copy is parented to its line transform, so it is placed relative to that
                // line.
                GameObject go = Instantiate(guideObject, genRoutine);
            }

            // Float Random.Range gives a value from minInterval to maxInterval; with the defaults
            // and speed 1, that is one to three seconds.
            waitTime = Random.Range(minInterval, maxInterval);
        }
    }
}
