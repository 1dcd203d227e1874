// Stand-in for the Unity engine (Unity is not rebuilt): assets read from the output's Resources folder, and sound state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class Texture : Object {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	// No sound device: playing is only a state.
	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}

	public static class Resources {
		static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) {
			string file = Path.Combine(root, path);
			// Only .png, .txt and .wav files are found, tried in that order; Unity loads any
			// imported asset type from its Resources folders.
			foreach (string ext in new[] { ".png", ".txt", ".wav" })
				if (File.Exists(file + ext)) return Read(file + ext, path);
			return null;
		}

		// Images come back as Unity imports sprites: the texture, then its sprite.
		public static Object[] LoadAll(string folder) {
			string dir = Path.Combine(root, folder);
			List<Object> assets = new List<Object>();
			if (!Directory.Exists(dir)) return assets.ToArray();
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files) {
				Object asset = Read(file, folder.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file));
				if (asset == null) continue;
				assets.Add(asset);
				if (asset is Texture2D) assets.Add(new Sprite { name = asset.name });
			}
			return assets.ToArray();
		}

		static Object Read(string file, string name) {
			switch (Path.GetExtension(file)) {
			case ".png":
				byte[] h = new byte[24];
				using (FileStream s = File.OpenRead(file)) s.ReadExactly(h);
				// Only the size is read, from the PNG header (big-endian width at byte 16, height
				// at 20); no pixels are loaded, unlike a Unity texture.
				return new Texture2D { name = name, width = BigEndian(h, 16), height = BigEndian(h, 20) };
			case ".txt":
				return new TextAsset { name = name, text = File.ReadAllText(file, Encoding.UTF8) };
			case ".wav":
				return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
			}
			return null;
		}

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

		static float WavLength(byte[] b) {
			int byteRate = 0, data = 0;
			long i = 12;
			while (i + 8 <= b.Length) {
				int size = BitConverter.ToInt32(b, (int)i + 4);
				string id = Encoding.ASCII.GetString(b, (int)i, 4);
				if (id == "fmt " && i + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, (int)i + 16);
				if (id == "data") data = size;
				if (size < 0) break;
				i += 8 + size + (size & 1);
			}
			return byteRate > 0 ? (float)data / byteRate : 0;
		}
	}
}
