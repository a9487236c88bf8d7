using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, empty PlayerPrefs in a data folder of its own, the network reachable.</summary>
public abstract class SceneTest : IDisposable {
    protected AppServer.Backend backend;

    protected SceneTest() {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("appra").FullName;
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public void Dispose() {
        Engine.Reset();
        backend?.Dispose();
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>Starts the backend stand-in on a free port of this machine and points Connectivity at it.</summary>
    protected string StartBackend() {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        backend = new AppServer.Backend(port, Path.Combine(AppContext.BaseDirectory, "data"));
        backend.Start();
        Connectivity.Connectivity.FTPprefix = backend.BaseAddress;
        Connectivity.Connectivity.FTPAdress = string.Empty;
        return backend.BaseAddress;
    }

    /// <summary>As the inspector does: the component on an inactive object, its fields set, then the object activated.</summary>
    protected static T Build<T>(Action<T> inspector = null, GameObject parent = null) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        T component = go.AddComponent<T>();
        inspector?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>A plain object with these components, under parent when given.</summary>
    protected static GameObject Make(string name, GameObject parent = null, params Type[] components) {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    protected static bool RunUntil(Func<bool> condition, float seconds = 5f) { return Engine.RunUntil(condition, seconds); }

    protected static bool Logged(string text) { lock (Engine.Logs) return Engine.Logs.Exists(line => line.Contains(text)); }
}
