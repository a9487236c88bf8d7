using UnityEngine;
using Xunit;

public class AppTests : SceneTest {
    [Fact]
    public void RegisterStoresTheUserAndOpensTheFilledLogin() {
        AppScene.Build(StartBackend());
        CynetorRAUIManager ui = CynetorRAUIManager.instance;
        ui.reglogin.text = "ana@example.com"; ui.regpassword.text = "abc123"; ui.regname.text = "Ana"; ui.regfone.text = "1199"; ui.regempresa.text = "ACME";
        Object.FindObjectOfType<ReadConnectivityInterface>().Register();
        Assert.True(RunUntil(() => ui.PanelLogin.activeSelf));
        Assert.False(ui.PanelRegister.activeSelf);
        Assert.Equal("ana@example.com", ui.login.text);
        Assert.Equal(1, PlayerPrefs.GetInt("regDone"));
        Object.FindObjectOfType<ReadConnectivityInterface>().Login();
        Assert.True(RunUntil(() => ui.PanelMenu.activeSelf));
        Assert.Equal(2, LanreVex.LanreVex.instance.userID);
    }
}
