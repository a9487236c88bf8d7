/*
 * Walks BadgeDisplay through a scripted sequence. One second after Start, it creates fifteen
 * badges from the DefaultBadge prefab, named 1 to 15, every half second. It then unlocks badges 1
 * to 10 at the same pace.
 */
using System.Collections;
using System.Collections.Generic;
using Achievment;
using UnityEngine;

public class BadgeTest : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Update is empty; the whole test runs inside this coroutine.
        StartCoroutine (BadgeShowCase ());		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator BadgeShowCase () {
        yield return new WaitForSeconds (1f);
        // The first access spawns the display if the scene has none; later accesses find that same
        // object through FindObjectOfType.
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "1", "firstBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "2", "secondBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "3", "thirdBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "4", "FourthBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "5", "FifthBadge");
        yield return new WaitForSeconds (0.5f);
        // Descriptions repeat every five badges, but the names stay unique, so all fifteen end up
        // in the list.
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "6", "firstBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "7", "secondBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "8", "thirdBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "9", "FourthBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "10", "FifthBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "11", "firstBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "12", "secondBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "13", "thirdBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "14", "FourthBadge");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.CreateBadge ("DefaultBadge", "15", "FifthBadge");
        yield return new WaitForSeconds (0.5f);
        // Reached after 1 s plus fifteen half-second waits, that is 8.5 s after Start.
        BadgeDisplay.instance.ActivateBadge ("1");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("2");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("3");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("4");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("5");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("6");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("7");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("8");
        yield return new WaitForSeconds (0.5f);
        BadgeDisplay.instance.ActivateBadge ("9");
        yield return new WaitForSeconds (0.5f);
        // The last unlock comes nine half-second waits later, at 13 s; badges 11 to 15 stay
        // locked.
        BadgeDisplay.instance.ActivateBadge ("10");
    }
}
