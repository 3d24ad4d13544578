// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat, Material and Shader (Unity engine): no pixels are kept; LoadImage reads
// the width and height from PNG and JPEG data (anything else gives Unity's 8x8 "?" picture and false).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			var size = ImageSize(data);
			(width, height) = size ?? (8, 8);
			return size != null;
		}

		static (int, int)? ImageSize(byte[] d)
		{
			if (d == null || d.Length < 24) return null;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') return (Int(d, 16, 4), Int(d, 20, 4)); // IHDR: width, height
			if (d[0] != 0xFF || d[1] != 0xD8) return null;
			for (int i = 2; i + 8 < d.Length;)
			{
				int m = d[i + 1];
				if (d[i] != 0xFF) return null;
				if (m == 0xFF) i++; // fill byte
				else if (m == 0x01 || m >= 0xD0 && m <= 0xD8) i += 2; // markers without a length
				else if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) return (Int(d, i + 7, 2), Int(d, i + 5, 2)); // SOFn
				else if (m == 0xDA) return null; // scan data before any frame header
				else i += 2 + Int(d, i + 2, 2);
			}
			return null;
		}

		static int Int(byte[] d, int at, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | d[at + k]; return v; }
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material(Shader shader) { } // nothing reads the shader: there is no renderer
	}

	/// <summary>A shader is only its name here: there is no renderer.</summary>
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a shader here; Unity returns null for an unknown name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
