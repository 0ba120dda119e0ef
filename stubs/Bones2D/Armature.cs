// Plain stand-in for the Bones2D skeletal sprite animation library: an armature is a renderer, so
// nothing is drawn; it remembers which texture each slot shows, its sorting and its colour.
using System.Collections.Generic;
using UnityEngine;

namespace Bones2D
{
	public class Armature : MonoBehaviour
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Color color = Color.white;
		/// <summary>The texture each slot (sprite mesh or frame) shows, by its name.</summary>
		public readonly Dictionary<string, Texture> slotTextures = new Dictionary<string, Texture>();

		public void ChangeSpriteMesh(string spriteMeshName, Texture texture, Material material = null, bool isCreateNew = false)
		{
			Change(spriteMeshName, texture);
		}

		public void ChangeSpriteFrame(string frameName, Texture texture, Material material = null, bool isCreateNew = false)
		{
			Change(frameName, texture);
		}

		public void ChangeSpriteFrame(SpriteFrame frame, Texture texture, Material material = null, bool isCreateNew = false)
		{
			if (frame != null) frame.texture = texture;
			Change(frame != null ? frame.name : "", texture);
		}

		void Change(string slot, Texture texture)
		{
			slotTextures[slot] = texture;
			foreach (SpriteMesh m in GetComponentsInChildren<SpriteMesh>(true)) if (m.name == slot) m.texture = texture;
			foreach (SpriteFrame f in GetComponentsInChildren<SpriteFrame>(true)) if (f.name == slot) f.texture = texture;
			Host.Trace("armature: " + name + " " + slot + " = " + (texture != null ? texture.name : "none"));
		}
	}

	/// <summary>A slot drawn as a mesh: remembers its texture.</summary>
	public class SpriteMesh : MonoBehaviour
	{
		public Texture texture;
	}

	/// <summary>A slot drawn as a frame: remembers its texture.</summary>
	public class SpriteFrame : MonoBehaviour
	{
		public Texture texture;
	}
}
