// Stand-in for Unity: Camera (main, field of view, a plain perspective projection) and the Screen size it projects onto.
using System;

namespace UnityEngine {
	public static class Screen {
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Camera c in Engine.Active<Camera>()) {
					if (c.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		float aspect { get { return (float)Screen.width / Screen.height; } }

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); } }

		// The camera looks along its local +z with vertical field of view fieldOfView; the ray starts at the camera.
		public Ray ScreenPointToRay(Vector3 position) {
			float x = (2f * position.x / Screen.width - 1f) * TanHalf * aspect;
			float y = (2f * position.y / Screen.height - 1f) * TanHalf;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		// Pixels from the bottom left, and z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Vector3 d = position - t.position;
			float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
			return new Vector3((x / (z * TanHalf * aspect) + 1f) * 0.5f * Screen.width, (y / (z * TanHalf) + 1f) * 0.5f * Screen.height, z);
		}
	}
}
