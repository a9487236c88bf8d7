/*
 * Holds a badge's display name, its description and the object that is shown once the badge is
 * unlocked.
 */
using UnityEngine;

namespace Achievment
{
    public class Badge : MonoBehaviour
    {
        public string badgeName;
        public string description;
        public GameObject unlockedImage;
    }
}
