// Stand-in for UnityEngine.Material (Unity engine): nothing is drawn; a material keeps the colour,
// float and vector values set on it, by property id (Shader.PropertyToID, in ValuesMisc.cs).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
		private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();

		// The renderer this material is the own instance of (see Renderer.material).
		internal Renderer Owner;

		// Host: a blank material.
		public Material()
		{
		}

		// A copy of source with its values.
		public Material(Material source)
		{
			name = source.name;
			_colors = new Dictionary<int, Color>(source._colors);
			_floats = new Dictionary<int, float>(source._floats);
			_vectors = new Dictionary<int, Vector4>(source._vectors);
		}

		public void SetColor(int nameID, Color value)
		{
			_colors[nameID] = value;
		}

		public void SetColor(string name, Color value)
		{
			SetColor(Shader.PropertyToID(name), value);
		}

		// Unset properties read as zero, like a shader property the material lacks.
		public Color GetColor(string name)
		{
			Color value;
			_colors.TryGetValue(Shader.PropertyToID(name), out value);
			return value;
		}

		public void SetFloat(int nameID, float value)
		{
			_floats[nameID] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			_vectors[Shader.PropertyToID(name)] = value;
		}

		public Vector4 GetVector(string name)
		{
			Vector4 value;
			_vectors.TryGetValue(Shader.PropertyToID(name), out value);
			return value;
		}
	}
}
