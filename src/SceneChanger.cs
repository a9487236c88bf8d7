using UnityEngine;

public class SceneChanger : MonoBehaviour
{
    protected static SceneChanger _instance;

    public static SceneChanger instance
    {
        get
        {
            // Searches the scene on every access, creating an object when none exists.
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
    /// Does nothing when called.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {

    }

}
