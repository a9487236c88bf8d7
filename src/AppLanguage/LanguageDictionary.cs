/*
 * Deserializes a word list from an XML text asset loaded through Resources, and writes the same
 * structure back to a file path with XmlSerializer.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

namespace AppLanguage{
	[XmlRoot("LanguageDictionary")]
	[Serializable]
	public class LanguageDictionary{
	
		[XmlArray("words")]
		[XmlArrayItem("word", typeof(Word))]
		public Word[] words;
		
		public static LanguageDictionary Load(string path){
			var serializer = new XmlSerializer(typeof(LanguageDictionary));
			TextAsset _xml = Resources.Load (path) as TextAsset;
			using(var reader = new StringReader(_xml.text))
				return (LanguageDictionary)serializer.Deserialize(reader);
		}
	
		public void Save(string path){
			var serializer = new XmlSerializer(typeof(LanguageDictionary));
			// FileMode.Create replaces any file already at path.
			using(var stream = new FileStream(path, FileMode.Create)){
				serializer.Serialize(stream, this);
			}
		}
	}
}
