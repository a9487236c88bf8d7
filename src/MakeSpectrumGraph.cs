using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component draws a spectrum in the UI based on the audio listener output
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MakeSpectrumGraph : MonoBehaviour {

	public GameObject spectrumGraph;
	public GameObject sampleBar;
	
	public float barQuantity = 32;
	public float spaceBetween = 20;
	public float spectrumInfluence = 1.2f;

	public List<Image> spectrumBars = new List<Image>();
	
	// Use this for initialization
	void Awake ()
	{
		if (spectrumGraph == null)
		{
			return;
		}

		if (sampleBar != null)
		{
			// Starts at 1 because sampleBar is the first bar; 32 bars spaced 20 put the last copy
			// 620 to the right.
			for (int i = 1; i < barQuantity; i++)
			{
				GameObject go = Instantiate(sampleBar, sampleBar.transform.parent);
				RectTransform SampleRect = go.GetComponent<RectTransform>();
				SampleRect.anchoredPosition = SampleRect.anchoredPosition + Vector2.right * spaceBetween * i;
				go.hideFlags = HideFlags.HideInHierarchy;
			}
		}
		
		foreach (Image img in spectrumGraph.GetComponentsInChildren<Image>())
		{
			spectrumBars.Add(img);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		DrawSpectrum();
	}

	public void DrawSpectrum()
	{
		// GetSpectrumData needs a power-of-two length; only the first spectrumBars.Count bins are
		// drawn.
		float[] spectrum = new float[256];
		AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);
		
		for (int i = 0; i < spectrumBars.Count; i++)
		{
			spectrumBars[i].fillAmount = spectrum[i] * spectrumInfluence;
		}

		
	}
}
