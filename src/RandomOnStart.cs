using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component activates one of the objects listed in the object list
/// </summary>
public class RandomOnStart : MonoBehaviour
{
	public List<GameObject> GameobjectList = new List<GameObject>();
	
	void Start ()
	{
		// An empty list changes nothing.
		if (GameobjectList.Count > 0)
		{
			// Everything is deactivated first so exactly one listed object ends up active.
			foreach (GameObject game in GameobjectList)
			{
				game.SetActive(false);
			} 

			int select = Random.Range(0, GameobjectList.Count);
			Debug.Log(select + " / " + (GameobjectList.Count-1));
			GameobjectList[select].SetActive(true);
		}
	}
}
