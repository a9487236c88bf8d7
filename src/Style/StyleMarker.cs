/*
 * Applies a named style from the StyleManager to the Image, Button or Text on the same object,
 * chosen by itemType. ConfigItem caches the needed UI component and the matching style entry. It
 * searches the manager's list only when no style is cached or the label has changed, then copies
 * colors, sprite, color block or font onto the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Style
{
	/// <summary>
	/// This component allows the object to receive @Style properties from a StyleManager. It changes into one of the styles based on its type, and the style choosen based on its label
	/// </summary>
	[ExecuteInEditMode]
	public class StyleMarker : MonoBehaviour
	{
		public enum ItemType
		{
			/// <summary>
			/// With this default value ConfigItem matches no case and changes nothing.
			/// </summary>
			ChooseAnItemType,
			Image,
			Button,
			Text
		}

		public ItemType itemType = ItemType.ChooseAnItemType;
		[Tooltip("Label must be equal the label in StyleManager")]
		public string styleLabel;
		
		Image image;
		Button button;
		Text text;

		StyleManager reference;
		
		int customState;

		ImageStyle style;
		TextStyle textStyle;
		ButtonStyle buttonStyle;

		public void SetState(int state)
		{
			customState = state;
		}

		/// <summary>
		/// Set the item to change the target style
		/// </summary>
		public void ConfigItem()
		{
			//Sets the StyleManager
			if (reference == null)
			{
				reference = StyleManager.instance;
			}

			//Change the item based on the type
			switch (itemType)
			{
				case ItemType.Image:

					if (image == null)
					{
						image = GetComponent<Image>();
					}

					// Every entry is checked without stopping, so when labels repeat the last
					// match wins; if none matches, the style cached earlier stays in use.
					if (style == null || style.styleLabel != styleLabel)
					{
						foreach (ImageStyle img_style in StyleManager.instance.styles)
						{
							if (img_style.styleLabel == styleLabel)
							{
								style = img_style;
							}
						}
					}

					if (style != null)
					{
						image.color = style.styleColor;
						// A style without a sprite changes only the color and leaves the current
						// sprite.
						if (style.styleImage != null)
						{
							image.sprite = style.styleImage;
						}
					}

					break;

                case ItemType.Button:


                    if (image == null)
                    {
                        image = GetComponent<Image>();
                    }

                    if (button == null)
                    {
                        button = GetComponent<Button>();
                    }

                    // Same lookup as for images, over buttonStyles; the object needs both an Image
                    // and a Button, since both get written.
                    if (buttonStyle == null || buttonStyle.styleLabel != styleLabel)
                    {
                        foreach (ButtonStyle btn_style in StyleManager.instance.buttonStyles)
                        {
                            if (btn_style.styleLabel == styleLabel)
                            {
                                buttonStyle = btn_style;
                            }
                        }
                    }
                    
                    if (buttonStyle != null)
					{
						image.color = buttonStyle.buttonImageColor;
						// Replaces the whole ColorBlock, so all of the button's state colors and
						// fade settings change at once.
						button.colors = buttonStyle.buttonColorBlock;
					}

					break;

                case ItemType.Text:

                    if (text == null)
                    {
                        text = GetComponent<Text>();
                    }

                    if (textStyle == null || textStyle.styleLabel != styleLabel)
                    {
                        foreach (TextStyle txt_style in StyleManager.instance.textStyles)
                        {
                            if (txt_style.styleLabel == styleLabel)
                            {
                                textStyle = txt_style;
                            }
                        }
                    }

					if (textStyle != null)
					{
							text.color = textStyle.styleColor;
						// The font is kept when the style has none; the color is set in either
						// case.
						if (textStyle.styleFont != null)
						{
							text.font = textStyle.styleFont;
						}
					}

					break;
			}
		}
	}
}
