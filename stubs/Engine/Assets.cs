// Stand-in for the game engine's UnityEngine API (see stubs/README.md): assets (Resources, text, textures, materials, meshes, clips, fonts).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>Registered placeholders first, else files under Root: the path itself or the path plus one extension.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(), loaded = new Dictionary<string, Object>();
		static readonly string[] exts = { ".txt", ".json", ".bytes", ".layout", ".png", ".jpg", ".jpeg", ".wav" };
		static string Key(string path) => path.Replace('\\', '/').TrimStart('/');

		/// <summary>Host: makes an asset loadable at path. A game object becomes a prefab: out of the scene, never ticked.</summary>
		public static void Register(string path, Object asset)
		{
			registered[Key(path)] = asset;
			if (asset is GameObject go && !go.asset) { var snap = GameObject.Snapshot(go); go.asset = true; GameObject.Apply(snap); }
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(Key(path));
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			string key = Key(path);
			if (!registered.TryGetValue(key, out var o) && !loaded.TryGetValue(key, out o))
			{
				string file = FindFile(key);
				if (file == null || (o = FromFile(file)) == null) return null;
				loaded[key] = o;
			}
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// Does nothing and returns nothing here, while Unity unloads unreferenced assets and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		internal static void Clear()
		{
			foreach (var o in registered.Values) if (o is GameObject g) g.DestroyNow();
			registered.Clear();
			loaded.Clear();
		}

		/// <summary>
		/// A path that already carries its extension also matches the file itself, unlike Unity,
		/// which takes Resources paths without extensions.
		/// </summary>
		static string FindFile(string key)
		{
			string full = Path.Combine(Root, key), dir = Path.GetDirectoryName(full);
			if (File.Exists(full)) return full;
			if (!Directory.Exists(dir)) return null;
			foreach (var ext in exts) if (File.Exists(full + ext)) return full + ext;
			return null;
		}
		static Object FromFile(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			Object o;
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") { var t = new Texture2D(1, 1); o = t.LoadImage(data) ? t : null; }
			else if (ext == ".wav") o = AudioClip.FromWav(data);
			else o = new TextAsset(data);
			if (o != null) o.name = name;
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public byte[] bytes => (byte[])data.Clone();
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { Alpha8 = 1, RGBA32 = 4, RGB565 = 7 }

	/// <summary>Pixels in rows from the bottom, like the engine.</summary>
	public class Texture2D : Texture
	{
		Color32[] px;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// format and mipmap are ignored here, unlike Unity; every texture stores 32-bit RGBA
		/// pixels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
		void Resize(int w, int h) { width = Math.Max(1, w); height = Math.Max(1, h); px = new Color32[width * height]; }

		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
		public Color[] GetPixels() { var a = new Color[px.Length]; for (int i = 0; i < a.Length; i++) a[i] = px[i]; return a; }
		/// <summary>
		/// Does nothing here, while in Unity it uploads pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>Checks a PNG or JPEG signature and takes the size from its header (pixels are not decoded).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			int BE16(int i) => data[i] << 8 | data[i + 1];
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G' && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
			{
				// The pixel array is left all zero, transparent black, at the new size, while
				// Unity fills it with the decoded image.
				Resize(BE16(16) << 16 | BE16(18), BE16(20) << 16 | BE16(22));
				return true;
			}
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length;)
			{
				if (data[i] != 0xFF) return false;
				int m = data[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { Resize(BE16(i + 7), BE16(i + 5)); return true; }
				i += 2 + BE16(i + 2);
			}
			return false;
		}

		/// <summary>A real 8-bit RGBA PNG of width x height.</summary>
		public byte[] EncodeToPNG()
		{
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++) { var c = px[y * width + x]; z.Write(new[] { c.r, c.g, c.b, c.a }); }
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var buf = new byte[data.Length + 12];
			BE(buf, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
			data.CopyTo(buf, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < buf.Length - 4; i++)
			{
				crc ^= buf[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BE(buf, buf.Length - 4, ~crc);
			s.Write(buf);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity's Shader.Find gives null for a name with no shader; here every name gets one
		/// cached object.
		/// </summary>
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>The stand-in has every shader: one object per name.</summary>
		public static Shader Find(string name) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
	}

	/// <summary>Named texture properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
		}
		public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
		public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
		internal override Object CloneAsset() => new Material(this);
	}

	public class Mesh : Object { }

	public class AudioClip : Object
	{
		int samples, frequency;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, frequency = frequency };

		/// <summary>Length from a RIFF/WAVE header (fmt and data chunks); null when it is not one.</summary>
		internal static AudioClip FromWav(byte[] d)
		{
			if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return null;
			int ch = 0, rate = 0, bits = 0;
			for (int i = 12; i + 8 <= d.Length;)
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int size = BitConverter.ToInt32(d, i + 4);
				if (id == "fmt " && i + 24 <= d.Length) { ch = BitConverter.ToInt16(d, i + 10); rate = BitConverter.ToInt32(d, i + 12); bits = BitConverter.ToInt16(d, i + 22); }
				if (id == "data" && ch > 0 && bits > 0) return Create("", Math.Min(size, d.Length - i - 8) / (ch * bits / 8), ch, rate, false);
				i += 8 + size + (size & 1);
			}
			return null;
		}
	}

	public class AnimationClip : Object
	{
		/// <summary>Settable in the stand-in (no curves): the host gives placeholder clips their length.</summary>
		public float length;
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}
}
