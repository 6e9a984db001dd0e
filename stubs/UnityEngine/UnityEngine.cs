// Stand-in for the Unity host (UnityEngine), which is not rebuilt: only what the game's files call.
// The host example plays Unity's part: it sends Start, Update and OnGUI, and presses GUI buttons.
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		/// <summary>Calls the behaviour's method of that name, as Unity calls Start and Update; none is fine.</summary>
		public void SendMessage(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(this, null);
		}
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		/// <summary>The text of the button that the host pressed, true in the next OnGUI only.</summary>
		public static string Pressed;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			if (text != Pressed)
				return false;
			Pressed = null;
			return true;
		}

		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public static class Screen
	{
		public static int height = 1080;
	}

	public static class Time
	{
		public static float deltaTime;
	}
}
