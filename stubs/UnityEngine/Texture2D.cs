// Stands in for the Unity engine, which can't run here: textures, assets and the parts the scene holds.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point
	}

	// 8 bits a channel, as a new Texture2D is in Unity (RGBA32); row 0 is the bottom one.
	public class Texture2D : Object
	{
		internal byte[] m_data;

		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode { get; set; }

		public Texture2D(int _width, int _height)
		{
			width = _width;
			height = _height;
			m_data = new byte[_width * _height * 4];
		}

		public Color GetPixel(int _x, int _y)
		{
			int i = (_y * width + _x) * 4;
			return new Color(m_data[i] / 255f, m_data[i + 1] / 255f, m_data[i + 2] / 255f, m_data[i + 3] / 255f);
		}

		public void SetPixel(int _x, int _y, Color _color)
		{
			int i = (_y * width + _x) * 4;
			m_data[i] = ToByte(_color.r);
			m_data[i + 1] = ToByte(_color.g);
			m_data[i + 2] = ToByte(_color.b);
			m_data[i + 3] = ToByte(_color.a);
		}

		private static byte ToByte(float _value)
		{
			return (byte)(Math.Clamp(_value, 0f, 1f) * 255f + 0.5f);
		}

		public Color[] GetPixels()
		{
			Color[] colors = new Color[width * height];
			for (int i = 0; i < colors.Length; i++) {
				colors[i] = GetPixel(i % width, i / width);
			}
			return colors;
		}

		public void SetPixels(Color[] _colors)
		{
			for (int i = 0; i < _colors.Length; i++) {
				SetPixel(i % width, i / width, _colors[i]);
			}
		}

		// Nothing is drawn here, so there is nothing to upload.
		public void Apply()
		{
		}
	}

	public static class Resources
	{
		// Reads path + ".png" from the Resources folder beside the program; any other path names a
		// prefab, which is not written here: a new object of that name, outside the scene.
		public static Object Load(string _path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".png");
			if (!File.Exists(file)) {
				return new GameObject(Path.GetFileName(_path), true, false);
			}
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			Texture2D tex = new Texture2D(image.Width, image.Height);
			int row = image.Width * 4;
			for (int y = 0; y < image.Height; y++) {
				Array.Copy(image.Data, (image.Height - 1 - y) * row, tex.m_data, y * row, row);
			}
			return tex;
		}
	}

	public static class Application
	{
		public static string persistentDataPath {
			get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName; }
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Console.WriteLine("The phone vibrates.");
		}
	}

	public class BoxCollider : Component
	{
		public bool isTrigger { get; set; }
		public Vector3 size { get; set; }
	}

	public class Material
	{
		public Color color { get; set; }
	}

	// A scene would give the renderer its material.
	public class MeshRenderer : Component
	{
		public Material sharedMaterial { get; set; } = new Material();
	}
}

namespace UnityEngine.UI
{
	public class RawImage : MonoBehaviour
	{
		public Texture2D texture { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
