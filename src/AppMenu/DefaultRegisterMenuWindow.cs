/*
 * Subclass of RegisterMenuWindow whose four hooks hide the base ones with new and forward to them.
 * WaitForRegistry calls the base methods directly, so these run only when invoked through this
 * type.
 */
using AppMenu;
using UnityEngine;

namespace AppMenu
{
    public class DefaultRegisterMenuWindow : RegisterMenuWindow
    {

        public DefaultRegisterMenuWindow()
        {
        }




        protected new void OnFinishAttempt()
        {
            base.OnFinishAttempt();
        }

        protected new void OnSuccessfullRegister()
        {
            base.OnSuccessfullRegister();
        }


        protected new void OnAlreadyRegistered()
        {
            base.OnAlreadyRegistered();
        }

        protected new void OnFailRegister()
        {
            base.OnFailRegister();
        }


    }
}
