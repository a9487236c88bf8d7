/*
 * A scene component that turns input fields into query strings for login, register and update
 * commands, and runs them through Connectivity.ConnectToDB. Each public action builds its command
 * and starts a coroutine. That coroutine waits on the shared Connectivity.isDone flag, then sets
 * this component's isDone. Virtual hooks fire at three points of each action: before building,
 * when sending, and after the reply. Login stores the "users" result in DBProfile, and Modify
 * reads it back to identify the row to change, so Modify depends on an earlier successful login.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AppMenu;

namespace Connectivity
{
    public class ConnectivityInterfaceManager : MonoBehaviour
    {
        protected static ConnectivityInterfaceManager _instance;
        /// <summary>
        /// Searches the scene on every read instead of reusing _instance. If none is found, it
        /// creates a new GameObject with this component, so the result is never null.
        /// </summary>
        public static ConnectivityInterfaceManager instance
        {
            get
            {
                _instance = FindObjectOfType<ConnectivityInterfaceManager>();
                if (_instance == null) {
                    GameObject go = new GameObject("ConnectivityInterfaceManager");
                    _instance = go.AddComponent<ConnectivityInterfaceManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Copied to Connectivity.FTPAdress in Awake, which makes the inspector value the path used
        /// by all requests.
        /// </summary>
        public string FTPAdress;

        [HeaderAttribute("Login Information ")]
        public List<TypedInputField> accessFields = new List<TypedInputField>();
        [HeaderAttribute("Register Information ")]
        public List<TypedInputField> registerFields = new List<TypedInputField>();
        /// <summary>
        /// Appended after the typed register fields, in list order. The last entry of the whole
        /// command is written without a trailing "&amp;".
        /// </summary>
        public List<FixedInputData> fixedRegisterInfo = new List<FixedInputData>();
        [HeaderAttribute("Modify Register Information ")]
        public string checkField = "user_id";
        public string profileField = "id";
        public List<TypedInputField> modifyFields = new List<TypedInputField>();

        /// <summary>
        /// False while this component's action is building or waiting. It is set back to true when
        /// the reply arrives, or when a required field stops the action early.
        /// </summary>
        [HideInInspector]
        public bool isDone;
        /// <summary>
        /// Set only by Register and Modify when a required field is blank. It is cleared at their
        /// start.
        /// </summary>
        [HideInInspector]
        public bool gotError;
        [HideInInspector]
        public DataProfile dataReturn = new DataProfile();
        [HideInInspector]
        public bool isDebugging = true;

        void Awake()
        {
            Connectivity.FTPAdress = FTPAdress;
        }

        /// <summary>
        /// Joins the accessFields values into "name=value&amp;name=value", leaving out the "&amp;"
        /// after the last one. Required flags are not checked here, and an empty list sends an
        /// empty command.
        /// </summary>
        public void Login()
        {
            OnLoginCommandCreate();
            isDone = false;
            string URLLogin = string.Empty;
            foreach (TypedInputField field in accessFields)
            {
                // Detects the last entry by comparing references, which is how the trailing "&" is
                // left out.
                if (field == accessFields[accessFields.Count - 1])
                {
                    if (field.forceLower)
                    {
                        URLLogin += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString().ToLower());
                    }
                    else
                    {
                        URLLogin += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString());
                    }
                }
                else
                {
                    if (field.forceLower)
                    {
                        URLLogin += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString().ToLower(), true);
                    }
                    else
                    {
                        URLLogin += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString(), true);
                    }                    
                }
            }
            if (isDebugging)
            {
                Debug.Log("Command made by interface with " + accessFields.Count + " fields");
            }

            // Sent as action "login" to script "users" with haveReturn true, so the reply rows end
            // up in DBProfile under "users".
            PHPSelect(URLLogin);
        }

        public void PHPSelect(string command)
        {
            StartCoroutine(SendingSelect(command));
        }

        /// <summary>
        /// The three hooks run in the order Send, then the wait, then Sent. Connectivity.gotInfo is
        /// read but nothing happens for either result.
        /// </summary>
        protected IEnumerator SendingSelect(string command)
        {
            OnLoginCommandSend();
            Debug.Log("UniqueInterface");
            StartCoroutine(Connectivity.ConnectToDB(command, "login", "users", true));
            // This wait works only because ConnectToDB clears Connectivity.isDone before its first
            // yield. Without that, the old true value would end the wait at once.
            yield return new WaitUntil(() => { bool temp = true; return Connectivity.isDone == temp; });
            if (Connectivity.gotInfo)
            {
            }
            OnLoginCommandSent();
            isDone = true;
        }

        /// <summary>
        /// Runs before isDone is cleared and before the command is built; override it to react to
        /// the button press.
        /// </summary>
        protected virtual void OnLoginCommandCreate()
        {
            //Refers to this function to program what happens when the access button is pushed and the adress got created
        }

        protected virtual void OnLoginCommandSend()
        {
            //Refers to this function to program what happens when the access button is actually pushed and the app is talking with the server
        }

        protected virtual void OnLoginCommandSent()
        {
            //Refers to this function to program what happens when the command goes back from the server done
        }


        //This is a Register transition
        public void Register()
        {
            // Builds the register command from registerFields followed by fixedRegisterInfo. A
            // blank required field stops the action before any request and throws away the partial
            // command.
            OnRegisterCommandCreate();
            isDone = false;            
            gotError = false;
            string URLRegister = string.Empty;
            foreach (TypedInputField field in registerFields)
            {
                // Whitespace-only text counts as empty. The message shown goes to
                // CynetorRAUIManager's regtext, and gotError and isDone are set so callers can
                // tell that nothing was sent.
                if (field.required && field.field.text.Trim() == string.Empty)
                {
                    CynetorRAUIManager.instance.regtext.text = "Preencha todos os campos com '*'";
                    gotError = true;
                    isDone = true;
                    return;
                }
                else if(field == registerFields[registerFields.Count-1] && fixedRegisterInfo.Count <= 0)
                {
                    // A typed field leaves out the "&" only when it is last and there are no fixed
                    // entries, because otherwise the fixed entries follow it.
                    if (field.forceLower)
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString().ToLower());
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString());
                    }                    
                }
                else
                {
                    if (field.forceLower)
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString().ToLower(), true);
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToString(), true);
                    }                    
                }                
            }

            foreach (FixedInputData fixedField in fixedRegisterInfo)
            {
                if(fixedField == fixedRegisterInfo[fixedRegisterInfo.Count - 1])
                {
                    if (fixedField.FromAdressData)
                    {
                        string tempGetAdressInfo;
                        try
                        {
                            // Any failure of this lookup, such as no "adress" data or a missing
                            // key, sends an empty value. For example, {city, FromAdressData,
                            // "town"} becomes "city=" when the key "town" is absent.
                            tempGetAdressInfo = DBProfile.GetData("adress").data[fixedField.value];
                        } catch
                        {
                            tempGetAdressInfo = String.Empty;
                        }
                        URLRegister += Connectivity.toURLParamenter(fixedField.fieldName, tempGetAdressInfo);
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(fixedField.fieldName, fixedField.value);
                    }
                }
                else
                {
                    if (fixedField.FromAdressData)
                    {
                        string tempGetAdressInfo;
                        try
                        {
                            tempGetAdressInfo = DBProfile.GetData("adress").data[fixedField.value];
                        }
                        catch
                        {
                            tempGetAdressInfo = String.Empty;
                        }
                        URLRegister += Connectivity.toURLParamenter(fixedField.fieldName, tempGetAdressInfo, true);
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(fixedField.fieldName, fixedField.value, true);
                    }
                }
            }

            if (isDebugging)
            {
                Debug.Log("Command made by interface with " + (registerFields.Count + fixedRegisterInfo.Count) + " fields");
            }

            // Sent with haveReturn false, so nothing is stored in DBProfile.
            PHPInsert(URLRegister);
        }
        
        //This is a insert transition, this is done separatedly to separate responsabilities
        protected void PHPInsert(string command)
        {
            // Sending runs as a coroutine on this component, so it stops if the GameObject is
            // disabled.
            StartCoroutine(SendingInsert(command));
        }

        protected IEnumerator SendingInsert(string command)
        {
            OnRegisterCommandSend();
            Debug.Log("Comando REG enviado");
            // Sent as action "insert"; the reply fills Connectivity.profile, which is not replaced
            // because haveReturn is false.
            StartCoroutine(Connectivity.ConnectToDB(command, "insert", "users", false));
            yield return new WaitUntil(() => { bool temp = true; return Connectivity.isDone == temp; });
            OnRegisterCommandSent();
            isDone = true;
        }

        protected virtual void OnRegisterCommandCreate()
        {
            //Refers to this function to program what happens when the register button is pushed and the adress got created
        }

        protected virtual void OnRegisterCommandSend()
        {
            //Refers to this function to program what happens when the register button is actually pushed and the app is talking with the server
        }

        protected virtual void OnRegisterCommandSent()
        {
            //Refers to this function to program what happens when the command goes back from the server done
        }

        //This is a Update transition
        public void Modify()
        {
            // Builds the update command from modifyFields, then adds the identifying field.
            // Example: fields name and phone with a stored id of "42" give
            // "name=Ann&phone=555&user_id=42".
            OnUpdateCommandCreate();
            isDone = false;
            gotError = false;
            string URLRegister = string.Empty;
            foreach (TypedInputField field in modifyFields)
            {
                if (field.required && field.field.text.Trim() == string.Empty)
                {
                    // Reports the blank field by its GameObject name through WarningManager and
                    // ends the action without sending.
                    AppMenu.WarningManager.instance.DisplayWarning("O campo " + field.field.gameObject.name + " é obrigatorio!, favor preencher");
                    gotError = true;
                    isDone = true;
                    return;
                } else if(field == modifyFields[modifyFields.Count-1])
                {
                    if (field.forceLower)
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToLower());
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text);
                    }
                } else
                {
                    if (field.forceLower)
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text.ToLower(),true);
                    }
                    else
                    {
                        URLRegister += Connectivity.toURLParamenter(field.fieldName, field.field.text,true);
                    }
                }
            }

            // The "&" is added here because the last typed field was written without one. The
            // lookup needs DBProfile "users" data holding profileField, as stored by a successful
            // Login.
            URLRegister += "&" + Connectivity.toURLParamenter(checkField, DBProfile.GetData("users").data[profileField], false);

            if (isDebugging)
            {
                Debug.Log("Command made by interface with " + modifyFields.Count + " fields");
            }
            PHPUpdate(URLRegister);
        }

        protected IEnumerator SendingUpdate(string command)
        {
            OnUpdateCommandSend();
            // Update replies go to Connectivity.arrayProfile, and nothing is stored in DBProfile
            // because haveReturn is false.
            StartCoroutine(Connectivity.ConnectToDB(command, "update", "users", false));
            yield return new WaitUntil(() => { bool temp = true; return Connectivity.isDone == temp; });
            OnUpdateCommandSent();
            isDone = true;
        }

        protected virtual void OnUpdateCommandCreate()
        {
            //Refers to this function to program what happens when the register button is pushed and the adress got created
        }

        protected virtual void OnUpdateCommandSend()
        {
            //Refers to this function to program what happens when the register button is actually pushed and the app is talking with the server
        }

        protected virtual void OnUpdateCommandSent()
        {
            //Refers to this function to program what happens when the command goes back from the server done
        }

        //This is a Update transition, this is done separatedly to separate responsabilities
        protected void PHPUpdate(string command)
        {
            // Started on this component, so all three actions share the same static state in
            // Connectivity. A second action started before the first finishes would overwrite its
            // flags.
            StartCoroutine(SendingUpdate(command));
        }
    }
}
