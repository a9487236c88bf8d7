/*
 * Stores the signed-in user's numeric ID and badges string behind a static instance.
 */
using UnityEngine;

namespace LanreVex{
    public class LanreVex : MonoBehaviour {
        public static LanreVex instance;
        public int userID;
        public string badges;
        void Awake(){
            instance = this.GetComponent<LanreVex> ();
        }
    }
}
