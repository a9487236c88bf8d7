/*
 * Hides the share and back buttons, opens the native share sheet with a screenshot attached, and
 * shows both buttons again when the sharing callback reports a result.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ShareController : MonoBehaviour {

	public string m_results;
	public GameObject sharing_bt;
	public GameObject back_bt;
	void Start()
	{
		Debug.Log ("Sharing Controller Ready");
	}

	void Update()
	{

	}
	public void StartSharing(){
		sharing_bt.SetActive (false);
		back_bt.SetActive (false);
		Debug.Log ("Sharing BT");
		SocialShare ();
	}
	public void SocialShare()
	{
		// Create iOS share sheet
		SocialShareSheet _iOSShareSheet	= new SocialShareSheet();
		// [IMPORTANT] Makes screen-shot and attaches to share view
		_iOSShareSheet.AttachScreenShot();

		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		// FinishedSharing runs whatever eShareResult comes back, so the buttons return in every
		// outcome.
		NPBinding.Sharing.ShowView(_iOSShareSheet, FinishedSharing);
	}
	private void FinishedSharing(eShareResult _result)
    {
        Debug.Log("Compartilhado!");
		this.sharing_bt.SetActive (true);
		this.back_bt.SetActive (true);
	}
}
