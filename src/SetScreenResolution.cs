/*
 * Reads the window's size and the display's offered modes, and compares resolutions by width and
 * height alone, so refresh rates never make two resolutions differ.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window's resolution and the ones the display offers.
/// </summary>
public static class SetScreenResolution
{
	public static Resolution GetCurrentResolution()
	{
		Resolution res = UnityEngine.Screen.currentResolution;
		// Keeps the display mode's refresh rate but replaces its size with the window's own.
		res.width = UnityEngine.Screen.width;
		res.height = UnityEngine.Screen.height;
		return res;
	}

	public static List<Resolution> GetSupportedResesList()
	{
		return new List<Resolution>(UnityEngine.Screen.resolutions);
	}

	public static bool IsResEqual(Resolution a, Resolution b)
	{
		return a.width == b.width && a.height == b.height;
	}
}
