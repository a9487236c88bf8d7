/*
 * Runs the whole app scene against the test backend and checks its user flows: registration with
 * its local and duplicate-email checks, online login and offline login from the saved local
 * profile, the video update that saves each video's files and turns them into tracked image
 * targets, and the badge and share controls. Each scene test builds the scene with AppScene.Build
 * and the address from StartBackend. It then moves time with Engine.Frame, Engine.RunFor or
 * RunUntil and asserts on panels, PlayerPrefs, saved files and log lines. Engine.Reset before a
 * second build acts as an app restart, and the tests expect saved credentials and downloaded files
 * to be found again afterwards.
 */
using System.IO;
using System.Linq;
using Achievment;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class AppTests : SceneTest {
    /// <summary>
    /// A badge counts as unlocked when its unlockedImage object is active; the badge is looked up
    /// by its name in BadgeDisplay's list.
    /// </summary>
    static bool Unlocked(string name) { return BadgeDisplay.instance.badges.Find(b => b.name == name).badge.unlockedImage.activeSelf; }

    // Jobs 1, 3 and 2's offline local profile: register, log in, restart offline.
    [Fact]
    public void RegisterStoresTheUserAndARestartOfflineOpensTheLocalProfile() {
        // The address is kept so the restart below reaches the same backend data, including the
        // user registered here.
        string backend = StartBackend();
        AppScene.Build(backend);
        CynetorRAUIManager ui = CynetorRAUIManager.instance;
        // The backend serves two videos, so a count of 2 shows the startup list has arrived before
        // the forms are used.
        Assert.True(RunUntil(() => ZentaVel.ZentaVel.instance.nVideos == 2));
        // The company field stays empty, so Register must refuse locally with the '*' message,
        // send no REG command and stay on the register panel.
        ui.reglogin.text = "Ana@Example.com"; ui.regpassword.text = "abc123"; ui.regname.text = "Ana"; ui.regfone.text = "1199";
        Object.FindObjectOfType<ReadConnectivityInterface>().Register();
        Engine.Frame();
        Assert.Equal("Preencha todos os campos com '*'", ui.regtext.text);
        Assert.False(Logged("Comando REG enviado"));
        Assert.True(ui.PanelRegister.activeSelf);
        ui.regempresa.text = "ACME";
        // This address already exists on the backend: the reply is only logged, the login panel
        // stays closed and gotError stays false.
        ui.reglogin.text = "maria@example.com";
        Object.FindObjectOfType<ReadConnectivityInterface>().Register();
        Assert.True(RunUntil(() => Logged("Email já cadastrado")));
        Assert.False(ui.PanelLogin.activeSelf || Object.FindObjectOfType<ReadConnectivityInterface>().gotError);
        // A new, mixed-case address; it must reach the login fields and PlayerPrefs exactly as
        // typed, and the new user gets id 2.
        ui.reglogin.text = "Ana@Example.com";
        Object.FindObjectOfType<ReadConnectivityInterface>().Register();
        Assert.True(RunUntil(() => ui.PanelLogin.activeSelf));
        Assert.False(ui.PanelRegister.activeSelf);
        Assert.Equal(("Ana@Example.com", "abc123"), (ui.login.text, ui.password.text));
        // Registration saves both credentials and regDone = 1 in PlayerPrefs, and the offline
        // restart below relies on them.
        Assert.Equal(("Ana@Example.com", "abc123", 1), (PlayerPrefs.GetString("savedLogin"), PlayerPrefs.GetString("savedPassword"), PlayerPrefs.GetInt("regDone")));
        Object.FindObjectOfType<ReadConnectivityInterface>().Login();
        Assert.True(RunUntil(() => ui.PanelMenu.activeSelf));
        Assert.Equal(2, LanreVex.LanreVex.instance.userID);

        // Offline restart: the login fields are filled from the saved credentials, and login must
        // reach the menu with the same user id, taken from the local profile stored by the online
        // login above.
        Engine.Reset();
        Application.internetReachability = NetworkReachability.NotReachable;
        AppScene.Build(backend);
        ui = CynetorRAUIManager.instance;
        Engine.Frame();
        Assert.Equal(("Ana@Example.com", "abc123"), (ui.login.text, ui.password.text));
        Object.FindObjectOfType<ReadConnectivityInterface>().Login();
        Assert.True(RunUntil(() => ui.PanelMenu.activeSelf));
        Assert.True(ui.PanelBadges.activeSelf && ui.Separator.activeSelf && !ui.PanelLogin.activeSelf);
        Assert.Equal(2, LanreVex.LanreVex.instance.userID);
    }

    // Job 2 and job 6's badges of the record.
    [Fact]
    public void LoginFillsTheUserFromItsRecordAndRejectsWrongOrOffline() {
        AppScene.Build(StartBackend());
        CynetorRAUIManager ui = CynetorRAUIManager.instance;
        ReadConnectivityInterface app = Object.FindObjectOfType<ReadConnectivityInterface>();
        Assert.True(RunUntil(() => ZentaVel.ZentaVel.instance.nVideos == 2));
        // The backend's first user has id 1 and the badge list "museu", so that badge alone must
        // unlock.
        ui.login.text = "maria@example.com"; ui.password.text = "segredo1";
        app.Login();
        Assert.True(RunUntil(() => ui.PanelMenu.activeSelf));
        Assert.True(ui.PanelBadges.activeSelf && ui.Separator.activeSelf && !ui.PanelLogin.activeSelf);
        Assert.Equal((1, "museu"), (LanreVex.LanreVex.instance.userID, LanreVex.LanreVex.instance.badges));
        Assert.True(RunUntil(() => Unlocked("museu")));
        Assert.False(Unlocked("parque"));
        // A wrong password yields the invalid-credentials status; the same attempt with the
        // network unreachable yields the no-connection, no-local-profile status instead.
        ui.password.text = "errada";
        app.Login();
        Assert.True(RunUntil(() => ui.loginStatus.text == "Usuário e/ou Senha Inválidos"));
        Application.internetReachability = NetworkReachability.NotReachable;
        app.Login();
        Assert.True(RunUntil(() => ui.loginStatus.text == "Sem Conexão, Perfil Local Não Disponível"));
    }

    // Jobs 4, 5 and 6's badges per video and tracking.
    [Fact]
    public void VideoUpdateLoadsTheTargetsAndARestartDownloadsNothing() {
        string backend = StartBackend();
        AppScene.Build(backend);
        CynetorRAUIManager ui = CynetorRAUIManager.instance;
        // Startup with an empty persistent folder must download both videos before the AR camera
        // turns on; the short extra run lets the UI camera and canvas switch off.
        Assert.True(RunUntil(() => ui.arCamera.activeSelf, 10));
        Engine.RunFor(0.1f);
        Assert.False(ui.uiCamera.activeSelf || ui.canvas.activeSelf);
        // The saved version string lists each video's version in list order, here 1 for museu and
        // 2 for parque.
        Assert.Equal("1,2", PlayerPrefs.GetString("versao"));
        Assert.Equal(600f, AppScene.Find("PercentBar").GetComponent<Slider>().value);
        Assert.True(Logged("Downloading:"));
        Assert.Equal(new[] { "museu", "parque" }, BadgeDisplay.instance.badges.Select(b => b.name));
        foreach (var (name, v) in new[] { ("museu", 1), ("parque", 2) }) {
            foreach (string ext in new[] { "mp4", "dat", "xml" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "data", "files", name + "." + ext)),
                    File.ReadAllBytes(Application.persistentDataPath + $"/{name}_v{v}.{ext}"));
            GameObject target = AppScene.Find("1:DynamicImageTarget-" + name);
            Assert.Equal(name, target.GetComponent<DefaultTrackableEventHandler>().badgeName);
            Assert.Equal("Augmentation(Clone)", target.transform.GetChild(0).name);
            Assert.Equal("file://" + Application.persistentDataPath + $"/{name}_v{v}.mp4", target.GetComponentInChildren<MediaPlayerCtrl>().m_strFileName);
        }
        // SetTracked notifies the target's handlers directly: losing parque hides its augmentation
        // and leaves its badge locked, seeing it shows the augmentation and unlocks parque alone.
        TrackableBehaviour parque = AppScene.Find("1:DynamicImageTarget-parque").GetComponent<TrackableBehaviour>();
        GameObject augmentation = parque.transform.GetChild(0).gameObject;
        parque.SetTracked(false);
        Assert.False(augmentation.activeSelf || Unlocked("parque"));
        parque.SetTracked(true);
        Assert.True(augmentation.activeSelf && Unlocked("parque"));
        Assert.False(Unlocked("museu"));

        // No XML exists for "falta", so DataSet.Load returns false and the failure must be logged
        // as a red error naming the dataset.
        Build<SoldaVan.SoldaVan>(s => s.dataSetName = "falta");
        Engine.Frame();
        Assert.True(Logged("Error: <color=red>Failed to load dataset: 'falta'"));

        // Restart with both versions already saved: the AR camera still comes on and nothing is
        // downloaded.
        Engine.Reset();
        AppScene.Build(backend);
        Assert.True(RunUntil(() => CynetorRAUIManager.instance.arCamera.activeSelf, 10));
        Assert.False(Logged("Downloading:"));

        // A slow list that names a third video, whose files are missing, beside the two versions saved.
        ZentaVel.ZentaVel.instance.StartCoroutine(Connectivity.Connectivity.ConnectToDB("name=falta&version=1", "insert", "videos", false));
        // isDone marks the end of the insert, which must finish before the backend is slowed.
        Assert.True(RunUntil(() => Connectivity.Connectivity.isDone));
        // this.backend is the backend object held by the test class, not the local address string;
        // its delay holds back the list request at the next startup.
        this.backend.queryDelay = 1500;
        Engine.Reset();
        AppScene.Build(backend);
        // The startup must log the no-response failure, yet still count three videos and save no
        // file for the third.
        Assert.True(RunUntil(() => Logged("Falha de Conexão: sem resposta do servidor."), 10));
        Assert.Equal(3, ZentaVel.ZentaVel.instance.nVideos);
        Assert.False(File.Exists(Application.persistentDataPath + "/falta_v1.mp4"));
    }

    /// <summary>
    /// Uses BadgeDisplay.instance with no scene built for it.
    /// </summary>
    [Fact]
    public void BadgeDisplayWorksByNameAndKeepsTheFirstOfARepeatedName() {
        BadgeDisplay display = BadgeDisplay.instance;
        // The third call repeats "a" and is ignored, so "a" keeps "primeira". Each call with the
        // unknown name "x" changes nothing, and its description reads as empty.
        display.CreateBadge("DefaultBadge", "a", "primeira");
        display.CreateBadge("DefaultBadge", "b", "segunda");
        display.CreateBadge("DefaultBadge", "a", "repetida");
        Assert.Equal(new[] { "a", "b" }, display.badges.Select(b => b.name));
        Assert.Equal(("primeira", ""), (display.GetBadgeDescription("a"), display.GetBadgeDescription("x")));
        display.ActivateBadge("a"); display.ActivateBadge("x");
        Assert.Equal(new[] { true, false }, display.badges.Select(b => b.badge.unlockedImage.activeSelf));
        display.DeactivateBadge("a"); display.DeactivateBadge("x");
        Assert.False(display.badges[0].badge.unlockedImage.activeSelf);
        display.DeleteBadge("a"); display.DeleteBadge("x");
        Assert.Equal(new[] { "b" }, display.badges.Select(b => b.name));
    }

    [Fact]
    public void BadgeShowcaseCreatesFifteenAndUnlocksTheFirstTen() {
        // BadgeTest must create badges named "1" to "15" in order and unlock exactly the first
        // ten.
        Build<BadgeTest>();
        Assert.True(RunUntil(() => Object.FindObjectsOfType<Badge>().Count(b => b.unlockedImage.activeSelf) == 10, 15));
        Assert.Equal(Enumerable.Range(1, 15).Select(i => i.ToString()), BadgeDisplay.instance.badges.Select(b => b.name));
        Assert.Equal(Enumerable.Range(1, 15).Select(i => i <= 10), BadgeDisplay.instance.badges.Select(b => b.badge.unlockedImage.activeSelf));
    }

    [Fact]
    public void SharingHidesTheButtonsUntilTheSheetFinishes() {
        AppScene.Build(StartBackend());
        ShareController share = AppScene.Find("PanelMenu").GetComponent<ShareController>();
        // StartSharing hides both buttons at once. The share sheet reports CLOSED through
        // Engine.Later, so one frame later its completion has run and both buttons are shown
        // again.
        share.StartSharing();
        Assert.False(AppScene.Find("ShareButton").activeSelf || AppScene.Find("BackButton").activeSelf);
        Engine.Frame();
        Assert.True(AppScene.Find("ShareButton").activeSelf && AppScene.Find("BackButton").activeSelf);
    }
}
