// Rich-text helpers for strings: wraps text in a colour tag, as read by UI Text and the Unity console.
using UnityEngine;

public static class RichString {

	/// <summary>
	/// "abc" with red gives "&lt;color=#ff0000ff&gt;abc&lt;/color&gt;".
	/// </summary>
	public static string ColorString(this string iText, Color iColor) {
		return "<color=#" + toHex(iColor.r) + toHex(iColor.g) + toHex(iColor.b) + toHex(iColor.a) + ">" + iText + "</color>";
	}

	/// <summary>
	/// A 0..1 component as two hex digits, 00..ff.
	/// </summary>
	private static string toHex(float iValue) {
		int aByte = (int)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, iValue)) * 255f);
		return aByte.ToString("x2");
	}
}
