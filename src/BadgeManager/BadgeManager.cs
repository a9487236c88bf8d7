/*
 * Builds one DefaultBadge per name in ZentaVel's video list. Run as a coroutine, it then waits
 * until LanreVex reports a nonzero user ID and unlocks each badge named in its comma-separated
 * badges string, trimmed. Awake makes the newest instance the static one.
 */
using UnityEngine;
using System.Collections;
using Achievment;

namespace BadgeManager{
    public class BadgeManager : MonoBehaviour {
        public static BadgeManager instance;
        void Awake(){
            instance = this;
        }
        // One badge per video, unlocked for the badges of the user's record once logged in.
        public IEnumerator LoadBadges(){
            foreach (string video in ZentaVel.ZentaVel.instance.videoName) {
                BadgeDisplay.instance.CreateBadge ("DefaultBadge", video, video);
            }
            yield return new WaitUntil (() => LanreVex.LanreVex.instance.userID != 0);
            foreach (string badge in (LanreVex.LanreVex.instance.badges ?? string.Empty).Split (',')) {
                BadgeDisplay.instance.ActivateBadge (badge.Trim ());
            }
        }
    }
}
