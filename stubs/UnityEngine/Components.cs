// Stand-in for the Unity engine, not the engine: the components, physics, input, application and logging
// that src/ and the console host call. Nothing is rendered or played: art and sound are kept or dropped (see README).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The stand-in's screen is in world units.</summary>
    public class Camera : Component
    {
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Component
    {
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public class AudioSource : Component
    {
        public void Play() { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Canvas : Component { }

    /// <summary>A circle around its object's position.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        /// <summary>Null when nothing is hit.</summary>
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The nearest collider on a layer in the mask that the ray meets within the distance; a
        /// collider holding the origin is hit at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = Vector2.Distance(direction, new Vector2(0, 0));
            float dx = direction.x / length, dy = direction.y / length;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float cx = collider.transform.position.x - origin.x, cy = collider.transform.position.y - origin.y;
                float along = cx * dx + cy * dy;
                float aside = cx * cx + cy * cy - along * along;
                float r = collider.radius;
                float at = cx * cx + cy * cy <= r * r ? 0 : along - MathF.Sqrt(MathF.Max(r * r - aside, 0));
                if (aside <= r * r && at >= 0 && at <= distance && at < nearest)
                {
                    nearest = at;
                    hit.collider = collider;
                }
            }
            return hit;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;

        /// <summary>True for the one frame in which the key goes down.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>A folder for this game under the user's application-data folder, unless pointed elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "merge-idle");
                Directory.CreateDirectory(path);
                return path;
            }
            set => dataPath = value;
        }

        public static void Quit() => quitRequested = true;
    }

    /// <summary>Writes to standard error, as a player log.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class Header : Attribute
    {
        public Header(string header) { }
    }
}
