/*
 * Builds badges from prefabs under the Resources folder Badges, places them in a layout group, and
 * keeps them in a list so they can be found by name. The instance getter searches the scene on
 * every access. If no display is found, it spawns the BadgeDisplay prefab under a Canvas and
 * creates that Canvas when none exists. CreateBadge spawns a badge with its unlocked image hidden.
 * ActivateBadge, DeactivateBadge, GetBadgeDescription and DeleteBadge each act on the first list
 * entry whose name matches. BadgeLink pairs a spawned object with its Badge component and keeps a
 * copy of the name and description.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Achievment
{
    public class BadgeDisplay : MonoBehaviour
    {

        protected static BadgeDisplay _instance;

        /// <summary>
        /// Parent transform for every spawned badge; it has to be set on the BadgeDisplay prefab or
        /// object.
        /// </summary>
        public Transform layoutGroup;
        /// <summary>
        /// Tracked badges in creation order; every lookup stops at the first entry whose name
        /// matches.
        /// </summary>
        public List<BadgeLink> badges = new List<BadgeLink>();

        // Basic Singleton
        public static BadgeDisplay instance
        {
            get
            {
                // FindObjectOfType runs on every access, so the cached field is overwritten each
                // time and only a missing display triggers creation.
                _instance = FindObjectOfType<BadgeDisplay>();
                if (_instance == null)
                {
                    _instance = BadgeDisplay.GetDisplay();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Spawns a new display and returns its component; a Canvas with a GraphicRaycaster and a
        /// CanvasScaler is built first if the scene has none.
        /// </summary>
        public static BadgeDisplay GetDisplay()
        {
            Canvas c = FindObjectOfType<Canvas>();
            if (c == null)
            {
                GameObject canvasGo = new GameObject("Canvas");
                c = canvasGo.AddComponent<Canvas>();
                canvasGo.AddComponent<GraphicRaycaster>();
                CanvasScaler canvasScaler = canvasGo.AddComponent<CanvasScaler>();
            }
            Debug.Log(c.name);
            // Loads the prefab from Resources at Badges/BadgeDisplay and parents it to the canvas;
            // the prefab needs a BadgeDisplay component on its root for the return value to be
            // set.
            GameObject canvasDisplay = (GameObject)Instantiate(Resources.Load("Badges/BadgeDisplay"), c.transform);
            return canvasDisplay.GetComponent<BadgeDisplay>();
        }

        public void CreateBadge(string prefabName, string name, string description)
        {
            // The object is instantiated before the name check. With a duplicate name it still
            // appears in the layout group with its image hidden, but only the earlier entry stays
            // in the list and answers lookups.
            BadgeLink bl = BadgeLink.CreateBadge(prefabName, layoutGroup, name, description);
            bool createFlag = false;
            foreach (BadgeLink b in badges)
            {
                if (b.name == name)
                {
                    createFlag = true;
                    break;
                }

            }
            // New badges start locked; ActivateBadge later shows the unlocked image.
            bl.Deactivate();
            if (!createFlag)
                badges.Add(bl);
        }

        public void ActivateBadge(string name)
        {
            foreach (BadgeLink bl in badges)
            {
                if (bl.name == name)
                {
                    bl.Activate();
                    break;
                }

            }
        }


        public void DeactivateBadge(string name)
        {
            foreach (BadgeLink bl in badges)
            {
                if (bl.name == name)
                {
                    bl.Deactivate();
                    break;
                }

            }
        }

        public string GetBadgeDescription(string name)
        {
            foreach (BadgeLink bl in badges)
            {
                if (bl.name == name)
                {
                    // Returns the copy kept on the link; an unknown name gives an empty string.
                    return bl.description;
                }

            }
            return string.Empty;
        }

        public void DeleteBadge(string name)
        {
            foreach (BadgeLink b in badges)
            {
                if (b.name == name)
                {
                    // The break right after Remove matters, because continuing the foreach over a
                    // modified List would throw InvalidOperationException.
                    badges.Remove(b);
                    badges.TrimExcess();
                    break;
                }

            }
        }




    }
    [System.Serializable]
    public class BadgeLink
    {
        public Badge badge;
        public GameObject gameObject;
        public string name;
        public string description;




        /// <summary>
        /// Fills all four fields and returns the same instance, so the call can be chained.
        /// </summary>
        public BadgeLink CreateBadgeLink(Badge b, GameObject go, string nam, string desc){
            badge = b;
            gameObject = go;
            name = nam;
            description = desc;
            return this;
        }

        public void Activate()
        {
            // Needs badge and its unlockedImage to be set; toggling that one object is all that
            // locked versus unlocked means here.
            this.badge.unlockedImage.SetActive(true);
        }


        public void Deactivate()
        {
            this.badge.unlockedImage.SetActive(false);
        }

        public static BadgeLink CreateBadge(string prefabName, Transform layoutGroup, string name, string description)
        {
            BadgeLink badgeLink = new BadgeLink();
            // Loads Badges/ plus prefabName from Resources; the prefab's root is expected to carry
            // a Badge component.
            badgeLink.gameObject = (GameObject)Object.Instantiate(Resources.Load("Badges/" + prefabName), layoutGroup);
            badgeLink.badge = badgeLink.gameObject.GetComponent<Badge>();
            badgeLink.badge.badgeName = name;
            badgeLink.badge.description = description;
            // The link copies the values back from the Badge after setting them, so both hold the
            // same name and description.
            badgeLink.name = badgeLink.badge.badgeName;
            badgeLink.description = badgeLink.badge.description;
            return badgeLink;
        }

    }
}
