/*
 * Takes the place of UnityEngine.Screen for code in the global namespace; the other menus here use
 * it through plain Screen calls. Cursor, fullscreen and resolution members are passed through
 * unchanged. width and height, however, report a size whose height is capped at three quarters of
 * the width. On windows taller than that, the main camera viewport is cut down to a band at the
 * top. A component instance must exist: its Awake computes the sizes, and its Update recomputes
 * them whenever the real window size changes.
 */
using UnityEngine;

public class Screen : MonoBehaviour {
	public static VoidFunction ScreenResized;
	/// <summary>
	/// Real size at the last recompute; Update compares the current size against it.
	/// </summary>
	static int realWidth, realHeight; 
	static int myWidth, myHeight;
	
	public static int height { get { return myHeight; } }
	public static int width { get { return myWidth; } }
	public static bool showCursor { 
		get {
			return UnityEngine.Screen.showCursor;
		}
		set {
			UnityEngine.Screen.showCursor = value;      
		} 
	}                                                  
	public static bool lockCursor{ 
		get {
			return UnityEngine.Screen.lockCursor;
		}
		set {
			UnityEngine.Screen.lockCursor = value;      
		} 
	}
	
	public static bool fullScreen {
		get {
			return UnityEngine.Screen.fullScreen;      
		}
		set {
			UnityEngine.Screen.fullScreen = value;
		}
	}
	
	public static Resolution[] resolutions {
		get {
			return UnityEngine.Screen.resolutions;   
		} 
	}
	
	public static Resolution currentResolution {
		get {
			return UnityEngine.Screen.currentResolution;
		}
	}
	
	public static void SetResolution (int width, int height, bool isFullScreen, int refreshRate) {
		UnityEngine.Screen.SetResolution( width,  height,  isFullScreen,  refreshRate);
	}
	public static void SetResolution (int width, int height, bool isFullScreen)	{
		UnityEngine.Screen.SetResolution( width,  height,  isFullScreen);
	}
	
	void Awake() {
		ScreenResized = new VoidFunction(OnScreenResizeHandler);
		ScreenResized.Invoke();
	}
	
	void Update() {
		if ( realWidth != UnityEngine.Screen.width || realHeight != UnityEngine.Screen.height) {
			ScreenResized.Invoke();
		}
	}
	
	private static void OnScreenResizeHandler() {
		Debug.Log( "On screen resize");
		realWidth = UnityEngine.Screen.width;
		realHeight = UnityEngine.Screen.height;
		
		myWidth = realWidth;
		myHeight = realHeight;
		
		// For a 1024x1024 window, the height becomes 768 and the camera rect covers y from 0.25 to
		// 1, the top 75 percent.
		if ( realHeight > 0.75f * realWidth ) {
			myHeight = (int)(0.75f * realWidth);
			Camera.main.rect = new Rect(0, 1 - (float)myHeight / realHeight, 1, (float)myHeight / realHeight);
			
			Debug.Log( "Update camera viewport to " + Camera.main.rect );
		} else {
			Camera.main.rect = new Rect(0, 0, 1, 1);
		}
	}
	
	public static Vector3 WorldToScreenPoint( Vector3 worldPos) {
		return WorldToScreenPoint(Camera.main, worldPos);
	}
	
	public static Vector3 WorldToScreenPoint(Camera camera, Vector3 worldPos) {
		Vector3 v = camera.WorldToViewportPoint(worldPos);
		// Viewport coordinates are scaled by the capped size, giving pixels inside the camera's
		// reduced viewport.
		return new Vector3( myWidth * v.x, myHeight * v.y, v.z );
	}
	
}
