// Stands in for Unity's small services and assets: Debug, Time, Application, Input, Screen, attributes,
// Sprite, TextAsset, CanvasGroup, ParticleSystem, Animator, and the Android bridge (absent here).
using System;
using System.IO;

namespace UnityEngine
{
	public partial class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Log("[warning] " + message);
		public static void LogError(object message) => Log("[error] " + message);
		public static void LogException(Exception exception) => Log("[exception] " + exception);
	}

	public partial class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>Real seconds since start-up (Time.time is the virtual clock).</summary>
		public static float realtimeSinceStartup => (float)s_Startup.Elapsed.TotalSeconds;
		static readonly System.Diagnostics.Stopwatch s_Startup = System.Diagnostics.Stopwatch.StartNew();
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public partial class Application
	{
		/// <summary>
		/// Always WindowsEditor, whatever the machine; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
		public static NetworkReachability internetReachability => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
			? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath
		{
			get
			{
				// Unity derives this path from the platform and the product settings. This stub
				// reads an environment variable, falls back to a folder under the user profile,
				// and creates the folder.
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Only prints the link, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public partial class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
	}

	public sealed partial class Screen
	{
		/// <summary>
		/// Fixed size, where Unity reports the real screen.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	// ---- attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	public abstract partial class PropertyAttribute : Attribute { }
	public partial class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed partial class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

	// ---- assets: there is no art, so a sprite is a blank placeholder with a name
	public sealed partial class Sprite : Object
	{
		internal Sprite() { }
	}
	public partial class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public sealed partial class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		public bool interactable = true, blocksRaycasts = true;
	}

	/// <summary>Nothing is drawn, so playing shows nothing; a play lasts a second.</summary>
	public sealed partial class ParticleSystem : Component
	{
		public float time { get; set; }
		/// <summary>
		/// Fixed at one second, where Unity returns the configured duration.
		/// </summary>
		public float duration => 1;
		public float startLifetime => 1;
		public void Play() { }
		public void Stop() { }
	}

	public sealed partial class Animator : Behaviour { }

	// ---- the Android bridge: only a device has Java
	public partial class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) => throw NoJava();
		internal AndroidJavaObject() { }
		internal static Exception NoJava() => new NotSupportedException("there is no Java VM here (not an Android device)");
		public void Call(string methodName, params object[] args) => throw NoJava();
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => throw NoJava();
		public FieldType GetStatic<FieldType>(string fieldName) => throw NoJava();
		public void CallStatic(string methodName, params object[] args) => throw NoJava();
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => throw NoJava();
	}
	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) => throw NoJava();
	}
}
