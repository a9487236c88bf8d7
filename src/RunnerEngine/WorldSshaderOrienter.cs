/*
 * Bends the world by easing two curvature values, actualx and actualy, toward target orientations
 * and writing them each frame to the _CurveX and _CurveY properties of every listed material. The
 * sky is also rotated according to the horizontal bend. In Consistent mode, SetNewDirection picks
 * a random pattern code, and its NewDirection coroutines set first and final orientations around
 * waits on speed-scaled timers, then chain to a new code. In FullyRandom mode, two self-restarting
 * coroutines pick each axis at random intervals instead. Update advances the easing and all
 * timers, and other components read actualx through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RunnerEngine {
    public class WorldSshaderOrienter : MonoBehaviour {
        /// <summary>
        /// Chooses how StartBending sets targets; Manual starts nothing and leaves directionX and
        /// directionY to other code.
        /// </summary>
        public enum BendingRules {
            FullyRandom,
            Consistent,
            Manual
        }

        /// <summary>
        /// The numbers match the ints that NewDirection and SortHorizontalDirection cast straight
        /// to this enum. The step bound comes from the name, not the size: SmallLeft (-2) bends
        /// less than Left (-1), and HardLeft (-3) bends most.
        /// </summary>
        protected enum HorizontalOrientation {
            HardLeft = -3,
            SmallLeft = -2,
            Left = -1,
            Center = 0,
            Right = 1,
            SmallRight = 2,
            HardRight = 3,
        }

        /// <summary>
        /// Up values raise actualy and Down values lower it; the Hard ones move 1.5 times faster
        /// and allow 2.5 times the bound.
        /// </summary>
        protected enum VerticalOrientation {
            HardUp = -2,
            Up = -1,
            Center = 0,
            Down = 1,
            HardDown = 2,
        }

        [Header("ConfigValues")]
        public float factor = 0.00001f;

        /// <summary>
        /// Bound for Left and Right; the Small cases use 0.55 of it and the Hard cases 2.6, about
        /// 0.00198 and 0.00936 with the default.
        /// </summary>
        public float limitx       = 0.0036f;
        /// <summary>
        /// Bound for Up and Down; HardUp and HardDown allow 2.5 times it, 0.00225 with the default.
        /// </summary>
        public float limity       = 0.0009f;
        /// <summary>
        /// Exclusive upper bound, since int Random.Range never returns its max; with minIndex 0 and
        /// this default, only codes 0 to 3 are drawn, so patterns 5 to 9 need a larger value.
        /// </summary>
        public int   maxIndex     = 4;

        public List<Material> materiallist = new List<Material>();

        public BendingRules bendingRule = BendingRules.Consistent;

        private float minSpeed               = 0.3f;
        private float sunRotationMultiplier  = -70;

        [Header("Curve Types")]
        public int    minIndex;

        [Header("References")]
        public  Transform sky;

        /// <summary>
        /// Public so other components can read the bend, as the plane controller does for its drift
        /// force.
        /// </summary>
        public float actualx;
        public float actualy;

        private static WorldSshaderOrienter _instance;
        protected HorizontalOrientation directionX;
        protected VerticalOrientation   directionY;

        /// <summary>
        /// Timers waited on by running NewDirection coroutines, keyed by GetUniqueID strings; each
        /// stays from CreateTimer until its coroutine deletes it after it fires.
        /// </summary>
        protected Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

        private bool    bending;
        /// <summary>
        /// Seconds before the first horizontal re-pick in FullyRandom mode; later delays are drawn
        /// from 4.1 to 8.1.
        /// </summary>
        private float   horizontalDelay = 3;
        private float   verticalDelay   = 4;
        private Vector3 sunRotationFactor;
        /// <summary>
        /// Starts at 0, so the first Consistent pick is never the center pattern.
        /// </summary>
        private int     lastDir;
        /// <summary>
        /// True in the final phase of a pattern, where easing runs 1.5 times faster.
        /// </summary>
        private bool    returning;

        /// <summary>
        /// Looks up a scene instance when none is cached, and otherwise creates a GameObject
        /// carrying this component, so a caller always gets an object.
        /// </summary>
        public static WorldSshaderOrienter instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<WorldSshaderOrienter>();
                }

                if (_instance == null) {
                    GameObject obj = new GameObject("WorldSshaderOrienter");
                    _instance = obj.AddComponent<WorldSshaderOrienter>();
                }

                return _instance;
            }
        }

        void Start() { StartBending(); }

        public void StartBending() {
            switch (bendingRule) {
                case BendingRules.Consistent:
                    SetNewDirection();
                    break;

                case BendingRules.FullyRandom:
                    StartCoroutine(SortHorizontalDirection());
                    StartCoroutine(SortVerticalDirection());
                    break;

                case BendingRules.Manual:
                    break;
            }
        }

        /// <summary>
        /// StopAllCoroutines ends the FullyRandom chains and any NewDirection phases alike; Update
        /// keeps easing toward the last set orientations.
        /// </summary>
        public void StopBending() { StopAllCoroutines(); }

        void Update() {
            ChangingDirectionRoutine();
            RunTimers();
        }

        public void SetNewDirection() {
            // Redraws until the code differs from lastDir, so no pattern runs twice in a row.
            int code = Random.Range(minIndex, maxIndex);
            while (code == lastDir) {
                code = Random.Range(minIndex, maxIndex);
            }

            Debug.Log("changed to: " + code + " at:" + Time.time);
            SetNewDirection(code);
            lastDir = code;
        }

        /// <summary>
        /// Codes 0 to 4 set one horizontal orientation (center, HardLeft, HardRight, SmallLeft,
        /// SmallRight), hold it for a speed-scaled duration, then return to center and chain. Codes
        /// 5 to 9 run a vertical coroutine with no callback, plus a second one that later recenters
        /// and chains. Any other code starts nothing, which ends the chain.
        /// </summary>
        public void SetNewDirection(int directionCode) {
            switch (directionCode) {
                //CENTER
                case 0:
                    StartCoroutine(NewDirection(0, 8, 0, 0, 0, 0, true));
                    break;

                //HORIZONTAL
                case 1:
                    StartCoroutine(NewDirection(0, 6, -3, 0, 0, 0, true));
                    break;

                case 2:
                    StartCoroutine(NewDirection(0, 6, 3, 0, 0, 0, true));
                    break;

                case 3:
                    StartCoroutine(NewDirection(0, 12, -2, 0, 0, 0, true));
                    break;

                case 4:
                    StartCoroutine(NewDirection(0, 12, 2, 0, 0, 0, true));
                    break;

                //VERTICAL
                case 5:
                    // Timeline in speed-scaled units: Up from 0 to 3, Down from 3 until the second
                    // coroutine centers at 7, next pick at 9; both coroutines write returning, so
                    // the last writer sets the easing speed.
                    StartCoroutine(NewDirection(0, 3, 0, -1, 0, 1, false));
                    StartCoroutine(NewDirection(7, 2, 0, 0, 0, 0, true));
                    break;

                case 6:
                    StartCoroutine(NewDirection(0, 3, 0, 1, 0, -1, false));
                    StartCoroutine(NewDirection(7, 2, 0, 0, 0, 0, true));
                    break;

                case 7:
                    StartCoroutine(NewDirection(0, 3, 0, -2, 0, 2, false));
                    // The second coroutine overrides the first: HardUp from 0 to 3, HardDown from
                    // 3 to 4, HardUp again from 4 to 6, then center and the next pick at 6.
                    StartCoroutine(NewDirection(4, 2, 0, -2, 0, 0, true));
                    break;

                case 8:
                    StartCoroutine(NewDirection(0, 3, 0, -2, 0, 2, false));
                    StartCoroutine(NewDirection(6, 2, 0, 0, 0, 0, true));
                    break;

                case 9:
                    StartCoroutine(NewDirection(0, 3, 0, 2, 0, -2, false));
                    StartCoroutine(NewDirection(6, 2, 0, 0, 0, 0, true));
                    break;
            }
        }

        /// <summary>
        /// Runs one pattern phase: it waits initialWait, applies the first orientations at normal
        /// easing speed, waits duration, applies the final ones with returning set, then optionally
        /// starts a new pattern.
        /// </summary>
        IEnumerator NewDirection(float initialWait, float duration, int firstHorizontal,
                                 int firstVertical, int finalHorizontal, int finalVertical,
                                 bool    CallBack)
       {
            // A zero or negative wait becomes 0.01, so a timer is still created and the phase
            // still waits for it to tick.
            if (initialWait <= 0) {
                initialWait = 0.01f;
            }
            string code = CreateTimer(initialWait);
            // The timer only advances in RunTimers during Update, scaled by world speed, so a
            // speed of 0 holds the phase indefinitely.
            yield return new WaitUntil(() => timers[code].timeReady);
            // Removing a timer as soon as it fires keeps the dictionary to the phases still
            // waiting.
            DeleteTimer(code);
            returning  = false;
            directionX = (HorizontalOrientation)firstHorizontal;
            directionY = (VerticalOrientation)firstVertical;

            if (duration <= 0) {
                duration = 0.01f;
            }
            code = CreateTimer(duration);
            yield return new WaitUntil(() => timers[code].timeReady);
            DeleteTimer(code);
            returning  = true;
            directionX = (HorizontalOrientation)finalHorizontal;
            directionY = (VerticalOrientation)finalVertical;

            yield return new WaitForEndOfFrame();
            if (CallBack) {
                SetNewDirection();
            }
        }

        protected string CreateTimer(float goal) {
            string code  = GetUniqueID();
            Timer  timer = new Timer();
            timer.SetCustomTimer(goal);
            timers.Add(code, timer);
            return code;
        }

        protected void DeleteTimer(string code) {
            if (timers.ContainsKey(code)) {
                timers.Remove(code);
            }
        }

        protected void RunTimers() {
            // Only timer objects change here, not dictionary entries, so iterating the keys while
            // calling RunTimer is allowed; timers are added and removed in coroutines, outside
            // this loop.
            foreach (string code in timers.Keys) {
                timers[code].RunTimer();
            }
        }

        IEnumerator SortHorizontalDirection() {
            // Int Random.Range(-3, 4) yields -3 to 3, which covers every HorizontalOrientation.
            directionX = (HorizontalOrientation)Random.Range(-3, 4);
            // WaitForSeconds counts game time, not the speed-scaled time that the NewDirection
            // timers use.
            yield return new WaitForSeconds(horizontalDelay);
            horizontalDelay = Random.Range(4.1f, 8.1f);
            // Each run starts a fresh coroutine instead of looping, so the chain lasts until
            // StopBending.
            StartCoroutine(SortHorizontalDirection());
        }

        IEnumerator SortVerticalDirection() {
            // Yields -1 to 1, so FullyRandom mode never picks HardUp or HardDown.
            directionY = (VerticalOrientation)Random.Range(-1, 2);
            yield return new WaitForSeconds(verticalDelay);
            verticalDelay = Random.Range(3.1f, 6.1f);
            StartCoroutine(SortVerticalDirection());
        }

        /// <summary>
        /// Moves actualx and actualy one step toward the current orientations, rotates the sky by
        /// the horizontal bend, then sends both values negated to the materials. Steps are taken
        /// once per frame, with no deltaTime.
        /// </summary>
        public void ChangingDirectionRoutine() {
            float speedFactor;
            if (returning) {
                speedFactor = factor * (PlataformGenerator.instance.speed) *
                              1.5f;
            }
            else {
                speedFactor = factor * (PlataformGenerator.instance.speed);
            }

            float sunRotationY = sunRotationFactor.y;

            switch (directionX) {
                case HorizontalOrientation.Center:
                    // Values within ±0.0002 snap to zero, and others step toward it; from 0.0036
                    // at speed 1 that takes about 340 frames.
                    if (actualx <= 0.0002f && actualx >= -0.0002f) {
                        actualx = 0;
                    }
                    else if (actualx > 0.0002f) {
                        actualx -= speedFactor;
                    }
                    else if (actualx < -0.0002f) {
                        actualx += speedFactor;
                    }

                    break;

                case HorizontalOrientation.Left:
                    actualx += (-speedFactor);

                    // The step just taken is undone past the limit, so the value stays near the
                    // limit rather than being clamped to it exactly; a value already past it, after
                    // a harder bend, steps back toward it.
                    if (actualx > limitx) {
                        actualx -= speedFactor;
                    }

                    if (actualx < -limitx) {
                        actualx += speedFactor;
                        if (actualx < -limitx) {
                            actualx += speedFactor;
                        }
                    }

                    break;

                case HorizontalOrientation.SmallLeft:

                    actualx += (-speedFactor);

                    // Same bounding as Left, with the bound at 0.55 of limitx.
                    if (actualx > limitx * 0.55f) {
                        actualx -= speedFactor;
                    }

                    if (actualx < -(limitx * 0.55f)) {
                        actualx += speedFactor;
                        if (actualx < -(limitx * 0.55f)) {
                            actualx += speedFactor;
                        }
                    }

                    break;

                case HorizontalOrientation.HardLeft:
                    actualx += (-speedFactor);

                    // Only one step is undone here, so a value past 2.6 × limitx holds still
                    // instead of stepping back.
                    if (actualx > limitx * 2.6f) {
                        actualx -= speedFactor;
                    }

                    if (actualx < -(limitx * 2.6f)) {
                        actualx += speedFactor;
                    }

                    break;

                // Mirror of Left, with the sign of the step and the order of the checks swapped.
                case HorizontalOrientation.Right:
                    actualx += speedFactor;

                    if (actualx > limitx) {
                        actualx -= speedFactor;
                        if (actualx > limitx) {
                            actualx -= speedFactor;
                        }
                    }

                    if (actualx < -limitx) {
                        actualx += speedFactor;
                    }

                    break;

                case HorizontalOrientation.SmallRight:
                    actualx += speedFactor;

                    if (actualx > limitx * 0.55f) {
                        actualx -= speedFactor;
                        if (actualx > limitx * 0.55f) {
                            actualx -= speedFactor;
                        }
                    }

                    if (actualx < -(limitx * 0.55f)) {
                        actualx += speedFactor;
                    }

                    break;

                case HorizontalOrientation.HardRight:
                    actualx += speedFactor;

                    if (actualx > limitx * 2.6f) {
                        actualx -= speedFactor;
                    }

                    if (actualx < -(limitx * 2.6f)) {
                        actualx += speedFactor;
                    }

                    break;
            }

            // With actualx 0.0036 at speed 1: 0.0036 × -70 × 0.42 ≈ -0.106, so the sky turns about
            // 0.106 degrees per frame about its local up axis while the bend lasts.
            sunRotationY = actualx * sunRotationMultiplier *
                        (PlataformGenerator.instance.speed * 0.42f);
            sunRotationFactor = Vector3.up * (-sunRotationY);
            sky.Rotate(sunRotationFactor);

            switch (directionY) {
                case VerticalOrientation.Center:
                    if (actualy <= 0.0002f && actualy >= -0.0002f) {
                        actualy = 0;
                    }
                    else if (actualy > 0.0002f) {
                        actualy -= speedFactor;
                    }
                    else if (actualy < -0.0002f) {
                        actualy += speedFactor;
                    }

                    break;

                case VerticalOrientation.Up:
                    // Unlike the horizontal cases, vertical values are clamped exactly, so a value
                    // left beyond limity by HardUp drops to limity in one frame.
                    actualy += 1 * speedFactor;

                    if (actualy > limity) {
                        actualy = limity;
                    }

                    if (actualy < -limity) {
                        actualy = -limity;
                    }

                    break;

                case VerticalOrientation.HardUp:
                    // 1.5 times the step, clamped at 2.5 × limity.
                    actualy += 1.5f * speedFactor;

                    if (actualy > limity * 2.5f) {
                        actualy = limity * 2.5f;
                    }

                    if (actualy < -(limity * 2.5f)) {
                        actualy = -(limity * 2.5f);
                    }

                    break;

                case VerticalOrientation.Down:
                    actualy += -1 * speedFactor;

                    if (actualy > limity) {
                        actualy = limity;
                    }

                    if (actualy < -limity) {
                        actualy = -limity;
                    }

                    break;

                case VerticalOrientation.HardDown:
                    actualy += -1.5f * speedFactor;

                    if (actualy > limity * 2.5f) {
                        actualy = limity * 2.5f;
                    }

                    if (actualy < -(limity * 2.5f)) {
                        actualy = -(limity * 2.5f);
                    }

                    break;
            }

            // Both values are negated before reaching the shader, so a positive actualx sends a
            // negative _CurveX.
            Vector2 vec = new Vector2();
            vec += new Vector2(-actualx, 0);
            vec += new Vector2(0, -actualy);
            ApplyCurvature(vec);
        }

        /// <summary>
        /// Manual control for testing that this class's Update does not call: Z raises world speed,
        /// and the input axes drive the bend directly, stepping by factor with no speed scaling and
        /// clamping at the plain limits.
        /// </summary>
        public void TestInputRoutine()
        {
            if (Input.GetKey(KeyCode.Z)) {
                // Speed rises by 0.015 per frame while it is under 3, so it can stop just above 3.
                if (PlataformGenerator.instance.speed < 3) {
                    PlataformGenerator.instance.speed += 0.015f;
                }
            }
            else {
                // A decrement can drop speed just below minSpeed; the next frame sets it back to
                // minSpeed.
                if (PlataformGenerator.instance.speed > minSpeed) {
                    PlataformGenerator.instance.speed -= 0.015f;
                }
                else if (PlataformGenerator.instance.speed < minSpeed) {
                    PlataformGenerator.instance.speed = minSpeed;
                }
            }

            if (Input.GetButton("Horizontal")) {
                actualx += (Input.GetAxis("Horizontal") * factor);

                if (actualx > limitx) {
                    actualx = limitx;
                }

                if (actualx < -limitx) {
                    actualx = -limitx;
                }
            }
            else {
                if (actualx <= 0.0002f && actualx >= -0.0002f) {
                    actualx = 0;
                }
                else if (actualx > 0.0002f) {
                    actualx -= factor;
                }
                else if (actualx < -0.0002f) {
                    actualx += factor;
                }
            }

            if (Input.GetButton("Vertical")) {
                actualy += (Input.GetAxis("Vertical") * factor);

                if (actualy > limity) {
                    actualy = limity;
                }

                if (actualy < -limity) {
                    actualy = -limity;
                }
            }
            else {
                if (actualy <= 0.0002f && actualy >= -0.0002f) {
                    actualy = 0;
                }
                else if (actualy > 0.0002f) {
                    actualy -= factor;
                }
                else if (actualy < -0.0002f) {
                    actualy += factor;
                }
            }

            Vector2 vec = new Vector2();
            vec += new Vector2(-actualx, 0);
            vec += new Vector2(0, -actualy);
            ApplyCurvature(vec);
        }

        /// <summary>
        /// The same two properties go to every listed material, so all renderers using them bend
        /// together.
        /// </summary>
        public void ApplyCurvature(Vector2 coord) {
            foreach (Material m in materiallist) {
                m.SetFloat("_CurveX", coord.x);
                m.SetFloat("_CurveY", coord.y);
            }
        }

        /// <summary>
        /// Joins system language, platform, hex seconds since an epoch shifted by eight hours, hex
        /// Time.time in microseconds, and a random int below one billion. Within one frame, only
        /// the random part differs between calls.
        /// </summary>
        public static string GetUniqueID() {
            System.Random random    = new System.Random();
            var           startTime = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            var           timeStamp = (System.DateTime.UtcNow - startTime).TotalSeconds;
            var           uniqueStr = Application.systemLanguage + "-" + Application.platform + "-" +
                                      System.Convert.ToInt64(timeStamp).ToString("X") + "-" +
                                      System.Convert.ToInt64(Time.time * 1000000).ToString("X") + "-"
                                   + UnityEngine.Random.Range(0, 1000000000).ToString("X");
            return uniqueStr;
        }
        /// <summary>
        /// A countdown in speed-scaled time that NewDirection polls through timeReady.
        /// </summary>
        [System.Serializable] protected class Timer {
            public bool  timeReady;
            public float customTimer;
            public float currentGoal;
            public bool  runTimer;

            public Timer() { }

            public void SetCustomTimer(float goal) {
                timeReady   = false;
                customTimer = 0;
                currentGoal = goal;
                runTimer    = true;
            }

            /// <summary>
            /// Advances by deltaTime times world speed each call from Update, so progress follows
            /// elapsed time rather than frame count.
            /// </summary>
            public void RunTimer() {
                if (!runTimer) {
                    return;
                }

                customTimer += (Time.deltaTime * PlataformGenerator.instance.speed);
                // At speed 1 and 60 frames per second, a goal of 6 fires after about 360 frames,
                // or about 180 at speed 2. On firing, the timer disarms and keeps timeReady true
                // until SetCustomTimer runs again.
                if (customTimer >= currentGoal) {
                    timeReady   = true;
                    runTimer    = false;
                    customTimer = 0;
                    currentGoal = 0;
                }
            }
        }
    }
}
