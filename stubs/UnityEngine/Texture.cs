// Stand-in for the Unity engine: textures (decoded with StbImageSharp, encoded with
// StbImageWriteSharp), sprites and WWW downloads. A setting, the WWW_ROOT environment variable,
// maps http://host/path onto the files under that folder (a missing file answers 404, an
// unreadable one its error); without it requests really go out.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>RGBA bytes, bottom row first as in Unity.</summary>
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		/// <summary>
		/// The format and mipChain arguments are ignored in this stub, unlike Unity, which honours
		/// them: every texture here stores four bytes per pixel.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}

		/// <summary>Decodes a PNG or JPEG and takes its size.</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			width = image.Width;
			height = image.Height;
			pixels = FlipRows(image.Data);
			return true;
		}

		public byte[] EncodeToJPG(int quality)
		{
			byte[] topDown = FlipRows(pixels);
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(topDown, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
				return stream.ToArray();
			}
		}

		/// <summary>The image with its rows in the other order: files are top row first.</summary>
		byte[] FlipRows(byte[] rows)
		{
			byte[] flipped = new byte[width * height * 4];
			for (int row = 0; row < height; row++)
				Array.Copy(rows, row * width * 4, flipped, (height - 1 - row) * width * 4, width * 4);
			return flipped;
		}

		/// <summary>
		/// Coordinates out of range are always clamped to the edge in this stub, while Unity clamps
		/// or repeats them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			int i = (Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)) * 4;
			return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			int i = (y * width + x) * 4;
			pixels[i] = (byte)Math.Round(color.r * 255);
			pixels[i + 1] = (byte)Math.Round(color.g * 255);
			pixels[i + 2] = (byte)Math.Round(color.b * 255);
			pixels[i + 3] = (byte)Math.Round(color.a * 255);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		/// <summary>In pixels, from the rect's bottom-left corner.</summary>
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
		}
	}

	public class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task<byte[]> request;
		byte[] data;
		string failure;
		Texture2D _texture;

		public WWW(string url)
		{
			this.url = url;
			string root = Environment.GetEnvironmentVariable("WWW_ROOT");
			if (string.IsNullOrEmpty(root))
			{
				request = client.GetByteArrayAsync(url);
				return;
			}
			string path = new Uri(url).AbsolutePath.TrimStart('/');
			try
			{
				data = File.ReadAllBytes(Path.Combine(root, path));
			}
			catch (Exception e)
			{
				failure = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message;
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get
			{
				if (request != null && request.IsCompleted && data == null && failure == null)
				{
					if (request.IsCompletedSuccessfully)
						data = request.Result;
					else
						failure = request.Exception.GetBaseException().Message;
				}
				return data != null || failure != null;
			}
		}

		internal override bool keepWaiting { get { return !isDone; } }

		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(2, 2);
					_texture.LoadImage(bytes);
				}
				return _texture;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
