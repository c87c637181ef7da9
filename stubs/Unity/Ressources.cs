// Stand-in for the Unity engine (UnityEngine): values, pictures and WWW, the web request
// that a coroutine waits for. WWW really fetches http(s) and file addresses; pictures are
// decoded and encoded with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D
    {
        internal Bitmap image;

        public Texture2D(int width, int height)
        {
            image = new Bitmap(width, height);
        }

        /// <summary>
        /// Format and mipChain are ignored here, so every texture is just a System.Drawing bitmap
        /// of the given size; in Unity they choose the pixel format and whether mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public int width
        {
            get { return image.Width; }
        }

        public int height
        {
            get { return image.Height; }
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream flux = new MemoryStream())
            {
                image.Save(flux, ImageFormat.Png);
                return flux.ToArray();
            }
        }
    }

    public class Sprite
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Only the rect is kept and the texture and pivot are dropped, so this sprite holds no
            // pixels; a Unity sprite keeps its texture and pivot.
            return new Sprite { rect = rect };
        }
    }

    public class WWW
    {
        byte[] octets = new byte[0];
        volatile bool fini;

        public WWW(string url) : this(url, null)
        {
        }

        // With postData, a form POST. The body is kept even for an error status, as the content
        // host's "404: Not Found".
        public WWW(string url, byte[] postData)
        {
            new Thread(() =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        if (postData == null)
                            octets = client.DownloadData(url);
                        else
                        {
                            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                            octets = client.UploadData(url, postData);
                        }
                    }
                }
                catch (WebException e)
                {
                    if (e.Response != null)
                        using (Stream corps = e.Response.GetResponseStream())
                        using (MemoryStream copie = new MemoryStream())
                        {
                            corps.CopyTo(copie);
                            octets = copie.ToArray();
                        }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(url + " : " + e.Message);
                }
                fini = true;
            }) { IsBackground = true }.Start();
        }

        public bool isDone
        {
            get { return fini; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(octets); }
        }

        // Decodes PNG or JPEG; the texture stays as it was when the bytes are no picture.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            try
            {
                using (Bitmap lue = new Bitmap(new MemoryStream(octets)))
                    texture.image = new Bitmap(lue);
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
