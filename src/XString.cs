/*
 * Wraps text in Unity rich-text tags for colour, bold, italic and size, converting a Color to a
 * hex string when one is given.
 */
using UnityEngine;

public static class XString {

	public static string Colored(string text, Color color){
		string newText = string.Empty;
		newText += "<color=" + HexConverter(color) + ">";
		newText += text;
		newText += "</color>";
		return newText;
	}
	
	/// <summary>
	/// hexColor is inserted unchecked, so any value rich text accepts, such as "#FF0000" or "red",
	/// works here.
	/// </summary>
	public static string Colored(string text, string hexColor){
		string newText = string.Empty;
		newText += "<color=" + hexColor + ">";
		newText += text;
		newText += "</color>";		
		return newText;
	}	

	public static string Bold(string text){
		string newText = string.Empty;
		newText += "<b>";
		newText += text;
		newText += "</b>";		
		return newText;		
	}
	
	public static string Italic(string text){
		string newText = string.Empty;
		newText += "<i>";
		newText += text;
		newText += "</i>";	
		return newText;
	}
	
	public static string Size(string text, int size){
		string newText = string.Empty;
		newText += "<size=" + size + ">";
		newText += text;
		newText += "</size>";		
		return newText;
	}
	
	/// <summary>
	/// Each channel is scaled by 255, truncated and written as two uppercase hex digits, with alpha
	/// ignored: Color(1, 0, 0.5) gives "#FF007F". Channels outside 0 to 1 produce other digit
	/// counts.
	/// </summary>
	private static string HexConverter(Color c){
		return "#" + ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2");
	}
	
	//example output RGB(245,0,12)
	private static string RGBConverter(Color c){
		return "RGB(" + ((int)(c.r * 255)).ToString() + "," + ((int)(c.g * 255)).ToString() + "," + ((int)(c.b * 255)).ToString() + ")";
	}
}
