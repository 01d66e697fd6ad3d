using UnityEngine;

/// <summary>
/// Turns its object to a random heading at start.
/// </summary>
public class StartRRotate : MonoBehaviour
{
	void Start()
	{
		transform.Rotate(new Vector3(0f, Random.Range(0f, 360f), 0f), Space.Self);
	}
}
