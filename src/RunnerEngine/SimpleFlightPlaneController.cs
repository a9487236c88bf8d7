/*
 * Steers the plane from horizontal input and pushes it sideways by the world's current horizontal
 * bend. Each FixedUpdate first handles input, adding a small steering force and crossfading the
 * Animator to a left, right or center pose. It then adds a force proportional to
 * WorldSshaderOrienter.instance.actualx, so the plane drifts with the curvature.
 */
using UnityEngine;

namespace RunnerEngine {
    public class SimpleFlightPlaneController : MonoBehaviour {
        private Transform     myTrans;
        private Animator      myAnim;
        private Rigidbody     myBody;
        /// <summary>
        /// Name of the state last crossfaded to; null means no crossfade has been started yet.
        /// </summary>
        private string        animState;
        /// <summary>
        /// actualx stays tiny (limitx defaults to 0.0036), so the force needs this large
        /// multiplier; 0.0036 × 500 = 1.8, close to the steering force of 2.
        /// </summary>
        public float          worldForceMultiplier = 500;
        public float          steering = 2;

        private void Awake() {
            myAnim  = GetComponent<Animator>();
            myBody  = GetComponent<Rigidbody>();
            myTrans = GetComponent<Transform>();
        }

        void FixedUpdate() {
            InputRoutine();
            ApplyWorldForce();
        }

        public void ApplyWorldForce() {
            myBody.AddForce(Vector3.right * WorldSshaderOrienter.instance.actualx * worldForceMultiplier);
        }

        public void InputRoutine() {
            // If the button is held but the axis reads exactly 0, neither branch runs, so no force
            // is added and the pose stays.
            if (Input.GetButton("Horizontal")) {
                if (Input.GetAxis("Horizontal") > 0) {
                    CrossFadeTo("Plane_right", 0.7f);
                    myBody.AddForce(Vector3.right * steering);
                }
                else if (Input.GetAxis("Horizontal") < 0) {
                    CrossFadeTo("Plane_left", 0.7f);
                    myBody.AddForce(Vector3.left * steering);
                }
            }
            else {
                // Returning to the center pose uses a crossfade twice as long as turning.
                CrossFadeTo("Plane_center", 1.4f);
            }
        }

        /// <summary>
        /// Starts a crossfade only on a change of state, so a running one is not restarted.
        /// </summary>
        void CrossFadeTo(string state, float duration) {
            if (state != animState) {
                myAnim.CrossFade(state, duration);
                animState = state;
            }
        }

        // The Animator starts over from its default state when enabled again.
        void OnDisable() {
            animState = null;
        }
    }
}
