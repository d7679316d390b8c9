// Stand-in for the Unity engine: GUI, touch keyboard and asset bundles (plain).

namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
	}
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done => true;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) => new TouchScreenKeyboard { text = text ?? "" };
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert) => Open(text, type);
	}
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get; set; }
		public Object[] LoadAll() => mainAsset != null ? new[] { mainAsset } : new Object[0];
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
