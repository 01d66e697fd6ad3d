using UnityEngine;

/// <summary>
/// Turns its object about axis (in its own space) each frame.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 axis = Vector3.up;
	public float degreesPerSecond = 30f;

	void Update()
	{
		transform.Rotate(axis * (degreesPerSecond * Time.deltaTime), Space.Self);
	}
}
