/*
 * Runs a login through ConnectivityInterfaceManager and reacts to the result. Both coroutines
 * clear isDone, call Login and wait until the manager sets isDone. They then check DBProfile's
 * users record: the login counts as successful when it holds the first access field with a value
 * other than the text null. ChangeWindowIfSuceeded moves to a named window only on success.
 * LoginAndClose either greets the user and closes this window, or shows a not-found warning.
 */
using System.Collections;
using System.Collections.Generic;
using Connectivity;
using UnityEngine;

namespace AppMenu
{
    public class LoginMenuWindow : MenuWindow
    {

        public LoginMenuWindow()
        {
        }

        public void ChangeWindowIfSuceeded(string nextWindow)
        {

            StartCoroutine(WaitForLogin(nextWindow));

        }

        IEnumerator WaitForLogin(string nextWindow)
        {
            // isDone has to be cleared before Login, otherwise a true left over from an earlier
            // request would end the wait at once.
            ConnectivityInterfaceManager.instance.isDone = false;
            ConnectivityInterfaceManager.instance.Login();
            yield return new WaitUntil(() => ConnectivityInterfaceManager.instance.isDone);
            OnFinishAttempt();
            if (CheckForLogin())
            {
                // On failure this path shows no message and stays on the current window.
                MenuController.instance.GoToWindow(nextWindow);
            }
        }

        protected bool CheckForLogin()
        {
            // Needs accessFields to have at least one entry; the stored value is trimmed before
            // being compared with the literal text null.
            if (DBProfile.GetData("users") != null &&
                    DBProfile.GetData("users").data.ContainsKey(ConnectivityInterfaceManager.instance.accessFields[0].fieldName) &&
                    DBProfile.GetData("users").data[ConnectivityInterfaceManager.instance.accessFields[0].fieldName].Trim() != "null")
            {
                return true;
            }
            // A present but incomplete users record is reset whenever the check fails.
            if (DBProfile.GetData("users") != null)
                DBProfile.GetData("users").Reset();
            return false;
        }

        protected void FailMessage()
        {
            // The warning text names the first access field.
            WarningManager.instance.DisplayWarning(ConnectivityInterfaceManager.instance.accessFields[0].fieldName + " não encontrado em nosso banco de dados.");
        }

        protected void SucessfullMessage()
        {
            // Only called after CheckForLogin succeeded, so the users record exists here; without
            // a name key, no greeting is shown.
            if (DBProfile.GetData("users").data.ContainsKey("name"))
            {
                WarningManager.instance.DisplaySign("Seja bem vindo, " + DBProfile.GetData("users").data["name"] + ".");
            }

        }

        protected void OnFinishAttempt()
        {

        }

        protected void OnSuccessfulLogin()
        {
            SucessfullMessage();
        }

        protected void OnFailLogin()
        {
            FailMessage();
        }

        public void LoginAndClose()
        {
            StartCoroutine(WaitForLoginAndClose());
        }

        IEnumerator WaitForLoginAndClose()
        {
            ConnectivityInterfaceManager.instance.isDone = false;
            ConnectivityInterfaceManager.instance.Login();
            yield return new WaitUntil(() => ConnectivityInterfaceManager.instance.isDone);
            OnFinishAttempt();
            if (CheckForLogin())
            {
                OnSuccessfulLogin();
                // CloseWindow only plays the close animation and clears isOpened; it does not
                // switch to another window.
                CloseWindow();
            }
            else
            {
                OnFailLogin();
            }
        }
    }
}
