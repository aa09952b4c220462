// Stand-in for Unity's devices and assets: PlayerPrefs (in memory, with a file the host names),
// Debug, Screen, Input, Application, Handheld, Social, Camera, AudioSource, Canvas, Collider, Mesh,
// MeshFilter, renderers, Material and Sprite. Devices print what they would output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }

        /// <summary>Reads the prefs file the host was given, one "key TAB i|s TAB value" a line.</summary>
        public static void Load(string path)
        {
            file = path;
            if (!File.Exists(path))
                return;
            foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
        }

        public static void Save()
        {
            // Save writes nothing unless Load was called first to name a file, while Unity's
            // PlayerPrefs.Save always writes to its own storage.
            if (file != null)
                File.WriteAllLines(file, values.Select(kv => string.Format("{0}\t{1}\t{2}", kv.Key, kv.Value is int ? "i" : "s", kv.Value)));
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This is fixed at true here, while in Unity it is true only in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
    }

    public static class Screen
    {
        public static int sleepTimeout;
        /// <summary>
        /// The dpi, width and height are fixed values here, while Unity reports the running
        /// device's screen.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Handheld
    {
        public static void Vibrate() { Engine.Print("[vibrate]"); }
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds here and calls back with true at once, with no platform
            /// service involved as in Unity.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Engine.Print("[social] local user signed in");
                callback?.Invoke(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ShowLeaderboardUI() { Engine.Print("[social] leaderboard shown"); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }

        /// <summary>A plain pinhole projection onto a 640 x 1136 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = transform.InverseTransformPoint(position);
            // The focal length is the screen height rather than anything derived from a field of
            // view, and depth is clamped to 0.01, so a point behind the camera is not projected
            // the way Unity's camera would project it.
            float depth = Math.Max(v.z, 0.01f), f = Screen.height;
            return new Vector3(Screen.width / 2f + v.x / depth * f, Screen.height / 2f + v.y / depth * f, v.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play() { Engine.Print("[sound] " + name); }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public int sortingOrder;
    }

    public class Collider : Component { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        readonly List<int[]> subMeshes = new List<int[]>();

        public int subMeshCount { get { return subMeshes.Count; } }

        public void SetTriangles(int[] triangles, int submesh)
        {
            while (subMeshes.Count <= submesh)
                subMeshes.Add(new int[0]);
            subMeshes[submesh] = triangles;
        }

        /// <summary>
        /// Appends every input's vertices; without mergeSubMeshes each input keeps its own
        /// sub-mesh(es), and without useMatrices the vertices are not transformed.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int[]> subs = new List<int[]>();
            foreach (CombineInstance ci in combine.Where(c => c.mesh != null))
            {
                int offset = verts.Count;
                verts.AddRange(ci.mesh.vertices);
                subs.AddRange(ci.mesh.subMeshes.Select(t => t.Select(i => i + offset).ToArray()));
            }
            vertices = verts.ToArray();
            subMeshes.Clear();
            if (mergeSubMeshes)
                subMeshes.Add(subs.SelectMany(t => t).ToArray());
            else
                subMeshes.AddRange(subs);
        }

        public override string ToString()
        {
            return string.Format("Mesh ({0} vertices, {1} sub-meshes)", vertices.Length, subMeshCount);
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
