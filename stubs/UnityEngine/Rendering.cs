// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, materials, shaders, textures, lights, gizmos.
// Nothing is drawn: Render does nothing and textures are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        [NonSerialized] float fixedAspect;

        // Screen width over height unless set.
        public float aspect
        {
            get { return fixedAspect > 0 ? fixedAspect : (float)pixelWidth / pixelHeight; }
            set { fixedAspect = value; }
        }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public void Render() { }

        // A ray from the near plane through the screen point (pixels, y up).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = position.x / pixelWidth * 2f - 1f;
            float ny = position.y / pixelHeight * 2f - 1f;
            Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

        // Pixels, y up; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Math.Abs(local.z) < 1e-6f) local.z = 1e-6f;
            float nx = local.x / (local.z * tan * aspect);
            float ny = local.y / (local.z * tan);
            return new Vector3((nx + 1f) / 2f * pixelWidth, (ny + 1f) / 2f * pixelHeight, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        // The renderer's own copy of its first material, made at the first use.
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterials.Length > 0 && sharedMaterials[0] != null)
                {
                    Material own = new Material(sharedMaterials[0]);
                    own.name = sharedMaterials[0].name + " (Instance)";
                    sharedMaterials[0] = own;
                    instanced = true;
                }
                return sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            }
            set { SetFirst(value); instanced = true; }
        }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { SetFirst(value); }
        }
        /// <summary>
        /// Unity's getter returns instanced copies of the materials. This one returns a new array
        /// holding the shared materials themselves.
        /// </summary>
        public Material[] materials
        {
            // An empty slot stays empty.
            get { return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = (Material[])value.Clone(); }
        }

        void SetFirst(Material m)
        {
            if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
            sharedMaterials[0] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name, isAsset = true }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = ""; isAsset = true; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            name = source.name;
            isAsset = true;
        }

        // "_Color" is color; other names are kept apart (white until set).
        public void CopyPropertiesFromMaterial(Material mat)
        {
            color = mat.color;
            mainTexture = mat.mainTexture;
            colors = new Dictionary<string, Color>(mat.colors);
        }

        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color") color = value; else colors[propertyName] = value;
        }
        public Color GetColor(string propertyName)
        {
            if (propertyName == "_Color") return color;
            return colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipmap arguments are ignored here, whereas Unity creates the texture in
        /// that format, with or without mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            name = "";
            isAsset = true;
        }

        // The image stays blank: nothing is read or written.
        public void SetPixel(int x, int y, Color color) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A blank (transparent) PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(width, 1), h = Math.Max(height, 1);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            MemoryStream header = new MemoryStream();
            WriteInt(header, w);
            WriteInt(header, h);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8 bits, RGBA
            WriteChunk(png, "IHDR", header.ToArray());
            MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes);
            s.Write(data);
            uint crc = Crc(Crc(0xFFFFFFFF, typeBytes), data) ^ 0xFFFFFFFF;
            WriteInt(s, (int)crc);
        }

        static uint Crc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored here, whereas Unity uses it for the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            name = "";
            isAsset = true;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied here, whereas Unity's Blit draws the source into the destination.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Light : Behaviour { }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
