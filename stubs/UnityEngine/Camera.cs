// Stand-in for the Unity engine: Camera with an orthographic projection (rotation ignored).
namespace UnityEngine;

public class Camera : Behaviour
{
	public float orthographicSize { get; set; } = 5f;
	public float nearClipPlane { get; set; } = 0.3f;
	public float farClipPlane { get; set; } = 1000f;
	public float depth { get; set; }
	public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
	public int cullingMask { get; set; } = -1;
	public float aspect { get { return (float)Screen.width / Screen.height; } }

	public Matrix4x4 projectionMatrix
	{
		get
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = 1f / (orthographicSize * aspect);
			m.m11 = 1f / orthographicSize;
			m.m22 = -2f / (farClipPlane - nearClipPlane);
			m.m23 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
			m.m33 = 1f;
			return m;
		}
	}

	// The first enabled camera on an active object named "Main Camera", else the first enabled active camera.
	public static Camera main
	{
		get
		{
			Camera first = null;
			foreach (GameObject go in PlayerLoop.gameObjects)
			{
				Camera c = go.GetComponent<Camera>();
				if (c == null || !c.enabled || !PlayerLoop.Live(c)) continue;
				if (go.name == "Main Camera") return c;
				if (first == null) first = c;
			}
			return first;
		}
	}

	// Screen z is the distance along +z from the camera.
	public Vector3 WorldToScreenPoint(Vector3 position)
	{
		Vector3 p = position - transform.position;
		return new Vector3((p.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (p.y / orthographicSize + 1f) * 0.5f * Screen.height, p.z);
	}

	public Vector3 ScreenToWorldPoint(Vector3 position)
	{
		Vector3 c = transform.position;
		return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, c.z + position.z);
	}

	// Starts on the near plane and points along +z.
	public Ray ScreenPointToRay(Vector3 position)
	{
		return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
	}
}
