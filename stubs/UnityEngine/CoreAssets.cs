// Stand-in for UnityEngine.PlayerPrefs (kept in one file in Engine.DataPath), Resources (files under the
// output's Resources/ folder: TextAsset from .xml/.txt, AudioClip from .wav, a ScriptableObject from
// .json with its public fields), TextAsset, AudioClip, AsyncOperation and ResourceRequest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;

		/// <summary>
		/// PlayerPrefs live in a tab-separated text file under Engine.DataPath rather than where
		/// Unity keeps them (the registry on a Windows player).
		/// </summary>
		private static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null) { Reload(); }
				return _values;
			}
		}

		/// <summary>Reads the file again, dropping what was not saved.</summary>
		internal static void Reload()
		{
			_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) { return; }
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) { continue; }
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": _values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "f": _values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: _values[key] = value; break;
				}
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char next = s[++i];
				sb.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) { return null; }
			foreach (string file in Directory.GetFiles(dir, stem + ".*"))
			{
				Object asset = FromFile(file, type);
				if (asset != null) { asset.name = stem; return asset; }
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			Debug.Log("Resources.LoadAsync " + path);
			// This finishes at once: the asset is already loaded and isDone is already true when
			// it returns, whereas Unity's request completes on a later frame. It also logs the
			// path.
			return new ResourceRequest { asset = Load(path), isDone = true };
		}

		private static Object FromFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if ((ext == ".xml" || ext == ".txt") && type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset { text = File.ReadAllText(file) };
			}
			if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip)))
			{
				return new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
			}
			// Unity imports a .json file under Resources as a TextAsset. Here it becomes the
			// requested ScriptableObject type, with its public fields set by System.Text.Json, and
			// a request for a TextAsset or a plain Object skips it.
			if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))
			{
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
				return (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
			}
			return null;
		}

		/// <summary>Seconds of sound in a PCM .wav: the data chunk's size over the byte rate.</summary>
		private static float WavLength(byte[] wav)
		{
			int byteRate = BitConverter.ToInt32(wav, 28);
			for (int pos = 12; pos + 8 <= wav.Length;)
			{
				string id = Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				if (id == "data") { return byteRate > 0 ? (float)size / byteRate : 0f; }
				pos += 8 + size + (size & 1);
			}
			return 0f;
		}
	}
}
