// The AR app's scene, built in code the way its inspector would (no scene file is written: this code is
// the scene). The backend's base address points Connectivity and ZentaVel at the backend stand-in.
using System.Collections.Generic;
using Achievment;
using Connectivity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas, App and ZentaVel are set inactive before their scripts are added, so those scripts get
/// Awake and OnEnable only at the end of Build, after the fields below are wired; components passed
/// to Make for a root that is still active wake at once.
/// </summary>
public static class AppScene {
    /// <summary>The objects the scene was built with, by name, inactive ones too.</summary>
    public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    public static void Build(string backend) {
        // Only this build's objects can be found by name, but objects from an earlier build are
        // not destroyed here.
        objects.Clear();
        // Set before any of the app's scripts is added below.
        Connectivity.Connectivity.FTPprefix = backend;

        GameObject canvas = Make("Canvas", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        // Canvas, CanvasScaler and GraphicRaycaster have already woken because the new root was
        // active; whatever is added under the canvas from here on waits until the canvas is
        // activated.
        canvas.SetActive(false);
        CynetorRAUIManager ui = canvas.AddComponent<CynetorRAUIManager>();
        ui.canvas = canvas;
        ui.PanelLogin = Make("PanelLogin", canvas);
        ui.login = Make("Login", ui.PanelLogin, typeof(InputField)).GetComponent<InputField>();
        ui.password = Make("Password", ui.PanelLogin, typeof(InputField)).GetComponent<InputField>();
        ui.loginStatus = Make("LoginStatus", ui.PanelLogin, typeof(Text)).GetComponent<Text>();
        ui.PanelRegister = Make("PanelRegister", canvas);
        ui.reglogin = Make("RegLogin", ui.PanelRegister, typeof(InputField)).GetComponent<InputField>();
        ui.regpassword = Make("RegPassword", ui.PanelRegister, typeof(InputField)).GetComponent<InputField>();
        ui.regname = Make("RegName", ui.PanelRegister, typeof(InputField)).GetComponent<InputField>();
        ui.regfone = Make("RegFone", ui.PanelRegister, typeof(InputField)).GetComponent<InputField>();
        ui.regempresa = Make("RegEmpresa", ui.PanelRegister, typeof(InputField)).GetComponent<InputField>();
        ui.regtext = Make("RegText", ui.PanelRegister, typeof(Text)).GetComponent<Text>();
        ui.PanelMenu = Make("PanelMenu", canvas);
        ShareController share = ui.PanelMenu.AddComponent<ShareController>();
        share.sharing_bt = Make("ShareButton", ui.PanelMenu, typeof(Button));
        share.back_bt = Make("BackButton", ui.PanelMenu, typeof(Button));
        ui.PanelBadges = Make("PanelBadges", canvas);
        ui.Separator = Make("Separator", canvas);
        Slider percentbar = Make("PercentBar", canvas, typeof(Slider)).GetComponent<Slider>();
        // PanelRegister and PercentBar stay active, so only they and their children wake with the
        // canvas; the other panels wake only once something activates them.
        foreach (GameObject closed in new[] { ui.PanelLogin, ui.PanelMenu, ui.PanelBadges, ui.Separator }) closed.SetActive(false);

        ui.uiCamera = Make("UICamera", null);
        // VuforiaBehaviour wakes here because the root is still active, and the next line then
        // disables it.
        ui.arCamera = Make("ARCamera", null, typeof(Vuforia.VuforiaBehaviour));
        ui.arCamera.SetActive(false);
        ui.arCanvas = Make("ARCanvas", null, typeof(Canvas));
        // The cloned badge display is not put into objects, so Find can reach it only through its
        // scan of active objects.
        ui.achievement = (GameObject)Object.Instantiate(Resources.Load("Badges/BadgeDisplay"), ui.arCanvas.transform);

        GameObject app = Make("App", null);
        app.SetActive(false);
        ReadConnectivityInterface connectivity = app.AddComponent<ReadConnectivityInterface>();
        connectivity.FTPAdress = string.Empty;
        connectivity.accessFields.Add(Field("email", ui.login, true));
        connectivity.accessFields.Add(Field("password", ui.password, false));
        connectivity.registerFields.Add(Field("email", ui.reglogin, true));
        connectivity.registerFields.Add(Field("password", ui.regpassword, false));
        connectivity.registerFields.Add(Field("name", ui.regname, false));
        connectivity.registerFields.Add(Field("fone", ui.regfone, false));
        connectivity.registerFields.Add(Field("empresa", ui.regempresa, false));
        app.AddComponent<LanreVex.LanreVex>();
        app.AddComponent<CynetorSVAPI.LocalData>();

        GameObject augmentation = Make("Augmentation", null, typeof(MediaPlayerCtrl));
        augmentation.SetActive(false);
        GameObject videos = Make("ZentaVel", null);
        videos.SetActive(false);
        ZentaVel.ZentaVel zentaVel = videos.AddComponent<ZentaVel.ZentaVel>();
        // The paths are plain concatenations, so backend must end with '/': a base B/ gives
        // B/videos/, B/dat/ and B/xml/.
        zentaVel.videosPath = backend + "videos/";
        zentaVel.datPath = backend + "dat/";
        zentaVel.xmlPath = backend + "xml/";
        zentaVel.percentbar = percentbar;
        zentaVel.debugging = true;
        videos.AddComponent<CynetorRADataSet.CynetorRADataSet>().augmentationObject = augmentation;
        videos.AddComponent<BadgeManager.BadgeManager>();

        // Activation order is wake order: the canvas and its active children first, then the App
        // scripts in the order they were added, then ZentaVel, CynetorRADataSet and BadgeManager.
        canvas.SetActive(true);
        app.SetActive(true);
        videos.SetActive(true);
    }

    /// <summary>
    /// Parents without changing local values, adds the components in order and registers the object
    /// by name; a later object with the same name replaces the earlier one in objects.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params System.Type[] components) {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (System.Type type in components) go.AddComponent(type);
        objects[name] = go;
        return go;
    }

    static TypedInputField Field(string name, InputField field, bool forceLower) {
        return new TypedInputField { fieldName = name, field = field, forceLower = forceLower };
    }

    /// <summary>An object the scene was built with, else an active one of that name, else a badge of that name.</summary>
    public static GameObject Find(string name) {
        // Searches the registry first, inactive objects included, then any active object with that
        // name, then an active Badge whose badgeName matches; the first match wins, else null.
        if (objects.TryGetValue(name, out GameObject go)) return go;
        foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == name) return t.gameObject;
        foreach (Badge badge in Object.FindObjectsOfType<Badge>()) if (badge.badgeName == name) return badge.gameObject;
        return null;
    }
}
