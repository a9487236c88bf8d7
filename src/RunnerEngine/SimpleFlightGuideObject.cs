/*
 * Slides this object along world -Z every frame, at a rate set by the platform settings and world
 * speed. It destroys itself when it collides with an object tagged "end".
 */
using UnityEngine;

namespace RunnerEngine {
    public class SimpleFlightGuideObject : MonoBehaviour {
        private Transform     myTrans;
        private BoxCollider   col;
        public void Awake() {
            myTrans = GetComponent<Transform>();
            col     = GetComponent<BoxCollider>();
        }


        void Update() {
            MovePlataform();
        }

        public void MovePlataform() {
            // The target is one unit back, so a step never exceeds one unit; below that, each
            // frame moves multiplier × speed × depth/100 × 2, with no deltaTime.
            myTrans.position =
                Vector3.MoveTowards(myTrans.position, myTrans.position + Vector3.back,
                                    GeneralPlataformSettings.plataformSpeedMultiplier *
                                    PlataformGenerator.instance.speed *
                                    (GeneralPlataformSettings.depth /
                                     100f) * 2f);
        }

        protected void OnCollisionEnter(Collision collision) {
            // Collisions with objects under any other tag leave the guide alive.
            if (collision.gameObject.tag == "end") {
                Destroy(gameObject);
            }
        }
    }
}
