// Stand-in for the game engine's assets and services: ScriptableObject, serialization attributes,
// JsonUtility (handed on to System.Text.Json), Resources (files under Resources/ in the output
// folder), PlayerPrefs (kept in a JSON file), renderers, particles, audio and gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = CreateOptions();

        /// <summary>Public fields only, as the engine serializes them; enums as numbers.</summary>
        private static JsonSerializerOptions CreateOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
                    if (field == null || field.IsNotSerialized)
                    {
                        info.Properties.RemoveAt(i);
                    }
                }
            });
            // IncludeFields adds public fields only, so this stub leaves out a private field
            // marked SerializeField, while Unity's JsonUtility writes and reads it.
            return new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = resolver };
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Loads Resources/path.* from the program's folder; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                if (typeof(T) == typeof(TextAsset))
                {
                    // Only a TextAsset is made here; any other type gives null even when the file
                    // exists, while Unity loads that asset.
                    return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
                }
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        private static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> values;

        /// <summary>The file that keeps the values; set by the host before the game starts.</summary>
        public static string FilePath
        {
            get { return path; }
            set
            {
                path = value;
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Only the in-memory table changes; the file is written on Save alone, while Unity
            // also writes preferences when the application quits.
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volume)
        {
            // The clip is only recorded and volume is ignored, so nothing is heard, unlike Unity,
            // which plays the clip scaled by volume.
            played.Add(clip);
        }
    }

    public struct GizmoLine
    {
        public Vector3 from;
        public Vector3 to;
        public Color color;
    }

    /// <summary>Records the lines that the editor would draw.</summary>
    public static class Gizmos
    {
        public static Color color = Color.red;
        public static readonly List<GizmoLine> lines = new List<GizmoLine>();

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            lines.Add(new GizmoLine { from = from, to = to, color = color });
        }
    }
}
