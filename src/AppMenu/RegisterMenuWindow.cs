/*
 * Runs a registration through ConnectivityInterfaceManager and branches on the server's last
 * response text. ChangeWindowIfSuceeded starts WaitForRegistry and stores the target window. The
 * coroutine clears isDone, calls Register and waits for isDone. If gotError was set, it clears the
 * flag and stops without a message. Otherwise it compares the trimmed, lowercased response with
 * success and existe: success moves to the stored window and shows a message, while existe and any
 * other reply show warnings.
 */
using System.Collections;
using System.Collections.Generic;
using Connectivity;
using UnityEngine;

namespace AppMenu {
	public class RegisterMenuWindow : MenuWindow {
		string nxtWindow;

		public RegisterMenuWindow () {
		}

		public void ChangeWindowIfSuceeded (string nextWindow) {

			StartCoroutine (WaitForRegistry ());
			// nxtWindow is read only after the WaitUntil yield, and the coroutine cannot resume
			// before StartCoroutine returns, so setting the field after starting it is in time.
			nxtWindow = nextWindow;
		}

		protected void FailMessage () {
			WarningManager.instance.DisplayWarning ("Registro falhou.", 5);
		}

		protected void AlreadyExistMessage () {
			WarningManager.instance.DisplayWarning ("Cadastro ja existe.", 4);
		}

		protected void SucessfullMessage () {
			WarningManager.instance.DisplayWarning ("Registro bem sucedido. Por favor, tente entrar.", 4);
		}

		protected void ConfigBeforeRegister () {

		}

		protected void OnFinishAttempt () {

		}

		protected void OnSuccessfullRegister () {
			ToNextWindow (nxtWindow);
		}

		private void ToNextWindow (string nextWindow) {
			MenuController.instance.GoToWindow (nextWindow);
			// The message is queued after the switch starts; WarningManager shows queued messages
			// in order.
			SucessfullMessage ();
		}

		protected void OnAlreadyRegistered () {
			AlreadyExistMessage ();
		}

		protected void OnFailRegister () {
			FailMessage ();
		}

		IEnumerator WaitForRegistry () {
			ConfigBeforeRegister ();
			ConnectivityInterfaceManager.instance.isDone = false;
			ConnectivityInterfaceManager.instance.Register ();
			yield return new WaitUntil (() => ConnectivityInterfaceManager.instance.isDone);
			// A connection error skips OnFinishAttempt and every message.
			if (ConnectivityInterfaceManager.instance.gotError) {
				ConnectivityInterfaceManager.instance.gotError = false;
				yield break;
			}
			OnFinishAttempt ();
			// Matching is on the trimmed, lowercased reply, so " Success " also counts.
			if (Connectivity.Connectivity.serverLastResponse.ToLower ().Trim () == "success") {
				OnSuccessfullRegister ();
			} else if (Connectivity.Connectivity.serverLastResponse.ToLower ().Trim () == "existe") {
				OnAlreadyRegistered ();
			} else {
				OnFailRegister ();
			}
		}

	}
}
