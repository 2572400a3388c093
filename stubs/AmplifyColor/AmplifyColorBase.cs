// Stand-in for the Amplify Color grading effect (AmplifyColorBase, AmplifyColorEffect). Nothing is
// rendered; the component keeps its LUT textures, blend amount and quality level. QualityLevel's
// real type is the enum AmplifyColor.Quality, which lives in src/ (src/AmplifyColor/Quality.cs),
// where this assembly cannot see it, so the property holds it as a System.Enum: the game assigns
// its Quality value unchanged and a reader casts it back, (AmplifyColor.Quality)effect.QualityLevel.
// Null means never set (the game's Quality default, Mobile, is its value 0).
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
	public System.Enum QualityLevel;
	public float BlendAmount;
	public Texture LutTexture;
	public Texture LutBlendTexture;
}

public class AmplifyColorEffect : AmplifyColorBase
{
}
