// Stand-in for the Unity engine: GUI, touch keyboard and asset bundles (plain).

namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
	}
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	// The device's keyboard: Open shows it (active, not done) as the one in front (current); the
	// host (the example, a test) types into it (text) and closes it with Done, as a player does.
	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		public static TouchScreenKeyboard current { get; private set; }
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get; private set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) => current = new TouchScreenKeyboard { text = text ?? "", active = true };
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert) => Open(text, type);
		public void Done() { done = true; active = false; if (current == this) current = null; }
	}
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get; set; }
		public Object[] LoadAll() => mainAsset != null ? new[] { mainAsset } : new Object[0];
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
