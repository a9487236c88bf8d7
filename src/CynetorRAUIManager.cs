/*
 * Holds the scene's login, registration and panel references, and mirrors the user's credentials
 * and profile fields between input fields, public string fields and PlayerPrefs. Awake publishes
 * the component as the static instance that other classes use. Start then restores saved values,
 * RegSaveInfo stores a new registration, and LogSaveInfo stores a login, taking the user ID from
 * LanreVex.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Connectivity;
using LanreVex;
using CynetorSVAPI;


public class CynetorRAUIManager : MonoBehaviour {
    public static CynetorRAUIManager instance;
    public GameObject canvas;
    public GameObject arCamera;
    public GameObject uiCamera;
    public GameObject Separator;
    public GameObject PanelBadges;
    public GameObject PanelLogin;
    public GameObject PanelMenu;
    public GameObject PanelRegister;
    public Text loginStatus;
    public GameObject achievement;
    public GameObject arCanvas;
    public Text regtext;
    public InputField login;
    public InputField password;
    public InputField reglogin;
    public InputField regpassword;
    public InputField regfone;
    public InputField regname;
    public InputField regempresa;
    public string savedLogin;
    public string savedPassword;
    public string savedName;
    public string savedFone;
    public string savedEmpresa;
    public string savedBadge;
    public string savedUserID;
    void Awake(){
        instance = this;
    }
    void Start(){
        if (PlayerPrefs.HasKey ("savedLogin")) {
            savedLogin = PlayerPrefs.GetString ("savedLogin");
            savedPassword = PlayerPrefs.GetString ("savedPassword");
            savedName = PlayerPrefs.GetString ("savedName");
            savedFone = PlayerPrefs.GetString ("savedFone");
            savedEmpresa = PlayerPrefs.GetString ("savedEmpresa");
            savedBadge = PlayerPrefs.GetString ("savedBadge");
            savedUserID = PlayerPrefs.GetString ("savedUserID");
            login.text = savedLogin;
            password.text = savedPassword;

        } else {
            // On first run only login, password and user ID are seeded; the "0" user ID gives a
            // later int.Parse of savedUserID a numeric value to read offline.
            PlayerPrefs.SetString ("savedLogin", string.Empty);
            PlayerPrefs.SetString ("savedPassword", string.Empty);
            PlayerPrefs.SetString ("savedUserID", "0");
        }

    }
    /// <summary>
    /// Copies the registration inputs into the saved fields and the login form, then persists all
    /// seven keys; savedBadge and savedUserID are written with whatever values those fields already
    /// hold.
    /// </summary>
    public void RegSaveInfo(){
        savedLogin = reglogin.text;
        savedPassword = regpassword.text;
        savedName = regname.text;
        savedEmpresa = regempresa.text;
        savedFone = regfone.text;
        login.text = savedLogin;
        password.text = savedPassword;
        PlayerPrefs.SetString ("savedLogin", savedLogin);
        PlayerPrefs.SetString ("savedPassword", savedPassword);
        PlayerPrefs.SetString ("savedName", savedName);
        PlayerPrefs.SetString ("savedFone", savedFone);
        PlayerPrefs.SetString ("savedEmpresa", savedEmpresa);
        PlayerPrefs.SetString ("savedBadge", savedBadge);
        PlayerPrefs.SetString ("savedUserID", savedUserID);
        savedUserID = PlayerPrefs.GetString("savedUserID");
        PlayerPrefs.Save ();

    }
    public void LogSaveInfo(){
        savedLogin = login.text;
        savedPassword = password.text;
        PlayerPrefs.SetString ("savedLogin", savedLogin);
        PlayerPrefs.SetString ("savedPassword", savedPassword);
        // userID must already be set on LanreVex.instance before this call, since it is read from
        // there rather than from savedUserID.
        PlayerPrefs.SetString ("savedUserID", LanreVex.LanreVex.instance.userID.ToString());
    }
}
