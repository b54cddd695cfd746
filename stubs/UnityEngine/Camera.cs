// Plain stand-in for Unity's Camera, Light, RenderSettings and textures, which can't be had here:
// they hold what the game sets; nothing is drawn. Textures know their size (LoadImage reads a
// PNG's header; EncodeToPNG writes a blank PNG of that size).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		static Camera() { EngineHost.Resetting += all.Clear; }

		public RenderTexture targetTexture { get; set; }
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; }

		/// <summary>The first enabled, active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return all.Find(c => c && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")); }
		}

		public void Render() { }

		/// <summary>The ray from the camera through a screen pixel (the screen centre gives the forward ray), at Unity's default 60° field of view.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = (float)Math.Tan(30f * Mathf.Deg2Rad);
			float h = Math.Max(1, Screen.height), w = Math.Max(1, Screen.width);
			float dx = (2f * pos.x / w - 1f) * tan * w / h, dy = (2f * pos.y / h - 1f) * tan;
			return new Ray(transform.position, transform.forward + transform.right * dx + transform.up * dy);
		}

		protected internal override void OnAttached() { all.Add(this); }
		protected internal override void OnDetached() { all.Remove(this); }
	}

	public enum LightType { Point }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public static class RenderSettings
	{
		static RenderSettings() { EngineHost.Resetting += () => { fogColor = default(Color); ambientIntensity = 1f; }; }

		public static Color fogColor { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
	}

	public enum TextureFormat { RGBA32 }
	public enum RenderTextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>Takes the size from a PNG's IHDR header; false (size kept) for anything else.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[12] != (byte)'I' || data[15] != (byte)'R') return false;
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		/// <summary>A valid PNG of the texture's size (at least 1x1), fully transparent.</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var ihdr = new byte[13];
			Put(ihdr, 0, w);
			Put(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[(1 + w * 4) * h]);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
		static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			Put(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			var c = new byte[4];
			Put(c, 0, (int)~crc);
			s.Write(c);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }

		public bool Create() { return true; }
	}
}
