/*
 * On Start, spawns one AgendaItem prefab per entry in eventos under the layout group, saves the
 * spawned object and its Text fields on the entry, and writes a time range and the event text;
 * each call adds a new set of rows.
 */
using System;
using System.Collections.Generic;
using Achievment;
using UnityEngine;
using UnityEngine.UI;



namespace Agenda {
	public class Agenda : MonoBehaviour
	{
		void Start()
		{
			CreateAgenda();
		}

		public Transform layoutGroup;
		public List<Item> eventos = new List<Item> ();

		public void CreateAgenda () {
			foreach (Item i in eventos) {
				i.eventItem = (GameObject)Instantiate(Resources.Load("Agenda/AgendaItem"), layoutGroup);
				i.agendaItem = i.eventItem.GetComponent<AgendaItem>();
				i.dataText = i.agendaItem.data;
				i.eventText = i.agendaItem.eventInfo;
				float x = i.data.x;
				float y = i.data.y;
				// Each Vector2 component packs hours before the point and minutes as two decimals:
				// x = 9.3 gives 9 and (930 % 100) = 30, so "9:30"; x is shown before the dash and
				// y after it.
				string xTime = string.Format("{0}:{1:00}", (int)x*60/60, (x*100)%100);
				string yTime = string.Format("{0}:{1:00}", (int)y*60/60, (y*100)%100);
				i.dataText.text = xTime + " - " + yTime;
				i.eventText.text = i.eventInfo;
			}
		}
	}

	/// <summary>
	/// One agenda entry set in the inspector; the hidden fields are filled in by CreateAgenda.
	/// </summary>
	[Serializable]
	public class Item
	{
		public string eventInfo;
		public Vector2 data;

		[HideInInspector]
		public Text dataText;

		[HideInInspector]
		public Text eventText;

		[HideInInspector]
		public GameObject eventItem;

		[HideInInspector]
		public AgendaItem agendaItem;
	}

	/// <summary>
	/// Component on the AgendaItem prefab that points to the two Text fields CreateAgenda writes.
	/// </summary>
	public class AgendaItem : MonoBehaviour
	{
		public Text data;
		public Text eventInfo;
	}

}
