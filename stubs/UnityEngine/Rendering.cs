// Stand-in for Unity's engine: cameras and rendering (Camera, Screen, Renderer, MeshRenderer,
// LineRenderer, TextMesh, Texture2D, Sprite, Gizmos). Nothing is drawn; what the game sets and
// reads back is kept. Unity itself is not on these machines.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>The world point at position.z units in front of the camera under the screen pixel (x, y), as a perspective camera maps it.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            return t.position + t.forward * position.z + t.right * (nx * halfWidth) + t.up * (ny * halfHeight);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Replaces the contents with a PNG or JPG image, taking its size. Other data is refused (false),
        /// leaving an 8×8 texture, as in Unity.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (ImageSize(data, out int w, out int h))
            {
                width = w;
                height = h;
                return true;
            }
            width = height = 8;
            return false;
        }

        private static bool ImageSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null) return false;
            // PNG: the signature, then the IHDR chunk holding width and height (big-endian).
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
                && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
            {
                w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return w > 0 && h > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker, which holds height then width.
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            int i = 2;
            while (i + 3 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    return false;
                }
                byte marker = data[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0x01 || marker >= 0xD0 && marker <= 0xD8)
                {
                    i += 2;
                    continue;
                }
                int length = data[i + 2] << 8 | data[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame && i + 8 < data.Length)
                {
                    h = data[i + 5] << 8 | data[i + 6];
                    w = data[i + 7] << 8 | data[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
