// Stand-in for the Unity engine: Gizmos, quality and shadow settings, static batching, the on-screen keyboard,
// script attributes, and the small namespaces UnityEngine.Rendering/iOS/Advertisements/Purchasing/Analytics.
using System;

namespace UnityEngine
{
    // Editor-only drawing: the player draws nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum LightShadows { None, Hard, Soft }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }

    public static class StaticBatchingUtility
    {
        // Batching only speeds up drawing; nothing to do without a renderer.
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    // The open keyboard is TouchScreenKeyboard.current; the player's "type" command sets its text and done, closing it.
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard current { get; set; }
        public string text { get; set; }
        public bool done { get; set; }
        public bool active { get; set; } = true;
        public TouchScreenKeyboardType type { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false)
        {
            return current = new TouchScreenKeyboard { text = text ?? "", type = keyboardType };
        }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        // This player's page, from the app's identifier and this device's id (a hash of its data folder), on an .example host.
        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
        {
            byte[] device = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Application.persistentDataPath));
            success?.Invoke("https://dataprivacy.example/" + Application.identifier + "/" + Convert.ToHexString(device).ToLowerInvariant());
        }
    }
}

// The scripts only name these namespaces in using lines.
namespace UnityEngine.iOS { internal static class NamespaceMarker { } }
namespace UnityEngine.Advertisements { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing { internal static class NamespaceMarker { } }
