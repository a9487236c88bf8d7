/*
 * A component placed on a UI object that, on Awake, registers the InputField found on it or on its
 * children with ConnectivityInterfaceManager. The field goes into the login, register or modify
 * field list chosen by type. The order in which markers wake up decides the order of parameters in
 * the commands the manager builds.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Connectivity
{
    public class ConnectivityInputMarker : MonoBehaviour
    {

        /// <summary>
        /// Chooses which manager list receives the field: Login adds to accessFields, Register to
        /// registerFields, Update to modifyFields.
        /// </summary>
        public enum FieldType { Login, Register, Update }

        public string fieldName;
        public bool required;
        public bool forceLower;
        public FieldType type;

        private InputField myField;

        // Use this for initialization
        void Awake()
        {
            // If no InputField is found, the entry is still registered with a null field. Reading
            // its text in the manager would then fail.
            myField = GetComponentInChildren<InputField>();
            bool fieldAlreayPlaced = false;
            TypedInputField regField = new TypedInputField();
            regField.fieldName = fieldName;
            regField.field = myField;
            regField.required = required;
            regField.forceLower = forceLower;

            switch (type)
            {
                case FieldType.Login:
                    // Each access to instance searches the scene, and creates a manager if none
                    // exists, so these lists belong to whichever manager is found.
                    foreach (TypedInputField ti in ConnectivityInterfaceManager.instance.accessFields)
                    {
                        if (ti.fieldName == fieldName)
                        {
                            fieldAlreayPlaced = true;
                            break;
                        }
                    }
                    if (!fieldAlreayPlaced)
                    {
                        // It is added only if no entry with the same fieldName is already present.
                        // The first marker to wake keeps the slot, including any entry set up in
                        // the inspector.
                        ConnectivityInterfaceManager.instance.accessFields.Add(regField);
                    }
                    break;
                case FieldType.Register:
                    foreach (TypedInputField ti in ConnectivityInterfaceManager.instance.registerFields)
                    {
                        if (ti.fieldName == fieldName)
                        {
                            fieldAlreayPlaced = true;
                            break;
                        }
                    }
                    if (!fieldAlreayPlaced)
                    {
                        ConnectivityInterfaceManager.instance.registerFields.Add(regField);
                    }
                    break;
                case FieldType.Update:
                    foreach (TypedInputField ti in ConnectivityInterfaceManager.instance.modifyFields)
                    {
                        if (ti.fieldName == fieldName)
                        {
                            fieldAlreayPlaced = true;
                            break;
                        }
                    }
                    if (!fieldAlreayPlaced)
                    {
                        ConnectivityInterfaceManager.instance.modifyFields.Add(regField);
                    }
                    break;
            }
        }
    }
}
