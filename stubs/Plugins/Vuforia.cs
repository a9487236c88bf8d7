// Plain stand-in for the Vuforia AR SDK (the AR device; not Vuforia): it starts when a VuforiaBehaviour
// (the AR camera) is enabled, loads a dataset's XML file into one "New Game Object" trackable per image
// target, and the host says when the camera sees or loses a target (TrackableBehaviour.SetTracked).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia {
    public class VuforiaBehaviour : MonoBehaviour {
        void OnEnable() { VuforiaARController.Instance.Started(); }
    }

    public class VuforiaARController {
        static VuforiaARController instance;
        readonly List<Action> waiting = new List<Action>();
        bool started;

        public static VuforiaARController Instance {
            get {
                if (instance == null) { instance = new VuforiaARController(); Engine.Resetting += () => instance = new VuforiaARController(); }
                return instance;
            }
        }

        public void RegisterVuforiaStartedCallback(Action callback) {
            if (started) callback(); else waiting.Add(callback);
        }

        internal void Started() {
            started = true;
            foreach (Action callback in waiting.ToList()) callback();
            waiting.Clear();
        }
    }

    public static class VuforiaUnity {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    public class TrackerManager {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly ObjectTracker objectTracker = new ObjectTracker();
        readonly StateManager stateManager = new StateManager();
        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public abstract class Tracker {
        public bool Start() { return true; }
        public void Stop() { }
    }

    public class ObjectTracker : Tracker {
        public DataSet CreateDataSet() { return new DataSet(); }
        public bool ActivateDataSet(DataSet dataSet) { return dataSet.loaded; }
    }

    public class DataSet {
        internal bool loaded;

        /// <summary>Reads the dataset's XML and makes one trackable per ImageTarget it names; false when the file is missing.</summary>
        public bool Load(string path, VuforiaUnity.StorageType storageType) {
            if (!File.Exists(path)) return false;
            foreach (XElement target in XElement.Load(path).Descendants("ImageTarget")) {
                GameObject go = new GameObject("New Game Object");
                go.AddComponent<ImageTargetBehaviour>().TrackableName = (string)target.Attribute("name");
            }
            loaded = true;
            return true;
        }
    }

    public class StateManager {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>(); }
    }

    public interface ITrackableEventHandler {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName { get; internal set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        /// <summary>The host's call: the AR camera sees (true) or loses (false) this target.</summary>
        public void SetTracked(bool seen) {
            Status previous = CurrentStatus;
            CurrentStatus = seen ? Status.TRACKED : Status.NOT_FOUND;
            foreach (ITrackableEventHandler handler in handlers.ToList()) handler.OnTrackableStateChanged(previous, CurrentStatus);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }
    public abstract class WordAbstractBehaviour : TrackableBehaviour { }
    public class TurnOffBehaviour : MonoBehaviour { }
}
