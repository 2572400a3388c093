// Stand-in for the plain Unity asset classes Texture, Texture2D, RenderTexture, Sprite and Font (Unity engine).
// src only names them, keeps references and passes them around (colour grades, letter sprites,
// fonts); there is no pixel data here, so each is a bare Object with its name.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
	}
}
