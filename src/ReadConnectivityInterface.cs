/*
 * Overrides the login and register callbacks of ConnectivityInterfaceManager to react to a server
 * command's outcome by switching panels and status text on CynetorRAUIManager.instance. Both check
 * network reachability first. When offline, login falls back to a locally saved profile. A
 * successful login or registration writes profile data into LanreVex.instance, LocalData and
 * PlayerPrefs.
 */
using UnityEngine;
using Connectivity;
using LanreVex;
using CynetorSVAPI;

public class ReadConnectivityInterface : ConnectivityInterfaceManager {

    protected override void OnLoginCommandSent()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        { 
            // Offline login works only when LocalData.instance.regDone is set, as a successful
            // registration does; the user ID then comes from PlayerPrefs, which
            // CynetorRAUIManager.Start seeds with "0".
            if (LocalData.instance.regDone){
                CynetorRAUIManager.instance.PanelMenu.SetActive(true);
                CynetorRAUIManager.instance.PanelBadges.SetActive(true);
                CynetorRAUIManager.instance.Separator.SetActive(true);
                CynetorRAUIManager.instance.PanelLogin.SetActive(false);
                LanreVex.LanreVex.instance.userID = int.Parse(PlayerPrefs.GetString("savedUserID"));
            }else{
                CynetorRAUIManager.instance.loginStatus.text = "Sem Conexão, Perfil Local Não Disponível";
            }
        }
        else{
            if (Connectivity.Connectivity.gotInfo) {
                Debug.Log("Login OK");
                 
                CynetorRAUIManager.instance.PanelMenu.SetActive(true);
                CynetorRAUIManager.instance.PanelLogin.SetActive(false);
                CynetorRAUIManager.instance.PanelBadges.SetActive(true);
                CynetorRAUIManager.instance.Separator.SetActive(true);
                // The ID must reach LanreVex.instance before LogSaveInfo, which persists it from
                // there.
                LanreVex.LanreVex.instance.userID = int.Parse(DBProfile.GetData("users").data["id"]);
                LanreVex.LanreVex.instance.badges = DBProfile.GetData("users").data["badges"];
                CynetorRAUIManager.instance.savedUserID = LanreVex.LanreVex.instance.userID.ToString();
                CynetorRAUIManager.instance.LogSaveInfo();
                CynetorRAUIManager.instance.loginStatus.text = string.Empty;
            }
            else
            {
                Debug.Log("login falhou");
                CynetorRAUIManager.instance.loginStatus.text = "Usuário e/ou Senha Inválidos";
            }
        }

    }


    protected override void OnRegisterCommandSent()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable){
            
            CynetorRAUIManager.instance.loginStatus.text = "Sem Conexão, Verifique sua Internet";
        }else{
            string returned = Connectivity.Connectivity.serverLastResponse;
            Debug.Log ("Retorno do Servidor: " + returned);
            bool error = false;
            // The reply is compared after lowercasing and trimming, so " Success " counts as
            // success while any other text marks an error.
            if (returned.ToLower ().Trim () != "success") {
                Debug.Log ("VERIFICADOR = TRUE");
                error = true;
            } else
                Debug.Log ("VERIFICADOR = FALSE");

            Debug.Log ("Erro de Registro: " + error);
            // A failed or unfinished request only logs, and the register panel stays open.
            if (!Connectivity.Connectivity.isDone || error) {
                Debug.Log ("Email já cadastrado");
            } else {
                Debug.Log ("Registro OK");
                CynetorRAUIManager.instance.PanelRegister.SetActive (false);
                CynetorRAUIManager.instance.PanelLogin.SetActive (true);
                // RegSaveInfo, called last, overwrites these two fields again with the
                // registration inputs.
                CynetorRAUIManager.instance.login.text = CynetorRAUIManager.instance.savedLogin;
                CynetorRAUIManager.instance.password.text = CynetorRAUIManager.instance.savedPassword;
                LocalData.instance.regDone = true;
                PlayerPrefs.SetInt ("regDone", 1);
                CynetorRAUIManager.instance.RegSaveInfo ();
            }
        }
    }
}
