/*
 * Plays a close animation on an Animator and then changes scene, either after a fixed delay or
 * later when GoToSavedScene is called. byButton decides which of the two is used, and the
 * animation name is AnimationTag plus a suffix, so 'Door' plays 'Door_Close'.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This component toggles animations as it changes to another scene after a delay 
/// </summary>
public class DelayedSceneTransfer : MonoBehaviour
{
    static DelayedSceneTransfer _Instance;

    public Animator anim;

    string sceneToGo;

    [Tooltip("Put the Prefix of the Animation names used, For exemple, 'Door' will be come Door_Close, Make sure to Make _Open, _Opened, _Close, _Closed Animations")]
    public string AnimationTag = "Door";
    string closeAnim = "_Close";
    string openAnim = "_Open";
    string idleAnim = "_Opened";
    public float transferDelay = 2;

    public bool byButton = true;

    public static DelayedSceneTransfer instance
    {
        get
        {
            // Searches the scene on every access, and after logging an error returns null when no
            // instance exists.
            _Instance = FindObjectOfType<DelayedSceneTransfer>();
            
            if (_Instance == null)
            {
                Debug.LogError("There is no DelayedSceneTransfer prefab in the scene, please look for one in your assets or make one.");
                return null;
            }

            return _Instance;
        }
    }

    void Awake()
    {
        if (anim == null)
        {
            // Falls back to the first Animator among the children, inactive ones included; the
            // next line needs one to exist.
            anim = GetComponentInChildren<Animator>(true);
        }
        anim.gameObject.SetActive(true);
    }

    public void GoToScene(string sceneName)
    {
        anim.Play(AnimationTag + closeAnim);

        // With byButton off, the scene loads after transferDelay seconds; with it on, the name
        // waits for GoToSavedScene.
        if (!byButton)
        {
            StartCoroutine(DelayedChange(sceneName));
        }
        else
        {
            sceneToGo = sceneName;
        }
    }

    public void ReloadScene()
    {
        anim.Play(AnimationTag + closeAnim);

        if (!byButton)
        {
            StartCoroutine(DelayedChange(SceneManager.GetActiveScene().name));
        }
        else
        {
            sceneToGo = SceneManager.GetActiveScene().name;
        }
    }

    IEnumerator DelayedChange(string sceneName)
    {
        yield return new WaitForSeconds(transferDelay);
        SceneManager.LoadScene(sceneName);
    }

    public void GoToSavedScene()
    {
        // Does nothing when no scene name has been stored yet.
        if (sceneToGo != null && sceneToGo != string.Empty)
        {
            SceneManager.LoadScene(sceneToGo);
        }
    }
}
