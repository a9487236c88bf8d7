/*
 * Draws a two-point line between the start and end transforms every frame and scrolls its texture
 * along it. It works on a private copy of sourceMaterial, sets that copy's tiling from the current
 * distance and its offset from a wrapped timer, then gives the copy and the width and color
 * settings to a LineRenderer it finds or adds.
 */
using UnityEngine;

/// <summary>
/// This component animates a line created between two transforms using a Linerenderer
/// </summary>
[ExecuteInEditMode]
public class AnimatedLine : MonoBehaviour
{
	public Transform start, end;
	public Gradient usingColor;
	public Material sourceMaterial;
	Material usingMaterial;

	public float speed = 1.0f;
	public float startThickness = 1f;
	public float endThickness = 1f;

	public float tiling = 1;

	LineRenderer line;
	private float animationTime;

	bool initialized;

	void Initialize ()
	{
		line = gameObject.GetComponent<LineRenderer>();
		UpdateMaterial();
		ManageLine();
		ManageAnimation();
		initialized = true;
	}
	
	void Update ()
	{
		if (start != null && end != null)
		{
			if (initialized)
			{
				Initialize();
			}
			
			// Runs before ManageLine so the line receives the material copy on the first pass.
			UpdateMaterial();
			ManageAnimation();
			ManageLine();
		}

	}

	public void ManageAnimation()
	{
		// The offset moves backwards at speed units per second; with animationTime 0.1 and a step
		// of 0.3 it becomes -0.2, and the next line wraps it to 0.8, keeping it between zero and
		// one.
		animationTime -= Time.deltaTime * speed;
		
		if (animationTime > 1) animationTime = animationTime % 1;
		if (animationTime < 0) animationTime = animationTime + 1;
	}

	public void UpdateMaterial()
	{
		
		if (usingMaterial == null)
		{
			// Cloned once, so offset and tiling writes go to the copy and not to sourceMaterial.
			usingMaterial = new Material(sourceMaterial);
		}
		// Horizontal repeats grow with length: tiling 1 over a distance of 10 gives a scale of
		// 1.3.
		usingMaterial.SetTextureScale ("_MainTex", new Vector2 (tiling * 0.13f * Vector3.Distance(start.position, end.position), 1));
		usingMaterial.SetTextureOffset ("_MainTex", new Vector2 (animationTime, 0)); 
	}

	public void ManageLine()
	{
		if (gameObject.GetComponent<LineRenderer>() == null && line == null)
		{
			line = gameObject.AddComponent<LineRenderer>();
			line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			line.receiveShadows = false;
			line.positionCount = 2;
			line.SetPosition(0, start.position);
			line.SetPosition(1, end.position);
		}else if (line == null)
		{
			line = gameObject.GetComponent<LineRenderer>();
		}

		if (line != null)
		{
			line.SetPosition(0, start.position);
			line.SetPosition(1, end.position);

			line.material = usingMaterial;
			line.startWidth = startThickness;
			line.endWidth = endThickness;
			line.colorGradient = usingColor;
		}
		
	}
	
}
