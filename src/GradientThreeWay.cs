using UnityEngine;

/// <summary>
/// The sky's three-way gradient; DayToNight reads its bottom colour for the fog every frame.
/// </summary>
public class GradientThreeWay : MonoBehaviour
{
	public Color BottomColor = Color.white;
}
