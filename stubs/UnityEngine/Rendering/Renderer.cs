// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer (Unity engine): nothing is
// drawn; a renderer keeps its materials (its own copies once material/materials is read), enabled,
// and a sprite renderer its colour and sprite.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;

		// Host: the materials as assigned in the scene, shared with other renderers.
		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { _materials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = (Material[])value.Clone(); }
		}

		// This renderer's own copy of its first material, made on first use (a blank one when
		// the scene gave none).
		public Material material
		{
			get
			{
				if (_materials.Length == 0)
				{
					_materials = new Material[] { new Material() };
				}
				return materials[0];
			}
		}

		// This renderer's own copies of all its materials.
		public Material[] materials
		{
			get
			{
				Material[] own = new Material[_materials.Length];
				for (int i = 0; i < own.Length; i++)
				{
					Material m = _materials[i];
					own[i] = m != null && m.Owner == this ? m : new Material(m ?? new Material());
					own[i].Owner = this;
				}
				_materials = own;
				return (Material[])own.Clone();
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}
}
