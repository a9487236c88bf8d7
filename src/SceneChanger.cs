/*
 * Loads scenes by name through SceneManager.LoadScene. The instance getter searches the scene on
 * every access and creates a SceneChanger on a new object if none is found. ChangeScene is static,
 * so it needs no instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    protected static SceneChanger _instance;

    public static SceneChanger instance
    {
        get
        {
            _instance = FindObjectOfType<SceneChanger>();
            if (_instance == null)
            {
                GameObject container = new GameObject("SceneChanger");
                _instance = container.AddComponent<SceneChanger>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Loads the named scene, as DelayedSceneTransfer does.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {
        // Single-mode load, so the open scenes are replaced; the name must match a scene included
        // in the build settings.
        SceneManager.LoadScene(sceneName);
    }

}
