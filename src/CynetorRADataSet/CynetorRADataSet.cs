using UnityEngine;
using System.Collections.Generic;

namespace CynetorRADataSet{
    public class CynetorRADataSet : MonoBehaviour {
        public static CynetorRADataSet instance;
        public GameObject augmentationObject;
        public List<SoldaVan.SoldaVan> dataSets = new List<SoldaVan.SoldaVan> ();
        void Awake(){
            instance = this;
        }
        // One SoldaVan per video of ZentaVel's list, waiting for its files.
        public void InitDataSet(){
            for (int i = 0; i < ZentaVel.ZentaVel.instance.nVideos; i++) {
                GameObject go = new GameObject ("DataSet-" + ZentaVel.ZentaVel.instance.videoName [i]);
                go.SetActive (false);
                go.transform.parent = transform;
                dataSets.Add (go.AddComponent<SoldaVan.SoldaVan> ());
            }
        }
        // Called once the files are in the persistent data folder; each SoldaVan loads its dataset when the AR camera has started.
        public void LoadDatasets(){
            ZentaVel.ZentaVel zv = ZentaVel.ZentaVel.instance;
            for (int i = 0; i < dataSets.Count; i++) {
                string fileName = zv.videoName [i] + "_v" + zv.versaoSV [i];
                dataSets [i].dataSetName = fileName;
                dataSets [i].videoPath = Application.persistentDataPath + "/" + fileName + ".mp4";
                dataSets [i].videoID = zv.videoID [i];
                dataSets [i].bdName = zv.videoName [i];
                dataSets [i].augmentationObject = augmentationObject;
                dataSets [i].gameObject.SetActive (true);
            }
        }
    }
}
