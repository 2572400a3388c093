/*
 * Builds a vertical stack of coloured UI strips from a prefab when the object wakes, then fades
 * each strip to its own sunset colour. Awake splits the CanvasScaler reference height into
 * NumberOfStrips bands, gives each a daylight colour blended from TopColour to BottomColour, and
 * records each strip's matching sunset colour. Start then starts one DOTween colour fade per
 * strip, each lasting FadeTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class StripSky : MonoBehaviour {
	
	public int NumberOfStrips = 1;

	public float FadeTime = 1f;

	public Color TopColour;
	public Color BottomColour;
	public Color TopSunsetColour;
	public Color BottomSunsetColour;

	public GameObject SkyStripPrefab;

	private Color _sunsetColour;

	private List<Image> _sunsetStrips;
	private List<Color> _sunsetStripColours;

	private void Awake() {
		_sunsetStrips = new List<Image> ();
		_sunsetStripColours = new List<Color> ();

		float screenSpaceHeight = GetComponent<CanvasScaler> ().referenceResolution.y;

		// With a reference height of 1080 and 4 strips, each strip is 270 units tall. When
		// NumberOfStrips is zero or less, the guard below creates no strips and Start has nothing
		// to fade.
		float stripHeight = screenSpaceHeight / NumberOfStrips;

		if (NumberOfStrips > 0) {
			for (int i = 0; i < NumberOfStrips; i++) {
				GameObject newStrip = Instantiate (SkyStripPrefab);

				newStrip.transform.SetParent (transform);

				//Update it's size to match the number of strips we create
				RectTransform rectTransform = newStrip.GetComponent<RectTransform>();
				rectTransform.sizeDelta = new Vector2 (0f, screenSpaceHeight / NumberOfStrips);

				// Each strip's centre sits half a strip below its top edge, so the strips stack
				// downward from the parent's origin: strip 0 is at y -135 and strip 1 at y -405 in
				// the 270 unit example.
				rectTransform.localPosition = new Vector3(0f, -(stripHeight * i) - stripHeight/2f);
				// Scale is set back to one because SetParent keeps the world transform by default
				// and can change the local scale.
				rectTransform.localScale = Vector3.one;

				// The blend factor is i/N, so for 4 strips it is 0, 0.25, 0.5 and 0.75; the bottom
				// strip stops short of the exact BottomColour.
				Color dayLightColor = Color.Lerp (TopColour, BottomColour, (1f/NumberOfStrips) * i);

				Color sunsetColor = Color.Lerp (TopSunsetColour, BottomSunsetColour, (1f/NumberOfStrips) * i);

				Image stripImage = newStrip.GetComponent<Image> ();

				stripImage.color = dayLightColor;

				_sunsetStrips.Add(stripImage);
				_sunsetStripColours.Add(sunsetColor);
			}
		}
	}

	private void Start() {
		// The two lists are filled together in Awake, so index i in each refers to the same strip.
		for (int i = 0, max = _sunsetStrips.Count; i < max; i++) {
			_sunsetStrips[i].DOColor (_sunsetStripColours [i], FadeTime);
		}
	}
}
