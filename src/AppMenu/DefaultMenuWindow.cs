/*
 * MenuWindow subclass whose empty hooks hide the base ones; OpenWindow and CloseWindow still call
 * the base hooks.
 */
using AppMenu;
using UnityEngine;

namespace AppMenu
{
    public class DefaultMenuWindow : MenuWindow
    {

        public DefaultMenuWindow()
        {
        }

        protected new void OnWindowOpen()
        {
        }

        protected new void OnWindowClose()
        {
        }


    }
}
