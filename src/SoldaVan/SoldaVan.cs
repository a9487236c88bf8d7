/*
 * Once Vuforia has started, loads an image-target data set from an XML file in persistentDataPath
 * and attaches tracking and video behaviour to each target it creates. Start only builds the path
 * and registers LoadDataSet as the Vuforia-started callback. LoadDataSet activates the set, then
 * finds the newly created trackables by their default name. It gives each one a new name, an event
 * handler carrying the badge name, and a video child configured from videoPath and videoID.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Serialization;
using Vuforia;
using System.Collections.Generic;

namespace SoldaVan{
    public class SoldaVan : MonoBehaviour {
        public static SoldaVan instance;
        public GameObject augmentationObject;
        public MediaPlayerCtrl instanciedVideo;
        public string dataSetName = string.Empty;
        public string videoPath;
        public int videoID;
        string dataSetPath = string.Empty;
        public string bdName;
        void Start () {
            // dataSetName must be set before Start; for example, "car" gives persistentDataPath +
            // "/car.xml".
            dataSetPath = Application.persistentDataPath + "/" + dataSetName + ".xml";
            Debug.Log("<color=purple>"+ dataSetPath +"</color>");
            VuforiaARController.Instance.RegisterVuforiaStartedCallback (LoadDataSet);
        }

        public void LoadDataSet (){
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker> ();
            DataSet dataSet = tracker.CreateDataSet ();
            Debug.Log("<color=blue>[CynetorRA] Loading Dataset:" + dataSetPath+"</color>");
            if (dataSet.Load(dataSetPath,VuforiaUnity.StorageType.STORAGE_ABSOLUTE)) {
                // The tracker is stopped while the data set is activated and is started again
                // afterwards.
                tracker.Stop ();
                if (!tracker.ActivateDataSet (dataSet))
                    Debug.Log("<color=yellow>Failed to Activate DataSet: "+ dataSetName +"</color>");
                if (!tracker.Start ())
                    Debug.Log("<color=yellow>Tracker Failed to Start.</color>");
             
                int counter = 0;
                IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
                foreach (TrackableBehaviour tb in tbs){
                    // Trackables created by this load still carry the default name; renaming them
                    // here means later scans do not match them again.
                    if (tb.name == "New Game Object") {
                        // counter is local, so numbering restarts on each call: targets A and B
                        // become "1:DynamicImageTarget-A" and "2:DynamicImageTarget-B".
                        tb.gameObject.name = (++counter)+":DynamicImageTarget-" + tb.TrackableName;
                        tb.gameObject.AddComponent <DefaultTrackableEventHandler> ();
                        tb.gameObject.GetComponent<DefaultTrackableEventHandler> ().badgeName = bdName;
                        tb.gameObject.AddComponent<TurnOffBehaviour> ();
                        if (augmentationObject != null) {
                            GameObject augmentation = (GameObject)Instantiate (augmentationObject);
                            augmentation.transform.parent = tb.gameObject.transform;
                            augmentation.transform.localPosition = new Vector3(0f,0f,0f);
                            // The video child sits at the target's origin, turned 180 degrees
                            // about Y and scaled to a tenth.
                            augmentation.transform.localRotation *= Quaternion.Euler(0,180,0);
                            augmentation.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
                            augmentation.gameObject.SetActive (true);
                            // With several targets, instanciedVideo ends up referring to the last
                            // one's player, and all of them get the same file and ID.
                            instanciedVideo = augmentation.GetComponent<MediaPlayerCtrl> ();
                            instanciedVideo.m_strFileName = "file://" + videoPath;
                            instanciedVideo.videoID = videoID;
                            Debug.Log("<color=green>[CynetorRA] DataSet Loaded:" + dataSetName + "</color>");
                            Debug.Log("<color=green>[CynetorRA] Video Loaded:"+ videoPath + "</color>");
                        }else Debug.Log ("<color=yellow>Warning: No augmentation object specified for: " + tb.TrackableName+"</color>");
                    }	
                }
            } else Debug.LogError("<color=red>Failed to load dataset: '"+ dataSetName +"'</color>");
        }

    }
}
