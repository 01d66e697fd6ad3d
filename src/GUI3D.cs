using UnityEngine;

namespace GUI3D
{
	public enum AlignmentTypes { LowerCenter }

	/// <summary>
	/// Places 3D GUI objects under the main camera so they cover a GUI rect at a given distance.
	/// </summary>
	static class Placement
	{
		public static Vector3 ToWorld(float x, float y, float depth)
		{
			return Camera.main.ScreenToWorldPoint(new Vector3(x, UnityEngine.Screen.height - y, depth));
		}

		public static float WorldHeight(Rect rect, float depth)
		{
			return (ToWorld(rect.x, rect.y, depth) - ToWorld(rect.x, rect.yMax, depth)).magnitude;
		}
	}

	/// <summary>
	/// A flat textured panel covering a GUI rect.
	/// </summary>
	public class GUI3DPanel
	{
		Transform panel;
		Rect rect;
		float depth;
		public Rect GUIPosition;

		public GUI3DPanel(Material material, Rect position, float depth) : this(position, depth, material) { }

		public GUI3DPanel(Rect position, float depth, Material material)
		{
			this.depth = depth;
			GameObject go = new GameObject("GUI3DPanel");
			go.AddComponent<Renderer>().sharedMaterial = material;
			panel = go.transform;
			panel.parent = Camera.main.transform;
			panel.localRotation = Quaternion.identity;
			this.position = position;
		}

		public Rect position
		{
			get { return rect; }
			set
			{
				rect = value;
				panel.position = Placement.ToWorld(value.x + value.width * 0.5f, value.y + value.height * 0.5f, depth);
				float h = Placement.WorldHeight(value, depth);
				panel.localScale = new Vector3(h * value.width / value.height, h, 1f);
			}
		}

		public void Destroy()
		{
			Object.Destroy(panel.gameObject);
		}
	}

	/// <summary>
	/// A copy of a model in front of the camera, standing on the bottom middle of a GUI rect and
	/// as tall as the rect.
	/// </summary>
	public class GUI3DObject
	{
		public Transform transform;
		Rect rect;
		float depth;
		public Rect GUIPosition;

		public GUI3DObject(Transform model, Rect position, AlignmentTypes alignment, float depth)
		{
			this.depth = depth;
			transform = Object.Instantiate(model) as Transform;
			transform.parent = Camera.main.transform;
			this.position = position;
		}

		public Rect position
		{
			get { return rect; }
			set
			{
				rect = value;
				transform.position = Placement.ToWorld(value.x + value.width * 0.5f, value.yMax, depth);
				transform.localScale = Vector3.one * Placement.WorldHeight(value, depth);
			}
		}

		public void Destroy()
		{
			Object.Destroy(transform.gameObject);
		}
	}
}
