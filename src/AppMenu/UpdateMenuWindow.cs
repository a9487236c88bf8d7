/*
 * Sends a profile change through ConnectivityInterfaceManager.Modify and reacts to the server's
 * reply. It follows the same pattern as registration, with two differences. First, OnFinishAttempt
 * runs before the error check. Second, a connection error shows the server's last response for 4
 * seconds. Only a reply of success, after trimming and lowercasing, moves to the stored window;
 * anything else shows the failure warning.
 */
using System.Collections;
using System.Collections.Generic;
using Connectivity;
using UnityEngine;

namespace AppMenu {
  public class UpdateMenuWindow : MenuWindow {
    string nxtWindow;

    public UpdateMenuWindow () {
    }

    public void ChangeWindowIfSuceeded (string nextWindow) {

      // The coroutine's nextWindow argument is never read; ToNextWindow uses the field set on the
      // next line, which holds the same value.
      StartCoroutine (WaitForModify (nextWindow));
      nxtWindow = nextWindow;
    }

    protected void FailMessage () {
      WarningManager.instance.DisplayWarning ("Registro falhou.", 5);
    }

    protected void SucessfullMessage () {
      WarningManager.instance.DisplayWarning ("Registro bem sucedido. Por favor, tente entrar.", 4);
    }

    protected void ConfigBeforeUpdate () {

    }

    protected void OnFinishAttempt () {

    }

    protected void OnSuccessfullUpdate () {
      ToNextWindow (nxtWindow);
    }

    private void ToNextWindow (string nextWindow) {
      MenuController.instance.GoToWindow (nextWindow);
      SucessfullMessage ();
    }

    protected void OnFailUpdate () {
      FailMessage ();
    }

    IEnumerator WaitForModify (string nextWindow) {
      ConfigBeforeUpdate ();
      // Clearing isDone first keeps a stale true from ending the wait at once.
      ConnectivityInterfaceManager.instance.isDone = false;
      ConnectivityInterfaceManager.instance.Modify ();
      yield return new WaitUntil (() => ConnectivityInterfaceManager.instance.isDone);
      OnFinishAttempt ();
      if (ConnectivityInterfaceManager.instance.gotError) {
        ConnectivityInterfaceManager.instance.gotError = false;
        // gotError is cleared before the sign is queued, so the next request starts without the
        // flag.
        WarningManager.instance.DisplaySign ("Erro na cnx: " + Connectivity.Connectivity.serverLastResponse, 4);
        yield break;
      }
      if (Connectivity.Connectivity.serverLastResponse.ToLower ().Trim () == "success") {
        OnSuccessfullUpdate ();
      } else {
        OnFailUpdate ();
      }
    }

  }
}
