// Stand-in for Unity's asset types and Resources.Load: text files are read from Resources/ beside the program;
// sprites, audio and video clips are blank placeholders named after their path.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        // Stand-in only: a blank placeholder sprite.
        public static Sprite Blank(string name, int width = 64, int height = 64) =>
            new Sprite { name = name, texture = new Texture2D(width, height) { name = name } };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int frequency => 44100;
        public bool UnloadAudioData() => true;
        // Stand-in only: a silent placeholder clip of the given length.
        public static AudioClip Blank(string name, float length = 1f) => new AudioClip { name = name, length = length };
    }

    public static class Resources
    {
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unlike Unity, which loads imported assets, this stub finds a file under Resources/
        /// beside the program. It returns null for any type but text, sprite, audio clip, video
        /// clip or texture. A clip's length is the number written in its file, else one second.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            if (file == null) return null;
            var text = File.ReadAllText(file);
            float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds);
            if (type == typeof(TextAsset)) return new TextAsset(text) { name = name };
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(AudioClip)) return AudioClip.Blank(name, seconds > 0 ? seconds : 1f);
            if (type == typeof(Video.VideoClip)) return new Video.VideoClip { name = name, length = seconds > 0 ? seconds : 1.0 };
            if (typeof(Texture).IsAssignableFrom(type)) { var t = (Texture)Activator.CreateInstance(type, true); t.name = name; return t; }
            return null;
        }
    }

    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; here it can be set, and it defaults to a
            // SaveData folder beside the program.
            set => dataPath = value;
        }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full)
        {
            // The new size takes effect at once here, while Unity applies a resolution change when
            // the current frame ends.
            width = w; height = h; fullScreen = full;
        }
    }

    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class Debug
    {
        // The host may redirect the log; the default prints to the console.
        public static Action<string> Output = s => Console.WriteLine(s);
        public static void Log(object message) => Output?.Invoke(message?.ToString());
        public static void LogWarning(object message) => Output?.Invoke("Warning: " + message);
        public static void LogError(object message) => Output?.Invoke("Error: " + message);
        public static void LogException(Exception e) => Output?.Invoke("Exception: " + e);
        /// <summary>
        /// These draw nothing here, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration = 0f) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c, float duration = 0f) { }
    }

    #region Attributes
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; }
    }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    #endregion
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { public double length { get; internal set; } = 1.0; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly System.Collections.Generic.List<UnityAction> calls = new System.Collections.Generic.List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly System.Collections.Generic.List<UnityAction<T0>> calls = new System.Collections.Generic.List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}
