/*
 * Sends commands to a remote PHP endpoint in two HTTP steps and parses the XML replies into
 * profile objects. ConnectToDB and ConnectToDBArray first fetch a configuration document that
 * names the database script and validation values. They then build a query string from those
 * values, the action, the script name and the caller's command, and send it. Progress is reported
 * only through static fields: isDone, gotInfo, serverLastResponse, profile and arrayProfile.
 * Because every caller shares these fields, one request should finish before the next starts, and
 * callers wait on isDone. toURLParamenter builds the escaped name=value pieces that the callers
 * put together into commands.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using AppMenu;

namespace Connectivity
{
    /// <summary>
    /// Binds a query parameter name to a UI InputField. When forceLower is set, the text is
    /// lowercased before it is sent. When required is set, Register and Modify refuse to send while
    /// the field is blank; Login does not check this flag.
    /// </summary>
    [System.Serializable]
    public class TypedInputField
    {
        public string fieldName;
        public InputField field;
        public bool forceLower;
        public bool required = true;
    }

    /// <summary>
    /// A register parameter the user does not type. When FromAdressData is false, value is sent as
    /// written. When it is true, value is a key looked up in the "adress" entry of DBProfile, and
    /// the result of that lookup is sent.
    /// </summary>
    [System.Serializable]
    public class FixedInputData
    {
        public string fieldName;
        public bool FromAdressData;
        public string value;
    }

    public static class Connectivity
    {

        /// <summary>
        /// The request URLs are built by plain concatenation of this prefix, FTPAdress and the
        /// database pointer, with no separator added, so any slash between them must already be
        /// part of these strings.
        /// </summary>
        public static string FTPprefix = "http://app-server.example/apps/";//FTPinformation from the main page
        /// <summary>
        /// Set from the inspector value in ConnectivityInterfaceManager.Awake, so requests made
        /// before that Awake use an empty path segment.
        /// </summary>
        public static string FTPAdress = string.Empty;//Local of database
        /// <summary>
        /// Ends in "?" so the query string built in ConnectToDB can follow it directly.
        /// </summary>
        public static string scriptSufix = ".php?";
        /// <summary>
        /// Holds the server_answer text of the last reply that parsed fully. It is reset to empty
        /// at the start of each request and stays empty if parsing fails.
        /// </summary>
        public static string serverLastResponse = string.Empty;
        /// <summary>
        /// Cleared at the start of ConnectToDB and ConnectToDBArray and set again only when they
        /// finish. Coroutines in the manager wait on it with WaitUntil.
        /// </summary>
        public static bool isDone = true;//Meaning that a process took place, and that the last part is completed (as example, a register was made)
        /// <summary>
        /// True only when the last reply parsed and held at least one row element.
        /// </summary>
        public static bool gotInfo = false;//Meaning something given back to be used
        private static bool isDebugging = true;

        /// <summary>
        /// Rows from the XML reply are added here. It is replaced with a new instance only when a
        /// call passes haveReturn, so otherwise new rows are added to what is already stored.
        /// </summary>
        public static DataProfile profile = new DataProfile();//Getting xml data from database
        public static ArrayDataProfile arrayProfile = new ArrayDataProfile();//Getting Array data from database

        /// <summary>
        /// Same as the three-argument form with no trailing "&amp;"; used for the last pair of a
        /// command.
        /// </summary>
        public static string toURLParamenter(string paramenter, string value)
        {
            return toURLParamenter(paramenter, value, false);
        }

        /// <summary>
        /// Escapes the value with Uri.EscapeDataString, but not the name. Null or empty values pass
        /// through unchanged, so they produce "name=". Example: ("email", "a b@c", true) gives
        /// "email=a%20b%40c&amp;".
        /// </summary>
        public static string toURLParamenter(string paramenter, string value,bool includeAnd)
        {
            string safeValue = string.IsNullOrEmpty(value) ? value : Uri.EscapeDataString(value);
            if(includeAnd)
            {
                return paramenter + "=" + safeValue + "&";
            } else
            {
                return paramenter + "=" + safeValue;
            }            
        }

        /// <summary>
        /// Joins language, platform, wall-clock seconds, play time and a random number with "-".
        /// The numeric parts are written in hexadecimal; for example, Time.time of 1.5 becomes
        /// 1500000 and is written as "16E360".
        /// </summary>
        public static string GetUniqueID()
        {
            // The reference point is 08:00 UTC, not midnight, so the seconds count is eight hours
            // less than the Unix time. Convert.ToInt32 rounds that count to the nearest whole
            // number.
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
            string uniqueID =
                Application.systemLanguage //Language
                + "-" + Application.platform //Device
                + "-" + string.Format("{0:X}", Convert.ToInt32(timestamp)) //Time
                + "-" + string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) //Time in playmode
                + "-" + string.Format("{0:X}", UnityEngine.Random.Range(0, 1000000000)); //random number
            return uniqueID;
        }

        /// <summary>
        /// Fetches the server configuration, then sends the action and command to the script it
        /// names, and fills profile or arrayProfile from the row elements of the reply. If
        /// haveReturn is true, the result is stored in DBProfile under scriptName. Callers start
        /// this as a coroutine and wait for isDone to become true.
        /// </summary>
        public static IEnumerator ConnectToDB(string command, string action, string scriptName, bool haveReturn)
        {
            string databaseInfo = "database.php?dbname=dbgarneren";
            // These resets run when StartCoroutine runs this method up to its first yield, so a
            // caller's WaitUntil placed after StartCoroutine already sees isDone as false.
            isDone = false;
            gotInfo = false;
            serverLastResponse = string.Empty;
            if (haveReturn) profile = new DataProfile();

            using (UnityWebRequest www = UnityWebRequest.Get(FTPprefix + FTPAdress + databaseInfo))
            {
                yield return www.Send();
                // A network error in the configuration request ends the call with only isDone set.
                // gotInfo stays false, and nothing is stored in DBProfile.
                if (www.error != null)
                {
                    isDone = true;
                    yield break;
                }

                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(www.downloadHandler.text);

                // Looking up elements named like the root element returns the root itself first,
                // so Item(0) is the document element.
                XmlNodeList xmlNode = xmlDoc.GetElementsByTagName(xmlDoc.DocumentElement.Name);

                string URLHash;

                // These three child elements must exist; this parsing is outside the try block
                // below.
                string databasePointer = xmlNode.Item(0).SelectSingleNode("database_pointer").InnerText;
                string hashValidation = xmlNode.Item(0).SelectSingleNode("hash_validation").InnerText;
                string dbName = xmlNode.Item(0).SelectSingleNode("dbname").InnerText;

                // Builds a query string like
                // "dbname=D&hash_valid=H&action=login&havereturn=1&scriptname=users&". Each pair
                // ends in "&", so the command can be appended right after.
                URLHash = Connectivity.toURLParamenter("dbname", dbName, true);
                URLHash += Connectivity.toURLParamenter("hash_valid", hashValidation, true);
                URLHash += Connectivity.toURLParamenter("action", action, true);

                if (haveReturn)
                {
                    URLHash += Connectivity.toURLParamenter("havereturn", "1", true);
                }

                URLHash += Connectivity.toURLParamenter("scriptname", scriptName, true);

                // The command is appended as it is, with no further escaping. Its values are
                // expected to have been escaped already by toURLParamenter. For example,
                // "email=a%40b&pass=x" gives "...&scriptname=users&email=a%40b&pass=x".
                URLHash += command;

                string finalURL = FTPprefix + FTPAdress + databasePointer + scriptSufix + URLHash;

                using (UnityWebRequest wwwQuery = UnityWebRequest.Get(finalURL))
                {
                    // The result of this request is not checked for a network error. A failed
                    // request shows up as a parse failure in the try block.
                    yield return wwwQuery.Send();

                    XmlDocument xmlDocQuery = new XmlDocument();

                    // Any exception in this block skips the rest of the parsing: a malformed
                    // reply, or a missing server_answer or data element. In that case gotInfo
                    // stays false and serverLastResponse stays empty, because both are assigned
                    // only after the rows are read.
                    try
                    {
                        xmlDocQuery.LoadXml(wwwQuery.downloadHandler.text);

                        XmlNodeList xmlNodeQuery = xmlDocQuery.GetElementsByTagName(xmlDocQuery.DocumentElement.Name);

                        string server_answer = xmlNodeQuery.Item(0).SelectSingleNode("server_answer").InnerText;

                        Debug.Log("\nOutput: " + server_answer + " Action requested: " + action + " Answer Come Back:  " + haveReturn);

                        // Each row becomes a DataProfile of field_name to field_value pairs, which
                        // is added to profile under the key "profile_id". How repeated keys are
                        // kept depends on DataProfile.AddData.
                        if (action == "insert")
                        {
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if (xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    DataProfile tempProfile = new DataProfile();
                                    for (int j = 0; j < xmlFieldsNodeQuery.Count; j++)
                                    {
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }
                                    profile.AddData("profile_id", tempProfile);
                                }
                            }

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        }
                        else if (action == "update")
                        {
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if (xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    ArrayDataProfile tempProfile = new ArrayDataProfile();
                                    for (int j = 0; j < xmlFieldsNodeQuery.Count; j++)
                                    {
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }
                                    arrayProfile.AddData("profile_id", tempProfile);
                                }
                            }

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        } else
                        {
                            // Any other action, such as "login", is handled like insert and fills
                            // profile.
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if(xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    DataProfile tempProfile = new DataProfile();
                                    for(int j = 0;j < xmlFieldsNodeQuery.Count;j++)
                                    {                                        
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }                                    
                                    profile.AddData("profile_id", tempProfile);
                                }
                            }                            

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        }
                    }
                    catch
                    {
                        // isDone is set again right after this block, so a parse failure still
                        // ends with the same completion signal as a success.
                        isDone = true;
                    }                    
                }
                // When haveReturn is true, profile is stored even if parsing failed. In that case
                // it is the empty instance created at the start of this call.
                if (haveReturn) DBProfile.SetData(scriptName, profile);
                // Set last, so anyone waiting sees gotInfo, serverLastResponse and the stored
                // profile already updated.
                isDone = true;
            }
        }

        /// <summary>
        /// Same two-step exchange as ConnectToDB. Here it resets arrayProfile rather than profile
        /// when haveReturn is true, sends rows from update and other actions to arrayProfile, and
        /// stores arrayProfile through DBProfile.SetArrayData. Insert rows still go to profile.
        /// </summary>
        public static IEnumerator ConnectToDBArray(string command, string action, string scriptName, bool haveReturn)
        {
            string databaseInfo = "database.php?dbname=dbgarneren";
            isDone = false;
            gotInfo = false;
            serverLastResponse = string.Empty;
            if (haveReturn) arrayProfile = new ArrayDataProfile();
            using (UnityWebRequest www = UnityWebRequest.Get(FTPprefix + FTPAdress + databaseInfo))
            {
                yield return www.Send();
                if (www.error != null)
                {
                    isDone = true;
                    yield break;
                }

                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(www.downloadHandler.text);

                XmlNodeList xmlNode = xmlDoc.GetElementsByTagName(xmlDoc.DocumentElement.Name);

                string URLHash;

                string databasePointer = xmlNode.Item(0).SelectSingleNode("database_pointer").InnerText;
                string hashValidation = xmlNode.Item(0).SelectSingleNode("hash_validation").InnerText;
                string dbName = xmlNode.Item(0).SelectSingleNode("dbname").InnerText;

                URLHash = Connectivity.toURLParamenter("dbname", dbName, true);
                URLHash += Connectivity.toURLParamenter("hash_valid", hashValidation, true);
                URLHash += Connectivity.toURLParamenter("action", action, true);

                if (haveReturn)
                {
                    URLHash += Connectivity.toURLParamenter("havereturn", "1", true);
                }

                URLHash += Connectivity.toURLParamenter("scriptname", scriptName, true);

                URLHash += command;

                string finalURL = FTPprefix + FTPAdress + databasePointer + scriptSufix + URLHash;
                // Logs only the part of the URL before the query string, so the hash and the
                // command values are not written to the log.
                Debug.Log("Final URL: " + FTPprefix + FTPAdress + databasePointer + scriptSufix);

                using (UnityWebRequest wwwQuery = UnityWebRequest.Get(finalURL))
                {
                    yield return wwwQuery.Send();

                    XmlDocument xmlDocQuery = new XmlDocument();

                    try
                    {
                        xmlDocQuery.LoadXml(wwwQuery.downloadHandler.text);

                        XmlNodeList xmlNodeQuery = xmlDocQuery.GetElementsByTagName(xmlDocQuery.DocumentElement.Name);

                        string server_answer = xmlNodeQuery.Item(0).SelectSingleNode("server_answer").InnerText;

                        Debug.Log("\nOutput: " + server_answer + " Action requested: " + action + " Answer Come Back:  " + haveReturn);

                        // The insert branch is the only one here that fills profile. That data is
                        // not stored in DBProfile by this method.
                        if (action == "insert")
                        {
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if (xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    DataProfile tempProfile = new DataProfile();
                                    for (int j = 0; j < xmlFieldsNodeQuery.Count; j++)
                                    {
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }
                                    profile.AddData("profile_id", tempProfile);
                                }
                            }

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        }
                        else if (action == "update")
                        {
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if (xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    ArrayDataProfile tempProfile = new ArrayDataProfile();
                                    for (int j = 0; j < xmlFieldsNodeQuery.Count; j++)
                                    {
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }
                                    arrayProfile.AddData("profile_id", tempProfile);
                                }
                            }

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        }
                        else
                        {
                            // Unlike ConnectToDB, actions other than insert and update, such as
                            // "login", build ArrayDataProfile rows.
                            XmlNode xmlNoDataQuery = xmlNodeQuery.Item(0).SelectSingleNode("data");
                            XmlNodeList xmlRowsNodeQuery = xmlNoDataQuery.SelectNodes("row");
                            if (xmlRowsNodeQuery.Count > 0)
                            {
                                for (int i = 0; i < xmlRowsNodeQuery.Count; i++)
                                {
                                    XmlNode actualRowData = xmlRowsNodeQuery.Item(i);
                                    XmlNodeList xmlFieldsNodeQuery = actualRowData.SelectNodes("field");
                                    ArrayDataProfile tempProfile = new ArrayDataProfile();
                                    for (int j = 0; j < xmlFieldsNodeQuery.Count; j++)
                                    {
                                        XmlNode actualRealData = xmlFieldsNodeQuery.Item(j);
                                        tempProfile.AddData(actualRealData.SelectSingleNode("field_name").InnerText, actualRealData.SelectSingleNode("field_value").InnerText);
                                    }
                                    arrayProfile.AddData("profile_id", tempProfile);
                                }
                            }

                            gotInfo = xmlRowsNodeQuery.Count > 0;
                            serverLastResponse = server_answer;
                        }
                    }
                    catch
                    {
                        isDone = true;
                    }
                }
                // When haveReturn is true, arrayProfile is stored under scriptName, whether or not
                // parsing succeeded.
                if (haveReturn) DBProfile.SetArrayData(scriptName, arrayProfile);
                isDone = true;
            }
        }
    }
}
