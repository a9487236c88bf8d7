/*
 * Maps translation codes to text in the current language. Word is the XML shape of one entry: a
 * code and an array with one translation per language. LanguageManager loads a LanguageDictionary
 * from a path under Translations/XML/ and copies its words into a dictionary keyed by code.
 * translate returns the element at currentLanguage. If SetDictio has not been called, translate
 * first loads the default file named translations.
 */
using System;
using System.Collections.Generic;
using Connectivity;
using UnityEngine;
using System.Xml;

namespace AppLanguage
{
    [Serializable]
    public class Word
    {
        [System.Xml.Serialization.XmlElement("code")]
        public string code;

        [System.Xml.Serialization.XmlArray("translations")]
        [System.Xml.Serialization.XmlArrayItem("translation")]

        public string[] translations;

        public Word() { }

        public Word(string c, string[] ts)
        {
            code = c;
            translations = ts;
        }

        /// <summary>
        /// Overwrites this instance's fields and returns it, so a caller can reuse one Word.
        /// </summary>
        public Word GetWord(string c, string[] ts)
        {
            code = c;
            translations = ts;

            return this;
        }
    }

    public static class LanguageManager
    {
        /// <summary>
        /// Index into every Word's translations array; it must be below each array's length, or
        /// translate throws IndexOutOfRangeException.
        /// </summary>
        public static int currentLanguage;
        static string dataFolder = "Translations/XML/";
        static LanguageDictionary langDictionary;
        private static Dictionary<string, string[]> dictio;

        //Open Translation of Dictionary
        private static void SetDefaultDictio()
        {
            langDictionary = LanguageDictionary.Load(dataFolder + "translations");
            dictio = BuildDictionary();
        }

        /// <summary>
        /// Replaces the loaded dictionary; markers already showing text keep their old strings
        /// until ChangeByLanguage runs again.
        /// </summary>
        public static void SetDictio(string xmlFileName)
        {
            langDictionary = LanguageDictionary.Load(dataFolder + xmlFileName);
            dictio = BuildDictionary();
        }

        private static Dictionary<string, string[]> BuildDictionary()
        {
            Dictionary<string, string[]> dictConf = new Dictionary<string, string[]>();

            foreach (Word w in langDictionary.words)
                dictConf.Add(w.code, w.translations);

            return dictConf;
        }


        /// <summary>
        /// Returns null until SetDictio or a first translate call has loaded a file.
        /// </summary>
        public static LanguageDictionary GetDictio()
        {
            return langDictionary;
        }

        //Translate
        public static string translate(string code)
        {
            if (dictio == null)
                SetDefaultDictio();

            if (dictio.ContainsKey(code))
            {
                return dictio[code][currentLanguage];
            }
            else
            {
                // An unknown code is only logged, and the caller gets an empty string.
                Debug.Log("Requested translation for " + code + "doesn't exist");
                return string.Empty;
            }
        }
    }
}
