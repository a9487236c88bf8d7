/*
 * Keeps named reply records in static dictionaries and turns flat JSON text into them without a
 * JSON library: strip quotes and brackets, split on commas, then on colons. JsonToProfile yields
 * one record; JsonToArrayProfile starts a new record whenever the first key seen reappears. Set
 * methods replace by key, and Get methods return null with a warning when the key is absent.
 */
using System;
using System.Collections.Generic;
using RestSharp.Contrib; // Precisa baixar o pacote nuget install RestSharp na solução e na pasta Assets/ do Unity, só o -pre

using UnityEngine;

namespace Connectivity{
	public static class DBProfile{

		static Dictionary<string,DataProfile> profiles = new Dictionary<string, DataProfile>();
		static Dictionary<string,ArrayDataProfile> arrayProfiles = new Dictionary<string, ArrayDataProfile>();

		static bool isDebugging = true;
		/// <summary>
		/// Static, so it is shared across calls; JsonToArrayProfile sets it from the first part it
		/// reads.
		/// </summary>
		static string definingField = String.Empty;

		public static void SetData(string key, DataProfile profile){
			if(profiles.ContainsKey(key)){
				profiles[key] = profile;	
			}else{
				profiles.Add(key,profile);
			}
		}
		public static void SetArrayData(string key, ArrayDataProfile profile){
			if(arrayProfiles.ContainsKey(key)){
				arrayProfiles[key] = profile;	
			}else{
				arrayProfiles.Add(key,profile);
			}
		}
		public static DataProfile GetData(string key){
			try{
				// A missing key throws KeyNotFoundException, which is caught below so callers get
				// null instead.
				return (profiles[key]);
			}catch{
				Debug.LogWarning("required profile'" + key + "' isn t set");
				return null;
			}
		}
		public static ArrayDataProfile GetArrayData(string key){
			try{
				return (arrayProfiles[key]);
			}catch{
				Debug.LogWarning("required profile'" + key + "' isn t set");
				return null;
			}
		}

		public static DataProfile JsonToProfile(string json){
			DataProfile profile = new DataProfile ();

			// Removing every quote and bracket flattens nested objects into one level and also
			// strips these characters from the values themselves.
			json = json.Replace("\"" , String.Empty);
			json = json.Replace("]" , String.Empty);
			json = json.Replace("[" , String.Empty);
			json = json.Replace("{" , String.Empty);
			json = json.Replace("}" , String.Empty);

			if (isDebugging)
				Debug.Log("trimmed Json: " + json);

			string[] parts = json.Split (','); // Gets each register separated 

			for (int i = 0; i < parts.Length; i++) {
				try{
					if (isDebugging)
						Debug.Log("split part Json: " + parts [i]);

					// A value holding a colon is cut: "time:10:30" gives three items and only "10"
					// is stored.
					string[] info = parts [i].Split (':'); // Gets individual values separated 
					
					if (isDebugging)
						Debug.Log("user values: " + info [0].Trim () + " & " + info [1]);

					// Keys are trimmed but values are not. A part without a colon throws on
					// info[1], and a repeated key makes Add throw so the first value stays; both
					// are logged and skipped.
					profile.data.Add (info [0].Trim (), HttpUtility.HtmlDecode(info [1])); // Adds to profile dictionary
				}catch{
					if(isDebugging)
						Debug.Log ("invalid part of string: " + parts [i]);
				}
			}
			return profile;
		}

		public static ArrayDataProfile JsonToArrayProfile(string json){
			ArrayDataProfile profile = new ArrayDataProfile ();
			
			json = json.Replace("\"" , String.Empty);
			json = json.Replace("]" , String.Empty);
			json = json.Replace("[" , String.Empty);
			json = json.Replace("{" , String.Empty);
			json = json.Replace("}" , String.Empty);
			
			if (isDebugging)
				Debug.Log("trimmed Json: " + json);
			
			string[] parts = json.Split (','); // Gets each register separated 
			Dictionary<string,string> dictionary = new Dictionary<string, string>();

			for (int i = 0; i < parts.Length; i++) {
				try{
					string[] info = parts [i].Split (':'); // Gets individual values separated
					if (isDebugging)
						Debug.Log("user values: " + info [0].Trim () + " & " + info [1]);
					// Example: [{"id":"1","n":"a"},{"id":"2","n":"b"}] flattens to
					// id:1,n:a,id:2,n:b; id becomes the defining field, so its second appearance
					// closes the first record and the result holds two dictionaries.
					if(i == 0) definingField = info[0].Trim();
					if (isDebugging)
						Debug.Log ("definingfield: " + definingField);
					if(info [0].Trim () == definingField){
						// At i = 0 the current dictionary is the empty starting one, so it is
						// replaced without being stored.
						if(i != 0)
						{
							if (isDebugging)
								Debug.Log ("Adicionando dicionario antigo ");
							profile.data.Add(dictionary);
						}
						if (isDebugging)
							Debug.Log ("criando novo dicionario ");
						dictionary = new Dictionary<string, string>();
						dictionary.Add (info [0].Trim (), HttpUtility.HtmlDecode(info [1])); // Adds to profile dictionary
						if (isDebugging)
							Debug.Log("ArrayTest: " + dictionary[info[0].Trim()]);

					}else{
						if (isDebugging)
							Debug.Log ("Adicionando em dicionario antigo");
						dictionary.Add (info [0].Trim (), HttpUtility.HtmlDecode(info [1])); // Adds to profile dictionary
						if (isDebugging)
							Debug.Log("ArrayTest: " + dictionary[info[0].Trim()]);
					}
				}catch{
					if(isDebugging)
						Debug.Log ("invalid part of string: " + parts [i]);
				}
			}
			// The dictionary is never null here, so the last record is always appended; an empty
			// reply gives one empty dictionary.
			if(dictionary != null){
				profile.data.Add(dictionary);
			}
			return profile;
		}
	}

	/// <summary>
	/// One record of a reply: field name to value.
	/// </summary>
	public class DataProfile{
		public Dictionary<string,string> data = new Dictionary<string, string>();

		public void Reset(){
			// Assigns a new dictionary rather than clearing, so anyone still holding the old one
			// keeps its contents.
			this.data = new Dictionary<string,string>();
		}

		public void AddData(string key, string value){
			data[key] = value;
		}

		/// <summary>
		/// Takes in the fields of a reply row.
		/// </summary>
		public void AddData(string key, DataProfile row){
			// Copies every field of the row, overwriting values under keys already present.
			foreach(KeyValuePair<string,string> field in row.data){
				data[field.Key] = field.Value;
			}
		}
	}

	public class ArrayDataProfile{
		public List<Dictionary<string,string>> data = new List<Dictionary<string, string>>();

		public void Reset(){
			this.data = new List<Dictionary<string,string>>();
		}

		public void AddData(string key, string value){
			// Values go into the last record, so an empty list first gets one new dictionary to
			// write into.
			if(data.Count == 0){
				data.Add(new Dictionary<string,string>());
			}
			data[data.Count - 1][key] = value;
		}

		/// <summary>
		/// Takes in the rows of a reply, one dictionary each.
		/// </summary>
		public void AddData(string key, ArrayDataProfile rows){
			// Appends the other profile's dictionary objects themselves, so later changes to them
			// show in both profiles.
			data.AddRange(rows.data);
		}
	}
}
