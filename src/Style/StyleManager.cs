namespace Style
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;

    /// <summary>
    /// This class/component can store properties of different items, such as styles of buttons and screen bars.
    /// The properties can be set to any object with a @StyleMarker script, so the item can change to the different styles set on this component
    /// </summary>
    public class StyleManager : MonoBehaviour
    {
	    private static StyleManager _instance;

	    [Header("General")] [Space(7)] public List<ImageStyle> styles = new List<ImageStyle>();

	    public List<ButtonStyle> buttonStyles = new List<ButtonStyle>();

	    public List<TextStyle> textStyles = new List<TextStyle>();

	    /// <summary>
	    /// Searches the scene on each access; a newly created manager has empty style lists, so no
	    /// label will match.
	    /// </summary>
	    public static StyleManager instance
	    {
		    get
		    {
			    _instance = FindObjectOfType<StyleManager>();

			    if (_instance == null)
			    {
				    GameObject go = new GameObject("StyleManager");
				    _instance = go.AddComponent<StyleManager>();
			    }

			    return _instance;
		    }
	    }
    }

    /// <summary>
    /// This class store information about the style of an button item
    /// </summary>
    [System.Serializable]
    public class ButtonStyle
    {
        /// <summary>
        /// Compared with StyleMarker.styleLabel by exact, case-sensitive string equality.
        /// </summary>
        public string styleLabel = string.Empty;
        public Color buttonImageColor = Color.white;
        /// <summary>
        /// Replaces the Button's whole color block when applied.
        /// </summary>
        public ColorBlock buttonColorBlock;
    }


    /// <summary>
    /// This class store information about the style of an image item
    /// </summary>
    [System.Serializable]
    public class ImageStyle
    {
        public Sprite styleImage;
        public string styleLabel = string.Empty;
        public Color styleColor = Color.white;
    }

    /// <summary>
    /// This class store information about the style of a text item
    /// </summary>
    [System.Serializable]
    public class TextStyle
    {
        public Font styleFont;
        public string styleLabel = string.Empty;
        public Color styleColor = Color.white;
    }
}
