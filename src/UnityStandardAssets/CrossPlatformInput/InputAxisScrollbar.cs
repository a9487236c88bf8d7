/*
 * Maps a value from 0..1 to -1..1 as value*2-1, so 0.75 becomes 0.5, and sets it on the named
 * axis.
 */
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar: MonoBehaviour
    {
        public string axis;
        void Update()
        {
        }

        public void HandleInput(float value)
        {
            CrossPlatformInputManager.SetAxis(axis, value*2f - 1f);
        }
    }
}
