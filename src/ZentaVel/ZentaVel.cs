/*
 * Keeps the AR content files for each video listed on the server up to date in persistentDataPath,
 * then hands over to the AR view. Start fetches the list through Connectivity and fills parallel
 * arrays, indexed by video, with names, server versions and IDs. It also restores the locally
 * stored versions from the comma-separated PlayerPrefs key "versao". StartDownload then runs
 * Download, which builds remote URLs and chains into UpdateRA, alongside badge loading; UpdateRA
 * fetches or reuses an mp4, dat and xml per video, saves the versions, loads datasets and switches
 * from the UI camera to the AR camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CynetorRADataSet;
using System;
using System.Xml.Serialization;
using Connectivity;
using System.IO;
using UnityEngine.UI;
using BadgeManager;



namespace ZentaVel{
    public class ZentaVel : MonoBehaviour {
        public static ZentaVel instance;
        /// <summary>
        /// Shared by every request in UpdateRA; each new WWW replaces it, and the error checks read
        /// whichever request ran last.
        /// </summary>
        private WWW www;
        public string videosPath;
        public string datPath;
        public string xmlPath;
        /// <summary>
        /// videoName, versaoSV, versao and videoID share one index per server video and are sized
        /// in Start; videos, dat and xml hold the matching remote URLs built in Download.
        /// </summary>
        public string[] videoName;
        public string[] videos;
        public string[] dat;
        public string[] xml;
        public int[] videoID;
        /// <summary>
        /// versao holds the version stored locally for each video and versaoSV the version the
        /// server reports; a mismatch triggers removal of the old files.
        /// </summary>
        public int[] versao;
        public int[] versaoSV;
        public int nVideos;
        private string fileName;
        public bool debugging;
        private string downloadStatus;
        public Slider percentbar;
        /// <summary>
        /// percentmax and percentprog are recomputed in Download; percent is what the slider shows.
        /// </summary>
        public float percentmax=100;
        public float percentprog=1f;
        public float percent;
        void Awake()
        {
                instance = this;
            // "0" marks that no versions have been stored yet, and Start treats it as all zero.
            if (!PlayerPrefs.HasKey ("versao"))
                PlayerPrefs.SetString ("versao", "0");
        }
        IEnumerator Start(){
            Debug.Log("CAMINHO PERSISTENTE = "+Application.persistentDataPath);

            // Waits for the request to finish so that DBProfile holds the "videos" array before it
            // is read.
            yield return StartCoroutine(Connectivity.Connectivity.ConnectToDBArray(string.Empty, "get", "videos", true));
            var tempArray = DBProfile.GetArrayData("videos").data;
            foreach(var item in tempArray){
               Debug.Log("getdata = "+item["name"]);
            }

            nVideos = DBProfile.GetArrayData ("videos").data.Count;
            videoName = new string[DBProfile.GetArrayData("videos").data.Count];
            versaoSV = new int[DBProfile.GetArrayData("videos").data.Count];
            versao = new int[DBProfile.GetArrayData("videos").data.Count];
            videoID = new int[DBProfile.GetArrayData("videos").data.Count];
            CynetorRADataSet.CynetorRADataSet.instance.InitDataSet();
            if (PlayerPrefs.GetString("versao")=="0"){
                for (int j=0;j<nVideos;j++){
                    versao [j] = 0;
                }
            }else{
                // Entries are matched by position, so the stored list must follow the server
                // order. For example, "2,1" with three videos gives versao {2, 1, 0}, where the
                // missing entry keeps the array default; an unparsable entry also becomes 0.
                string[] versaoArr = PlayerPrefs.GetString ("versao").Split (',');
                for (int j=0;j<nVideos && j<versaoArr.Length;j++){
                    int.TryParse(versaoArr[j], out versao[j]);
                }
            }

            // version and id must be integer text; otherwise int.Parse throws, and the coroutine
            // stops before StartDownload.
            for (int i = 0; i < DBProfile.GetArrayData("videos").data.Count; i++){

                videoName [i] = DBProfile.GetArrayData("videos").data [i]["name"];
                versaoSV [i] = int.Parse(DBProfile.GetArrayData("videos").data [i]["version"]);
                videoID [i] = int.Parse(DBProfile.GetArrayData("videos").data [i]["id"]);
            }
            StartDownload();
        }

        public void StartDownload(){
            // Both coroutines start at once, so badge loading runs alongside the file update
            // rather than after it.
            StartCoroutine (Download ());
            StartCoroutine (BadgeManager.BadgeManager.instance.LoadBadges());
        }

        public IEnumerator Download(){
            if (debugging)
                Debug.Log ("<color=blue>[CynetorRA]</color> Iniciando Downloader");
            yield return new WaitForSeconds (1.0f);
            videos = new string[nVideos];
            dat = new string[nVideos];
            xml = new string[nVideos];
            // Each video counts three files at 100 units each, so two videos give percentmax 600
            // and percentprog 100. With no videos, percentprog is 0/0, but no file then adds it.
            percentmax = 100*(nVideos*3);
            percentbar.maxValue = percentmax;
            percentprog = percentmax / (nVideos*3);

            for (int i = 0; i < nVideos; i++ ){
                 // The remote URL is the configured base path plus the name and extension, e.g.
                 // videosPath + "intro" + ".mp4".
                 videos [i] = videosPath + videoName[i] + ".mp4";
                 dat [i] = datPath + videoName[i] + ".dat";
                 xml [i] = xmlPath + videoName[i] + ".xml";
                 versao [i] = versao [i];
                if (debugging)
                    Debug.Log ("<color=blue>[CynetorRA]</color> <color=green>Video(" + (i+1) + "</color><color=green>)</color>: " + videoName [i] + " | Versão: " + versao[i]);  
            }
            // Download ends right after starting UpdateRA, which runs as its own coroutine.
            StartCoroutine (UpdateRA ());
        }
        public IEnumerator UpdateRA(){
            if (debugging)
                Debug.Log ("<color=blue>[CynetorRA]</color> Verificando Atualizações");            
                for (int i = 0; i < nVideos; i++){
                // Local files carry the version in their name: for "intro" with server version 3
                // and local version 2, the current video is intro_v3.mp4 and the old one is
                // intro_v2.mp4. The same pattern holds for .dat and .xml.
                fileName = Application.persistentDataPath + "/" + videoName [i] + "_v" + versaoSV[i] + ".mp4";
                string fileNameOld = Application.persistentDataPath + "/" + videoName [i] + "_v" + versao[i] + ".mp4";
                string xmlName = Application.persistentDataPath + "/" + videoName [i] + "_v" + versaoSV[i] + ".xml";
                string xmlNameOld = Application.persistentDataPath + "/" + videoName [i] + "_v" + versao[i] + ".xml";
                string datName = Application.persistentDataPath + "/" + videoName [i] + "_v" + versaoSV[i] + ".dat";
                string datNameOld = Application.persistentDataPath + "/" + videoName [i] + "_v" + versao[i] + ".dat";
                    if (versao[i] != versaoSV[i]) {
                    Debug.Log("Versão Desatualizada!"+fileName);
                    // Old files are removed only when the old mp4 exists; the dat and xml for that
                    // version are then deleted too, and File.Delete raises no error when one is
                    // already missing.
                    if (File.Exists(fileNameOld)){
                            File.Delete(fileNameOld);
                            File.Delete(datNameOld);
                            File.Delete(xmlNameOld);
                            Debug.Log("delete old");
                        }
                    }
                    if (File.Exists (fileName)) {
                    www = new WWW ("file:///" + fileName);
                    yield return www;
                    } else {
                    www = new WWW (videos [i]);
                    yield return www;
                    if (debugging) {
                        Debug.Log ("<color=blue>[CynetorRA]</color> <color=orange>Video desatualizado, aguarde até o termino da atualização.</color>");
                        Debug.Log ("Downloading:" + videos [i]);
                    }
                    // A successful download writes the bytes under the server-version name and
                    // records that version for the video.
                    if (www.error == null) {
                            FileStream stream = new FileStream (fileName, FileMode.Create);
                            stream.Write (www.bytes, 0, www.bytes.Length);
                            stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                    }
                    }



                    // This also covers a failed read of a local file, which is then fetched again
                    // from the remote URL.
                    if (www.error != null) {
                        if (debugging) {
                            Debug.Log ("<color=blue>[CynetorRA]</color> <color=red>Falha no Download.</color>");
                            Debug.Log ("ERRO WWW:" + www.error);
                        }
                        // Makes up to three more attempts, stopping at the first success.
                        for (int j = 0; j < 3 && www.error != null; j++) {
                            www = new WWW (videos [i]);
                            yield return www;
                        if (debugging) {
                            Debug.Log ("<color=yellow>Falha de Conexão, tentando novamente.</color>");
                            Debug.Log ("Downloading:" + videos [i]);
                        }
                            if (www.error == null) {
                                FileStream stream = new FileStream (fileName, FileMode.Create);
                                stream.Write (www.bytes, 0, www.bytes.Length);
                                stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                            }                           
                        }
                        // When the retries also fail, the whole update ends here: no versions are
                        // saved, no datasets are loaded and the camera is not switched.
                        if (www.error != null) {
                            Debug.Log ("<color=red>Falha de Conexão: sem resposta do servidor.</color>");
                            yield break;
                        }
                    }



                    // The dat and xml files follow the same steps as the video, each with its own
                    // local name and URL.
                    if (File.Exists (datName)) {
                    www = new WWW ("file:///" + datName);
                    yield return www;
                    } else {
                    www = new WWW (dat [i]);
                    yield return www;
                    if (debugging) {
                        Debug.Log ("<color=blue>[CynetorRA]</color> <color=orange>Dat desatualizado, aguarde até o termino da atualização.</color>");
                        Debug.Log ("Downloading:" + dat [i]);
                    }
                        if (www.error == null) {
                            FileStream stream = new FileStream (datName, FileMode.Create);
                            stream.Write (www.bytes, 0, www.bytes.Length);
                            stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                        }
                    }

                    if (www.error != null) {
                        if (debugging) {
                            Debug.Log ("<color=blue>[CynetorRA]</color> <color=red>Falha no Download.</color>");
                            Debug.Log ("ERRO WWW:" + www.error);
                        }
                        for (int j = 0; j < 3 && www.error != null; j++) {
                            www = new WWW (dat [i]);
                            yield return www;
                        if (debugging) {
                            Debug.Log ("<color=yellow>Falha de Conexão, tentando novamente.</color>");
                            Debug.Log ("Downloading:" + dat [i]);
                        }
                            if (www.error == null) {
                                FileStream stream = new FileStream (datName, FileMode.Create);
                                stream.Write (www.bytes, 0, www.bytes.Length);
                                stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                            }                           
                        }
                        if (www.error != null) {
                            Debug.Log ("<color=red>Falha de Conexão: sem resposta do servidor.</color>");
                            yield break;
                        }
                    }




                    if (File.Exists (xmlName)) {
                    www = new WWW ("file:///" + xmlName);
                    yield return www;
                    } else {
                    www = new WWW (xml [i]);
                    yield return www;
                    if (debugging) {
                        Debug.Log ("<color=blue>[CynetorRA]</color> <color=orange>XML desatualizado, aguarde até o termino da atualização.</color>");
                        Debug.Log ("Downloading:" + xml [i]);
                    }
                    if (www.error == null) {
                            FileStream stream = new FileStream (xmlName, FileMode.Create);
                            stream.Write (www.bytes, 0, www.bytes.Length);
                            stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                    }
                    }

                    if (www.error != null) {
                        if (debugging) {
                            Debug.Log ("<color=blue>[CynetorRA]</color> <color=red>Falha no Download.</color>");
                            Debug.Log ("ERRO WWW:" + www.error);
                        }
                        for (int j = 0; j < 3 && www.error != null; j++) {
                            www = new WWW (xml [i]);
                            yield return www;
                        if (debugging) {
                            Debug.Log ("<color=yellow>Falha de Conexão, tentando novamente.</color>");
                            Debug.Log ("Downloading:" + xml [i]);
                        }
                            if (www.error == null) {
                                FileStream stream = new FileStream (xmlName, FileMode.Create);
                                stream.Write (www.bytes, 0, www.bytes.Length);
                                stream.Close ();
                            versao [i] = versaoSV[i];
                            percent = percent + percentprog;
                            }                           
                        }
                        if (www.error != null) {
                            Debug.Log ("<color=red>Falha de Conexão: sem resposta do servidor.</color>");
                            yield break;
                        }
                    }


                }

            // Joins the local versions in video order, e.g. {3, 1} becomes "3,1", the format Start
            // splits on the next run.
            string versaoupd = string.Empty;
            for (int k = 0; k < versao.Length; k++) {
                versaoupd = versaoupd + versao[k];
                if (k < versao.Length - 1) {
                    versaoupd = versaoupd + ",";
                }
            }
            PlayerPrefs.SetString("versao", versaoupd);
            if (debugging)
                Debug.Log ("<color=blue>[CynetorRA]</color> <color=green> Arquivos Atualizados.</color>");
            // Fills the bar even when some files were reused from disk and added no progress.
            percent = percentmax;
        yield return new WaitForSeconds (1.0f);
        downloadStatus = "Arquivos Atualizados";
            // Needs a CynetorRADataSet on this same GameObject, and is reached only once all files
            // are in place.
            this.GetComponent<CynetorRADataSet.CynetorRADataSet>().LoadDatasets ();
            CynetorRAUIManager.instance.uiCamera.SetActive (false);
            CynetorRAUIManager.instance.canvas.SetActive (false);
            CynetorRAUIManager.instance.arCamera.SetActive (true);
        }
        void Update(){
            // The slider follows percent every frame, so the coroutines only need to update the
            // field.
            percentbar.value = percent;
            // Pressing X deletes the stored versions, and the next Awake reseeds "0" so every
            // video is treated as stored version 0, unless UpdateRA rewrites the key first in this
            // run.
            if(Input.GetKeyUp(KeyCode.X)){
                PlayerPrefs.DeleteKey ("versao");
                Debug.Log ("Prefs Resetados");
            }

        }

     
    }
}
