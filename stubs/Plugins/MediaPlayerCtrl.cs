// Plain stand-in for the video player plug-in (not the plug-in): it keeps the file and id it is given
// and plays nothing.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour {
    public string m_strFileName;
    public int videoID;
}
