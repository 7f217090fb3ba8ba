// Stand-in for the Unity engine: Material, Shader, Texture, Texture2D, RenderTexture, Sprite, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalFloat(string name, float value) { lock (globals) globals[name] = value; }
	}

	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			foreach (var kv in source.props) props[kv.Key] = kv.Value;
			name = source.name;
		}
		public Color color { get { return props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; } set { props["_Color"] = value; } }
		public Texture mainTexture { get { return props.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { props["_MainTex"] = value; } }
		public void SetFloat(string name, float value) { props[name] = value; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture {
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { base.width = width; base.height = height; pixels = new Color[width * height]; }
		public override int width { get { return base.width; } set { } }
		public override int height { get { return base.height; } set { } }

		// Reads from the screen; nothing is drawn headless, so the screen is opaque black.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) {
					int px = destX + x, py = destY + y;
					if (px >= 0 && py >= 0 && px < width && py < height) pixels[py * width + px] = Color.black;
				}
		}
		public void Apply() { }

		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); raw.WriteByte(B(c.a));
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte B(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f); }
		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data) {
			var head = new byte[8];
			BE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			var tail = new byte[4];
			BE(tail, 0, ~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class Sprite : Object {
		public Rect rect;
		public Vector4 border;
		public Texture2D texture;
	}

	public class AssetBundle : Object {
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		public Object LoadAsset(string name, Type type) {
			Object o;
			return assets.TryGetValue(name, out o) && type.IsInstanceOfType(o) ? o : null;
		}
	}
}
