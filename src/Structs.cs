/// <summary>
/// Declares a string key-value pair and an audio volume-and-loop setting.
/// </summary>
public struct Conditional{
	public string Key;
	public string Value;
}


public struct HSAudioClipVO
{
	public float Volume;
	public bool Loop;
}
