/*
 * XML-serializable quiz data: a QuizzHandler root whose questions list holds question elements,
 * each with its text, an answers list and the index of the correct answer. Load reads the
 * TextAsset at a Resources path and deserializes its text.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

namespace Quizz{
	[Serializable]
	public class Question{
		[XmlElement("question")]
		public string question;

		[XmlArray("answers")]
		[XmlArrayItem("answer")]
		public string[] answers;

		/// <summary>
		/// Index in answers of the right one.
		/// </summary>
		[XmlElement("correctAnswer")]
		public int correctAnswer;
	}

	[XmlRoot("QuizzHandler")]
	[Serializable]
	public class QuizzHandler{
	
		[XmlArray("questions")]
		[XmlArrayItem("question", typeof(Question))]
		public Question[] questions;
		
		public static QuizzHandler Load(string path){
			var serializer = new XmlSerializer(typeof(QuizzHandler));
			TextAsset _xml = Resources.Load (path) as TextAsset;
			using(var reader = new StringReader(_xml.text))
				return (QuizzHandler)serializer.Deserialize(reader);
		}
	}
}
