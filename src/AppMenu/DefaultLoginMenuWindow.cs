/*
 * Subclass of LoginMenuWindow whose hooks hide the base ones with new and only call them. Because
 * the base coroutines call the base methods directly, these bodies run only when invoked through
 * this type.
 */
using AppMenu;
using Connectivity;
using UnityEngine;

namespace AppMenu
{
    public class DefaultLoginMenuWindow : LoginMenuWindow
    {

        public DefaultLoginMenuWindow()
        {
        }

        protected new void OnFinishAttempt()
        {
            base.OnFinishAttempt();

        }

        protected new void OnSuccessfulLogin()
        {
            base.OnSuccessfulLogin();
        }

        protected new void OnFailLogin()
        {
            base.OnFailLogin();
        }


    }

}
