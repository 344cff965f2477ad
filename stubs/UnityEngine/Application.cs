// Stand-in for the Unity engine's Application, Time, Debug, SystemInfo, Screen and GL, with the enums src names.
// Level loads go through Engine (the host's scene builder); the save folder is set by the host.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application
	{
		/// <summary>The device the game believes it runs on (set by the host; the build targets iPhone).</summary>
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = ".";
		public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor; } }

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel { get { return Engine.LevelPending; } }

		public static void LoadLevel(string name) { Engine.RequestLevel(name, false, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLevel(name, false, true); }

		/// <summary>Opening a link: no browser here, the URL is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); LastOpenedURL = url; }
		public static string LastOpenedURL { get; private set; }

		public static void Quit() { Engine.SendApplicationQuit(); Engine.QuitRequested = true; }
	}

	public static class Time
	{
		static float unscaled;
		static float levelStart;

		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// The sum of the host's frame steps rather than a wall clock. Like Unity's value, it is
		/// not scaled by timeScale.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaled; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaled += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { levelStart = time; }

		internal static void ResetClock()
		{
			unscaled = time = deltaTime = unscaledDeltaTime = levelStart = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false in this stub, unlike Unity, which gives true in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static bool Silent;

		static void Write(string level, object message)
		{
			if (!Silent)
				Console.WriteLine(level + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>
		/// Both DrawLine overloads do nothing here, unlike Unity, where the editor shows the line
		/// in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "bagit-host-device";
		public static string deviceModel = "iPhone3,1";
		public static string operatingSystem = "iPhone OS 6.1";
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	/// <summary>Nothing is drawn here: clearing the screen has no effect.</summary>
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
