using UnityEngine;
using Achievment;

namespace Vuforia
{
	/// <summary>
	/// Shows the augmentation under its target while the camera sees it, and unlocks the target's badge.
	/// </summary>
	public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
	{
		public string badgeName;

		void Start()
		{
			TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
			if (trackable != null)
				trackable.RegisterTrackableEventHandler(this);
		}

		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
		{
			bool found = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
			foreach (Transform child in transform)
				child.gameObject.SetActive(found);
			if (found)
				BadgeDisplay.instance.ActivateBadge(badgeName);
		}
	}
}
